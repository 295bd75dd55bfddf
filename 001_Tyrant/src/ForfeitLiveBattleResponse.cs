    /// <summary>
    /// Live-battle forfeit reply with no fields of its own.
    /// </summary>
    public class ForfeitLiveBattleResponse : GameServiceResponse
	{
        public ForfeitLiveBattleResponse()
        {
            
        }
	}

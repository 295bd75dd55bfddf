    /// <summary>
    /// Active-deck reply holding one public deck field that nothing here fills.
    /// </summary>
    public class GetActiveDeckResponse : GameServiceResponse
	{
        
		public ServiceDeckData DeckData;
		
		public GetActiveDeckResponse ()
		{
		}
	}

    /// <summary>
    /// Holds card and deck identifiers; nothing here fills them from JSON.
    /// </summary>
    public class AddCardDeckResponse : GameServiceResponse
	{
	    public AddCardDeckResponse()
	    {
	    }

	    public string CardID { get; set; }
		public string DeckID { get; set; }
	}

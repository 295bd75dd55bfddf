/// <summary>
/// Handler type that receives a SetDeckResponse and returns nothing.
/// </summary>
public delegate void CallbackSetDeck(SetDeckResponse response);

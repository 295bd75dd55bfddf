/// <summary>
/// Handler type that receives a SetActiveDeckResponse and returns nothing.
/// </summary>
public delegate void CallbackSetActiveDeck(SetActiveDeckResponse response);

/// <summary>
/// Handler type that receives a PlayCardResponse and returns nothing.
/// </summary>
public delegate void CallbackPlayCard(PlayCardResponse response);

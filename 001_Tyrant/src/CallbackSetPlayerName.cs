/// <summary>
/// Handler type that receives a SetPlayerNameResponse and returns nothing.
/// </summary>
public delegate void CallbackSetPlayerName(SetPlayerNameResponse response);

/// <summary>
/// Handler type that receives a GetUserDecksReponse and returns nothing.
/// </summary>
public delegate void CallbackGetUserDecks(GetUserDecksReponse response);

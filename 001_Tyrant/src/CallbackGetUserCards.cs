/// <summary>
/// Handler type that receives a GetUserCardsReponse and returns nothing.
/// </summary>
public delegate void CallbackGetUserCards(GetUserCardsReponse response);

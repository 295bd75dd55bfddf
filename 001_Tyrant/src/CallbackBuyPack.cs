/// <summary>
/// Handler type that receives a BuyPackResponse and returns nothing.
/// </summary>
public delegate void CallbackBuyPack(BuyPackResponse response);

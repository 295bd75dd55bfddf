/// <summary>
/// Handler type that receives a BuyRefillResponse and returns nothing.
/// </summary>
public delegate void CallbackBuyRefill(BuyRefillResponse response);

/// <summary>
/// Handler type that receives a BuyUpgradeResponse and returns nothing.
/// </summary>
public delegate void CallbackBuyUpgrade(BuyUpgradeResponse response);

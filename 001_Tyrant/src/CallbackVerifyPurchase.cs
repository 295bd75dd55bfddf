/// <summary>
/// Handler type that receives a VerifyPurchaseResponse and returns nothing.
/// </summary>
public delegate void CallbackVerifyPurchase(VerifyPurchaseResponse response);

/// <summary>
/// Handler type that receives an UpgradeCardResponse and returns nothing.
/// </summary>
public delegate void CallbackUpgradeCard(UpgradeCardResponse response);

/// <summary>
/// Handler type that receives a SalvageCardResponse and returns nothing.
/// </summary>
public delegate void CallbackSalvageCard(SalvageCardResponse response);

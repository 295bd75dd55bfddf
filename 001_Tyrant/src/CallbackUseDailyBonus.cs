/// <summary>
/// Handler type that receives a UseDailyBonusResponse and returns nothing.
/// </summary>
public delegate void CallbackUseDailyBonus(UseDailyBonusResponse response);

/// <summary>
/// Handler type that receives a StartBattleResponse and returns nothing.
/// </summary>
public delegate void CallbackStartBattle(StartBattleResponse response);

/// <summary>
/// Handler type that receives a ForfeitBattleResponse and returns nothing.
/// </summary>
public delegate void CallbackForfeitBattle(ForfeitBattleResponse response);

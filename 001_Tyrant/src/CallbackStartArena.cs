/// <summary>
/// Handler type that receives a StartArenaResponse and returns nothing.
/// </summary>
public delegate void CallbackStartArena(StartArenaResponse response);

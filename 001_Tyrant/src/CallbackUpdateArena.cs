/// <summary>
/// Handler type that receives an UpdateArenaResponse and returns nothing.
/// </summary>
public delegate void CallbackUpdateArena(UpdateArenaResponse response);

/// <summary>
/// Handler type that receives a CancelArenaResponse and returns nothing.
/// </summary>
public delegate void CallbackCancelArena(CancelArenaResponse response);

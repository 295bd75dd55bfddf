/// <summary>
/// Handler type that receives a GetArenaDataResponse and returns nothing.
/// </summary>
public delegate void CallbackGetArenaData(GetArenaDataResponse response);

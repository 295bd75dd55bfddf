/// <summary>
/// Handler type that receives a GetVersionResponse and returns nothing.
/// </summary>
public delegate void CallbackGetVersionNumber(GetVersionResponse response);

/// <summary>
/// Handler type that receives a GetRivalsResponse and returns nothing.
/// </summary>
public delegate void CallbackGetRivals(GetRivalsResponse response);

/// <summary>
/// Handler type that receives a SetUserFlagResponse and returns nothing.
/// </summary>
public delegate void CallbackSetUserFlag(SetUserFlagResponse response);

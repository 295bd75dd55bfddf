/// <summary>
/// Handler type that receives a GetUserDataResponse and returns nothing.
/// </summary>
public delegate void CallbackGetUserData(GetUserDataResponse response);

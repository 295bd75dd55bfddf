/// <summary>
/// Handler type that receives a GetUserAccountResponse and returns nothing.
/// </summary>
public delegate void CallbackGetUserAccount(GetUserAccountResponse response);

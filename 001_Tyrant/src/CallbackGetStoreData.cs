/// <summary>
/// Handler type that receives a GetStoreDataResponse and returns nothing.
/// </summary>
public delegate void CallbackGetStoreData(GetStoreDataResponse response);

/// <summary>
/// Handler type that receives a GetReportsResponse and returns nothing.
/// </summary>
public delegate void CallbackGetReports(GetReportsResponse response);

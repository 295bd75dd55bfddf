/// <summary>
/// Handler type that receives a GetRankingResponse and returns nothing.
/// </summary>
public delegate void CallbackGetRanking(GetRankingResponse response);

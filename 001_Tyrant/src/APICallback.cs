/// <summary>
/// Handler type that receives an APIResponse and returns nothing.
/// </summary>
public delegate void APICallback(APIResponse response);

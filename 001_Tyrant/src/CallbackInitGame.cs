/// <summary>
/// Handler type that receives an InitResponse and returns nothing.
/// </summary>
public delegate void CallbackInitGame(InitResponse response);

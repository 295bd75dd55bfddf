/// <summary>
/// Handler type that receives a text string and returns nothing.
/// </summary>
public delegate void CallbackKeyboard(string text);

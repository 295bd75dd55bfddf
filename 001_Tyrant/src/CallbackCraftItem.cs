/// <summary>
/// Handler type that receives a CraftItemResponse and returns nothing.
/// </summary>
public delegate void CallbackCraftItem(CraftItemResponse response);

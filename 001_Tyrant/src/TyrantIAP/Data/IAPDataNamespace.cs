namespace TyrantIAP.Data
{
    /// <summary>
    /// Declares the namespace that InventoryCard import; nothing in it is used.
    /// </summary>
    internal static class IAPDataNamespace
    {
    }
}

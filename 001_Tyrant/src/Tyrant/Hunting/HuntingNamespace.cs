namespace Tyrant.Hunting
{
    /// <summary>
    /// Declares the namespace that StatsManager and StoreManager import; nothing in it is used.
    /// </summary>
    internal static class HuntingNamespace
    {
    }
}

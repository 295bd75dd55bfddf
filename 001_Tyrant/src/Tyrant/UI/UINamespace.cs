namespace Tyrant.UI
{
    /// <summary>
    /// Declares the namespace that the deck, filter and inventory panels import; nothing in it is used.
    /// </summary>
    internal static class UINamespace
    {
    }
}

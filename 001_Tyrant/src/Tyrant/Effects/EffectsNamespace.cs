namespace Tyrant.Effects
{
    /// <summary>
    /// Declares the namespace that StorePromoItem import; nothing in it is used.
    /// </summary>
    internal static class EffectsNamespace
    {
    }
}

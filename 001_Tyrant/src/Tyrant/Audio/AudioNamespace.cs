namespace Tyrant.Audio
{
    /// <summary>
    /// Declares the namespace that the store panels and popups import; nothing in it is used.
    /// </summary>
    internal static class AudioNamespace
    {
    }
}

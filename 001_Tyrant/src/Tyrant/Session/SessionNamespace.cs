namespace Tyrant.Session
{
    /// <summary>
    /// Declares the namespace that the combat skill and card files import; nothing in it is used.
    /// </summary>
    internal static class SessionNamespace
    {
    }
}

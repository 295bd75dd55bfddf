namespace Tyrant.Services
{
    /// <summary>
    /// Declares the namespace that the store banner, confirm popup and controller import; nothing in it is used.
    /// </summary>
    internal static class ServicesNamespace
    {
    }
}

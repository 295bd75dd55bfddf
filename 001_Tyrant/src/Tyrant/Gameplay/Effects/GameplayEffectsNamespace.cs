namespace Tyrant.Gameplay.Effects
{
    /// <summary>
    /// Declares the namespace that StorePackPopup import; nothing in it is used.
    /// </summary>
    internal static class GameplayEffectsNamespace
    {
    }
}

namespace Tyrant.Server.Data
{
    /// <summary>
    /// Declares the namespace that CombatSkill and InventoryCard import; nothing in it is used.
    /// </summary>
    internal static class ServerDataNamespace
    {
    }
}

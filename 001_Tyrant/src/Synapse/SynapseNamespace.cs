namespace Synapse
{
    /// <summary>
    /// Declares the namespace that GameManager and DeckManager import; nothing in it is used.
    /// </summary>
    internal static class SynapseNamespace
    {
    }
}

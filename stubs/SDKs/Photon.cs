// Stands in for the Photon client library: imported by the game, nothing in it is used.
namespace ExitGames.Client.Photon
{
    // A namespace of another assembly exists only through a type in it.
    internal static class Placeholder
    {
    }
}

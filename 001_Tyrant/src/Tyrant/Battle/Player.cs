namespace Tyrant.Battle
{
    /// <summary>
    /// The type that the PlayerAction alias of the IAP, guild and initialization managers names.
    /// </summary>
    public class Player
    {
    }
}

namespace Achievements
{
    /// <summary>
    /// Declares the namespace that GameServiceResponse import; nothing in it is used.
    /// </summary>
    internal static class AchievementsNamespace
    {
    }
}

/*
 * Codex data: categories that have a picture, and entries that refer to a category and to a
 * required mission.
 */
namespace Tyrant.Data;

public class CodexCategory : GameModel
{
    public CodexCategory()
    {
    }
    public string picture { get; set; }
}

public class CodexEntry : GameModel
{
    public CodexEntry()
    {
    }
    public int category { get; set; }
    public int requireMission { get; set; }
}

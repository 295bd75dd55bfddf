/*
 * One line of mission dialogue: the speaking commander's ID, which is 0 when the XML gives none,
 * and the text of the line.
 */
namespace Tyrant.Data;

public class MissionSpeechLine
{
    #region "properties"

    public int CommanderID { get; set; }

    public string Speech { get; set; }

    public override string ToString()
    {
        return string.Format("[MissionSpeechLine: CommanderID={0}, Speech={1}]", this.CommanderID, this.Speech);
    }
    #endregion
}

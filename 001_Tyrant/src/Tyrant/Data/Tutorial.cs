/*
 * Tutorial data: a Tutorial has completion flag requirements and ordered steps. TutorialArrow
 * names an arrow and an optional target. TutorialFlaqReq is a flag key/value requirement whose
 * Equals lets a value act as a minimum when it is written with a plus sign.
 */
using System.Collections.Generic;

namespace Tyrant.Data;

public class Tutorial : GameModel
{
    public Tutorial()
    {
    }

    public List<TutorialFlaqReq> Completion { get; set; }

    public List<TutorialStep> Steps { get; set; }
}

public class TutorialArrow
{
    public TutorialArrow()
    {
    }

    public string ID { get; set; }

    public string TargetID { get; set; }

    /// <summary>
    /// A null TargetID and an empty one both count as having no target.
    /// </summary>
    public bool HasTarget => !string.IsNullOrEmpty(TargetID);

    public override string ToString()
    {
        return string.Format("[TutorialArrow: ID={0}, TargetID={1}]", ID, TargetID);
    }

}

public class TutorialFlaqReq
{
    public TutorialFlaqReq()
    {
    }

    public string ID { get; set; }

    public string Key { get; set; }

    public string Value { get; set; }

    public string Popup { get; set; }

    /// <summary>
    /// Satisfied is not compared in Equals below.
    /// </summary>
    public bool Satisfied { get; set; }


    public override string ToString()
    {
        return string.Format("[TutorialFlaqReq: ID={0}, Key={1}, Value={2}, Popup={3}]", ID, Key, Value, Popup);
    }

    /// <summary>
    /// ID, Key and Popup must match exactly. Value matches exactly, or numerically as a minimum
    /// when either side contains "+": "3+" equals "5" and "3" but not "2". Text that fails to parse
    /// counts as 0. Because "3+" equals both "4" and "5", which differ from each other, this
    /// relation is not transitive.
    /// </summary>
    public override bool Equals(object obj)
    {
        TutorialFlaqReq other = obj as TutorialFlaqReq;
        if (other == null) { return false; }
        bool idOk = ID == other.ID;
        bool keyOk = Key == other.Key;
        bool valueOk = Value == other.Value;
        if (!valueOk) {
            if (Value.Contains("+")) {
                int myNum = 0;
                string myStr = Value.Replace("+", string.Empty);
                int.TryParse(myStr, out myNum);
                int othNum = 0;
                int.TryParse(other.Value, out othNum);
                valueOk = (othNum >= myNum);
            }
            else if (other.Value.Contains("+")) {
                int myNum = 0;
                int.TryParse(Value, out myNum);
                int othNum = 0;
                string othStr = other.Value.Replace("+", string.Empty);
                int.TryParse(othStr, out othNum);
                valueOk = (myNum >= othNum);
            }
        }
        bool popupOk = Popup == other.Popup;
        return idOk && keyOk && valueOk && popupOk;
    }
}

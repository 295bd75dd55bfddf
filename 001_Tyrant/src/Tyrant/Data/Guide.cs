/*
 * Guide holding trigger flag requirements and an ordered list of tutorial steps.
 */
using System.Collections.Generic;

namespace Tyrant.Data;

public class Guide : GameModel
{
    public Guide()
    {
    }

    public List<TutorialFlaqReq> Triggers { get; set; }

    public List<TutorialStep> Steps { get; set; }
}

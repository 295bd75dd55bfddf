/*
 * Describes one tutorial step: its message, confirmation flags, requirements, arrows and
 * highlights.
 */
using System.Collections.Generic;

namespace Tyrant.Data
{
	public class TutorialStep : GameModel
	{
		public TutorialStep()
		{
		}

		public string Message { get; set; }

		public bool MessageConfirmRequired { get; set; }

		public List<TutorialFlaqReq> Requirements { get; set; }

		public List<TutorialArrow> Arrows { get; set; }

		public List<TutorialHighlight> Highlights { get; set; }

		public bool MessageConfirmed { get; set; }

		public bool PreReqSatisfied
		{
			get
			{
				// Stops at the first unsatisfied requirement; an empty Requirements list counts as
				// satisfied.
				foreach(var checkReq in Requirements)
				{
					if(!checkReq.Satisfied)
					{
						return false;
					}		
				}
				return true;
			}
		}

		public override string ToString()
		{
			// The three lists print as their type names, not their contents.
			return string.Format("[TutorialStep: Message={0}, Confirm={1}, Requirements={2}, Arrows={3}, Highlights={4}]", Message, MessageConfirmRequired,Requirements,Arrows,Highlights);
		}
		
	}
}

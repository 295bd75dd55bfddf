using System.Collections.Generic;
using Tyrant.Data;
using UnityEngine;

// Controller the List of Reinforcement Cards
[AddComponentMenu("Tyrant/Commander/Reinforce Popup")]
public class ReinforcePopup : Popup
{
    #region Public Fields
    
    public ReinforcementsGrid   reinforcements;
    
    #endregion


    #region Public Methods

    // Opens and Populates the Reinforcements Grid
    public void ShowReinforcements(int commander_id)
    {
        OpenPopup();
        // commander_id is used as the reinforcement group ID.
        reinforcements.Refresh(commander_id);
    }

    #endregion
}

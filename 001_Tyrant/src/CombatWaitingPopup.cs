/*
 * Adds a Waiting Popup menu entry for CombatHandPopup, with no behaviour of its own.
 */
using UnityEngine;

using Tyrant.Session;

[AddComponentMenu("Tyrant/Combat/Waiting Popup")]
public class CombatWaitingPopup : CombatHandPopup
{
}

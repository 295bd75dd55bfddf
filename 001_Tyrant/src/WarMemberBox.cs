/*
 * Fills one war member row with a name and a comma-grouped damage, such as 1234 shown as 1,234.
 */
using UnityEngine;

public class WarMemberBox : MonoBehaviour {

	public tk2dTextMesh nameLabel;
	public tk2dTextMesh damageLabel;

	public void UpdateElement(string name, int damage) {
		nameLabel.text = name;
		damageLabel.text = damage.ToString("#,##0");
	}	
}

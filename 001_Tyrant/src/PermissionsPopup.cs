/*
 * Shows a guild member's name and stores that member's id. Promote and kick taps hand off to the
 * guild controller, then close this popup.
 */
using UnityEngine;
using Tyrant;

public class PermissionsPopup : Popup {
	
	public tk2dTextMesh nameLabel;
	public GuildController guildController;
	
	protected string user_id;
	
	public void setMember (string user_id, string name) {
		nameLabel.text = name;
		nameLabel.Commit();
		this.user_id = user_id;
	}
	
	
	public void PromoteTapped() {
		guildController.promoteUser();
		ClosePopup();
	}
	public void KickTapped() {
		guildController.kickUser();
		ClosePopup();
	}
}

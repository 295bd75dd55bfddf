/*
 * Runs the upgrades screen, which switches between a salvage view and a fusion view. Each switch
 * toggles the tabs, enables gestures only on the visible panel, and slides the inventory and the
 * fusebox on or off screen. Start records the resting positions, then opens the fusion view when a
 * "fusion" screen parameter is present, optionally scrolled to a card; otherwise it opens the
 * salvage view.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Tyrant/Upgrades/Upgrade Controller")]
public class UpgradeController : MonoBehaviour {
	public TopCornerTab salvageTab;
	public TopCornerTab fusionTab;
	public SalvagePanel salvagePanel;
	public FusionPanel fusionPanel;
	public UpgradeInventoryPanel inventory;
	public tk2dSprite fusebox;
	protected Vector3 _origFuseboxPos;
	protected Vector3 _origInventoryPos;
	protected Vector3 _fuseboxHiddenPos;
	protected Vector3 _inventoryHiddenPos;
	private float _slideSpeed = 0.3f;
	
	void Start() {
        _origFuseboxPos = fusebox.transform.position;
		_origInventoryPos = inventory.transform.position;
		// The hidden positions sit one screen width off to each side: the fusebox to the right,
		// pushed further by its bounds' height, and the inventory to the left. Both keep their
		// original y and z.
		_fuseboxHiddenPos = new Vector3(Managers.ScreenMgr.ActiveCamera.ScreenExtents.width + fusebox.GetBounds().size.y, _origFuseboxPos.y, _origFuseboxPos.z);
		_inventoryHiddenPos = new Vector3(-Managers.ScreenMgr.ActiveCamera.ScreenExtents.width, _origInventoryPos.y, _origInventoryPos.z);
        
		//Hide the fusebox
		fusebox.transform.position = _fuseboxHiddenPos;
        fusionPanel.HideFX();
        salvagePanel.HideFX();
        
        // A non-empty "fusion" value is read as a card ID. Convert.ToInt32 throws if that value is
        // not numeric.
        if(Managers.ScreenMgr.ScreenParams.ContainsKey("fusion")) {
			ShowFusionView();
			string goToCard = Managers.ScreenMgr.ScreenParams["fusion"] as string;
			if(goToCard != null && goToCard.Length > 0) {
				fusionPanel.GoToCard(System.Convert.ToInt32(goToCard));
			}
		} else {
			ShowSalvageView();
		}
        //Due to this screen being entered into combat we need to turn off in combat events.
        Managers.Tutorial.SendEvent("inCombat", "0");
	}
	
	/// <summary>
	/// Mirrors ShowFusionView. Its own tab is deactivated and the other tab activated, so only the
	/// tab that leads to the other view stays clickable.
	/// </summary>
	public void ShowSalvageView() {
		salvageTab.Deactivate();
		fusionTab.Activate();
		inventory.DisableGestures = false;
		inventory.Refresh();
		Slide(inventory.gameObject, _origInventoryPos);
		Slide(fusebox.gameObject, _fuseboxHiddenPos);
		fusionPanel.DisableGestures = true;
		salvagePanel.gameObject.SetActive(true);
		fusionPanel.gameObject.SetActive(false);
        Managers.Tutorial.SendEvent("nav", "upgrades");
	}
	
	public void ShowFusionView() {
		salvageTab.Activate();
		fusionTab.Deactivate();
		inventory.DisableGestures = true;
		inventory.Refresh();
		Slide(fusebox.gameObject, _origFuseboxPos);
		Slide(inventory.gameObject, _inventoryHiddenPos);
		fusionPanel.DisableGestures = false;
		fusionPanel.gameObject.SetActive(true);
		salvagePanel.gameObject.SetActive(false);
        Managers.Tutorial.SendEvent("nav", "fusion");
    }
	
	/// <summary>
	/// Only x is tweened, with isLocal set, over _slideSpeed seconds using a spring ease, so y and
	/// z stay where they are.
	/// </summary>
	void Slide(GameObject slidee, Vector3 to) {
		Hashtable args = new Hashtable();
		args.Add("x", to.x);
		args.Add("time", _slideSpeed);
		args.Add("easetype", "spring");
		args.Add("isLocal", true);
		iTween.MoveTo(slidee, args);
	}
}

/*
 * Draws a row of level pips centred on this object. The first SetLevel call clones the template
 * six times as children. Each call then lights the pips up to currentLevel, lays out the first
 * totalLevels from left to right, and hides the rest.
 */
using UnityEngine;

public class LevelIndicator : MonoBehaviour {
	private const int MAX_UPGRADE_LEVELS = 6;
	
	public tk2dSprite LevelIconTemplate;
	public string LevelIconOnSprite = "icon_level_full";
	public string LevelIconOffSprite = "icon_level_empty";
	
	private tk2dSprite[] _levelIcons;

	void Start() {
	
	}
	
	void Update() {
	
	}
	
	private void CreateLevelIcons(int totalLevels) {
		_levelIcons = new tk2dSprite[totalLevels];
		
		for(int i = 0; i < totalLevels; i++) {
			tk2dSprite clone = (tk2dSprite)Instantiate(LevelIconTemplate);
			clone.transform.parent = transform;
			Managers.Sprite.SwapSprite(clone, TSprite.UI, LevelIconOffSprite);
			_levelIcons[i] = clone;
		}
	}
	
	public void SetLevel(int currentLevel, int totalLevels) {
		
		if(_levelIcons == null || _levelIcons.Length == 0) {
			CreateLevelIcons(MAX_UPGRADE_LEVELS);
		}
		
		if(_levelIcons.Length == 0) {
			return;
		}
		
		// find the width of one icon
		int iconWidth = (int)(_levelIcons[0].GetBounds().size.x * transform.localScale.x);
		
		// find where we'd like to begin drawing the icons
		int startingX = iconWidth * totalLevels / 2;
		// For example, with an icon width of 20 and 4 levels, startingX is 40 + 10 = 50. The pips
		// then land at -30, -10, 10 and 30, centred on zero.
		startingX += iconWidth / 2;
		Vector3 lastPosition = new Vector3(-startingX, 0.0f, 0.0f);
		
		// draw the levels on or off
		int i = 1;
		foreach(tk2dSprite icon in _levelIcons) {
			// i only advances for pips that are shown, so every pip past totalLevels is hidden.
			if(i > totalLevels) {
				icon.gameObject.SetActive(false);
			} else {
				Managers.Sprite.SwapSprite(icon, TSprite.UI, currentLevel >= i ? LevelIconOnSprite : LevelIconOffSprite);
				icon.transform.localPosition = new Vector3(lastPosition.x + iconWidth, lastPosition.y, lastPosition.z);
				// Each pip copies this object's scale because iconWidth was measured with that
				// scale included.
				icon.transform.localScale = transform.localScale;
				lastPosition = icon.transform.localPosition;
				i++;
				icon.gameObject.SetActive(true);
			}
		}
	}
}

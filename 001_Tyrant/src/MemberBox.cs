using System.Collections;
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;


/// <summary>
/// One row in the member or recruit list. isMember tells GuildController which tap rules to use.
/// </summary>
public class MemberBox : SwipeElement {
	
	const int MAX_UPGRADE_LEVELS = 6;

	public tk2dSprite portrait;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh trophyLabel;
	

	public AudioClip buttonTappedSound;

	
	private ServiceGuildMemberData memberData;
	
	public GuildController guildController;

	
	public bool isMember;

	public string LevelIconOnSprite;
	public string LevelIconOffSprite;
	public Transform LevelIconsCenter;
	public tk2dSprite LevelIconTemplate;
	public Vector3 LevelIconOffset;
	private tk2dSprite[] _levelIcons;
	
	
	public override void UpdateElement(int index, Tyrant.Utils.DataObject data) {
		_index = index;
		memberData = data as ServiceGuildMemberData;

		// If the card lookup fails, the portrait and level icons keep their previous state.
		Card displayCard = Managers.Card.GetCardByID(memberData.commander_id);
		if (displayCard)
		{
			Managers.Sprite.SwapSprite(portrait, TSprite.Card, displayCard.Picture);
			
			// One icon per level. For example, 2 upgrades give 3 icons, and the first Level of
			// them are lit.
			RefreshLevelIcons(displayCard.Level, displayCard.TotalUpgrades + 1);
		}

		nameLabel.text = memberData.name;
		trophyLabel.text = memberData.rating.ToString("#,##0");
	}
	
	/// <summary>
	/// Always called with MAX_UPGRADE_LEVELS. Icons a card doesn't use are hidden later, not
	/// destroyed.
	/// </summary>
	private void CreateLevelIcons(int totalLevels)
	{
		_levelIcons = new tk2dSprite[totalLevels];
		
		for (int i=0; i < totalLevels; i++)
		{
			// Create icon by cloning the template
			tk2dSprite copy = (tk2dSprite)GameObject.Instantiate(LevelIconTemplate);
			
			// Place icon under the icons center
			copy.transform.parent = LevelIconsCenter;
			
			// Assign its initial sprite
			Managers.Sprite.SwapSprite(copy, TSprite.UI, LevelIconOffSprite);
			_levelIcons[i] = copy;
		}

	}
	
	private void RefreshLevelIcons(int currentLevel, int totalLevels)
	{
		// The icons are created once, on the first refresh, and reused after that.
		if (_levelIcons == null || _levelIcons.Length == 0)
		{
			// Create the initial level icons
			CreateLevelIcons(MAX_UPGRADE_LEVELS);
		}
		
		// Certain cases we won't have level icons
		if (_levelIcons.Length == 0)
			return;
		
		// Base our location on the card's portrait picture
		LevelIconsCenter.localPosition = ScreenUtil.ToWholeVector(new Vector3(
			portrait.GetBounds().center.x + LevelIconOffset.x,
			LevelIconsCenter.localPosition.y,
			LevelIconsCenter.localPosition.z));
		
		// From the center, calculate a starting spot going to the left
		int offsetX = (int)(_levelIcons[0].GetBounds().size.x * this.transform.localScale.x);
		// Example: icon width 20 at scale 1 with 3 levels gives left = 30 + 10 = 40. Icons land at
		// -20, 0 and 20, centred on LevelIconsCenter. Odd widths truncate in integer division.
		int left = offsetX * totalLevels / 2;
		left += offsetX / 2;	// Converts from an x ratio to x center, as of the center structure
		Vector3 pos = new Vector3(-left, 0, 0);
		
		int iterationLevel = 1;	// Start at 1
		foreach (tk2dSprite levelIcon in _levelIcons)
		{
			// Icons past totalLevels are hidden. Icons up to currentLevel get the on sprite.
			if (iterationLevel > totalLevels)
			{
				// Turn off those not upgraded
				levelIcon.gameObject.SetActive(false);
			}
			else
			{
				// Set sprite on or off
				Managers.Sprite.SwapSprite(levelIcon, TSprite.UI, currentLevel >= iterationLevel ? LevelIconOnSprite : LevelIconOffSprite);
				
				// Position it
				levelIcon.transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(
					pos.x + offsetX,
					pos.y,
					pos.z));
				
				// Scale the icon
				levelIcon.transform.localScale = this.transform.localScale;
				
				// Prepare for the next iteration
				pos = levelIcon.transform.localPosition;
				iterationLevel++;
				levelIcon.gameObject.SetActive(true);
			}
		}
	}

	
	public override void OnTapped() {
		// Side elements ignore taps.
		if (_isSide)
			return;
		
		Managers.Audio.PlaySound(buttonTappedSound);
		guildController.onMemberTapped(memberData.user_id, memberData.name, isMember);
		
		// The original scale is captured before the 1.08x bump. iTween then shrinks the box back
		// to that scale over 0.1 s.
		Hashtable values = new Hashtable();
		values.Add("scale", transform.localScale);
		values.Add("time", .1);
		iTween.ScaleTo(gameObject, values);
		transform.localScale *= 1.08f;
	}
	
	
}

using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/Daily Bonus/Daily Bonus Category")]
public class DailyBonusCategory : MonoBehaviour 
{
	public tk2dSprite CheckMark;
	public tk2dSprite Background;
	public string BGSelectedSpriteName;
	/// <summary>
	/// BGSelectedSpriteName has no default, so it must be set for Select to find a sprite.
	/// </summary>
	public string BGSpriteName = "dailyrewardBG";
	
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
	}

	// select the daily bonus
	public void Select () {
		Background.spriteId = Background.GetSpriteIdByName(BGSelectedSpriteName);
	}

	// Done with daily bonus
	public void Deselect () {
		Background.spriteId = Background.GetSpriteIdByName(BGSpriteName);
	}	

	// Set the check on the Daily bonus
	public void CheckOff ()
	{
		// The check mark is independent of Select and Deselect.
		CheckMark.gameObject.SetActive(true);
	}
	
	public void Uncheck ()
	{
		CheckMark.gameObject.SetActive(false);
	}
}

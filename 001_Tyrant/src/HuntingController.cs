/*
 * Drives the hunting screen. On Start it shows the rivals tab, the player's level and a battle
 * rating bar, and when the player just gained a level it plays a rank effect with a fanfare and
 * opens the commanders popup. Two tabs switch between the rivals list with its refresh bar and the
 * reports list, and each list fetches fresh data when shown. Store purchase responses are handled
 * here too: new cards open the pack popup, and other outcomes show a message.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;

[AddComponentMenu("Tyrant/Hunting/Hunting Controller")]
public class HuntingController : MonoBehaviour 
{
	public tk2dSprite rivalsTab;
	public tk2dSprite reportsTab;

	public tk2dTextMesh levelLabel;
	
	public ProgressBar battleRating;

	public RivalsList rivalsList;
	public ReportsList reportsList;

	public RefreshBar refreshBar;

	public CommandersPopup commandersPopup;

	public StorePackPopup packPopup;

	public Transform rankEffect;

	public AudioClip TabSound;
	public AudioClip ButtonTappedSound;
	public AudioClip fanfare;

	void Awake()
	{
		Messenger<BuyResponse>.AddListener("STORE_PURCHASE", OnPurchase);
	}

	// Use this for initialization
	void Start () 
	{
		SelectTab("RivalsTab");

		levelLabel.text = Managers.Player.Level + ". " + Managers.Player.LevelName;

		// The bar measures progress inside the current level: with BaseXP 1000, NextXP 1500 and
		// TrophyRating 1200 it fills 200 of 500, while the text gets the raw 1200 and 1500.
		int battleRatingValue = Managers.Player.TrophyRating - Managers.Player.BaseXP;
		int battleRatingMax = Managers.Player.NextXP - Managers.Player.BaseXP;

		battleRating.SetValue(battleRatingValue, battleRatingMax);
		battleRating.SetText(Managers.Player.TrophyRating, Managers.Player.NextXP);

		if (Managers.Player.GainedLevel)
		{
			Transform effect = Instantiate(rankEffect) as Transform;
			effect.parent = transform;
			effect.localPosition = new Vector3(512, 384, -1400);

			Managers.Audio.PlaySound(fanfare);
			commandersPopup.ShowCommanders();
		}

		Managers.Tutorial.SendEvent("nav", "battles");
		Managers.Tutorial.SendEvent("inCombat", "0");
	}

	void OnDestroy()
	{
		Messenger<BuyResponse>.RemoveListener("STORE_PURCHASE", OnPurchase);
	}
	
	void SelectTab(string tabName)
	{
		// Everything is reset to the off state first, so the switch only has to turn on the chosen
		// tab. An unknown name leaves both lists and the refresh bar hidden.
		rivalsTab.spriteId = rivalsTab.GetSpriteIdByName("button_rivals_off");
		reportsTab.spriteId = reportsTab.GetSpriteIdByName("button_reports_off");

		rivalsList.gameObject.SetActive(false);
		reportsList.gameObject.SetActive(false);
		refreshBar.gameObject.SetActive(false);

		Managers.Tutorial.SendEvent("battleTab", tabName);

		switch (tabName)
		{
		case "RivalsTab":
			rivalsTab.spriteId = rivalsTab.GetSpriteIdByName("button_rivals_on");

			rivalsList.gameObject.SetActive(true);
			rivalsList.RefreshData();

			refreshBar.gameObject.SetActive(true);
			break;
		case "ReportsTab":
			reportsTab.spriteId = reportsTab.GetSpriteIdByName("button_reports_on");

			reportsList.gameObject.SetActive(true);
			reportsList.RefreshData();
			break;
		}
	}

	public void RivalsTapped()
	{
		Managers.Audio.PlaySound(TabSound);
		SelectTab("RivalsTab");
	}

	public void ReportsTapped()
	{
		Managers.Audio.PlaySound(TabSound);
		SelectTab("ReportsTab");
	}

	void OnPurchase(BuyResponse response)
	{
		if (response.Response.Result)
		{
			var cards = Managers.Card.BuildFromCardData(response.NewCards, true);

			// The pack popup opens only when cards came back and a commander is set; otherwise the
			// collection is reported complete.
			if (cards.Count > 0 && response.NewCommander > 0)
			{
				packPopup.OpenPopupWithCards(cards, response.NewCommander);
			}
			else
			{
				Managers.ScreenMgr.Say("Collection completed!");
			}
		}
		else
		{
			Managers.ScreenMgr.Say("Purchase failed", response.Response.ResultMessage);
		}
	}
}

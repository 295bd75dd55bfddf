/*
 * Turns the server's initial-state JSON into one object holding the player's data, owned cards and
 * items, decks, store content, news, recent reports and game tuning numbers. The JSON constructor
 * lets the base response parse first, then fills each property in turn. Most lists start empty and
 * are filled when their field exists, while a few objects stay null when absent. Card and item
 * entries take their IDs from the object's keys, which are walked in step with the value list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tyrant.Utils;

public class InitResponse : APIResponse
{
	public int serverTime { get; set; }
	public ServiceUserData UserData { get; set; }
	public List<ServiceCardData> Cards { get; set; }
	public List<ServiceDeckData> Decks { get; set; }
	public List<ServiceItemData> Items { get; set; }
	public List<ServiceMissionCompletionData> MissionCompletions { get; set; }
	public List<ServiceStorePackData> StorePacks { get; set; }
	public List<ServicePromoItemData> PromoItems { get; set; }
	public ServiceStoreBannerData StoreBanner { get; set; }
	public List<ServiceNewsData> News { get; set; }
	public int MaxEnergy { get; set; }
	public int WarBondEnergyCost { get; set; }
	public int WarBondStaminaCost { get; set; }
	public int WarBondShieldCost { get; set; }
	public int CommanderSalvageMultiplier { get; set; }
	public long EventEndTime { get; set; }
	public long EventStartTime { get; set; }
	public string EventBanner { get; set; }
	public int Star2Reward { get; set; }
	public int Star3Reward { get; set; }
	public int MaxStamina { get; set; }
	public string TutorialFile { get; set; }
	public string MissionFile { get; set; }
	public ServiceUpgradeData DeckSlotWBUpgrade { get; set; }
	public ServiceUpgradeData DeckSlotGoldUpgrade { get; set; }
	public ServiceArenaBattleInfoData ArenaBattleInfo { get; set; }
	public string iTunesAppID { get; set; }
	public int LatestClientVersion { get; set; }

	public List<DataObject> reports { get; set; }
	public int rivalsRefreshCost { get; set; }
	public string uaAppID { get; set; }
	public string uaAppSecret { get; set; }
	public bool battleToResume { get; set; }

	/// <summary>
	/// Only Cards is created here; every other list and object property stays null until assigned.
	/// </summary>
	public InitResponse() {Cards = new List<ServiceCardData>();}
	public InitResponse( JSONObject json ) : base( json )
	{
		// The number is cast to int, dropping any fraction; without a time field serverTime stays
		// 0.
		if( json.HasField("time") )
		{
			serverTime = (int)json["time"].n;
		}
		// Built with no HasField check, unlike most fields below.
		this.UserData = new ServiceUserData( json["user_data"] );

		Cards = new List<ServiceCardData>();
		if ( json.HasField( "user_cards" ) )
		{
			// i indexes userCards.keys in step with the list and advances for skipped entries too,
			// so each value keeps its own key; a key "1003" becomes card ID 1003, and a
			// non-numeric key makes Convert.ToInt32 throw.
			int i = 0;
			JSONObject userCards = json["user_cards"];
			foreach ( JSONObject jsonCard in userCards.list )
			{
				if ( jsonCard )
				{
					Cards.Add( new ServiceCardData( Convert.ToInt32( userCards.keys[i] ), jsonCard ) );
				}
				i++;
			}
		}

		Decks = new List<ServiceDeckData>();
		if ( json.HasField( "user_decks" ) )
		{
			foreach ( JSONObject jsonDeck in json["user_decks"].list )
			{
				if ( jsonDeck )
				{
					Decks.Add( new ServiceDeckData( jsonDeck ) );
				}
			}
		}

		Items = new List<ServiceItemData>();
		if ( json.HasField( "user_items" ) )
		{
			int i = 0;
			JSONObject userItems = json["user_items"];
         
			foreach ( JSONObject jsonItem in userItems.list )
			{
				// Items are filtered on a non-null Key rather than on the entry itself; i still
				// advances past skipped entries to keep keys aligned.
				if ( jsonItem.Key != null )
				{
					Items.Add( new ServiceItemData( Convert.ToInt32( userItems.keys[i] ), jsonItem ) );
				}
				i++;
			}
		}

		MissionCompletions = JSONUtils.ToJSONList<ServiceMissionCompletionData>( json, "mission_completions" );
		StorePacks = new List<ServiceStorePackData>();
		if ( json.HasField( "store_packs" ) )
		{
			foreach ( JSONObject jsonPack in json["store_packs"].list )
			{
				if ( jsonPack )
				{
					StorePacks.Add( new ServiceStorePackData( jsonPack ) );
				}
			}
		}
	      // PromoItems and StoreBanner are assigned only when present, so they stay null
	      // otherwise, unlike the lists around them.
	      if( json.HasField( "store_promos" ) )
	      {
	         PromoItems = JSONUtils.ToJSONList<ServicePromoItemData>( json, "store_promos" );
	      }
         if( json.HasField( "store_banner" ) )
         {
			StoreBanner = new ServiceStoreBannerData(json["store_banner"]);
		}
		MaxEnergy = JSONUtils.ToJSONInt( json, "max_energy", 0 );
		WarBondEnergyCost = JSONUtils.ToJSONInt( json, "wb_energy_cost", 0 );
		WarBondStaminaCost = JSONUtils.ToJSONInt( json, "wb_stamina_cost", 0 );
		WarBondShieldCost = JSONUtils.ToJSONInt( json, "wb_shield_cost", 0 );
		// The salvage multiplier defaults to 1, where the other numbers here default to 0.
		CommanderSalvageMultiplier = JSONUtils.ToJSONInt( json, "com_sp_mult", 1 );
		Star2Reward = JSONUtils.ToJSONInt( json, "star2_reward", 0 );
		Star3Reward = JSONUtils.ToJSONInt( json, "star3_reward", 0 );
		MaxStamina = JSONUtils.ToJSONInt( json, "max_stamina", 0 );

		// Both file names fall back to fixed defaults when the server sends none.
		TutorialFile = JSONUtils.ToJSONString( json, "tutorial_file", "tutorial1.xml" );
		MissionFile = JSONUtils.ToJSONString( json, "mission_file", "missions.xml" );

		// Both upgrades start as empty objects, so they are non-null even without store_upgrades
		// or its deck slot entry.
		DeckSlotWBUpgrade = new ServiceUpgradeData();
		DeckSlotGoldUpgrade = new ServiceUpgradeData();
		if( json.HasField( "store_upgrades" ) && json["store_upgrades"].HasField( "2" ) )
		{
			JSONObject store_upgrades = json["store_upgrades"];
			JSONObject deck_slot_upgrades = store_upgrades["2"];
			if( deck_slot_upgrades.HasField( "wb" ) )
			{
				DeckSlotWBUpgrade = new ServiceUpgradeData( deck_slot_upgrades["wb"] );
			}
			if( deck_slot_upgrades.HasField( "gold" ) )
			{
				DeckSlotGoldUpgrade = new ServiceUpgradeData( deck_slot_upgrades["gold"] );
			}
		}

		// Built unconditionally from arena_battle_info, with no HasField check.
		ArenaBattleInfo = new ServiceArenaBattleInfoData(json["arena_battle_info"]);

		rivalsRefreshCost = JSONUtils.ToJSONInt( json, "gold_rivals_cost", 0 );

		
		// Held as DataObject items; only entries with a data field become ServiceReportData, and
		// the rest are dropped.
		reports = new List<DataObject>{};
		// Load latest PvP Reports
		if(json.HasField("latest_reports")) {
			foreach(JSONObject jsonReport in json["latest_reports"].list) {
				if(jsonReport.HasField("data")) {
					reports.Add(new ServiceReportData(jsonReport));
				}
			}
		}

		// Without event_popup the banner stays null and both times stay 0.
		if( json.HasField( "event_popup" ) )
		{	
			EventBanner = JSONUtils.ToJSONString( json["event_popup"], "web_picture", string.Empty );
			EventEndTime = JSONUtils.ToJSONLong( json["event_popup"], "end_time", 0 );
			EventStartTime = JSONUtils.ToJSONLong( json["event_popup"], "start_time", 0 );
		}
		
		News = new List<ServiceNewsData>{};

		if( json.HasField( "news" ) )
		{
			JSONObject allNews = json["news"];

			foreach( JSONObject jsonNews in allNews.list )
			{
				if( jsonNews )
				{
					News.Add( new ServiceNewsData( jsonNews ) );
				}
			}
		}
		
		LatestClientVersion = JSONUtils.ToJSONInt( json, "client_version", 0 );
		iTunesAppID = JSONUtils.ToJSONString( json, "iTunesAppId", string.Empty );
		uaAppID = JSONUtils.ToJSONString( json, "ua_app_key", string.Empty );
		uaAppSecret = JSONUtils.ToJSONString( json, "ua_app_secret", string.Empty );
		// Only the value 1 sets the flag; 0, 2 or a missing field all give false.
		battleToResume = JSONUtils.ToJSONInt( json, "battle_to_resume", 0) == 1;
	}

	public override string ToString()
	{
		// Needs UserData, Cards, Decks and MissionCompletions to be non-null, since it reads a
		// member of each.
		return string.Format( "[InitResponse: UserData={0}, Cards={1}, Decks={2}, MissionCompletions={3}]", UserData.ToString(), Cards.Count, Decks.Count, MissionCompletions.Count );
	}
}

/*
 * Maps the player record from JSON. The JSON constructor hands the object to Map, which runs the
 * base mapping and reads each counter, time and name under its snake_case key. It then converts
 * install_date to a local DateTime and finally builds Flags from the nested "flags" object.
 * Because Map always rebuilds Flags, a record mapped from JSON never keeps the Flags object that
 * the parameterless constructor creates.
 */
using System;
using Tyrant.Utils;

/// <summary>
/// The player record sent as "user_data". Replies may lack it, so Map takes a null json and then
/// leaves every value at its default.
/// </summary>
public class ServiceUserData : ServiceData
{
	public ServiceUserData ()
	{
		// Flags is created so that code reading Flags on an unmapped record does not meet null;
		// strings such as Name stay null until Map runs.
		Flags = new ServiceUserFlagsData ();
	}
	
	public ServiceUserData (JSONObject json)
	{
		Map (json);
	}

	public string Name { get; set; }
	public int Money { get; set; }
	public int Tokens { get; set; }
	public int Energy { get; set; }
	public int Stamina { get; set; }
	/// <summary>
	/// The recharge, stamina and shield times stay raw longs as the server sends them; only
	/// InstallDate is turned into a DateTime.
	/// </summary>
	public long EnergyRechargeTime { get; set; }
	public long StaminaRechargeTime { get; set; }
	public long LastStaminaTime { get; set; }
	public int SalvagePoints { get; set; }
	public int MaxSalvage { get; set; }
	public int MaxCards { get; set; }
	public int NameChanges { get; set; }
	public int Stars { get; set; }
	public int HuntingLevel { get; set; }
	public int HuntingWins { get; set; }
	public int TrophyRating { get; set; }
	public int ArenaRating { get; set; }
	public int ArenaWins { get; set; }
	public int ArenaLosses { get; set; }
	public int CommanderUnlockRarity { get; set; }
	public int PromotionPoints { get; set; }
	public int BaseXP { get; set; }
	public int NextXP { get; set; }
	public int Level { get; set; }
	public string LevelName { get; set; }
	public int TokensBought { get; set; }
	public int TokensSpent { get; set; }
	public long ShieldEndTime { get; set; }
	public int ActiveDeckID { get; set; }
	public DateTime InstallDate { get; set; }
	public int LastUpdateTime { get; set; }
	public ServiceUserFlagsData Flags { get; set; }

	public override void Map (JSONObject json)
	{
		base.Map (json);
		
		Name = JSONUtils.ToJSONString (json, "name", string.Empty);
		Money = JSONUtils.ToJSONInt (json, "money", 0);
		Tokens = JSONUtils.ToJSONInt (json, "tokens", 0);
		Energy = JSONUtils.ToJSONInt (json, "energy", 0);
		Stamina = JSONUtils.ToJSONInt (json, "stamina", 0);
		EnergyRechargeTime = JSONUtils.ToJSONLong (json, "energy_recharge_time", 0);
		StaminaRechargeTime = JSONUtils.ToJSONLong (json, "stamina_recharge_time", 0);
		LastStaminaTime = JSONUtils.ToJSONLong (json, "last_stamina_time", 0);
		// SalvagePoints is read from the key "salvage", not "salvage_points".
		SalvagePoints = JSONUtils.ToJSONInt (json, "salvage", 0);
		MaxSalvage = JSONUtils.ToJSONInt (json, "max_salvage", 0);
		MaxCards = JSONUtils.ToJSONInt (json, "max_cards", 0);
		NameChanges = JSONUtils.ToJSONInt (json, "name_changes", 0);
		Stars = JSONUtils.ToJSONInt (json, "stars", 0);
		HuntingLevel = JSONUtils.ToJSONInt (json, "hunting_level", 0);
		HuntingWins = JSONUtils.ToJSONInt (json, "hunting_wins", 0);
		TrophyRating = JSONUtils.ToJSONInt (json, "trophy_rating", 0);
		ArenaRating = JSONUtils.ToJSONInt (json, "arena_rating", 0);
		ArenaWins = JSONUtils.ToJSONInt (json, "arena_wins", 0);
		ArenaLosses = JSONUtils.ToJSONInt (json, "arena_losses", 0);
		CommanderUnlockRarity = JSONUtils.ToJSONInt (json, "commander_unlock_rarity", 0);
		PromotionPoints = JSONUtils.ToJSONInt (json, "promotion_points", 0);
		BaseXP = JSONUtils.ToJSONInt (json, "base_xp", 0);
		NextXP = JSONUtils.ToJSONInt (json, "next_xp", 0);
		Level = JSONUtils.ToJSONInt (json, "level", 0);
		LevelName = JSONUtils.ToJSONString (json, "level_name", string.Empty);
		TokensBought = JSONUtils.ToJSONInt (json, "tokens_bought", 0);
		TokensSpent = JSONUtils.ToJSONInt (json, "tokens_spent", 0);
		ShieldEndTime = JSONUtils.ToJSONLong (json, "shield_end_time", 0);
		ActiveDeckID = JSONUtils.ToJSONInt (json, "active_deck_id", 0);
		// install_date is a unix time in seconds; the player compares it with the local clock.
		InstallDate = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds (JSONUtils.ToJSONLong (json, "install_date", 0)).ToLocalTime ();
		// Read as an int, unlike the long recharge, stamina and shield times above.
		LastUpdateTime = JSONUtils.ToJSONInt (json, "last_update_time", 0);
		// The json ? … : null test keeps a null json from being indexed; ServiceUserFlagsData then
		// gets null and maps it the same way this class maps a null json.
		Flags = new ServiceUserFlagsData (json ? json.GetField ("flags") : null);
	}
}

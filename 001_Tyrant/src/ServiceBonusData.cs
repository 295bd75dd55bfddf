/*
 * Holds one reward amount per kind and reports which kind the reward is.
 */
using Tyrant.Utils;

public class ServiceBonusData : ServiceData
{
	public enum TBonus { Money, Tokens, Card, SalvagePoints, None };

	public int Money { get; set; }
	public int Tokens { get; set; }
	public int CardID { get; set; }
	public int SalvagePoints { get; set; }

	/// <summary>
	/// Checks in fixed order and returns the first positive amount: Money 0, Tokens 5 and CardID 12
	/// gives Tokens; all zero or negative gives None.
	/// </summary>
	public TBonus BonusType { get{
			if( Money > 0 ) return TBonus.Money;
			if( Tokens > 0 ) return TBonus.Tokens;
			if( CardID > 0 ) return TBonus.Card;
			if( SalvagePoints > 0 ) return TBonus.SalvagePoints;

			return TBonus.None;
		} }

	// Dummy Constructor
	public ServiceBonusData(){}
	public ServiceBonusData( JSONObject json )
	{
		Map( json );
	}

	public override void Map( JSONObject json )
	{
		base.Map( json );

		Money = JSONUtils.ToJSONInt( json, "money", 0 );
		Tokens = JSONUtils.ToJSONInt( json, "tokens", 0 );
		CardID = JSONUtils.ToJSONInt( json, "card", 0 );
		SalvagePoints = JSONUtils.ToJSONInt( json, "salvage", 0 );
	}
}

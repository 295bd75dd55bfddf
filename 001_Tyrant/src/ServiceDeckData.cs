/*
 * Parses a saved deck: its id, name and commander, plus a card list built from the "cards" object.
 * In that object each key is a card id and each value is a quantity stored as a string.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class ServiceDeckData : ServiceData
{
	public ServiceDeckData ()
	{
		Cards = new List<ServiceCardData> ();
	}
	
	public ServiceDeckData (JSONObject json)
	{
		Map (json);
	}
	
	public int DeckID { get; set; }
	public string Name { get; set; }
	public int CommanderID { get; set; }
	public List<ServiceCardData> Cards { get; set; }

	public override void Map(JSONObject json)
	{
		base.Map(json);

		DeckID = JSONUtils.ToJSONInt(json, "deck_id", 0);
		Name = JSONUtils.ToJSONString(json, "name", string.Empty);
		
		CommanderID = JSONUtils.ToJSONInt(json, "commander_id", 0);
		
		// Keys and values are paired by position, so {"1001":"2"} becomes CardID 1001 with
		// Quantity 2; a non-numeric key or value makes Convert.ToInt32 throw FormatException.
		Cards = new List<ServiceCardData>();
		int cardIndex = 0;
		JSONObject cards = json.GetField("cards");
		if(cards && cards.keys.Count > 0)
		{
			foreach(JSONObject card in cards.list)
			{
				ServiceCardData cardData = new ServiceCardData();
				cardData.CardID = System.Convert.ToInt32(cards.keys[cardIndex].ToString());
				cardData.Quantity = System.Convert.ToInt32(card.str);
				Cards.Add(cardData);
				
				cardIndex++;
			}
		}
	}

	public override string ToString ()
	{
		// Only the first card appears in the text, or "no card data" when the list is empty.
		return string.Format ("[ServiceDeckData: DeckID={0}, Name={1}, CommanderID={2}, Cards={3}]", DeckID, Name, CommanderID, Cards.Count>0 ? Cards[0].CardID + ", " + Cards[0].Quantity : "no card data");
	}
}

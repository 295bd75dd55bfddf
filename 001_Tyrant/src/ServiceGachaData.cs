/*
 * Parses a gacha offer: its id, name, banner, end time and cost, and its card pool. Map first
 * builds one ServiceCardData per "card" entry with NumUsed at 0. It then reads "cards_received", a
 * keyed object, to fill NumUsed on the matching pool cards.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class ServiceGachaData : ServiceData
{
	/// <summary>
	/// Declared as DataObject but filled only with ServiceCardData, so the code casts the entries
	/// back.
	/// </summary>
	public List<DataObject> Cards;
	
	public ServiceGachaData() {}
	
	public ServiceGachaData(JSONObject json)
	{
		Map (json);
	}

	
	public int ID { get; set; }
	public string Name { get; set; }
	public string WebBanner { get; set; }
	public long EndTime { get; set;}
	public int Cost { get; set; }
	
	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		ID = JSONUtils.ToJSONInt(json, "id", 0);
		Name = JSONUtils.ToJSONString(json, "name", string.Empty);
		WebBanner = JSONUtils.ToJSONString(json, "web_banner", string.Empty);
		EndTime = JSONUtils.ToJSONLong (json, "end_time", 0 );
		Cost = JSONUtils.ToJSONInt(json, "wb_cost", 0);
		
		Cards = new List<DataObject>();
		JSONObject cards = json.GetField("card");
		if (cards && cards.list.Count > 0) {
			foreach (JSONObject card in cards.list) {
				ServiceCardData cardData = new ServiceCardData();
				cardData.CardID = JSONUtils.ToJSONInt(card,"id", 0);
				cardData.Quantity = JSONUtils.ToJSONInt(card, "count", 0);
				cardData.NumUsed = 0;
				
				Cards.Add(cardData);
			}
		}
		
		int i = 0;
		JSONObject received = json.GetField("cards_received");
		if (received && received.keys.Count > 0) {
			foreach (JSONObject rec in received.list) {
				// Each received key is matched to a pool card by comparing ids as strings;
				// {"2001":"1"} sets NumUsed to 1 on card 2001, and a key with no match is skipped.
				int cardIndex = Cards.FindIndex(c => ((ServiceCardData)c).CardID.ToString() == received.keys[i].ToString());
				if (cardIndex != -1) {
					((ServiceCardData)Cards[cardIndex]).NumUsed = System.Convert.ToInt32(rec.str);
				}
				
				i++;
			}
		}
		
		return;
	}
}

/*
 * Parses an upgrade purchase reply into user data, store packs, promo cards and the two deck slot
 * upgrade offers under store_upgrades key 2, one for wb and one for gold. List entries that
 * convert to false are skipped, and both upgrade offers default to empty objects.
 */
using System.Collections.Generic;
using Tyrant.Utils;

using Tyrant;

    public class BuyUpgradeResponse : GameServiceResponse
	{
		public BuyUpgradeResponse ()
        {
		}

        public BuyUpgradeResponse(JSONObject json) : base(json)
        {
            // user_data is read unconditionally, so this constructor always creates a new UserData
            // object.
            UserData = new ServiceUserData(json.GetField("user_data"));

            StorePacks = new List<ServiceStorePackData>();

            if (json.HasField("store_packs"))
            {
                foreach (var el in json.GetField("store_packs").list)
                {
                    // Entries converting to false are skipped, so StorePacks can be shorter than
                    // store_packs.
                    if (el)
                    {
                        StorePacks.Add(new ServiceStorePackData(el));
                    }
                }
            }

            PromoCards = new List<ServicePromoCardData>();

            if (json.HasField("promo_cards"))
            {
                foreach (var el in json.GetField("promo_cards").list)
                {
                    if (el)
                    {
                        PromoCards.Add(new ServicePromoCardData(el));
                    }
                }
            }

            // Set before the check so that callers get empty upgrades, not null, when
            // store_upgrades, its deck slot entry or either currency is absent.
            DeckSlotWBUpgrade = new ServiceUpgradeData();
            DeckSlotGoldUpgrade = new ServiceUpgradeData();

            // Both conditions must hold before GetField is used, so a store_upgrades without key 2
            // leaves the empty defaults in place.
            if (json.HasField("store_upgrades") && json.GetField("store_upgrades").HasField("2"))
            {

                var upgradesJson = json.GetField("store_upgrades");

                // pull deck store info for purchasing a new deck, store_upgrades: "2": { "gold": { ... } } }
                var deckUpgradesJson = upgradesJson.GetField("2");
                // wb and gold are checked separately: a reply carrying only gold still fills
                // DeckSlotGoldUpgrade while DeckSlotWBUpgrade keeps its empty default.
                if (deckUpgradesJson.HasField("wb"))
                {
                    DeckSlotWBUpgrade = new ServiceUpgradeData(deckUpgradesJson.GetField("wb"));
                }
                if (deckUpgradesJson.HasField("gold"))
                {
                    DeckSlotGoldUpgrade = new ServiceUpgradeData(deckUpgradesJson.GetField("gold"));
                }

            }

        }
		
		public ServiceUserData UserData { get; set; }
		
		public List<ServiceStorePackData> StorePacks { get; set; }
		
	    public List<ServicePromoCardData> PromoCards { get; set; }

        public ServiceUpgradeData DeckSlotWBUpgrade { get; set; }
        public ServiceUpgradeData DeckSlotGoldUpgrade { get; set; }
	}

/*
 * Parses purchase-style replies into owned cards, newly granted cards, items, store packs, promos,
 * a banner and energy and stamina caps. Several purchase responses reuse it by passing their JSON
 * straight to this constructor. The JSON constructor always creates the card, new card, item and
 * pack lists, while PromoItems and StoreBanner stay null when their keys are missing.
 */
using System;
using System.Collections.Generic;
using Tyrant.Utils;

    public class BuyResponse : GameServiceResponse
    {
		public BuyResponse ()
		{
			// Parameterless construction gives only empty Cards and Items; the other lists remain
			// null.
			Cards = new List<ServiceCardData>();
			Items = new List<ServiceItemData>();
		}
		
        public BuyResponse (JSONObject json) : base(json)
        {
            if (json.HasField("user_data"))
            {
                this.UserData = new ServiceUserData(json.GetField("user_data"));
            }

            Cards = new List<ServiceCardData>();

			// Shared positional index: user_cards is an object whose keys are card IDs, so the
			// i-th value pairs with the i-th key.
			var i = 0;
			var cards = json.GetField("user_cards");
			if(cards != null)
			{
	            foreach (JSONObject el in cards.list)
	            {
	                if (el)
	                {
	                    Cards.Add(new ServiceCardData(System.Convert.ToInt32(cards.keys[i]), el));
	                }
	                // Advances even for skipped entries so later values stay paired with their own
	                // keys; keys 1001 and 1002 give the second value ID 1002, not 1001.
	                i++;
	            }			
			}
            

            NewCards = new List<ServiceCardData>();

            var newCards = JSONUtils.ToJSONIntList(json, "new_cards");

            if (newCards != null)
            {
                // Each listed ID becomes its own entry with quantity 1, marked new, so new_cards
                // [7, 7] yields two entries, not one with quantity 2.
                foreach (var newCard in newCards)
                {
                    var cardData = new ServiceCardData();
                    cardData.CardID = newCard;
                    cardData.Quantity = 1;
                    cardData.IsNew = true;
                    NewCards.Add(cardData);
                }     
            }

            // 0 when new_commander is absent.
            NewCommander = JSONUtils.ToJSONInt(json, "new_commander", 0);

            Items = new System.Collections.Generic.List<ServiceItemData>();
			
            if (json.HasField("user_items"))
            {
                // The index is reset because user_items uses the same key-to-value pairing as
                // user_cards.
                i = 0;
                var items = json.GetField("user_items");
                foreach (var el in items.list)
                {
                    if (el.Key != null)
                    {
                        this.Items.Add(new ServiceItemData(System.Convert.ToInt32(items.keys[i]), el));
                    }
                    i++;
                }
            }

            StorePacks = new List<ServiceStorePackData>();

            if (json.HasField("store_packs"))
            {
                foreach (var el in json.GetField("store_packs").list)
                {
                    if (el)
                    {
                        StorePacks.Add(new ServiceStorePackData(el));
                    }
                }
            }

			// There is no else branch, so without store_promos PromoItems stays null.
			if(json.HasField("store_promos"))
			{
                PromoItems = JSONUtils.ToJSONList<ServicePromoItemData>(json, "store_promos");
			}

            if (json.HasField("store_banner"))
            {
                StoreBanner = new ServiceStoreBannerData(json.GetField("store_banner"));
            }

            MaxEnergy = JSONUtils.ToJSONInt(json, "max_energy", 0);
            MaxStamina = JSONUtils.ToJSONInt(json, "max_stamina", 0);
        }
		
		public ServiceUserData UserData { get; set; }

        public List<ServiceCardData> Cards { get; set; }

        public List<ServiceCardData> NewCards { get; set; }

        public int NewCommander { get; set; }

        public List<ServiceItemData> Items { get; set; } 

        public List<ServicePromoItemData> PromoItems { get; set; }

        public List<ServiceStorePackData> StorePacks { get; set; }

        public ServiceStoreBannerData StoreBanner { get; set; }

        public int MaxEnergy { get; set; }

        public int MaxStamina { get; set; }

        public override string ToString()
		{
			return string.Format("[BuyResponse: UserData={0}, Cards={1}]", UserData, Cards);
		}
		
	}

/*
 * Parses store contents into packs, an optional banner and promo items. After JSON parsing
 * StorePacks and PromoItems are never null.
 */
using System.Collections.Generic;

using Tyrant.Utils;

	public class GetStoreDataResponse : GameServiceResponse
	{
		/// <summary>
		/// Leaves all three properties null.
		/// </summary>
		public GetStoreDataResponse ()
		{
		}

	    public List<ServicePromoItemData> PromoItems { get; set; }

	    public List<ServiceStorePackData> StorePacks { get; set; }

        public ServiceStoreBannerData StoreBanner { get; set; }

	    public GetStoreDataResponse(JSONObject json) : base(json)
		{
			StorePacks = new List<ServiceStorePackData>();

            if (json.HasField("store_packs"))
            {
                foreach (var el in json.GetField("store_packs").list)
                {
                    // Entries converting to false are skipped.
                    if (el)
                    {
                        StorePacks.Add(new ServiceStorePackData(el));
                    }
                }
            }

            if (json.HasField("store_banner"))
            {
                // StoreBanner stays null when store_banner is absent.
                StoreBanner = new ServiceStoreBannerData(json.GetField("store_banner"));
            }

		    if (json.HasField("store_promos"))
                {
                    PromoItems = JSONUtils.ToJSONList<ServicePromoItemData>(json, "store_promos");
		    }
		    else
		    {
		        // Unlike BuyResponse, PromoItems here is an empty list rather than null when
		        // store_promos is missing.
		        PromoItems = new List<ServicePromoItemData>();
		    }
		}
	}

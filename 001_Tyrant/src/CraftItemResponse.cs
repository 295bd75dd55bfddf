/*
 * Crafting reply that reuses BuyResponse parsing for cards, items and store data.
 */
using Tyrant.Utils;

    public class CraftItemResponse : BuyResponse
	{
		public CraftItemResponse ()
		{
		}

        public CraftItemResponse(JSONObject json) : base(json)
        {

        }
	}

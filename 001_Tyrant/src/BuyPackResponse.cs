/*
 * Pack purchase reply; all parsing is inherited unchanged from BuyResponse.
 */
using Tyrant.Utils;

    public class BuyPackResponse : BuyResponse
	{
		public BuyPackResponse ()
        {
		}

        public BuyPackResponse(JSONObject json)
            : base(json)
        {
        }
	}

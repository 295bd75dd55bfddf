using Tyrant.Utils;

	/// <summary>
	/// All parsing happens in BuyResponse.
	/// </summary>
	public class BuyStorePromoItemResponse : BuyResponse
	{

        public BuyStorePromoItemResponse() : base()
        {
        }

        public BuyStorePromoItemResponse(JSONObject json) : base(json)
        {
        }
	}

/*
 * Reads the identifiers array into a public list of purchase identifier objects through
 * JSONUtils.ToJSONList; nothing is parsed beyond the base fields.
 */
using System.Collections.Generic;

using Tyrant.Utils;

	public class GetPurchaseIdentifiersResponse : GameServiceResponse
	{
		public GetPurchaseIdentifiersResponse ()
        {
        }

        public GetPurchaseIdentifiersResponse(JSONObject json) : base(json)
        {
            Identifiers = JSONUtils.ToJSONList<ServicePurchaseIdentifierData>(json, "identifiers");
        }
		
	    public List<ServicePurchaseIdentifierData> Identifiers;
	}

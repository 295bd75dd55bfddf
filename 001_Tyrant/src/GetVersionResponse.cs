/*
 * Version reply that adds nothing beyond the base constructor's parsing and version check.
 */
using Tyrant.Utils;

    public class GetVersionResponse : GameServiceResponse
	{
	    public GetVersionResponse()
	    {
	    }

        public GetVersionResponse(JSONObject json)
            : base(json)
	    {

	    }
	}

/*
 * Cancel-arena reply that adds no fields; it only logs the raw JSON.
 */
using Tyrant.Utils;
using UnityEngine;

	public class CancelArenaResponse : GameServiceResponse
	{
		public CancelArenaResponse ()
		{
		}
		public CancelArenaResponse(JSONObject json) : base(json)
		{
            Debug.Log("parsing cancel arena response: " + json.ToString());
		}
	}

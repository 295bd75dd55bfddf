/*
 * Holds a hand position; only the JSON constructor reads "x" and "y", after the base records the
 * raw JSON.
 */
using UnityEngine;
using Tyrant.Utils;

public class ServiceHandPosData : ServiceData
{
	public ServiceHandPosData ()
	{
	}
	
	public ServiceHandPosData (JSONObject json) : base(json)
	{
		X = JSONUtils.ToJSONInt (json, "x", 0);
		Y = JSONUtils.ToJSONInt (json, "y", 0);
	}
	
	public int X { get; set; }
	public int Y { get; set; }
}

/*
 * Parses the fields shared by server replies: time stamp, version, success flag, error messages,
 * warnings and daily bonus info. Map fills each with a default, and the two text properties join
 * the message and warning lists on demand.
 */
using System;
using System.Collections.Generic;
using Tyrant.Utils;

public class ServiceBasicData : ServiceData
{
	public string TimeStamp { get; set; }
	public string AllWarnings { get{
			if( Warnings == null || Warnings.Count == 0)return "";
			string allWarnings = "";
			foreach(ServiceWarningData warning in Warnings) {
				allWarnings += warning.Message;
			}
			return allWarnings;
		} }
	public string ResultMessage { get{ 
			// Messages are joined with no separator, so ["a", "b"] gives "ab"; a null or empty
			// list gives an empty string.
			if( ResultMessages == null || ResultMessages.Count == 0)return "";
			string resultMsg = "";
			foreach(string errorMsg in ResultMessages) {
				resultMsg += errorMsg;
			}
			return resultMsg;
		} }
	public string Version { get; set; }

	public bool Result { get; set; }
	public List<string> ResultMessages { get; set; } 	// Error Messages
	public List<ServiceWarningData> Warnings { get; set; }

	public bool DailyBonus { get; set; }
	public int DailyBonusConsecutiveDays { get; set; }

	// Dummy Constructor
	public ServiceBasicData() {}
	public ServiceBasicData( JSONObject json )
	{
		Map( json );
	}

	public override void Map( JSONObject json )
	{
		base.Map( json );

		TimeStamp = JSONUtils.ToJSONString( json, "time", string.Empty );
		Version = JSONUtils.ToJSONString( json, "version", string.Empty );
		// A reply without a result field counts as a success.
		Result = JSONUtils.ToJSONBool( json, "result", true  );
		ResultMessages = JSONUtils.ToJSONStringList( json, "result_message" );
		DailyBonus = JSONUtils.ToJSONBool(json, "daily_bonus", false);
		// Reads the same daily_bonus key as DailyBonus, once as a bool and once as an int.
		DailyBonusConsecutiveDays = JSONUtils.ToJSONInt(json, "daily_bonus", 0);

		// Any invalid_credentials field, whatever its value, replaces Version with a fixed marker
		// string.
		if( json.HasField("invalid_credentials") ) // Invalid credentials
		{
			Version = "INVALID CREDENTIALS";
		}

		// Warnings is a list after every Map, empty when the field is missing.
		Warnings = new List<ServiceWarningData>();
		if( json.HasField( "warnings" ) )
		{
			foreach( JSONObject jsonWarning in json["warnings"].list )
			{
				Warnings.Add( new ServiceWarningData( jsonWarning ) );
			}
		}
	}

	public override string ToString()
	{
		return string.Format( "[ServiceBasicData: TimeStamp={0}, Version={1}, Result={2}, ResultMessages={3}, Warnings={4}, DailyBonus={5}, AllWarnings={6}, ResultMessage={7}]", TimeStamp, Version, Result, ResultMessages, Warnings, DailyBonus, AllWarnings, ResultMessage );
	}
}

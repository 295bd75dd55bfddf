/*
 * Reads the reply to claiming the daily bonus: the bonus result and updated user data.
 */
using Tyrant.Utils;

public class UseDailyBonusResponse : GameServiceResponse
{
	public ServiceUserData UserData;
	public ServiceBonusResultData BonusResult { get; set; }

	public UseDailyBonusResponse() { }
	public UseDailyBonusResponse( JSONObject json ) : base( json )
	{
		// Both parts are read without HasField checks.
		BonusResult = new ServiceBonusResultData( json["bonus_result"] );	
		this.UserData = new ServiceUserData( json["user_data"] );
	}

}

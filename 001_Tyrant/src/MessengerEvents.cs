/// <summary>
/// Event names; each equals the literal its broadcaster sends.
/// </summary>
public static class MessengerEvents
{
	/// <summary>
	/// As const strings, these values are compiled into every assembly that uses them, so a changed
	/// value reaches listeners elsewhere only after each of those assemblies is rebuilt.
	/// </summary>
	public const string COMBAT_STARTED = "COMBAT_STARTED";
	public const string COMBAT_UPDATED = "COMBAT_UPDATED";
	public const string COMBAT_ERROR = "COMBAT_ERROR";
	public const string COMBAT_BANTER_COMPLETE = "COMBAT_BANTER_COMPLETE";
	public const string COMBAT_CARD_SELECTED = "COMBAT_CARD_SELECTED";
	public const string COMBAT_ESCALATE_POLLING = "COMBAT_ESCALATE_POLLING";
	public const string COMBAT_SURRENDER_REQUESTED = "COMBAT_SURRENDER_REQUESTED";
	public const string COMBAT_SURRENDER_CONFIRMED = "COMBAT_SURRENDER_CONFIRMED";
	public const string COMBAT_SURRENDER_CANCELED = "COMBAT_SURRENDER_CANCELED";
	public const string COMBAT_OUTCOME_CONFIRMED = "COMBAT_OUTCOME_CONFIRMED";
	public const string PLAYER_SETTING_UPDATED = "PLAYER_SETTING_UPDATED";
	public const string BACK_BUTTON_PRESSED = "BACK_BUTTON_PRESSED";
}

/// <summary>
/// Settings record with no behavior: string identifiers and keys plus int fields, defaulting to
/// null and zero.
/// </summary>
public struct SollenexSettings
{
	public string apiDomain;
	public int debug;
	public int autoReposition;
	public int windowPausesUnity;
	public int windowPausesSound;
	public int showSystemUi;
	public string keenProjectId;
	public string keenWriteKey;
	public string appleId;
	public string adxId;
	public int setAdxUpgrade;
	public string autoAnalyticsMode;
}

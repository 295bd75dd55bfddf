/*
 * Remote notification kinds whose values occupy separate bits, so they can be OR-combined.
 */
using UnityEngine;

public enum P31RemoteNotificationType
{
	None,
	Badge,
	Sound,
	/// <summary>
	/// Alert is set to 4, so Badge, Sound and Alert together make 7.
	/// </summary>
	Alert = 4
}

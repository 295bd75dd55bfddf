/*
 * Download states numbered 0 through 5 in declaration order, from Waiting to Cancelled.
 */
using UnityEngine;

public enum StoreKitDownloadState
{
	Waiting,
	Active,
	Paused,
	Finished,
	Failed,
	Cancelled
}

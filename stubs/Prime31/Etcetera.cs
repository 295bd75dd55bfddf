// Stands in for the Prime31 Etcetera plug-in (native alerts, review prompt, web page, badge and
// remote-notification registration). There is no device here: calls are logged, nobody answers
// an alert and no registration happens, so the events are never raised.
using System;
using System.Collections;
using UnityEngine;

public class EtceteraBinding
{
    public static void askForReview(int launchCount, int hoursBetweenPrompts, string title, string message, string iTunesAppId)
    {
        Debug.Log("Etcetera: review prompt not shown: " + title);
    }

    // The flags come as the game's P31RemoteNotificationType.
    public static void registerForRemoteNotifcations(Enum types)
    {
        Debug.Log("Etcetera: no remote notifications here (" + types + ")");
    }

    public static void setBadgeCount(int badgeCount)
    {
    }

    public static void setUrbanAirshipCredentials(string appKey, string appSecret)
    {
    }

    public static void showAlertWithTitleMessageAndButton(string title, string message, string buttonTitle)
    {
        Debug.Log("Etcetera alert: " + title + ": " + message + " [" + buttonTitle + "]");
    }

    public static void showWebPage(string url, bool showControls)
    {
        Debug.Log("Etcetera: web page not shown: " + url);
    }
}

public class EtceteraManager
{
    public static string deviceToken;

    public static event Action<string> alertButtonClickedEvent;
    public static event Action<string> remoteRegistrationSucceededEvent;
    public static event Action<string> remoteRegistrationFailedEvent;
    public static event Action urbanAirshipRegistrationSucceededEvent;
    public static event Action<string> urbanAirshipRegistrationFailedEvent;
    public static event Action<IDictionary> remoteNotificationReceivedEvent;
}

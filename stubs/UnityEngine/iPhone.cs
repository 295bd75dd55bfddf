// Stand-in for the Unity engine's iPhone-only services: iPhone.generation (this is not an
// iPhone) and the local notifications of NotificationServices, which a desktop player does not
// show.
using System;

namespace UnityEngine
{
    public enum iPhoneGeneration
    {
        Unknown = 0,
        iPhone4S = 17,
        iPhone5 = 18
    }

    public static class iPhone
    {
        public static iPhoneGeneration generation { get { return iPhoneGeneration.Unknown; } }
    }

    public sealed class LocalNotification
    {
        public DateTime fireDate { get; set; }

        public string alertBody { get; set; }

        public int applicationIconBadgeNumber { get; set; }
    }

    public static class NotificationServices
    {
        public static void ScheduleLocalNotification(LocalNotification notification)
        {
        }

        public static void CancelAllLocalNotifications()
        {
        }

        public static void ClearLocalNotifications()
        {
        }
    }
}

/*
 * Turns a count of seconds into display text in three styles: a zero-padded clock, a full list of
 * days, hours, minutes and seconds, and a short form that keeps two units. Each method takes off
 * the largest unit with Math.Floor on a double, keeps the remainder with %, and moves down to the
 * next unit. A negative count gets a fixed zero string instead.
 */
using System;

public class FormatUtils
{
    /// <summary>
    /// Takes in a time in seconds and converts to
    /// HH:MM:SS format (if >= 1 hour) or to
    /// MM:SS format (if < 1 hour)
    /// </summary>
    public static string TimeDigital(long time)
    {
        // Working in double lets Floor and % yield whole-number doubles that print with no
        // decimals. For example, 3725 gives hours 1, then remainder 125, minutes 2 and seconds 5,
        // so the result is "01:02:05".
        var total = (double)time;

        var ticksPerHour = 3600;
        
        var hours = Math.Floor(total / ticksPerHour);
        total = total % ticksPerHour;
        
        var ticksPerMinute = 60;
        
        var minutes = Math.Floor(total / ticksPerMinute);
        total = total % ticksPerMinute;
        
        // Padding only adds a zero under 10, so a large hour count prints in full. For example,
        // 360000 seconds gives "100:00:00".
        var hoursText = hours < 10 ? "0" + hours : "" + hours;
        var minutesText = minutes < 10 ? "0" + minutes : "" + minutes;
        var secondsText = total < 10 ? "0" + total : "" + total;

        // For a negative count the parts worked out above are thrown away.
        if (time < 0)
            return "00:00";
        
        // Any count from 3600 up takes the three-field form. Below that, 125 gives "02:05".
        if (hours > 0)
            return hoursText + ":" + minutesText + ":" + secondsText;
        
        return minutesText + ":" + secondsText;
    }

    public static string TimeFull(long time)
    {
        var total = (double)time;

        // 86400 seconds per day.
        var ticksPerDay = 24 * 60 * 60;

        var days = Math.Floor(total / ticksPerDay);
        total = total % ticksPerDay;

        var ticksPerHour = 3600;

        var hours = Math.Floor(total / ticksPerHour);
        total = total % ticksPerHour;

        var ticksPerMinute = 60;

        var minutes = Math.Floor(total / ticksPerMinute);
        total = total % ticksPerMinute;

        if (time < 0)
            return "0s";

        // Only the largest nonzero unit picks the form, and the lower units stay even when they
        // are zero. For example, 86400 gives "1d, 0h, 0m, 0s".
        if (days > 0)
            return "" + days + "d, " + hours + "h, " + minutes + "m, " + total + "s";

        if (hours > 0)
            return "" + hours + "h, " + minutes + "m, " + total + "s";

        if (minutes > 0)
            return "" + minutes + "m, " + total + "s";

        return "" + total + "s";
    }

    public static string TimeConcise(long time)
    {
        var total = (double)time;

        var ticksPerDay = 24 * 60 * 60;

        var days = Math.Floor(total / ticksPerDay);
        total = total % ticksPerDay;

        var ticksPerHour = 3600;

        var hours = Math.Floor(total / ticksPerHour);
        total = total % ticksPerHour;

        var ticksPerMinute = 60;

        var minutes = Math.Floor(total / ticksPerMinute);
        total = total % ticksPerMinute;

        if (time < 0)
            return "0s";

        // Keeps only the top unit and the one under it, with no rounding. For example, 90061 (1
        // day, 1 hour, 1 minute, 1 second) gives "1d, 1h".
        if (days > 0)
            return "" + days + "d, " + hours + "h";

        if (hours > 0)
            return "" + hours + "h, " + minutes + "m";

        if (minutes > 0)
            return "" + minutes + "m, " + total + "s";

        return "" + total + "s";
    }
}

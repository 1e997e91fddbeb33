/*
 * Converts between DateTime and whole seconds since the Unix epoch, and formats such a count as
 * the current culture's short date and time.
 */
using System;
using UnityEngine;

public static class GameTimeManager 
{
    static readonly DateTime epochStartTime = new DateTime(1970, 1, 1);

    public static string GetFormattedStringFromEpochTime(int seconds) 
    {
        DateTime time = GetTimeFromEpochTime(seconds);
        return time.ToShortDateString() + " " + time.ToShortTimeString(); 
    }

    public static int GetEpochTime()
    {
        TimeSpan dateTimeDifferenceInSeconds = DateTime.UtcNow - epochStartTime;
        // Fractional seconds are dropped by the int cast.
        int seconds = (int)(dateTimeDifferenceInSeconds.TotalSeconds);
        return seconds;
    }

    public static DateTime GetTimeFromEpochTime(int epochSeconds)
    {
        // The value is UTC clock time but carries an unspecified kind, so the formatted string
        // shows UTC rather than local time.
        return epochStartTime.AddSeconds(epochSeconds);
    }
}

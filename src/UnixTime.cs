/*
 * Converts between DateTime values and whole seconds since the Unix epoch, and Now is built on
 * FromDateTime.
 */
using System;

public static class UnixTime
{
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static long Now()
    {
        DateTime utcNow = DateTime.UtcNow;
        return FromDateTime(utcNow);
    }

    public static DateTime FromUnixTime(long unixTime)
    {
        return UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
    }

    public static long FromDateTime(DateTime dateTime)
    {
        // ToUniversalTime treats an Unspecified-kind value as local.
        double utc = (dateTime.ToUniversalTime() - UNIX_EPOCH).TotalSeconds;
        // The cast truncates toward zero and drops fractional seconds.
        return (long)utc;
    }
}

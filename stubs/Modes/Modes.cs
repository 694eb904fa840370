// Stand-in for the Modes server's client library: its enums and time conversion.
using System;

namespace Modes
{
    public enum SyncZone
    {
        MainZone
    }

    public enum TreeContent
    {
        Normal
    }

    public enum ModesTaskType
    {
        Vsvgo = 0,
        Rsv = 1,
        Ou = 2
    }

    /// <summary>
    /// Local headquarters time is this machine's local zone; system time is Moscow time.
    /// </summary>
    public static class TimeConverter
    {
        private static readonly TimeZoneInfo SystemZone = TimeZoneInfo.FindSystemTimeZoneById("Europe/Moscow");

        public static DateTime LocalHqToSystemEx(DateTime date)
        {
            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(date, DateTimeKind.Local), TimeZoneInfo.Local, SystemZone);
        }

        public static DateTime SystemToLocalHqEx(DateTime date)
        {
            return TimeZoneInfo.ConvertTime(DateTime.SpecifyKind(date, DateTimeKind.Unspecified), SystemZone, TimeZoneInfo.Local);
        }
    }
}

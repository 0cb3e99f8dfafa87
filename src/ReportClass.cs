using System;
using System.Collections.Generic;
using System.Linq;

namespace galdevel
{
    /// <summary>
    /// Builds the time window and device filter that the syslog views put into their SQL.
    /// </summary>
    public class ReportClass
    {
        /// <summary>
        /// Returns the window that ends at Time as Unix epoch seconds, the form events.timecollected
        /// holds: 600 seconds for Last10Minutes, 86,400 for Last24Hours.
        /// </summary>
        public static ReportTime SetPredefinedReportTime(PredefinedReportTime TimeRange, DateTime Time)
        {
            ReportTime rT = new ReportTime();
            rT.TimeTo = new DateTimeOffset(Time).ToUnixTimeSeconds();
            rT.TimeFrom = rT.TimeTo - (TimeRange == PredefinedReportTime.Last10Minutes ? 600 : 86400);
            return rT;
        }

        /// <summary>
        /// Turns dotted IPv4 addresses into the numbers stored in events.device, for example
        /// 192.168.1.1 gives "evt.device in (3232235777)". An entry that is not an IPv4 address
        /// throws, so only numbers reach the SQL text.
        /// </summary>
        public static string ViewSQLDeviceIPToString(List<string> Devices)
        {
            return "evt.device in (" + string.Join(",", Devices.Select(IPToNumber)) + ")";
        }

        private static long IPToNumber(string IPAddress)
        {
            byte[] octets = IPAddress.Split('.').Select(byte.Parse).ToArray();
            if (octets.Length != 4)
            {
                throw new FormatException("Not an IPv4 address: " + IPAddress);
            }
            return ((long)octets[0] << 24) + (octets[1] << 16) + (octets[2] << 8) + octets[3];
        }
    }
}

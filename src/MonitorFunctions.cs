/*
 * Turns the monitor rows returned by DBMonitors.DBGetAllMonitorsWithStatusWarning into
 * MonitorAvailabilityInfo objects. Columns are mapped by position, and the numeric status code is
 * mapped onto MonitorStatus.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using static galdevel.ClassEnums;

namespace galdevel
{
    public class MonitorFunctions
    {

        public static List<MonitorAvailabilityInfo> getAllMonitorsWithStatusWarning(string mConnectionsString)
        {
            DataSetData ds;
            List<MonitorAvailabilityInfo> listMonitors = new List<MonitorAvailabilityInfo>();

            try
            {
                ds = DBMonitors.DBGetAllMonitorsWithStatusWarning(mConnectionsString);

                // A null result, or one with Status false, yields an empty list instead of an
                // error.
                if (ds != null)
                {
                    if (ds.Status)
                    {
                        foreach (System.Data.DataRow row in ds.data.Tables[0].Rows)
                        {
                            MonitorAvailabilityInfo m = new MonitorAvailabilityInfo();
                            // Column layout read here: 0 hostname, 1 device, 2 device id, 3
                            // monitor id, 4 description, 5 status text, 6 last value, 7 status
                            // code, 8 monitor type. The returned table must keep this order.
                            m.Hostname = row[0].ToString();
                            m.DeviceID = row[2].ToString();
                            m.Device = row[1].ToString();
                            m.Description = row[4].ToString();
                            m.MonitorID = Convert.ToInt32(row[3]);

                            // Codes 0 to 3 map to Down, Up, ThresholdReached and NotActive. Any
                            // other code leaves Status at the enum's default value.
                            switch (Convert.ToInt32(row[7]))
                            {
                                case 0:
                                    m.Status = MonitorStatus.Down;
                                    break;
                                case 1:
                                    m.Status = MonitorStatus.Up;
                                    break;
                                case 2:
                                    m.Status = MonitorStatus.ThresholdReached;
                                    break;
                                case 3:
                                    m.Status = MonitorStatus.NotActive;
                                    break;
                            }
                            m.StatusText = row[5].ToString();
                            m.LastValue = row[6].ToString();
                            // The cast accepts any integer, including values that have no named
                            // MonitorType member.
                            m.MonType = (MonitorType)Convert.ToInt32(row[8]);

                            listMonitors.Add(m);
                        }
                    }
                }
                return listMonitors;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}

/*
 * Reads SNMP monitor records from SQL Server and returns them in three shapes: a status-wrapped
 * raw DataSet of monitors at severity 0 or 2, a single count for one status, and
 * MonitorConfiguration objects as lists or single items. Each query method opens its own
 * connection from the connection string it is given. It fills a DataSet through a SqlDataAdapter,
 * and the using blocks dispose the connection, command and adapter on exit. The configuration
 * queries share one column list, which GetMonitorConfigurationFromDataRow reads by position
 * through MonitorColumns. The SELECT order and that enum must therefore stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace galdevel
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state apart from the database
    /// itself.
    /// </summary>
    public class DBMonitors
    {
        /// <summary>
        /// Returns a DataSetData wrapping the filled DataSet, or null when the query fails. The
        /// WHERE clause requires devices.ipaddress to equal snmpmonitors.device, so only monitors
        /// with a matching device row appear. The inet_ntoa fallback is used only when that
        /// device's hostname is null. The GROUP BY lists every selected column, which collapses
        /// duplicate rows.
        /// </summary>
        public static DataSetData DBGetAllMonitorsWithStatusWarning(string mConnectionsString)
        {
            try
            {
                string strSQL = "select isnull(devices.hostname,dbo.inet_ntoa(snmpmonitors.device) ) as 'Hostname',devices.ipaddress, devices.deviceid, snmpmonitors.id, isnull(snmpmonitors.Description,'') as 'Monitor',StatusText, LastTextValue as 'Last Value',statusseverity, monitortype from snmpmonitors left outer join devices on snmpmonitors.device = devices.ipaddress where Devices.ipaddress = snmpmonitors.device And (statusseverity = 2 or statusseverity = 0) And Devices.active = 1 group by devices.hostname, devices.ipaddress, devices.deviceid, snmpmonitors.id,snmpmonitors.device, snmpmonitors.Description,statustext, LastTextValue, statusseverity, monitortype";
                DataSet dset = new DataSet();
                DataSetData dsetdata = new DataSetData();
                try
                {
                    using (var connection = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                    {
                        connection.Open();
                        using (Microsoft.Data.SqlClient.SqlCommand solidcmd = new Microsoft.Data.SqlClient.SqlCommand(strSQL, connection))
                        {
                            using (Microsoft.Data.SqlClient.SqlDataAdapter dAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter())
                            {
                                dAdapter.SelectCommand = solidcmd;
                                dAdapter.Fill(dset);
                                // A query that matches no rows still gives a table with its
                                // columns, so an empty result reports Status true with zero rows
                                // rather than "No Data Retrieved".
                                if (dset != null)
                                {
                                    if (dset.Tables[0] != null)
                                    {
                                        dsetdata.data = dset;
                                        dsetdata.Status = true;
                                        dsetdata.StatusText = "Data Retrieved";
                                    }
                                    else
                                    {
                                        dsetdata.Status = false;
                                        dsetdata.StatusText = "No Data Retrieved";
                                    }
                                }
                            }
                        }
                    }
                    return dsetdata;
                }
                catch (Exception e)
                {
                    // Errors inside this block are written to the console and turned into a null
                    // result instead of an exception, so callers must check for null before using
                    // Status or data.
                    System.Console.WriteLine("Error in SNMPgetAllMonitorsWithStatusWarning " + e.ToString());
                    return null;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Error in SNMPgetAllMonitorsWithStatusWarning " + e.ToString());
                throw;
            }
        }


        /// <summary>
        /// Counts monitors whose statusseverity equals the code for Status and whose device row is
        /// active. Down maps to 0, Up to 1, ThresholdReached to 2 and NotActive to 3. For example,
        /// ThresholdReached builds "... statusseverity = 2 And Devices.active = 1".
        /// </summary>
        public static int DBgetMonitorCountsByMonitorStatus(string mConnectionsString, MonitorStatus Status)
        {
            string strSQL = "";
            string mStatus = "";
            DataSet dset = new DataSet();

            try
            {
                switch (Status)
                {
                    case MonitorStatus.Down:
                        mStatus = "0";
                        break;
                    case MonitorStatus.NotActive:
                        mStatus = "3";
                        break;
                    case MonitorStatus.ThresholdReached:
                        mStatus = "2";
                        break;
                    case MonitorStatus.Up:
                        mStatus = "1";
                        break;
                }

                // Only the severity digit chosen by the switch above is spliced into the SQL, so
                // the statement holds nothing but fixed text and that digit.
                strSQL = "select count(snmpmonitors.id) from snmpmonitors left outer join devices on snmpmonitors.device = devices.ipaddress where (Devices.ipaddress = snmpmonitors.device And statusseverity = " + mStatus + " And Devices.active = 1)";

                using (var connection = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                {
                    connection.Open();
                    using (Microsoft.Data.SqlClient.SqlCommand solidcmd = new Microsoft.Data.SqlClient.SqlCommand(strSQL, connection))
                    {
                        using (Microsoft.Data.SqlClient.SqlDataAdapter dAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter())
                        {
                            dAdapter.SelectCommand = solidcmd;

                            dAdapter.Fill(dset);
                            if (dset != null)
                            {
                                if (dset.Tables[0] != null)
                                {
                                    // count() without GROUP BY returns exactly one row even when
                                    // nothing matches, so Rows[0] exists and zero matches yield 0.
                                    DataRow results = dset.Tables[0].Rows[0];
                                    return Convert.ToInt32(results[0]);
                                }
                            }
                            else
                            {
                                return 0;
                            }
                        }
                    }
                }

                return 0;
            }
            catch (Exception) 
            { 
                // Failures are rethrown to the caller without logging, unlike
                // DBGetAllMonitorsWithStatusWarning, which logs them and returns null.
                throw; 
            }
        }


        /// <summary>
        /// Returns every monitor whose device column equals Device, active or not, as
        /// MonitorConfiguration objects. The result is an empty list when no rows match, and
        /// exceptions go to the caller.
        /// </summary>
        public static List<MonitorConfiguration> DBGetAllMonitorsByDeviceAsList(string mConnectionsString, long Device)
        {
            string strSQL = "";
            DataSet dset = new DataSet();
            List<MonitorConfiguration> monrows = new List<MonitorConfiguration>();

            // NOLOCK lets SQL Server read without taking shared locks, so rows being changed by
            // another transaction may be read in an uncommitted state.
            strSQL = "Select id as 'Id', device as 'Device', oid as 'OID', description as 'Description', interval as 'Interval', active as 'Active', legend as 'Legend', datatype as 'Datatype', enablethreshold as 'Enable Threshold', thresholdvalue as 'Threshold Value', thresholdchecktype as 'Threshold Check Type', thresholdalarmcount as 'Threshold Alarmcount', enableclearthreshold as 'Enable Clear Threshold', clearthresholdvalue as 'Clear Threshold Value', alertseveritylevel as 'Alert Severity Level', Statusseverity, Statustext, lastvalue, lasttextvalue,monitortype, monitoragent, thresholdstrvalue, clearthresholdstrvalue, ValueScale, ValueScaleType, wql, enablenotification, notificationlistid from snmpmonitors with (NOLOCK) where device = " + Device.ToString();

            try
            {
                using (var connection = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                {
                    connection.Open();
                    using (Microsoft.Data.SqlClient.SqlCommand solidcmd = new Microsoft.Data.SqlClient.SqlCommand(strSQL, connection))
                    {
                        using (Microsoft.Data.SqlClient.SqlDataAdapter dAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter())
                        {
                            dAdapter.SelectCommand = solidcmd;
                            dAdapter.Fill(dset);
                            if (dset != null)
                            {
                                if (dset.Tables[0] != null)
                                {
                                    // Rows are converted in the order the server returns them; the
                                    // query has no ORDER BY, so callers must not rely on any
                                    // particular order.
                                    foreach (DataRow row in dset.Tables[0].Rows)
                                    {
                                        MonitorConfiguration singlemonitor = GetMonitorConfigurationFromDataRow(row);
                                        if (singlemonitor != null) monrows.Add(singlemonitor);
                                    }
                                    return monrows;
                                }
                                else
                                {
                                    return monrows;
                                }

                            }
                            else
                            {
                                return monrows;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns every row in snmpmonitors, for all devices and both active and inactive
        /// monitors, as MonitorConfiguration objects. The list is empty when the table is empty.
        /// </summary>
        public static List<MonitorConfiguration> DBGetAllMonitorsAsList(string mConnectionsString)
        {
            string strSQL = "";
            DataSet dset = new DataSet();
            List<MonitorConfiguration> monrows = new List<MonitorConfiguration>();

            // This is the same column list as the other configuration queries without a WHERE
            // clause. The column order must match MonitorColumns because rows are read by
            // position.
            strSQL = "Select id as 'Id', device as 'Device', oid as 'OID', description as 'Description', interval as 'Interval', active as 'Active', legend as 'Legend', datatype as 'Datatype', enablethreshold as 'Enable Threshold', thresholdvalue as 'Threshold Value', thresholdchecktype as 'Threshold Check Type', thresholdalarmcount as 'Threshold Alarmcount', enableclearthreshold as 'Enable Clear Threshold', clearthresholdvalue as 'Clear Threshold Value', alertseveritylevel as 'Alert Severity Level', Statusseverity, Statustext, lastvalue, lasttextvalue,monitortype, monitoragent, thresholdstrvalue, clearthresholdstrvalue, ValueScale, ValueScaleType, wql, enablenotification, notificationlistid from snmpmonitors with (NOLOCK)";

            try
            {
                using (var connection = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                {
                    connection.Open();
                    using (Microsoft.Data.SqlClient.SqlCommand solidcmd = new Microsoft.Data.SqlClient.SqlCommand(strSQL, connection))
                    {
                        using (Microsoft.Data.SqlClient.SqlDataAdapter dAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter())
                        {
                            dAdapter.SelectCommand = solidcmd;
                            dAdapter.Fill(dset);
                            if (dset != null)
                            {
                                if (dset.Tables[0] != null)
                                {
                                    foreach (DataRow row in dset.Tables[0].Rows)
                                    {
                                        MonitorConfiguration singlemonitor = GetMonitorConfigurationFromDataRow(row);
                                        if (singlemonitor != null) monrows.Add(singlemonitor);
                                    }
                                    return monrows;
                                }
                                else
                                {
                                    return monrows;
                                }

                            }
                            else
                            {
                                return monrows;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns the monitor with the given id, or null unless exactly one row comes back. An
        /// unknown id gives zero rows and null. Two rows sharing an id would also give null rather
        /// than picking one.
        /// </summary>
        public static MonitorConfiguration DBGetMonitorsConfigurationByMonitorId(string mConnectionsString, int MonitorId)
        {
            string strSQL = "";
            DataSet dset = new DataSet();

            strSQL = "Select id as 'Id', device as 'Device', oid as 'OID', description as 'Description', interval as 'Interval', active as 'Active', legend as 'Legend', datatype as 'Datatype', enablethreshold as 'Enable Threshold', thresholdvalue as 'Threshold Value', thresholdchecktype as 'Threshold Check Type', thresholdalarmcount as 'Threshold Alarmcount', enableclearthreshold as 'Enable Clear Threshold', clearthresholdvalue as 'Clear Threshold Value', alertseveritylevel as 'Alert Severity Level', Statusseverity, Statustext, lastvalue, lasttextvalue,monitortype, monitoragent, thresholdstrvalue, clearthresholdstrvalue, ValueScale, ValueScaleType, wql, enablenotification, notificationlistid from snmpmonitors with (NOLOCK) where id = " + MonitorId.ToString();

            try
            {
                using (var connection = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                {
                    connection.Open();
                    using (Microsoft.Data.SqlClient.SqlCommand solidcmd = new Microsoft.Data.SqlClient.SqlCommand(strSQL, connection))
                    {
                        using (Microsoft.Data.SqlClient.SqlDataAdapter dAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter())
                        {
                            dAdapter.SelectCommand = solidcmd;
                            dAdapter.Fill(dset);
                            if (dset != null)
                            {
                                if (dset.Tables[0] != null)
                                {
                                    if (dset.Tables[0].Rows != null)
                                    {
                                        // Requiring exactly one row means callers cannot tell "not
                                        // found" from "ambiguous"; both come back as null.
                                        if (dset.Tables[0].Rows.Count == 1)
                                        {
                                            MonitorConfiguration singlemonitor = GetMonitorConfigurationFromDataRow(dset.Tables[0].Rows[0]);
                                            if (singlemonitor != null) return singlemonitor;
                                            else return null;
                                        }
                                        else
                                        {
                                            return null;
                                        }
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns monitors whose monitortype matches any of MonTypes. A null list applies no
        /// filter and returns every monitor. A non-empty list must be passed to filter; an empty
        /// list reaches MonTypes[0] and throws ArgumentOutOfRangeException, which is rethrown to
        /// the caller.
        /// </summary>
        public static List<MonitorConfiguration> DBGetAllMonitorsByMonitorTypeAsList(string mConnectionsString, List<MonitorType> MonTypes)
        {
            string strSQL = "";
            string strType = "";
            DataSet dset = new DataSet();
            List<MonitorConfiguration> monrows = new List<MonitorConfiguration>();

            try
            {
                if (MonTypes != null)
                {
                    strType = " where monitortype = ";
                    // Several types become an IN list and one type becomes an equality. For
                    // example, types with values 1 and 4 give " where monitortype in (1,4)", and a
                    // single type 3 gives " where monitortype = 3".
                    if (MonTypes.Count > 1)
                    {
                        // Each enum is cast to int, so the filter compares the stored integer
                        // codes and only digits and commas enter the SQL.
                        strType = " where monitortype in (" + string.Join(",", MonTypes.Select(mt => ((int)mt).ToString())) + ")";
                    }
                    else
                    {
                        strType += ((int)MonTypes[0]).ToString();
                    }
                }
                else
                {
                    strType = "";
                }

                // strType starts with a space or is empty, so appending it directly after the
                // table hint keeps the statement well formed.
                strSQL = "Select id as 'Id', device as 'Device', oid as 'OID', description as 'Description', interval as 'Interval', active as 'Active', legend as 'Legend', datatype as 'Datatype', enablethreshold as 'Enable Threshold', thresholdvalue as 'Threshold Value', thresholdchecktype as 'Threshold Check Type', thresholdalarmcount as 'Threshold Alarmcount', enableclearthreshold as 'Enable Clear Threshold', clearthresholdvalue as 'Clear Threshold Value', alertseveritylevel as 'Alert Severity Level', Statusseverity, Statustext, lastvalue, lasttextvalue,monitortype, monitoragent, thresholdstrvalue, clearthresholdstrvalue, ValueScale, ValueScaleType, wql, enablenotification, notificationlistid from snmpmonitors with (NOLOCK) " + strType;

                using (var connection = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                {
                    connection.Open();
                    using (Microsoft.Data.SqlClient.SqlCommand solidcmd = new Microsoft.Data.SqlClient.SqlCommand(strSQL, connection))
                    {
                        using (Microsoft.Data.SqlClient.SqlDataAdapter dAdapter = new Microsoft.Data.SqlClient.SqlDataAdapter())
                        {
                            dAdapter.SelectCommand = solidcmd;
                            dAdapter.Fill(dset);
                            if (dset != null)
                            {
                                if (dset.Tables[0] != null)
                                {
                                    foreach (DataRow row in dset.Tables[0].Rows)
                                    {
                                        MonitorConfiguration singlemonitor = GetMonitorConfigurationFromDataRow(row);
                                        if (singlemonitor != null) monrows.Add(singlemonitor);
                                    }
                                    return monrows;
                                }
                                else
                                {
                                    return monrows;
                                }
                            }
                            else
                            {
                                return monrows;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps a stored scale code to ScaleType: 0 gives None, 1 gives Divide and 2 gives
        /// Multiply. Any other value, including negatives, falls back to None, so unknown codes
        /// disable scaling rather than throwing.
        /// </summary>
        public static ScaleType GetScaleTypeFromInt(int ScaleTypeInt)
        {
            switch (ScaleTypeInt)
            {
                case 0: return ScaleType.None;
                case 1: return ScaleType.Divide;
                case 2: return ScaleType.Multiply;
                default: return ScaleType.None;
            }
        }

        /// <summary>
        /// Builds a MonitorConfiguration from one row of the shared SELECT, reading columns by
        /// position through MonitorColumns cast to int, so the aliases in the SQL play no part. A
        /// null row gives null. The fields before colStatus, and the type fields at 419–420, are
        /// converted without a DBNull check. A null in those numeric or boolean columns makes
        /// Convert throw.
        /// </summary>
        public static MonitorConfiguration GetMonitorConfigurationFromDataRow(DataRow monrow)
        {
            if (monrow != null)
            {
                MonitorConfiguration mon = new MonitorConfiguration();
                mon.MonitorID = Convert.ToInt32(monrow[(int)MonitorColumns.colMonitorID]);
                mon.Device = Convert.ToInt64(monrow[(int)MonitorColumns.colDevice]);
                mon.OID = Convert.ToString(monrow[(int)MonitorColumns.colOID]);
                mon.Description = Convert.ToString(monrow[(int)MonitorColumns.colDescription]);
                mon.Interval = Convert.ToInt32(monrow[(int)MonitorColumns.colInterval]);
                mon.Active = Convert.ToBoolean(monrow[(int)MonitorColumns.colActive]);
                mon.Legend = Convert.ToString(monrow[(int)MonitorColumns.colLegend]);
                mon.DataType = Convert.ToInt32(monrow[(int)MonitorColumns.colDataType]);
                mon.EnableThreshold = Convert.ToBoolean(monrow[(int)MonitorColumns.colEnableThreshold]);
                mon.ThresholdValue = Convert.ToDouble(monrow[(int)MonitorColumns.colThresholdValue]);
                // The integer is cast straight to the enum without a range check, so a stored code
                // with no named member still produces a ThresholdCheckType value.
                mon.ThresholdCheckType = (ThresholdCheckType)Convert.ToInt32(monrow[(int)MonitorColumns.colThresholdCheckType]);
                mon.ThresholdAlarmCounts = Convert.ToInt32(monrow[(int)MonitorColumns.colThresholdCheckCount]);
                mon.EnableClearThreshold = Convert.ToBoolean(monrow[(int)MonitorColumns.colEnableClearThreshold]);
                mon.ClearThresholdValue = Convert.ToDouble(monrow[(int)MonitorColumns.colClearThresholdValue]);
                mon.AlertSeverityLevel = Convert.ToInt32(monrow[(int)MonitorColumns.colAlertSeverityLevel]);
                // A null statusseverity is reported as MonitorStatus.NotActive, so monitors that
                // have never been polled count as not active rather than failing conversion.
                if(monrow[(int)MonitorColumns.colStatus] != DBNull.Value)
                {
                    mon.Status = Convert.ToInt32(monrow[(int)MonitorColumns.colStatus]);
                }
                else
                {
                    mon.Status = (int)MonitorStatus.NotActive;
                }
                if (monrow[(int)MonitorColumns.colStatusText] != DBNull.Value)
                {
                    mon.StatusText = Convert.ToString(monrow[(int)MonitorColumns.colStatusText]);
                }
                else
                {
                    mon.StatusText = "";
                }

                // A null last value becomes 0, which callers cannot distinguish from a real
                // reading of zero.
                if (monrow[(int)MonitorColumns.colLastValue] != DBNull.Value)
                {
                    mon.LastValue = Convert.ToDouble(monrow[(int)MonitorColumns.colLastValue]);
                }
                else
                {
                    mon.LastValue = 0;
                }
                if (monrow[(int)MonitorColumns.colLastTextValue] != DBNull.Value)
                {
                    mon.LastTextValue = Convert.ToString(monrow[(int)MonitorColumns.colLastTextValue]);
                }
                else
                {
                    mon.LastTextValue = "";
                }

                // These two casts, like ThresholdCheckType, accept any integer code without
                // checking that the enum defines it.
                mon.MonType = (MonitorType)Convert.ToInt32(monrow[(int)MonitorColumns.colMonType]);
                mon.MonAgentType = (MonitorAgentType)Convert.ToInt32(monrow[(int)MonitorColumns.colMonAgentType]);

                if (monrow[(int)MonitorColumns.colThresholdStrValue] != DBNull.Value)
                {
                    mon.ThresholdStrValue = Convert.ToString(monrow[(int)MonitorColumns.colThresholdStrValue]);
                }
                else
                {
                    mon.ThresholdStrValue = "";
                }

                if (monrow[(int)MonitorColumns.colClearThresholdStrValue] != DBNull.Value)
                {
                    mon.ClearThresholdStrValue = Convert.ToString(monrow[(int)MonitorColumns.colClearThresholdStrValue]);
                }
                else
                {
                    mon.ClearThresholdStrValue = "";
                }

                // A null scale becomes 0 and a null scale type becomes None, so a missing scaling
                // setup reads as no scaling.
                if (monrow[(int)MonitorColumns.colValueScale] != DBNull.Value)
                {
                    mon.ValueScale = Convert.ToDouble(monrow[(int)MonitorColumns.colValueScale]);
                }
                else
                {
                    mon.ValueScale = 0;
                }
                if (monrow[(int)MonitorColumns.colValueScaleType] != DBNull.Value)
                {
                    mon.ValueScaleType = GetScaleTypeFromInt(Convert.ToInt32(monrow[(int)MonitorColumns.colValueScaleType]));
                }
                else
                {
                    mon.ValueScaleType = ScaleType.None;
                }

                if (monrow[(int)MonitorColumns.colWQLQuery] != DBNull.Value)
                {
                    mon.WQL = Convert.ToString(monrow[(int)MonitorColumns.colWQLQuery]);
                }
                else
                {
                    mon.WQL = "";
                }

                // Only 0 and 1 are handled. Any other non-null code leaves EnableNotification at
                // the value MonitorConfiguration starts with, while null explicitly sets false.
                if (monrow[(int)MonitorColumns.colEnableNotification] != DBNull.Value)
                {
                    switch (Convert.ToInt32(monrow[(int)MonitorColumns.colEnableNotification]))
                    {
                        case 0:
                            mon.EnableNotification = false;
                            break;
                        case 1:
                            mon.EnableNotification = true;
                            break;
                    }
                }
                else
                {
                    mon.EnableNotification = false;
                }
                // The notification list id is kept as text, with null turned into an empty string
                // so callers need no null check.
                if(monrow[(int)MonitorColumns.colNotificationGroupList] != DBNull.Value)
                {
                    mon.NotificationListID = Convert.ToString(monrow[(int)MonitorColumns.colNotificationGroupList]);
                }
                else
                {
                    mon.NotificationListID = "";
                }

                return mon;
            }
            else
            {
                return null;
            }
        }

    }
}

/*
 * Reads the events table for syslog reporting in three forms: event counts per host, event counts
 * in 15-minute buckets, and the individual events. Each method fills tokens such as
 * <VIEWSQLFROMTIME> in a SQL template with the bounds of a window from
 * ReportClass.SetPredefinedReportTime. It then runs the query through
 * DBGetLatestData.DBGetDataSetDataAsync and copies rows of the first result table into the result
 * classes declared at the end. The bounds go in as bare, unquoted text and are compared with
 * timecollected, which the queries read as seconds after 1970-01-01.
 */
using System.Data;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;
using System.Linq;
using System;

namespace galdevel
{
    public class DBSyslogEventView
    {
        /// <summary>
        /// Counts events of severity 0 to 7 per host name within the window, largest count first.
        /// Events join devices by IP address, so events from addresses missing from devices are not
        /// counted. Returns null when the helper returns null or anything throws, and an empty list
        /// when no rows come back.
        /// </summary>
        public static async Task<IEnumerable<EvtelinSyslogCountEventClass>>  GetSyslogEventsCountsGroupByDevice(string mConnectionString,DateTime Time, PredefinedReportTime TimeRange = PredefinedReportTime.Last24Hours)
        {
            var sql = "select devices.hostname as 'Hostname', count(evt.logmessage) as 'EventCount' from events as evt with (NOLOCK) inner join devices on devices.ipaddress = device\r\n\t\t\t\t\t\t\tWHERE evt.timecollected between <VIEWSQLFROMTIME> and <VIEWSQLTOTIME> and evt.severity between 0 and 7 group by devices.hostname order by 'EventCount' desc";
            ReportTime rT;
            List<EvtelinSyslogCountEventClass> eventcounts = new List<EvtelinSyslogCountEventClass>();
            try
            {
                rT = ReportClass.SetPredefinedReportTime(TimeRange, Time);
                string SQLTOTIME = rT.TimeTo.ToString();
                string SQLFROMTIME = rT.TimeFrom.ToString();
                string SQLDEVICE = string.Empty;

                sql = sql.Replace("<VIEWSQLFROMTIME>", SQLFROMTIME);
                sql = sql.Replace("<VIEWSQLTOTIME>", SQLTOTIME);
                sql = sql.Replace("<VIEWSQLDEVICE>", SQLDEVICE);


                DataSetData? mDataSetWrapper = await DBGetLatestData.DBGetDataSetDataAsync(mConnectionString, sql);


                if (mDataSetWrapper != null)
                {

                    if (mDataSetWrapper.data.Tables[0] != null && mDataSetWrapper.data.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in mDataSetWrapper.data.Tables[0].Rows)
                        {
                            EvtelinSyslogCountEventClass evtelinSyslog = new EvtelinSyslogCountEventClass();


                            // Positions follow the SELECT: 0 is Hostname and 1 is EventCount. A
                            // NULL hostname becomes an empty string through Convert.ToString.
                            evtelinSyslog.hostname = Convert.ToString(row[0]);
                            evtelinSyslog.eventcount = Convert.ToInt64(row[1]);

                            eventcounts.Add(evtelinSyslog);
                        }
                    }

                }
                else
                {
                    return null;
                }

                return eventcounts;
            }
            catch (Exception) { return null; }
        }
        /// <summary>
        /// Counts events of severity 0 to 7 per 15-minute interval, oldest first, with no device
        /// filter because &lt;VIEWSQLDEVICE&gt; is replaced with an empty string. Only intervals
        /// containing events appear, so quiet intervals are gaps rather than zero rows. Returns
        /// null when the helper returns null, an empty list when its Status is false, and lets
        /// exceptions propagate.
        /// </summary>
        public static async Task<IEnumerable<MonitorDataSetList>?> GetSyslogEventsCountsByTimeRange(string mConnectionString, DateTime Time, PredefinedReportTime TimeRange = PredefinedReportTime.Last24Hours)
        {
            var param = string.Empty;
            List<MonitorDataSetList> mondata = new List<MonitorDataSetList>();
            try
            {
                // The bucket key turns timecollected seconds into a datetime, counts whole minutes
                // from SQL Server's day zero, floors that to a multiple of 15 by integer division
                // and adds it back. For example, 10:37:20 is minute 637 of its day, and 637 / 15 *
                // 15 = 630, so the bucket is 10:30; this works because a day is 96 whole steps.
                string sql = $$"""
                            SELECT 
                            DATEADD(MINUTE, DATEDIFF(MINUTE, 0, DATEADD(SECOND, timecollected, '1970-01-01')) / 15 * 15, 0) AS [Time of day],
                            COUNT(event) AS [Event Count]
                            FROM events
                            WHERE 
                            timecollected BETWEEN <VIEWSQLFROMTIME> AND <VIEWSQLTOTIME>
                            and severity between 0 and 7 <VIEWSQLDEVICE>
                            GROUP BY 
                            DATEADD(MINUTE, DATEDIFF(MINUTE, 0, DATEADD(SECOND, timecollected, '1970-01-01')) / 15 * 15, 0)
                            ORDER BY 
                            [Time of day] ASC;
                """;
                ReportTime rT = ReportClass.SetPredefinedReportTime(TimeRange, Time);
                string SQLTOTIME = rT.TimeTo.ToString();
                string SQLFROMTIME = rT.TimeFrom.ToString();


                sql = sql.Replace("<VIEWSQLFROMTIME>", SQLFROMTIME);
                sql = sql.Replace("<VIEWSQLTOTIME>", SQLTOTIME);
                sql = sql.Replace("<VIEWSQLTOTIME>", SQLTOTIME);
                sql = sql.Replace("<VIEWSQLDEVICE>", param);

                DataSetData? mDataSetWrapper = await DBGetLatestData.DBGetDataSetDataAsync(mConnectionString, sql);
                if (mDataSetWrapper != null)
                {
                    if (mDataSetWrapper.Status)
                    {

                        System.Data.DataSet mDataSet = mDataSetWrapper.data;
                        // Each table's name becomes the series name of its MonitorDataSetList, so
                        // the count series is labelled syslogcount.
                        mDataSet.Tables[0].TableName = "syslogcount";

                        foreach (DataTable dt in mDataSet.Tables)
                        {
                            List<MonitorDataSet> monsetlist = new List<MonitorDataSet>();
                            foreach (DataRow row in dt.Rows)
                            {
                                MonitorDataSet monset = new MonitorDataSet();
                                // Both values are stored as text. The bucket datetime goes through
                                // ToString, so its format follows the current culture.
                                monset.date = row[0].ToString();
                                monset.dataVal = row[1].ToString();

                                monsetlist.Add(monset);
                            }

                            mondata.Add(new MonitorDataSetList()
                            {
                                monitorDataSets = monsetlist,
                                name = dt.TableName
                            });
                        }
                    }

                    return mondata;
                }
                return null;
            }
            catch (Exception) { throw; }
        }

        /// <summary>
        /// Returns events in the window, newest first, optionally limited to device addresses and
        /// to event text containing Message. Blank entries are removed from Devices in place, which
        /// changes the caller's list. Returns null if the helper returns null or anything throws,
        /// including a NULL time, facility or severity, which the converters reject.
        /// </summary>
        public static async Task<IEnumerable<EvtelinSyslogEventClass>> GetSyslogEvents(string mConnectionString, List<string> Devices, DateTime Time, PredefinedReportTime TimeRange = PredefinedReportTime.Last10Minutes, string logtype = "STDSYSLOG", string Message = "")
        {

            if (Devices == null)
            {
                Devices = new List<string>();
            }

            // Reader positions are 0 eventid as 36 characters, 3 Log Time, 4 device through
            // dbo.inet_ntoa, 5 Hostname, 7 severity, 8 facility and 9 event. The inner joins drop
            // events with no matching device address or severity row.
            var sql = "SELECT \r\n                            convert(char(36),evt.eventid),\r\n                            evt.parentid,\r\n                            evt.childid, \r\n                            dateadd(second,evt.timecollected,'1/1/1970') as 'Log Time',\r\n                            dbo.inet_ntoa(evt.device),\r\n                            devices.hostname as 'Hostname',\r\n                            evt.name,\r\n                            evt.severity,\r\n                            evt.facility,\r\n                            evt.event,\r\n                            evt.logmessage,\r\n                            evt.devicetype,\r\n                            evt.eventcount,\r\n                            evt.status,\r\n                            evt.msgid,\r\n                            dateadd(second,evt.acktime,'1/1/1970') as 'acktime',\r\n                            evt.ackuser,\r\n                            evt.source,\r\n                            evt.category,\r\n                            evt.eventuser,\r\n                            evt.eventcode\r\n                            FROM events as evt with (NOLOCK) inner join devices on devices.ipaddress = device\r\n                            inner join severitytypes on evt.severity = severitytypes.severity\r\n                            WHERE evt.timecollected between <VIEWSQLFROMTIME> and <VIEWSQLTOTIME>\r\n                            and evt.severity between 0 and 7 <VIEWSQLDEVICE> <VIEWSQLMESSAGE> ORDER BY evt.timecollected desc";
            ReportTime rT;
            List<EvtelinSyslogEventClass> syslogevents = new List<EvtelinSyslogEventClass>();
            try
            {
                rT = ReportClass.SetPredefinedReportTime(TimeRange, Time);
                string SQLTOTIME = rT.TimeTo.ToString();
                string SQLFROMTIME = rT.TimeFrom.ToString();
                string SQLDEVICE = string.Empty;
                string SQLMSG = string.Empty;

                if (Devices != null)
                {
                    Devices.RemoveAll(string.IsNullOrWhiteSpace);
                    // Prefixes the fragment from ReportClass.ViewSQLDeviceIPToString with "and"
                    // for <VIEWSQLDEVICE>. With no non-blank devices the token becomes empty and
                    // every device is included.
                    if (Devices.Count > 0)
                    {
                        // multi devices
                        SQLDEVICE = "and " + ReportClass.ViewSQLDeviceIPToString(Devices);
                    }
                }
                if (!string.IsNullOrEmpty(Message))
                {
                    // Single quotes are doubled so the text stays inside the literal, and % on
                    // both sides makes a substring match. For O'Brien the clause is: and event
                    // like '%O''Brien%'. Any % or _ in Message still acts as a LIKE wildcard.
                    SQLMSG = " and event like '%" + Message.Replace("'", "''") + "%'";
                }
                sql = sql.Replace("<VIEWSQLFROMTIME>", SQLFROMTIME);
                sql = sql.Replace("<VIEWSQLTOTIME>", SQLTOTIME);
                sql = sql.Replace("<VIEWSQLDEVICE>", SQLDEVICE);
                sql = sql.Replace("<VIEWSQLMESSAGE>", SQLMSG);

                DataSetData? mDataSetWrapper = await DBGetLatestData.DBGetDataSetDataAsync(mConnectionString, sql);


                if (mDataSetWrapper != null)
                {
                    if (mDataSetWrapper.data != null && mDataSetWrapper.data.Tables[0] != null && mDataSetWrapper.data.Tables[0].Rows.Count > 0)
                    {

                        foreach (DataRow row in mDataSetWrapper.data.Tables[0].Rows)
                        {
                            EvtelinSyslogEventClass evtelinSyslog = new EvtelinSyslogEventClass();

                            evtelinSyslog.eventguid = Convert.ToString(row[0]);
                            evtelinSyslog.DateTime = Convert.ToDateTime(row[3]);
                            evtelinSyslog.ipAddress = Convert.ToString(row[4]);
                            evtelinSyslog.hostname = Convert.ToString(row[5]);
                            evtelinSyslog.facility = Convert.ToInt32(row[8]);
                            evtelinSyslog.severity = Convert.ToInt32(row[7]);
                            // message comes from the event column at position 9, not from
                            // logmessage at position 10.
                            evtelinSyslog.message = Convert.ToString(row[9]);

                            syslogevents.Add(evtelinSyslog);
                        }
                    }

                }
                else
                {
                    return null;
                }

                return syslogevents;
            }
            catch (Exception) { return null; }
        }
    }
    /// <summary>
    /// Holds one row of GetSyslogEvents. eventguid holds the event id as text, and ipAddress holds
    /// the device address as dbo.inet_ntoa returns it.
    /// </summary>
    public class EvtelinSyslogEventClass
    {
        public string eventguid { get; set; }

        public DateTime DateTime { get; set; }

        public string ipAddress { get; set; }

        public string hostname { get; set; }

        public int facility { get; set; }

        public int severity { get; set; }

        public string message { get; set; }



        public EvtelinSyslogEventClass() { }
    }

    /// <summary>
    /// Holds one row of the per-host count query, with a zero count and an empty host name until
    /// filled.
    /// </summary>
    public class EvtelinSyslogCountEventClass
    {
        public long eventcount { get; set; } = 0;

        public string hostname { get; set; } = string.Empty;

        public EvtelinSyslogCountEventClass() { }
    }
}

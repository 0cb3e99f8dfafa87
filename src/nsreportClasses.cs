/*
 * Declares the plain data types passed between the database helpers, the monitor code and their
 * callers. Each is a set of public get/set auto-properties with no methods. The only computed
 * member is WeatherForecast.TemperatureF, and MonitorConfiguration is the only type that creates
 * nested objects at construction. Every class except nsreportClasses and WeatherForecast carries
 * [Serializable].
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq.Expressions;
using Microsoft.VisualBasic;
using static galdevel.ClassEnums;

namespace galdevel
{
    /// <summary>
    /// An empty class with no members; the types below are declared on their own in the namespace,
    /// not inside it.
    /// </summary>
    public class nsreportClasses
    {
    }

    /// <summary>
    /// Built by DBTags.GetTagDataFromDataRow, which sets all three strings and uses empty strings
    /// for a NULL name or description.
    /// </summary>
    [Serializable]
    public class TagData
    {
        public string TagID { get; set; }
        public string TagName { get; set; }
        public string TagDescription { get; set; }
        public TagData()
        {

        }
    }

    [Serializable]
    public class MonitorDataSet
    {
        public string date { get; set; }
        public string dataVal { get; set; }
    }

    [Serializable]
    public class ReportTime
    {
        public long TimeFrom { get; set; }
        public long TimeTo { get; set; }
        public string TimeFromText { get; set; }
        public string TimeToText { get; set; }
        public DateTime TimeFromDate { get; set; }
        public DateTime TimeToDate { get; set; }
    }

    /// <summary>
    /// DBMonitorList sets only ID and Description, so Name, SLAPeriod and SLAGoal stay null or 0 on
    /// objects read there.
    /// </summary>
    [Serializable]
    public class MonitorListInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }

        public string Description { get; set; }
        public string SLAPeriod { get; set; }
        public double SLAGoal { get; set; }
    }

    /// <summary>
    /// Holds one monitor row of a group as read by DBMonitorList.DBGetAllMonitorsFromMonitorList.
    /// MonitorType here is a plain int, not the MonitorType enum used by other types.
    /// </summary>
    [Serializable]
    public class MonitorListItem
    {
        public int MonitorID { get; set; }
        public int MonitorType { get; set; }
        public string Device { get; set; }
        public string MonitorDescription { get; set; }
    }

    [Serializable]
    public class MonitorData
    {
        public long ID { get; set; }
        public double avgval { get; set; }
        public double minval { get; set; }
        public double maxval { get; set; }
        public string strVal { get; set; }
        public int Loss { get; set; }
        public int response { get; set; }
        public long LastCheck { get; set; }
    }

    /// <summary>
    /// Serves as the result envelope of DBRetrieveData.RetrieveDatasetMSSql. Status stays false
    /// unless a result table came back. Only data, Status, StatusText, TotalRecords, TotalPages,
    /// SqlString and SqlCountString are set there.
    /// </summary>
    [Serializable]
    public class DataSetData
    {
        public string SqlString { get; set; }
        public string SqlCreateString { get; set; }
        public string SqlCountString { get; set; }
        /// <summary>
        /// Holds the filled DataSet; when the query was paged, its rows sit in a table named
        /// eventlog.
        /// </summary>
        public DataSet data { get; set; }
        public bool Status { get; set; }
        public string StatusText { get; set; }
        /// <summary>
        /// Holds the last zero-based page index, that is the page count minus one, so pages 0
        /// through TotalPages cover every row.
        /// </summary>
        public long TotalPages { get; set; }
        public long Page { get; set; }
        /// <summary>
        /// Holds the row count from the count query, or 0 when counting was skipped with NOCOUNT.
        /// </summary>
        public long TotalRecords { get; set; }
        public string DateTimeFrom { get; set; }
        public string DateTimeTo { get; set; }
        public string DeviceSelection { get; set; }
        public int DateTimeFromInt { get; set; }
        public int DateTimeToInt { get; set; }
        public long QueryTimeElapsed { get; set; }
        public string QueryDateTime { get; set; }

    }

    /// <summary>
    /// Built by MonitorFunctions.getAllMonitorsWithStatusWarning, one instance per result row.
    /// </summary>
    [Serializable]
    public class MonitorAvailabilityInfo
    {
        public int MonitorID { get; set; }
        public MonitorType MonType { get; set; }
        public string Description { get; set; }
        public string Hostname { get; set; }
        public string Device { get; set; }
        public string DeviceID { get; set; }
        /// <summary>
        /// Stays at the enum default when the row's status code is outside 0 to 3.
        /// </summary>
        public MonitorStatus Status { get; set; }
        public string StatusText { get; set; }
        public string LastValue { get; set; }
    }

    [Serializable]
    public class MonitorConfiguration
    {
        public MonitorType MonType { get; set; }
        public MonitorAgentType MonAgentType { get; set; }
        public string ObjectOID { get; set; }
        public WMIApplicationType WMIAPPType { get; set; }
        public List<DataBucket> DataBucket { get; set; }
        /// <summary>
        /// These three properties are initialized at construction, so a new instance can be read
        /// without null checks. DataBucket above has no initializer and stays null until assigned.
        /// </summary>
        public WMI_ProcessData ProcessMonitorData { get; set; } = new WMI_ProcessData();
        public Custom_CommandLineMonitorData CommandLineMonitorData { get; set; } = new Custom_CommandLineMonitorData();
        public List<WindowsServiceInfo> ServicesMonitorData { get; set; } = new List<WindowsServiceInfo>();

        public long MonitorID { get; set; }
        public string MonitorUniqueID { get; set; }
        public string OID { get; set; }
        public string WQL { get; set; }
        public string WMIClass { get; set; }
        public string WMIInstance { get; set; }
        public long Device { get; set; }
        public string Description { get; set; }
        public int Interval { get; set; }
        public bool Active { get; set; }
        public string Legend { get; set; }
        public int DataType { get; set; }
        public int SNMPMonitorCategory { get; set; }
        public bool EnableThreshold { get; set; }
        public double ThresholdValue { get; set; }
        public string ThresholdStrValue { get; set; }
        public ThresholdCheckType ThresholdCheckType { get; set; }
        public int AlertSeverityLevel { get; set; }
        public int ThresholdAlarmCounts { get; set; }
        public bool EnableClearThreshold { get; set; }
        public bool EnableNotification { get; set; }
        public string NotificationListID { get; set; }
        public double ClearThresholdValue { get; set; }
        public string ClearThresholdStrValue { get; set; }
        public int ClearAlertSeverityLevel { get; set; }
        public bool RunFirstTime { get; set; }
        public long MonitorUTCTime { get; set; }
        public double OldTimestampValue { get; set; }
        public double OldCounterValue { get; set; }
        public string OldCounterStrValue { get; set; }
        public bool ThresholdExceeded { get; set; }
        public double LastValue { get; set; }
        public string LastTextValue { get; set; }
        public int Status { get; set; }
        public string StatusText { get; set; }
        public int ResponseTime { get; set; }
        public double ValueScale { get; set; }
        public ScaleType ValueScaleType { get; set; }
        public string MonitorTag { get; set; }


    }

    [Serializable]
    public class DataBucket
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public long DateTimeUTC { get; set; }
        public string Legend { get; set; }
        public MonitorType MonType { get; set; }
        public MonitorDataType DataType { get; set; }
        public double Val { get; set; }
        public string TextVal { get; set; }
    }

    [Serializable]
    public class WMI_ProcessData
    {
        public long ProcessMonitorID { get; set; }
        public long timelast { get; set; }
        public bool RunFirstTime { get; set; }
        public bool ProcessRunning { get; set; }
        public string ProcessName { get; set; }
        public string ProcessID { get; set; }
        public string ProcesEvent { get; set; }
        public double Timestamp_Sys100NS { get; set; }
        public double CPUTime { get; set; }
        public long TotalMemory { get; set; }
        public int CPUPercent { get; set; }
        public double OldCPUTime { get; set; }
        public long MemUsage { get; set; }
        public int MemUsagePercent { get; set; }
        public long VirtualMemUsage { get; set; }
        public long VirtualMemUsagePercent { get; set; }
        public long PageFileUsage { get; set; }
        public long PageFileUsagePercent { get; set; }
        public long ResponseTime { get; set; }
        public int Loss { get; set; }
    }

    [Serializable]
    public class Custom_CommandLineMonitorData
    {
        public string ProcessFilename { get; set; }
        public string ProcessArguments { get; set; }
        public string ProcessStartupPath { get; set; }
    }

    [Serializable]
    public class WindowsServiceInfo
    {
        public string DisplayName { get; set; }
        public string StartMode { get; set; }
        public string State { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public long ResponseTime { get; set; }
        public string PathName { get; set; }
        public string StartName { get; set; }
        public int ProcessID { get; set; }
    }

    [Serializable]
    public class DeviceGroupData
    {
        public int DeviceGroupID { get; set; }
        public string DeviceGroupDescription { get; set; }
        public int DeviceType { get; set; }
        public bool BindToDeviceType { get; set; }

    }

    [Serializable]
    public class Device
    {
        public int ID { get; set; }
        public string deviceID { get; set; }
        /// <summary>
        /// Holds the device address as a long number, not as text.
        /// </summary>
        public long ipaddress { get; set; }
        public string hostname { get; set; }
        public string description { get; set; }
        public Devicetype devicetype { get; set; }
        public bool active { get; set; }
        public long timeadded { get; set; }
        public int status { get; set; }
        public int devicegroup { get; set; }
        public long lastactive { get; set; }
        public string serialnumber { get; set; }
        public string devicevendor { get; set; }
        public string devicemodel { get; set; }
        public string hardwareversion { get; set; }
        public string softwareversion { get; set; }
        public string firmwareversion { get; set; }
        public string assetid { get; set; }
        public string deviceoid { get; set; }
        public long systemuptime { get; set; }
        public int AvailabilityToday { get; set; }
        public int AvailabilityYesterday { get; set; }
        public int MonitorsOk { get; set; }
        public int MonitorsDown { get; set; }
        public int MonitorsSeverityExceeded { get; set; }

    }

    [Serializable]
    public class DcimDatacenter
    {
        public string datacenterid { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int groupid { get; set; }
    }

    [Serializable]
    public class DcimRack
    {
        public string rackid { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int order { get; set; }
        public string locationid { get; set; }
        public string datacenterid { get; set; }
    }

    /// <summary>
    /// Links a rack to a device by the device's string id, together with an order value.
    /// </summary>
    [Serializable]
    public class DcimRackToDeviceId
    {
        public string rackid { get; set; }
        public string deviceid { get; set; }
        public int order { get; set; }
    }

    /// <summary>
    /// Links a rack to a monitor by the monitor's int id, together with an order value.
    /// </summary>
    [Serializable]
    public class DcimRackToMonitorId
    {
        public string rackid { get; set; }
        public int monitorid { get; set; }
        public int order { get; set; }
    }



    public class WeatherForecast
    {
        public DateOnly Date { get; set; }

        public int TemperatureC { get; set; }

        /// <summary>
        /// Dividing by 0.5556 approximates multiplying by 1.8, and the int cast truncates toward
        /// zero. For example, 10 gives 10 / 0.5556 ≈ 17.998, which truncates to 17, plus 32 gives
        /// 49.
        /// </summary>
        public int TemperatureF => 32 + (int)(TemperatureC / 0.5556);

        public string Summary { get; set; }
    }
}

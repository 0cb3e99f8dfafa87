/*
 * Defines serializable report shapes: a named series of MonitorDataSet points, as filled by the
 * syslog bucket query, and a record describing one monitor type, set through its constructor.
 */
using System;

namespace galdevel
{
    // New DataSource Monitor representation
    [Serializable]
    public class MonitorDataSetList
    {

        /// <summary>
        /// This is the series label, which GetSyslogEventsCountsByTimeRange takes from the
        /// DataTable name.
        /// </summary>
        public string name { get; set; }

        public List<MonitorDataSet> monitorDataSets { get; set; }
    }

    [Serializable]
    public class MonitorTypeInfo
    {
        public int ID { get; set; }
        public string Tag { get; set; }

        public MonitorType MType { get; set; }

        public string Descr { get; set; }

        public MonitorAgentType AType { get; set; }

        public MonitorTypeInfo(int MonitorID, string MonitorTag, MonitorType MonType, MonitorAgentType MonAgent, string Description)
        {
            ID = MonitorID;
            Tag = MonitorTag;
            MType = MonType;
            Descr = Description;
            AType = MonAgent;
        }
    }
}

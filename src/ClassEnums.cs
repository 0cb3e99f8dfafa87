namespace galdevel
{
    /// <summary>
    /// Enums shared by the data layer and the model classes. Types that are only cast from
    /// database integers name no members.
    /// </summary>
    public static class ClassEnums
    {
        public enum MonitorType
        {
        }

        public enum MonitorAgentType
        {
        }

        public enum ThresholdCheckType
        {
        }

        public enum WMIApplicationType
        {
        }

        public enum MonitorDataType
        {
        }

        public enum Devicetype
        {
        }

        /// <summary>
        /// The statusseverity codes stored for a monitor.
        /// </summary>
        public enum MonitorStatus
        {
            Down = 0,
            Up = 1,
            ThresholdReached = 2,
            NotActive = 3
        }

        public enum ScaleType
        {
            None = 0,
            Divide = 1,
            Multiply = 2
        }

        public enum PredefinedReportTime
        {
            Last10Minutes,
            Last24Hours
        }

        /// <summary>
        /// Positions of the columns in the snmpmonitors select that DBMonitors repeats;
        /// GetMonitorConfigurationFromDataRow reads a row by these ordinals.
        /// </summary>
        public enum MonitorColumns
        {
            colMonitorID = 0,
            colDevice,
            colOID,
            colDescription,
            colInterval,
            colActive,
            colLegend,
            colDataType,
            colEnableThreshold,
            colThresholdValue,
            colThresholdCheckType,
            colThresholdCheckCount,
            colEnableClearThreshold,
            colClearThresholdValue,
            colAlertSeverityLevel,
            colStatus,
            colStatusText,
            colLastValue,
            colLastTextValue,
            colMonType,
            colMonAgentType,
            colThresholdStrValue,
            colClearThresholdStrValue,
            colValueScale,
            colValueScaleType,
            colWQLQuery,
            colEnableNotification,
            colNotificationGroupList = 27
        }
    }
}

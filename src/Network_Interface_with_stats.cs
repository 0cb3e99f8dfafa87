/*
 * Holds one SNMP interface row as DBNetworkInterfaces maps it. String properties start empty and
 * the others at their type defaults, so columns that are NULL or never read keep those values.
 */
namespace galdevel
{
    [Serializable]
    public class Network_Interface_with_stats
    {
        public string IfDescr { get; set; } = string.Empty;
        public long IfIndex { get; set; }
        public string NodeIfName { get; set; } = string.Empty;


        public string NodeIfAlias { get; set; } = string.Empty;

        public int IfType { get; set; }

        public int IfMTU { get; set; }

        public long IfSpeed { get; set; }

        public string IfPhysAddress { get; set; } = string.Empty;

        public int IfAdminStatus { get; set; }

        public int IfOperStatus { get; set; }

        public string IfLastChange { get; set; } = string.Empty;

        /// <summary>
        /// Stays at the enum default when the stored code is outside 0 to 3.
        /// </summary>
        public Network_Interface_Type InterfaceType { get; set; }

        public bool CollectStats { get; set; }

        public int Severity { get; set; }

        public string StatusText { get; set; } = string.Empty;

        public long ifInbps { get; set; }

        public long ifOutbps { get; set; }
    }
}

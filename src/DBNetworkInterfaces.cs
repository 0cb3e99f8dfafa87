/*
 * Loads SNMP interface records for a device from the snmpinterfaces table and turns them into
 * Network_Interface_with_stats objects. The two DB methods build the same SELECT and run it
 * through DBGetLatestData.DBGetDataSetDataAsync. One filters by device and orders by nodeid; the
 * other filters by device and nodeid. The two public Get methods call them and pass each row of
 * the first result table to GetNetworkInterfaceWithStatsFromDataRow, which reads columns by
 * position, so the SELECT column order and the mapper's indexes must change together. Errors never
 * reach callers: the single lookup gives null and the list lookup gives the list built so far.
 */
using System.Data;
using Microsoft.Data.SqlClient;
using galdevel;

public class DBNetworkInterfaces
{
    /// <summary>
    /// Returns an interface only when the query yields exactly one row. No match, several matches,
    /// a row the mapper rejects or any exception all give null.
    /// </summary>
    public static async Task<Network_Interface_with_stats> GetNetworkInterfaceWithStatsByDeviceAndByNetworkInterfaceId(string mConnectionString, long Device, long NetworkInterfaceId)
    {
        Network_Interface_with_stats network_Interface_With_Stats;
        try
        {
            DataSetData? data = await DBGetNetworkInterfaceByDeviceAndByNetworkInterfaceIdWithStats(mConnectionString, Device, NetworkInterfaceId);
            if (data != null && data.data != null && data.data.Tables[0].Rows.Count == 1)
            {
                DataRow? dataRow = data.data.Tables[0].Rows[0];
                network_Interface_With_Stats = GetNetworkInterfaceWithStatsFromDataRow(dataRow);

                if (network_Interface_With_Stats != null)
                {
                    return network_Interface_With_Stats;
                }
            }
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }
    /// <summary>
    /// Always returns a list, never null. It is empty when the query fails or finds nothing, and an
    /// exception midway returns the rows already added.
    /// </summary>
    public static async Task<List<Network_Interface_with_stats>> GetAllNetworkInterfacesByDeviceWithStats(string mConnectionString, long Device)
    {
        List<Network_Interface_with_stats> network_Interface_With_StatsList = new List<Network_Interface_with_stats>();
        try
        {
            DataSetData? data = await DBGetAllNetworkInterfacesByDeviceWithStats(mConnectionString, Device);

            if (data != null)
            {
                foreach (DataRow dataRow in data.data.Tables[0].Rows)
                {
                    // A row that fails to convert maps to null and is skipped, so one bad row does
                    // not drop the rest.
                    Network_Interface_with_stats? network_Interface_With_Stats = GetNetworkInterfaceWithStatsFromDataRow(dataRow);

                    if (network_Interface_With_Stats != null)
                    {
                        network_Interface_With_StatsList.Add(network_Interface_With_Stats);
                    }
                }
            }

            return network_Interface_With_StatsList;
        }
        catch (Exception)
        {
            return network_Interface_With_StatsList;
        }
    }
    /// <summary>
    /// Device is a long, so its concatenated text is only digits with an optional minus sign. A
    /// null result or an exception from the query helper returns null, and the outer catch logs to
    /// the console before returning null.
    /// </summary>
    public static async Task<DataSetData?> DBGetAllNetworkInterfacesByDeviceWithStats(string mConnectionsString, long Device)
    {

        try
        {


            // Column positions matter to the mapper: 0 is nodeid; 1 to 3 are description, name and
            // alias; 4 is nodeid again as 'Interface ID'; 5 to 11 are the standard interface
            // fields; 12 to 17 are StatusSeverity, StatusText, InterfaceType, CollectStats,
            // ifInbps and ifOutbps; 18 is device. Positions 4 and 18 are not read.
            string sql = "Select nodeid, ifdescr as 'Description',ifname as 'Name', ifalias as 'Alias', nodeid as 'Interface ID', iftype as 'Interface Type', ifmtu as 'MTU Size',"
                          + "ifspeed as 'Speed (bps)', ifphysaddress as 'Physical Address', ifadminstatus as 'Administrative Status', ifoperstatus as 'Operational Status',"
                          + "iflastchange as 'Last Change', StatusSeverity, StatusText, InterfaceType, CollectStats, ifInbps, ifOutbps, device" + " from snmpinterfaces where device = " + Device.ToString() + " order by nodeid asc";
            try
            {
                DataSetData? mDataSetData = await DBGetLatestData.DBGetDataSetDataAsync(mConnectionsString, sql);
                if (mDataSetData != null)
                {
                    return mDataSetData;
                }
            }
            catch (Exception) { return null; }
            return null;
        }
        catch (Exception ex) { System.Console.WriteLine("Error in DBGetAllNetworkInterfacesByDeviceWithStats " + ex.ToString()); return null; }
    }
    /// <summary>
    /// Uses the same column list as the device-wide query, narrowed to one nodeid, so at most one
    /// row is expected and no ORDER BY is used. Returns null on a null result or any exception.
    /// </summary>
    public static async Task<DataSetData?> DBGetNetworkInterfaceByDeviceAndByNetworkInterfaceIdWithStats(string mConnectionsString, long Device, long NetworkInterfaceId)
    {

        try
        {


            string sql = "Select nodeid, ifdescr as 'Description',ifname as 'Name', ifalias as 'Alias', nodeid as 'Interface ID', iftype as 'Interface Type', ifmtu as 'MTU Size',"
                          + "ifspeed as 'Speed (bps)', ifphysaddress as 'Physical Address', ifadminstatus as 'Administrative Status', ifoperstatus as 'Operational Status',"
                          + "iflastchange as 'Last Change', StatusSeverity, StatusText, InterfaceType, CollectStats, ifInbps, ifOutbps, device" + " from snmpinterfaces where device = " + Device.ToString() + " and nodeid = " + NetworkInterfaceId.ToString();
            try
            {
                DataSetData? mDataSetData = await DBGetLatestData.DBGetDataSetDataAsync(mConnectionsString, sql);
                if (mDataSetData != null)
                {
                    return mDataSetData;
                }
            }
            catch (Exception) { return null; }
            return null;
        }
        catch (Exception ex) { System.Console.WriteLine("Error in DBGetAllNetworkInterfacesByDeviceWithStats " + ex.ToString()); return null; }
    }
    /// <summary>
    /// Maps one row by column index. NULL text columns become empty strings, and NULL numeric
    /// columns leave the property at its type default, with ifInbps and ifOutbps set to 0
    /// explicitly. Any conversion that throws, such as a non-numeric value or one too large for its
    /// target type, makes the whole row return null, as does a null row.
    /// </summary>
    static Network_Interface_with_stats? GetNetworkInterfaceWithStatsFromDataRow(DataRow row)
    {
        try
        {
            if (row != null)
            {
                Network_Interface_with_stats network_Interface_With_Stats = new Network_Interface_with_stats();
                if (row[0] != DBNull.Value)
                {
                    // nodeid is converted with ToInt32, so values outside the 32-bit signed range
                    // throw and the row maps to null.
                    network_Interface_With_Stats.IfIndex = System.Convert.ToInt32(row[0]);
                }
                if (row[1] != DBNull.Value)
                {
                    network_Interface_With_Stats.IfDescr = System.Convert.ToString(row[1]);
                }
                else
                {
                    network_Interface_With_Stats.IfDescr = "";
                }
                if (row[2] != DBNull.Value)
                {
                    network_Interface_With_Stats.NodeIfName = System.Convert.ToString(row[2]);
                }
                else
                {
                    network_Interface_With_Stats.NodeIfName = "";
                }
                if (row[3] != DBNull.Value)
                {
                    network_Interface_With_Stats.NodeIfAlias = System.Convert.ToString(row[3]);
                }
                else
                {
                    network_Interface_With_Stats.NodeIfAlias = "";
                }
                if (row[5] != DBNull.Value)
                {
                    // This ToInt16 conversion, and the ones for the status, severity and
                    // InterfaceType columns, throw outside -32768 to 32767, which also nulls the
                    // row.
                    network_Interface_With_Stats.IfType = System.Convert.ToInt16(row[5]);
                }
                if (row[6] != DBNull.Value)
                {
                    network_Interface_With_Stats.IfMTU = System.Convert.ToInt32(row[6]);
                }
                if (row[7] != DBNull.Value)
                {
                    network_Interface_With_Stats.IfSpeed = System.Convert.ToInt64(row[7]);
                }
                if (row[8] != DBNull.Value)
                {
                    network_Interface_With_Stats.IfPhysAddress = System.Convert.ToString(row[8]);
                }
                else
                {
                    network_Interface_With_Stats.IfPhysAddress = "";
                }
                if (row[9] != DBNull.Value)
                {
                    network_Interface_With_Stats.IfAdminStatus = System.Convert.ToInt16(row[9]);
                }
                if (row[10] != DBNull.Value)
                {
                    network_Interface_With_Stats.IfOperStatus = System.Convert.ToInt16(row[10]);
                }
                if (row[11] != DBNull.Value)
                {
                    network_Interface_With_Stats.IfLastChange = System.Convert.ToString(row[11]);
                }
                else
                {
                    network_Interface_With_Stats.IfLastChange = "";
                }
                if (row[12] != DBNull.Value)
                {
                    network_Interface_With_Stats.Severity = System.Convert.ToInt16(row[12]);
                }
                if (row[13] != DBNull.Value)
                {
                    network_Interface_With_Stats.StatusText = System.Convert.ToString(row[13]);
                }
                else
                {
                    network_Interface_With_Stats.StatusText = "";
                }
                if (row[14] != DBNull.Value)
                {
                    // Codes 0 to 3 select an interface kind. Any other code matches no case and
                    // leaves InterfaceType at the enum's default value.
                    switch (System.Convert.ToInt16(row[14]))
                    {
                        case 0:
                            network_Interface_With_Stats.InterfaceType = Network_Interface_Type.NormalInterface;
                            break;
                        case 1:
                            network_Interface_With_Stats.InterfaceType = Network_Interface_Type.FiberChannelInterface;
                            break;
                        case 2:
                            network_Interface_With_Stats.InterfaceType = Network_Interface_Type.WMIInterface;
                            break;
                        case 3:
                            network_Interface_With_Stats.InterfaceType = Network_Interface_Type.VMwareInterfaces;
                            break;
                    }
                }
                if (row[15] != DBNull.Value)
                {
                    // Convert.ToBoolean reads a bit column as true or false, and a numeric value
                    // counts as true when non-zero.
                    network_Interface_With_Stats.CollectStats = System.Convert.ToBoolean(row[15]);
                }

                if (row[16] != DBNull.Value)
                {
                    network_Interface_With_Stats.ifInbps = System.Convert.ToInt64(row[16]);
                }
                else
                {
                    network_Interface_With_Stats.ifInbps = 0;
                }

                if (row[17] != DBNull.Value)
                {
                    network_Interface_With_Stats.ifOutbps = System.Convert.ToInt64(row[17]);
                }
                else
                {
                    network_Interface_With_Stats.ifOutbps = 0;
                }

                return network_Interface_With_Stats;
            }
            return null;
        }
        catch (Exception)
        {
            return null;
        }
    }
}

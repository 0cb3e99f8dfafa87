/*
 * Reads rows of the devices table from SQL Server and turns each one into a Device object. Every
 * query method opens its own connection from the connection string it is given, fills a DataSet
 * through a SqlDataAdapter, and hands each row to GetDeviceFromDataRow. That mapper reads columns
 * by their ordinal positions in DeviceTable and returns null for a row it will not map. List
 * methods skip unmapped rows, while single lookups look only at the first row returned. Errors
 * inside the database work are written to the console and turned into a null result, and the class
 * keeps no state, so calls can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using galdevel;
using nsconstants;

namespace galdevel
{
    /// <summary>
    /// All members are static and share nothing, so each call is independent and gets the
    /// connection string passed in rather than held by the class.
    /// </summary>
    public class DBDevices
    {
        /// <summary>
        /// Returns every mappable row, an empty list when the table has no rows, and null when
        /// opening, querying or mapping throws; the inner catch logs the error.
        /// </summary>
        public static List<Device> DBGetAllDevices(string mConnectionsString)
        {
            string sQuery;
            // Fill adds one result table to this DataSet, and Tables[0] below reads that table.
            DataSet ds = new DataSet();
            List<Device> Devices = new List<Device> { };
    
            try
            {
                // select * is needed because GetDeviceFromDataRow reads columns by position, so
                // the table's column order must match the DeviceTable ordinals.
                sQuery = "select * from devices";
                // Anything thrown while opening, querying or mapping lands in this inner catch. So
                // one bad row, for example a NULL in a column the mapper converts without a check,
                // makes the whole call return null rather than a partial list.
                try
                {
                    // The using blocks close the connection and dispose the command and adapter
                    // even when the method returns from inside them.
                    using (SqlConnection connection = new SqlConnection(mConnectionsString))
                    {
                        connection.Open();
                        using (SqlCommand command = new SqlCommand(sQuery, connection))
                        {
                            using (SqlDataAdapter adapter = new SqlDataAdapter())
                            {
                                adapter.SelectCommand = command;
                                adapter.Fill(ds);
                                // A plain select filled this way produces one table, so Tables[0]
                                // holds the result even when it has zero rows.
                                if (ds != null && ds.Tables[0] != null)
                                {
                                    foreach (DataRow reader in ds.Tables[0].Rows)
                                    {
                                        // A null here means the row's deviceid was NULL, and such
                                        // rows are left out. For example, five rows with one NULL
                                        // deviceid yield four devices.
                                        Device mDevice = GetDeviceFromDataRow(reader);
                                        if (mDevice != null)
                                        {
                                            Devices.Add(mDevice);

                                        }
                                    }
                                    // Returning inside the usings still closes the connection,
                                    // after the whole list has been built.
                                    return Devices;
                                }
                            }
                        }
                    }
                    // Reached only when the DataSet check above fails, in which case the list is
                    // still empty.
                    return Devices;
                }
                catch (Exception ex)
                {
                    // ex.ToString includes the stack trace, and the caller only gets null, so the
                    // cause is kept only in this console output.
                    Console.WriteLine("Error in DBGetAllDevices " + ex.ToString());
                    return null;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Error in DBGetAllDevices " + exc.ToString());
                throw;
            }
        }
        /// <summary>
        /// Looks up one device by its numeric ipaddress column. It returns the first matching row
        /// as a Device, or null when nothing matches, when that row cannot be mapped, or when an
        /// error occurs.
        /// </summary>
        public static Device DBGetDeviceByIPAddress(string mConnectionsString, long IPAddress)
        {
            string squery;
            DataSet ds = new DataSet();
            try
            {
                // The long is written straight into the SQL text, so a value of 42 gives "where
                // ipaddress = 42".
                squery = "select * from devices where ipaddress = " + IPAddress.ToString();
                try
                {
                    using (SqlConnection connection = new SqlConnection(mConnectionsString))
                    {
                        connection.Open();
                        using (SqlCommand command = new SqlCommand(squery, connection))
                        {
                            using (SqlDataAdapter adapter = new SqlDataAdapter())
                            {
                                adapter.SelectCommand = command;
                                adapter.Fill(ds);
                                if (ds != null && ds.Tables[0] != null)
                                {
                                    foreach (DataRow reader in ds.Tables[0].Rows)
                                    {
                                        Device mDevice = GetDeviceFromDataRow(reader);
                                        if (mDevice != null)
                                        {
                                            return mDevice;
                                        }
                                        // Only the first row is examined. If it maps, it is
                                        // returned; if the mapper rejects it, break ends the loop
                                        // and null comes back even when later rows would map.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // Null here means the query returned no row.
                    return null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error in DBGetDeviceByIPAddress " + ex.ToString());
                    return null;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Error in DBGetDeviceByIPAddress " + exc.ToString());
                throw;
            }
        }
        /// <summary>
        /// Looks up one device by deviceid, which is sent as a command parameter instead of being
        /// joined into the SQL text. It returns null on no match, an unmappable first row, or an
        /// error.
        /// </summary>
        public static Device DBGetDeviceByDeviceId(string mConnectionsString, string DeviceId)
        {
            string squery;
            DataSet ds = new DataSet();
            try
            {
                squery = "select * from devices where deviceid = @deviceid";
                try
                {
                    using (SqlConnection connection = new SqlConnection(mConnectionsString))
                    {
                        connection.Open();
                        using (SqlCommand command = new SqlCommand(squery, connection))
                        {
                            // A null DeviceId is sent as DBNull.Value. Under SQL Server's default
                            // ANSI null handling, "deviceid = NULL" matches no row, and a row with
                            // a NULL deviceid would be rejected by the mapper anyway, so the
                            // result is null. AddWithValue infers the parameter type from the .NET
                            // string.
                            command.Parameters.AddWithValue("@deviceid", (object)DeviceId ?? DBNull.Value);
                            using (SqlDataAdapter adapter = new SqlDataAdapter())
                            {
                                adapter.SelectCommand = command;
                                adapter.Fill(ds);
                                if (ds != null && ds.Tables[0] != null)
                                {
                                    foreach (DataRow reader in ds.Tables[0].Rows)
                                    {
                                        Device mDevice = GetDeviceFromDataRow(reader);
                                        if (mDevice != null)
                                        {
                                            return mDevice;
                                        }
                                        // As in the IP lookup, a rejected first row ends the
                                        // search with null instead of trying the next row.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error in DBGetDeviceByDeviceId " + ex.ToString());
                    return null;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Error in DBGetDeviceByDeviceId " + exc.ToString());
                throw;
            }
        }
        /// <summary>
        /// Returns every mappable device whose devicegroup equals the given id, an empty list when
        /// none match, and null on error. For example, 3 gives "where devicegroup = 3".
        /// </summary>
        public static List<Device> DBGetDevicesByDeviceGroupId(string mConnectionsString, int DeviceGroupId)
        {
            string sQuery;
            DataSet ds = new DataSet();
            List<Device> Devices = new List<Device> { };

            try
            {
                sQuery = "select * from devices where devicegroup = " + DeviceGroupId.ToString();
                try
                {
                    using (SqlConnection connection = new SqlConnection(mConnectionsString))
                    {
                        connection.Open();
                        using (SqlCommand command = new SqlCommand(sQuery, connection))
                        {
                            using (SqlDataAdapter adapter = new SqlDataAdapter())
                            {
                                adapter.SelectCommand = command;
                                adapter.Fill(ds);
                                if (ds != null && ds.Tables[0] != null)
                                {
                                    foreach (DataRow reader in ds.Tables[0].Rows)
                                    {
                                        Device mDevice = GetDeviceFromDataRow(reader);
                                        if (mDevice != null)
                                        {
                                            Devices.Add(mDevice);

                                        }
                                    }
                                    return Devices;
                                }
                            }
                        }
                    }
                    return Devices;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error in DBGetDevicesByDeviceGroupId " + ex.ToString());
                    return null;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Error in DBGetDevicesByDeviceGroupId " + exc.ToString());
                throw;
            }
        }
        /// <summary>
        /// Returns the devices whose devicetype is any of the listed enum values, with each value
        /// cast to its integer in an IN list. Rows are skipped and errors handled as in the other
        /// list methods.
        /// </summary>
        public static List<Device> DBGetDevicesByDeviceType(string mConnectionsString, List<Devicetype> DeviceTypes)
        {
            string sQuery;
            DataSet ds = new DataSet();
            List<Device> Devices = new List<Device> { };

            try
            {
                // For example, two types with values 1 and 4 yield "devicetype in (1,4)", and
                // duplicates just repeat inside the IN list without changing the rows returned.
                // This line sits outside the inner try, so an exception while building the query,
                // such as a null DeviceTypes, goes to the outer catch, which logs it and rethrows
                // instead of returning null.
                sQuery = "select * from devices where devicetype in (" + string.Join(",", DeviceTypes.Select(p => (int)p).ToArray()) + ")";
                try
                {
                    using (SqlConnection connection = new SqlConnection(mConnectionsString))
                    {
                        connection.Open();
                        using (SqlCommand command = new SqlCommand(sQuery, connection))
                        {
                            using (SqlDataAdapter adapter = new SqlDataAdapter())
                            {
                                adapter.SelectCommand = command;
                                adapter.Fill(ds);
                                if (ds != null && ds.Tables[0] != null)
                                {
                                    foreach (DataRow reader in ds.Tables[0].Rows)
                                    {
                                        Device mDevice = GetDeviceFromDataRow(reader);
                                        if (mDevice != null)
                                        {
                                            Devices.Add(mDevice);

                                        }

                                    }
                                    return Devices;
                                }
                            }
                        }
                    }
                    return Devices;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error in DBGetDevicesByDeviceType " + ex.ToString());
                    return null;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("Error in DBGetDevicesByDeviceGroupId " + exc.ToString());
                throw;
            }
        }
        /// <summary>
        /// Maps one row to a Device by indexing it with DeviceTable values cast to int, so it
        /// depends on column positions rather than names. It returns null for a null row or for a
        /// row whose deviceID is NULL.
        /// </summary>
        public static Device GetDeviceFromDataRow(DataRow devicerow)
        {
            if (devicerow != null)
            {
                Device Device = new Device();
                // ID, devicetype, active, status and devicegroup are converted without a DBNull
                // check. A NULL in any of them throws InvalidCastException, which the query
                // methods above catch and turn into a null result.
                Device.ID = Convert.ToInt32(devicerow[(int)DeviceTable.iD]);
                // A NULL in this column rejects the whole row; it is the only nullable column that
                // does so.
                if(devicerow[(int)DeviceTable.deviceID]!=DBNull.Value)
                {
                    Device.deviceID = Convert.ToString(devicerow[(int)DeviceTable.deviceID]);
                }
                else
                {
                    return null;
                }
                if (devicerow[(int)DeviceTable.ipAddress] != DBNull.Value)
                {
                    Device.ipaddress = Convert.ToInt64(devicerow[(int)DeviceTable.ipAddress]);
                }
                else
                {
                    // A NULL address is stored as 0.
                    Device.ipaddress = 0;
                }
               
                if (devicerow[(int)DeviceTable.hostName] != DBNull.Value)
                {
                    Device.hostname = Convert.ToString(devicerow[(int)DeviceTable.hostName]);
                }
                else
                {
                    // This and the other text fields below get an empty string when their column
                    // is NULL, so they are never left null by a NULL value.
                    Device.hostname = "";
                }
                if (devicerow[(int)DeviceTable.description] != DBNull.Value)
                {
                    Device.description = Convert.ToString(devicerow[(int)DeviceTable.description]);
                }
                else
                {
                    Device.description = "";
                }
                // The integer is cast without a range check, so a value with no named Devicetype
                // member is still stored as it is.
                Device.devicetype = (Devicetype)Convert.ToInt32(devicerow[(int)DeviceTable.deviceType]);
                // Convert.ToBoolean accepts a bool from a bit column and treats any nonzero number
                // as true.
                Device.active = Convert.ToBoolean(devicerow[(int)DeviceTable.active]);

                // Unlike the text columns, timeadded, lastactive and systemuptime are left
                // untouched when NULL, keeping whatever value a new Device starts with.
                if (devicerow[(int)DeviceTable.timeAdded] != DBNull.Value)
                {
                    Device.timeadded = Convert.ToInt64(devicerow[(int)DeviceTable.timeAdded]);
                }
                Device.status = Convert.ToInt32(devicerow[(int)DeviceTable.status]);
                Device.devicegroup = Convert.ToInt32(devicerow[(int)DeviceTable.deviceGroup]);

                if (devicerow[(int)DeviceTable.lastActive] != DBNull.Value)
                {
                    Device.lastactive = Convert.ToInt64(devicerow[(int)DeviceTable.lastActive]);
                }

                if (devicerow[(int)DeviceTable.serialNumber] != DBNull.Value)
                {
                    Device.serialnumber = Convert.ToString(devicerow[(int)DeviceTable.serialNumber]);
                }
                else
                {
                    Device.serialnumber = "";
                }
                if (devicerow[(int)DeviceTable.deviceVendor] != DBNull.Value)
                {
                    Device.devicevendor = Convert.ToString(devicerow[(int)DeviceTable.deviceVendor]);
                }
                else
                {
                    Device.devicevendor = "";
                }
                if (devicerow[(int)DeviceTable.deviceModel] != DBNull.Value)
                {
                    Device.devicemodel = Convert.ToString(devicerow[(int)DeviceTable.deviceModel]);
                }
                else
                {
                    Device.devicemodel = "";
                }
                if (devicerow[(int)DeviceTable.hardwareVersion] != DBNull.Value)
                {
                    Device.hardwareversion = Convert.ToString(devicerow[(int)DeviceTable.hardwareVersion]);
                }
                else
                {
                    Device.hardwareversion = "";
                }
                if (devicerow[(int)DeviceTable.softwareVersion] != DBNull.Value)
                {
                    Device.softwareversion = Convert.ToString(devicerow[(int)DeviceTable.softwareVersion]);
                }
                else
                {
                    Device.softwareversion = "";
                }
                if (devicerow[(int)DeviceTable.firmwareVersion] != DBNull.Value)
                {
                    Device.firmwareversion = Convert.ToString(devicerow[(int)DeviceTable.firmwareVersion]);
                }
                else
                {
                    Device.firmwareversion = "";
                }
                if (devicerow[(int)DeviceTable.assetId] != DBNull.Value)
                {
                    Device.assetid = Convert.ToString(devicerow[(int)DeviceTable.assetId]);
                }
                else
                {
                    Device.assetid = "";
                }
                if (devicerow[(int)DeviceTable.deviceOID] != DBNull.Value)
                {
                    Device.deviceoid = Convert.ToString(devicerow[(int)DeviceTable.deviceOID]);
                }
                else
                {
                    Device.deviceoid = "";
                }
                if (devicerow[(int)DeviceTable.SystemUptime] != DBNull.Value)
                {
                    Device.systemuptime = Convert.ToInt64(devicerow[(int)DeviceTable.SystemUptime]);

                }
                if (devicerow[(int)DeviceTable.AvailabilityToday] != DBNull.Value)
                {
                    // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767,
                    // such as 40000, which fails the whole query call just like a NULL in a
                    // required column. A NULL in this and the next four count columns becomes 0.
                    Device.AvailabilityToday = Convert.ToInt16(devicerow[(int)DeviceTable.AvailabilityToday]);

                }
                else
                {
                    Device.AvailabilityToday = 0;
                }
                if (devicerow[(int)DeviceTable.AvailabilityYesterday] != DBNull.Value)
                {
                    Device.AvailabilityYesterday = Convert.ToInt16(devicerow[(int)DeviceTable.AvailabilityYesterday]);

                }
                else
                {
                    Device.AvailabilityYesterday = 0;
                }
                if (devicerow[(int)DeviceTable.MonitorsOk] != DBNull.Value)
                {
                    Device.MonitorsOk = Convert.ToInt16(devicerow[(int)DeviceTable.MonitorsOk]);

                }
                else
                {
                    Device.MonitorsOk = 0;
                }
                if (devicerow[(int)DeviceTable.MonitorsDown] != DBNull.Value)
                {
                    Device.MonitorsDown = Convert.ToInt16(devicerow[(int)DeviceTable.MonitorsDown]);

                }
                else
                {
                    Device.MonitorsDown = 0;
                }
                if (devicerow[(int)DeviceTable.MonitorsSeverityExceeded] != DBNull.Value)
                {
                    Device.MonitorsSeverityExceeded = Convert.ToInt16(devicerow[(int)DeviceTable.MonitorsSeverityExceeded]);

                }
                else
                {
                    Device.MonitorsSeverityExceeded = 0;
                }
                return Device;
            }
            else
                return null;
        }
    }
}

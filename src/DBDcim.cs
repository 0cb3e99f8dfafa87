/*
 * Reads and writes datacenter infrastructure records in SQL Server: datacenters, racks, the device
 * and monitor links attached to racks, and the links between datacenters and devices. Each public
 * database method opens its own SqlConnection from the connection string it is given, runs one
 * statement, and disposes the connection before returning, so calls share no state and can be made
 * in any order. Queries fill a DataSet and pass each row of its first table to one of the
 * DataRowTo mappers at the end of the class, which read columns by position. Failures surface in
 * three ways: datacenter, rack and device readers rethrow, counts return 0, and writers and rack
 * link readers return false, a partial list or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
namespace galdevel
{
    /// <summary>
    /// Has no fields and only static methods, and each method takes the connection string as an
    /// argument, so the caller picks the database on every call.
    /// </summary>
    public class DBDcim
    {
        /// <summary>
        /// Returns every datacenter row as a DcimDatacenter, in whatever order SQL Server returns
        /// them because the query has no ORDER BY. An empty table gives an empty list, not null.
        /// Any SQL or mapping exception, such as a groupid outside the Int16 range, reaches the
        /// caller through the rethrow.
        /// </summary>
        public static List<DcimDatacenter> DBGetDcimDatacenterAsList(string mConnectionsString)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            List<DcimDatacenter> mDatacenterList = new List<DcimDatacenter>();

            try
            {
                // This column order is the contract with DataRowToDcimDatacenter, which reads
                // positions 0 to 3. Reordering or inserting a column would shift every mapped
                // field.
                mSql = "Select datacenterid, name, description, groupid from Dcim_Datacenter";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    // The connection is opened before Fill, so Fill finds it open and leaves it
                    // open. The enclosing using block closes it.
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
                        {
                            mDataadapter.SelectCommand = mSQLCommend;
                            mDataadapter.Fill(mDataSet);
                            if (mDataSet != null)
                            {
                                if (mDataSet.Tables[0] != null)
                                {
                                    foreach (DataRow mRow in mDataSet.Tables[0].Rows)
                                    {
                                        DcimDatacenter mDatacenter = DataRowToDcimDatacenter(mRow);
                                        if (mDatacenter != null)
                                        {
                                            mDatacenterList.Add(mDatacenter);
                                        }
                                    }
                                    return mDatacenterList;
                                }
                            }
                            else
                            {
                                return mDatacenterList;
                            }
                        }
                    }
                }
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Looks up one datacenter and returns the mapped object only when exactly one row matches.
        /// No match and duplicate ids both give null, and the caller cannot tell them apart. A null
        /// DatacenterId is compared as an empty string instead of being sent as SQL NULL.
        /// Exceptions propagate.
        /// </summary>
        public static DcimDatacenter DBGetDcimDatacenterByDatacenterId(string mConnectionsString, string DatacenterId)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            DcimDatacenter mDatacenter;

            try
            {
                mSql = "Select datacenterid, name, description, groupid from Dcim_Datacenter where datacenterid = @datacenterid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        // AddWithValue infers the parameter type from the .NET string, so the
                        // value is sent as nvarchar and compared under SQL Server's conversion
                        // rules for the datacenterid column.
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", DatacenterId ?? "");
                        using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
                        {
                            mDataadapter.SelectCommand = mSQLCommend;
                            mDataadapter.Fill(mDataSet);
                            if (mDataSet != null)
                            {
                                if (mDataSet.Tables[0] != null)
                                {
                                    // For example, two rows sharing one datacenterid give a Count
                                    // of 2. They skip this branch and fall through to the final
                                    // return null.
                                    if (mDataSet.Tables[0].Rows.Count == 1)
                                    { 
                                        mDatacenter = DataRowToDcimDatacenter(mDataSet.Tables[0].Rows[0]);
                                        return mDatacenter;
                                    }
                                }
                            } 
                            else
                            {
                                return null;
                            }
                        }
                    }
                }
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Inserts a datacenter with only name and description. The object's datacenterid and
        /// groupid are not sent, so those columns get whatever the table supplies. Null fields are
        /// stored as empty strings. Returns true once ExecuteNonQuery completes and false on any
        /// exception, such as a null Datacenter, a failed connection or a rejected insert, so the
        /// cause is lost.
        /// </summary>
        public static bool DBAddDcimDatacenter(string mConnectionsString,DcimDatacenter Datacenter)
        {
            string mSql = "";


            try
            {
                mSql = "insert into Dcim_Datacenter (name, description) VALUES (@name, @description)";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@name", Datacenter.name ?? "");
                        mSQLCommend.Parameters.AddWithValue("@description", Datacenter.description ?? "");
                        mSQLCommend.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns every rack as a DcimRack, unfiltered and with no ORDER BY. An empty table gives
        /// an empty list, and exceptions propagate.
        /// </summary>
        public static List<DcimRack> DBGetDcimRackAsList(string mConnectionsString)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            List<DcimRack> mRacktList = new List<DcimRack>();

            try
            {
                // [order] is bracketed because ORDER is a reserved word in T-SQL.
                // DataRowToDcimRack reads these six columns by position, so this list and that
                // mapper must change together. The same list is repeated in the other rack
                // queries.
                mSql = "Select rackid, name, description, [order], locationid, datacenterid from dcim_rack";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
                        {
                            mDataadapter.SelectCommand = mSQLCommend;
                            mDataadapter.Fill(mDataSet);
                            if (mDataSet != null)
                            {
                                if (mDataSet.Tables[0] != null)
                                {
                                    foreach (DataRow mRow in mDataSet.Tables[0].Rows)
                                    {
                                        DcimRack mRack = DataRowToDcimRack(mRow);
                                        if (mRack != null)
                                        {
                                            mRacktList.Add(mRack);
                                        }
                                    }
                                    return mRacktList;
                                }
                            }
                            else
                            {
                                return mRacktList;
                            }
                        }
                    }
                }
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Works like DBGetDcimRackAsList but keeps only racks whose datacenterid equals the
        /// argument. A null argument is compared as an empty string. For example, two racks in
        /// datacenter "A" give a two-item list, and none gives an empty list.
        /// </summary>
        public static List<DcimRack> DBGetDcimRackAsListByDatacenterId(string mConnectionsString, string DatacenterId)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            List<DcimRack> mRacktList = new List<DcimRack>();

            try
            {
                mSql = "Select rackid, name, description, [order], locationid, datacenterid from dcim_rack where datacenterid = @datacenterid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", DatacenterId ?? "");
                        using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
                        {
                            mDataadapter.SelectCommand = mSQLCommend;
                            mDataadapter.Fill(mDataSet);
                            if (mDataSet != null)
                            {
                                if (mDataSet.Tables[0] != null)
                                {
                                    foreach (DataRow mRow in mDataSet.Tables[0].Rows)
                                    {
                                        DcimRack mRack = DataRowToDcimRack(mRow);
                                        if (mRack != null)
                                        {
                                            mRacktList.Add(mRack);
                                        }
                                    }
                                    return mRacktList;
                                }
                            }
                            else
                            {
                                return mRacktList;
                            }
                        }
                    }
                }
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Returns how many racks reference the datacenter, or 0 on any failure, so 0 means either
        /// no racks or an error. Convert.ToInt16 throws OverflowException for counts above 32767,
        /// and the catch turns that into 0 as well. For example, 12 racks give Rows[0][0] = 12 and
        /// a return of 12.
        /// </summary>
        public static int DBGetDcimRackCountByDatacenterId(string mConnectionsString, string DatacenterId)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            int dCount = 0;
            DataRow mRow;

            try
            {
                mSql = "Select count(rackid) from dcim_rack where datacenterid = @datacenterid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", DatacenterId ?? "");
                        using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
                        {
                            mDataadapter.SelectCommand = mSQLCommend;
                            mDataadapter.Fill(mDataSet);
                            if (mDataSet != null)
                            {
                                if (mDataSet.Tables[0] != null)
                                {
                                    // COUNT without GROUP BY always returns exactly one row, even
                                    // when nothing matches, so this branch also runs when the
                                    // count is 0.
                                    if (mDataSet.Tables[0].Rows.Count > 0)
                                    {
                                        mRow = mDataSet.Tables[0].Rows[0];
                                        if (mRow != null)
                                        {
                                            dCount = Convert.ToInt16(mRow[0]);
                                        }
                                    }
                                    return dCount;
                                }
                            }
                            else
                            {
                                return dCount;
                            }
                        }
                    }
                }
                return dCount;
            }
            catch (System.Exception)
            {
                return dCount;
            }
        }
        /// <summary>
        /// Counts non-null deviceid entries in the link table dcim_datacentertodeviceid, not
        /// distinct devices, so a device linked twice counts twice. The Int16 conversion and the
        /// rule that any exception yields 0 work as in DBGetDcimRackCountByDatacenterId.
        /// </summary>
        public static int DBGetDcimDeviceCountByDatacenterId(string mConnectionsString, string DatacenterId)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            int dCount = 0;
            DataRow mRow;

            try
            {
                mSql = "Select count(deviceid) from dcim_datacentertodeviceid where datacenterid = @datacenterid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", DatacenterId ?? "");
                        using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
                        {
                            mDataadapter.SelectCommand = mSQLCommend;
                            mDataadapter.Fill(mDataSet);
                            if (mDataSet != null)
                            {
                                if (mDataSet.Tables[0] != null)
                                {
                                    if (mDataSet.Tables[0].Rows.Count > 0)
                                    {
                                        mRow = mDataSet.Tables[0].Rows[0];
                                        if (mRow != null)
                                        {
                                            dCount = Convert.ToInt16(mRow[0]);
                                        }
                                    }
                                    return dCount;
                                }
                            } 
                            else
                            {
                                return dCount;
                            }
                        }
                    }
                }
                return dCount;
            }
            catch (System.Exception)
            {
                return dCount;
            }
        }
        /// <summary>
        /// Fetches one rack by id and returns null when no row or more than one row matches. A null
        /// RackId is compared as an empty string. Exceptions are rethrown.
        /// </summary>
        public static DcimRack DBGetDcimRackByRackId(string mConnectionsString, string RackId)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            DcimRack mRack;

            try
            {
                mSql = "Select rackid, name, description, [order], locationid, datacenterid from dcim_rack where rackid = @rackid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@rackid", RackId ?? "");
                        using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
                        {
                            mDataadapter.SelectCommand = mSQLCommend;
                            mDataadapter.Fill(mDataSet);
                            if (mDataSet != null)
                            {
                                if (mDataSet.Tables[0] != null)
                                {
                                    if (mDataSet.Tables[0].Rows.Count == 1)
                                    {
                                        mRack = DataRowToDcimRack(mDataSet.Tables[0].Rows[0]);
                                        return mRack;
                                    }
                                }
                            }
                            else
                            {
                                return null;
                            }
                        }
                    }
                }
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        #region DCIMRackToDeviceId
        /// <summary>
        /// Lists the device links of one rack. Unlike the rack readers, it catches exceptions and
        /// returns the list as it stood at that point. A connection failure returns an empty list,
        /// and a mapping failure on the third row returns the first two links. The query has no
        /// ORDER BY, so the order field is returned but not used for sorting.
        /// </summary>
        public static List<DcimRackToDeviceId> DBGetDcimRackToDeviceIdByRackId(string mConnectionsString, string RackId)
		{
			string mSql = "";
			DataSet mDataSet = new DataSet();
			DcimRackToDeviceId oDevice;
			List<DcimRackToDeviceId> oDevices = new List<DcimRackToDeviceId>();

			try
			{
				mSql = "Select rackid, deviceid, [order] from dcim_racktodeviceid where rackid = @rackid";
				using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
				{
					mSQLconnection.Open();
					using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
					{
						mSQLCommend.Parameters.AddWithValue("@rackid", RackId ?? "");
						using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
						{
							mDataadapter.SelectCommand = mSQLCommend;
							mDataadapter.Fill(mDataSet);
							if (mDataSet != null)
							{
								if (mDataSet.Tables[0] != null)
								{
									if (mDataSet.Tables[0].Rows.Count > 0)
									{
										foreach (DataRow mRow in mDataSet.Tables[0].Rows)
										{
											oDevice = DataRowToDcimRackToDeviceId(mRow);
											if (oDevice != null)
											{
												oDevices.Add(oDevice);
											}
										}
									}
								}
							}
							else
							{
								return oDevices;
							}
						}
					}
				}
				return oDevices;
			}
			catch (Exception)
			{
				return oDevices;
			}
		}
		#endregion
		#region DCIMRackToMonitorId
		/// <summary>
		/// Monitor counterpart of DBGetDcimRackToDeviceIdByRackId, with the same error behaviour. A
		/// row whose monitorid is NULL or outside the Int16 range makes the mapper throw, which
		/// ends the loop and returns only the monitors mapped before that row.
		/// </summary>
		public static List<DcimRackToMonitorId> DBGetDcimRackToMonitorIdByRackId(string mConnectionsString, string RackId)
		{
			string mSql = "";
			DataSet mDataSet = new DataSet();
			DcimRackToMonitorId oMonitor;
			List<DcimRackToMonitorId> oMonitors = new List<DcimRackToMonitorId>();

			try
			{
				mSql = "Select rackid, monitorid, [order] from dcim_racktomonitorid where rackid = @rackid";
				using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
				{
					mSQLconnection.Open();
					using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
					{
						mSQLCommend.Parameters.AddWithValue("@rackid", RackId ?? "");
						using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
						{
							mDataadapter.SelectCommand = mSQLCommend;
							mDataadapter.Fill(mDataSet);
							if (mDataSet != null)
							{
								if (mDataSet.Tables[0] != null)
								{
									if (mDataSet.Tables[0].Rows.Count > 0)
									{
										foreach (DataRow mRow in mDataSet.Tables[0].Rows)
										{
											oMonitor = DataRowToDcimRackToMonitorId(mRow);
											if (oMonitor != null)
											{
												oMonitors.Add(oMonitor);
											}
										}
									}
								}
							}
							else
							{
								return oMonitors;
							}
						}
					}
				}
				return oMonitors;
			}
			catch (Exception)
			{
				return oMonitors;
			}
		}
		#endregion
        /// <summary>
        /// Inserts a rack with the caller's rackid, name, description and datacenterid; order and
        /// locationid are not part of the insert. Nulls become empty strings. Returns false on any
        /// exception, for example a constraint violation or a null Rack, and true otherwise.
        /// </summary>
        public static bool DBAddDcimRack(string mConnectionsString, DcimRack Rack)
        {
            string mSql = "";


            try
            {
                mSql = "insert into Dcim_Rack (rackid, name, description, datacenterid) VALUES (@rackid, @name, @description, @datacenterid)";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@rackid", Rack.rackid ?? "");
                        mSQLCommend.Parameters.AddWithValue("@name", Rack.name ?? "");
                        mSQLCommend.Parameters.AddWithValue("@description", Rack.description ?? "");
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", Rack.datacenterid ?? "");
                        mSQLCommend.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes by Rack.rackid alone and ignores the object's other fields. Returns true even
        /// when no row matched, because the affected-row count from ExecuteNonQuery is discarded,
        /// so true does not confirm that a rack existed.
        /// </summary>
        public static bool DBDeleteDcimRack(string mConnectionsString, DcimRack Rack)
        {
            string mSql = "";


            try
            {
                mSql = "delete from Dcim_Rack where rackid = @rackid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@rackid", Rack.rackid ?? "");
                        mSQLCommend.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Removes every rack of the datacenter in one statement. The statement touches only
        /// Dcim_Rack; rows in dcim_racktodeviceid and dcim_racktomonitorid are not deleted here.
        /// Returns true even when zero rows were affected, and false on any exception.
        /// </summary>
        public static bool DBDeleteDcimRacksByDatacenterId(string mConnectionsString, string DatacenterId)
        {
            string mSql = "";


            try
            {
                mSql = "delete from Dcim_Rack where datacenterId = @datacenterid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", DatacenterId ?? "");
                        mSQLCommend.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Links a device to a datacenter by inserting one row into Dcim_DatacenterToDeviceId.
        /// Nothing here checks for an existing link, so a second call either adds a duplicate row
        /// or returns false, depending on the table's constraints. The device count and device list
        /// methods read these rows directly.
        /// </summary>
        public static bool DBAddDeviceToDcimDatacenterByDeviceId(string mConnectionsString, string DatacenterId, string DeviceId)
        {
            string mSql = "";


            try
            {
                mSql = "insert into Dcim_DatacenterToDeviceId (datacenterid, deviceid) VALUES (@datacenterid, @deviceid)";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", DatacenterId ?? "");
                        mSQLCommend.Parameters.AddWithValue("@deviceid", DeviceId ?? "");
                        mSQLCommend.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Removes the link for one datacenter and device pair; if that pair has duplicate rows,
        /// all of them are deleted. Returns true even if nothing matched, and false on any
        /// exception.
        /// </summary>
        public static bool DBDeleteDeviceFromDcimDatacenterByDeviceId(string mConnectionsString, string DatacenterId, string DeviceId)
        {
            string mSql = "";


            try
            {
                mSql = "delete from Dcim_DatacenterToDeviceId where datacenterId = @datacenterid and deviceid = @deviceid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", DatacenterId ?? "");
                        mSQLCommend.Parameters.AddWithValue("@deviceid", DeviceId ?? "");
                        mSQLCommend.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Links a monitor to a rack. MonitorId is written into the SQL text as its decimal string,
        /// while RackId goes in as a parameter. The [order] column is not set by this insert.
        /// Returns false on any exception.
        /// </summary>
        public static bool DBAddMonitorIdToDcimRackByRackIdAndMonitorId(string mConnectionsString, string RackId, int MonitorId)
        {
            string mSql = "";


            try
            {
                mSql = "insert into dcim_racktomonitorid (monitorid, rackid) VALUES (" + MonitorId.ToString() + ", @rackid)";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@rackid", RackId ?? "");
                        mSQLCommend.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #region DCIMRackToMonitorId
        /// <summary>
        /// Returns the link for one rack and monitor pair, or null when no row exists, when mapping
        /// throws, or when any other exception occurs, so null does not separate absence from
        /// failure. When several rows match, only the first is mapped.
        /// </summary>
        public static DcimRackToMonitorId DBGetDcimRackToMonitorIdByRackIdAndMonitorId(string mConnectionsString, string RackId, int MonitorId)
		{
			string mSql = "";
			DataSet mDataSet = new DataSet();
			DcimRackToMonitorId oMonitor;

			try
			{
				mSql = "Select rackid, monitorid, [order] from dcim_racktomonitorid where rackid = @rackid and monitorid = " + MonitorId.ToString();
				using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
				{
					mSQLconnection.Open();
					using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
					{
						mSQLCommend.Parameters.AddWithValue("@rackid", RackId ?? "");
						using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
						{
							mDataadapter.SelectCommand = mSQLCommend;
							mDataadapter.Fill(mDataSet);
							if (mDataSet != null)
							{
								if (mDataSet.Tables[0] != null)
								{
									if (mDataSet.Tables[0].Rows.Count > 0)
									{
										DataRow mRow = mDataSet.Tables[0].Rows[0];
										if (mRow != null)
										{
											oMonitor = DataRowToDcimRackToMonitorId(mRow);
											if (oMonitor != null)
											{
												return oMonitor;
											}
											else
											{
												return null;
											}
										}
									}
								}
							}
							else
							{
									return null;
							}
						}
					}
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}
		#endregion
		/// <summary>
		/// Returns the devices linked to a datacenter. The WHERE test on
		/// dcim_datacentertodeviceid.datacenterid drops rows where the outer join found no link, so
		/// the result equals an inner join: only linked devices. A device linked twice to the same
		/// datacenter appears twice. Exceptions propagate.
		/// </summary>
		public static List<Device> DBGetDevicesAssisgnedToDcimDatacenterAsList(string mConnectionsString, string DatacenterId)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            List<Device> mDeviceList = new List<Device>();

            try
            {
                // SELECT * returns all devices columns first and then the link table's columns,
                // and DBDevices.GetDeviceFromDataRow receives these joined rows.
                mSql = "Select * from devices left outer join dcim_datacentertodeviceid on dcim_datacentertodeviceid.deviceid = devices.deviceID where dcim_datacentertodeviceid.datacenterid = @datacenterid";
                using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
                {
                    mSQLconnection.Open();
                    using (SqlCommand mSQLCommend = new SqlCommand(mSql, mSQLconnection))
                    {
                        mSQLCommend.Parameters.AddWithValue("@datacenterid", DatacenterId ?? "");
                        using (SqlDataAdapter mDataadapter = new SqlDataAdapter())
                        {
                            mDataadapter.SelectCommand = mSQLCommend;
                            mDataadapter.Fill(mDataSet);
                            if (mDataSet != null)
                            {
                                if (mDataSet.Tables[0] != null)
                                {
                                    foreach (DataRow mRow in mDataSet.Tables[0].Rows)
                                    {
                                        Device mDevice = DBDevices.GetDeviceFromDataRow(mRow);
                                        if (mDevice != null)
                                        {
                                            mDeviceList.Add(mDevice);
                                        }
                                    }
                                    return mDeviceList;
                                }
                            }
                            else
                            {
                                return mDeviceList;
                            }
                        }
                    }
                }
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
        /// <summary>
        /// Maps a datacenter row by position: 0 datacenterid, 1 name, 2 description, 3 groupid.
        /// Returns null only for a null row. A NULL description becomes "" and a NULL groupid
        /// becomes 0, while id and name use ToString, which gives "" for DBNull. A groupid outside
        /// -32768..32767 makes Convert.ToInt16 throw OverflowException.
        /// </summary>
        public static DcimDatacenter DataRowToDcimDatacenter(DataRow row)
        {
            if (row != null)
            { 
                DcimDatacenter oDatacenter = new DcimDatacenter();
                oDatacenter.datacenterid = row[0].ToString();
                oDatacenter.name = row[1].ToString();
                if (row[2] != DBNull.Value)
                {
                    oDatacenter.description = row[2].ToString();
                }
                else
                {
                    oDatacenter.description = "";
                }
                if (row[3] != DBNull.Value)
                {
                    oDatacenter.groupid = Convert.ToInt16(row[3]);
                }
                else
                {
                    oDatacenter.groupid = 0;
                }
                return oDatacenter;

            }

            return null;
        }
  
        /// <summary>
        /// Maps a rack row by positions 0 to 5 onto rackid, name, description, order, locationid
        /// and datacenterid, matching the rack SELECT lists. Each nullable column has a default: ""
        /// for text and 0 for order. A NULL rackid or name also becomes "" through DBNull.ToString.
        /// An order value outside the Int16 range throws.
        /// </summary>
        public static DcimRack DataRowToDcimRack(DataRow row)
        {
            if (row != null)
            {
                DcimRack oRack = new DcimRack();

                oRack.rackid = row[0].ToString();
                oRack.name = row[1].ToString();
                if (row[2] != DBNull.Value)
                {
                    oRack.description = row[2].ToString();
                }
                else
                {
                    oRack.description = "";
                }
                if (row[3] != DBNull.Value)
                {
                    oRack.order = Convert.ToInt16(row[3]);
                }
                else
                {
                    oRack.order = 0;
                }
                if (row[4] != DBNull.Value)
                {
                    oRack.locationid = row[4].ToString();
                }
                else
                {
                    oRack.locationid = "";
                }
                if (row[5] != DBNull.Value)
                {
                    oRack.datacenterid = row[5].ToString();
                }
                else
                {
                    oRack.datacenterid = "";
                }
                
                return oRack;
            }
            return null;
        }
        #region DCIMRackToMonitorId
        /// <summary>
        /// Maps positions 0 rackid, 1 monitorid and 2 order. monitorid has no DBNull check, so a
        /// NULL there makes Convert.ToInt16 throw InvalidCastException, and a value above 32767
        /// throws OverflowException. A NULL order becomes 0.
        /// </summary>
        public static DcimRackToMonitorId DataRowToDcimRackToMonitorId(DataRow row)
		{
			if (row != null)
			{
				DcimRackToMonitorId oRack = new ();

				oRack.rackid = row[0].ToString();
				oRack.monitorid = Convert.ToInt16(row[1]);
				if (row[2] != DBNull.Value)
				{
					oRack.order = Convert.ToInt16(row[2]);
				}
				else
				{
					oRack.order = 0;
				}

				return oRack;
			}
			return null;
		}
		#endregion
		#region DCIMRackToDeviceId
		/// <summary>
		/// Maps positions 0 rackid, 1 deviceid and 2 order. deviceid is kept as text, a NULL order
		/// becomes 0, and an order outside the Int16 range throws.
		/// </summary>
		public static DcimRackToDeviceId DataRowToDcimRackToDeviceId(DataRow row)
		{
			if (row != null)
			{
				DcimRackToDeviceId oRack = new();

				oRack.rackid = row[0].ToString();
				oRack.deviceid = row[1].ToString();
				if (row[2] != DBNull.Value)
				{
					oRack.order = Convert.ToInt16(row[2]);
				}
				else
				{
					oRack.order = 0;
				}

				return oRack;
			}
			return null;
		}
		#endregion
	}
}

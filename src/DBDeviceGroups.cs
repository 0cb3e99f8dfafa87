/*
 * Loads device group records from the devicegroups table, either all of them or one by numeric id,
 * building DeviceGroupData objects inline from columns 0 to 3. Each call opens and disposes its
 * own connection, shares no state, and lets every exception reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;

namespace galdevel
{
    /// <summary>
    /// Holds only static queries and no state, so nothing has to be called first.
    /// </summary>
    public class DBDeviceGroups
    {
        /// <summary>
        /// Returns one DeviceGroupData per devicegroups row, in no specified order, and an empty
        /// list for an empty table. Rows are mapped inline, so the column order in the query must
        /// match the indexes used below.
        /// </summary>
        public static List<DeviceGroupData> DBGetAllDeviceGroupsAsList(string mConnectionsString)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();
            List<DeviceGroupData> mDeviceGroupDataList = new List<DeviceGroupData>();

            try
            {
                mSql = "Select id, description, devicetype, bindtodevicetype from devicegroups";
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
                                        DeviceGroupData oGroupData = new DeviceGroupData();
                                        // A NULL id, devicetype or bindtodevicetype makes Convert
                                        // throw InvalidCastException, which is rethrown and
                                        // discards the whole list. A NULL description becomes ""
                                        // through Convert.ToString. Convert.ToBoolean accepts a
                                        // bit value directly and treats any nonzero number as
                                        // true.
                                        oGroupData.DeviceGroupID = Convert.ToInt32(mRow[0]);
                                        oGroupData.DeviceGroupDescription = Convert.ToString(mRow[1]);
                                        oGroupData.DeviceType = Convert.ToInt32(mRow[2]);
                                        oGroupData.BindToDeviceType = Convert.ToBoolean(mRow[3]);
                                        mDeviceGroupDataList.Add(oGroupData);
                                    }
                                    return mDeviceGroupDataList;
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
        /// Returns the group with the given id, or null when no row or more than one row matches.
        /// Id is an int and is appended to the SQL text as digits instead of being passed as a
        /// parameter. Exceptions, including the Convert failures described for the list method,
        /// propagate.
        /// </summary>
        public static DeviceGroupData DBGetDeviceGroupById(string mConnectionsString, int Id)
        {
            string mSql = "";

            DataSet mDataSet = new DataSet();

            try
            {
                mSql = "Select id, description, devicetype, bindtodevicetype from devicegroups where id = " + Id.ToString();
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
                                    if (mDataSet.Tables[0].Rows.Count == 1)
                                    {
                                        DataRow mRow = mDataSet.Tables[0].Rows[0];
                                        DeviceGroupData oGroupData = new DeviceGroupData();
                                        oGroupData.DeviceGroupID = Convert.ToInt32(mRow[0]);
                                        oGroupData.DeviceGroupDescription = Convert.ToString(mRow[1]);
                                        oGroupData.DeviceType = Convert.ToInt32(mRow[2]);
                                        oGroupData.BindToDeviceType = Convert.ToBoolean(mRow[3]);
                                        return oGroupData;

                                    }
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
                return null;
            }
            catch (System.Exception)
            {
                throw;
            }
        }
    }
}

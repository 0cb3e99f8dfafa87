/*
 * Reads monitor groups and the monitors in each group from SQL Server into lists of plain objects.
 * Each of the three static methods opens its own connection from the given connection string and
 * fills a fresh DataSet through a SqlDataAdapter. It then maps the first result table's rows by
 * column position, so the column order in each SELECT must match the index reads below. No state
 * is shared between calls, and any connection, query or conversion error is rethrown to the caller
 * unchanged. Missing rows give an empty list or, for the single-group lookup, null.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace galdevel
{
    public class DBMonitorList
    {
        /// <summary>
        /// Returns every row of monitorgroups as a MonitorListInfo with only ID and Description
        /// set; Name, SLAPeriod and SLAGoal keep their defaults. An empty table gives an empty
        /// list, never null.
        /// </summary>
        public static List<MonitorListInfo> DBGetAllMonitorLists(string mConnectionsString)
        {
            string SQLString = "";
            System.Data.DataSet ds = new DataSet();
            List<MonitorListInfo> listMonitorLists = new List<MonitorListInfo>();

            SQLString = "select id, description from monitorgroups";

            try
            {
                using (SqlConnection con = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                {
                    con.Open();
                    using (SqlCommand SQLCommand = new SqlCommand(SQLString, con))
                    {
                        using (SqlDataAdapter da = new SqlDataAdapter())
                        {
                            da.SelectCommand = SQLCommand;
                            da.Fill(ds);

                            if (ds != null)
                            {
                                if (ds.Tables[0] != null)
                                {
                                    foreach (DataRow row in ds.Tables[0].Rows)
                                    {
                                        MonitorListInfo m = new MonitorListInfo();
                                        // Columns are read by position: 0 is id and 1 is
                                        // description. Convert.ToInt32 throws on a NULL id, while
                                        // Convert.ToString turns a NULL description into an empty
                                        // string.
                                        m.ID = Convert.ToInt32(row[0]);
                                        m.Description = Convert.ToString(row[1]);
                                        listMonitorLists.Add(m);
                                    }
                                    return listMonitorLists;
                                }
                                else
                                {
                                    return listMonitorLists;
                                }
                            }
                            else
                            {
                                return listMonitorLists;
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
        /// Looks up one monitor group by id and returns it with ID and Description filled, or null
        /// when no row matches, so callers must check for null before use. If several rows come
        /// back, only the first is used.
        /// </summary>
        public static MonitorListInfo DBGetMonitorListById(string mConnectionsString, int Id)
        {
            string SQLString = "";
            System.Data.DataSet ds = new DataSet();

            // The int is appended as text, so Id 7 gives the query "select id, description from
            // monitorgroups where id = 7".
            SQLString = "select id, description from monitorgroups where id = " + Id.ToString();

            try
            {
                using (SqlConnection con = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                {
                    con.Open();
                    using (SqlCommand SQLCommand = new SqlCommand(SQLString, con))
                    {
                        using (SqlDataAdapter da = new SqlDataAdapter())
                        {
                            da.SelectCommand = SQLCommand;
                            da.Fill(ds);

                            if (ds != null)
                            {
                                if (ds.Tables[0] != null)
                                {
                                    // The Count test comes first so that Rows[0] is never read on
                                    // an empty table.
                                    if (ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0] != null)
                                    {
                                        DataRow row = ds.Tables[0].Rows[0];
                                        MonitorListInfo m = new MonitorListInfo();
                                        m.ID = Convert.ToInt32(row[0]);
                                        m.Description = Convert.ToString(row[1]);
                                        return m;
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
        /// Lists the monitors that belong to group ListID, one MonitorListItem per monitorlist row,
        /// in the order the server returns them. A group with no rows gives an empty list.
        /// </summary>
        public static List<MonitorListItem> DBGetAllMonitorsFromMonitorList(string mConnectionsString, int ListID)
        {
            string SQLString = "";
            System.Data.DataSet ds = new DataSet();
            List<MonitorListItem> listMonitorLists = new List<MonitorListItem>();

            SQLString = "select monitorid,monitortype,device,description from monitorlist where monitorgroupid = " + ListID.ToString();

            try
            {
                using (SqlConnection con = new Microsoft.Data.SqlClient.SqlConnection(mConnectionsString))
                {
                    con.Open();
                    using (SqlCommand SQLCommand = new SqlCommand(SQLString, con))
                    {
                        using (SqlDataAdapter da = new SqlDataAdapter())
                        {
                            da.SelectCommand = SQLCommand;
                            da.Fill(ds);

                            if (ds != null)
                            {
                                if (ds.Tables[0] != null)
                                {
                                    foreach (DataRow row in ds.Tables[0].Rows)
                                    {
                                        MonitorListItem mi = new MonitorListItem();
                                        mi.MonitorID= Convert.ToInt32( row[0] );
                                        // MonitorType is copied as the raw integer column; no enum
                                        // conversion happens here.
                                        mi.MonitorType = Convert.ToInt32(row[1]);
                                        mi.Device = Convert.ToString(row[2]);

                                        // A NULL description is stored as an empty string, so
                                        // MonitorDescription is never null for items built here.
                                        if (row[3] != System.DBNull.Value)
                                        {
                                            mi.MonitorDescription = Convert.ToString(row[3]);
                                        }
                                        else
                                        {
                                            mi.MonitorDescription = "";
                                        }

                                        listMonitorLists.Add(mi);
                                    }
                                    return listMonitorLists;
                                }
                                else
                                {
                                    return listMonitorLists;
                                }
                            }
                            else
                            {
                                return listMonitorLists;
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


    }
}

/*
 * Reads the tags linked to a device through the Tags_DeviceID join table and turns each row into a
 * TagData. The list method runs a parameterized query and passes every row to
 * GetTagDataFromDataRow, which maps columns by position and replaces NULLs with empty strings.
 * Failures are written to the console and reported as a null result instead of being thrown.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using static galdevel.ClassEnums;


namespace galdevel
{
    public class DBTags
    {

        public static List<TagData> DBTags_Get_All_Tags_Assigned_ToDeviceID(string mConnectionString, string DeviceID)
        {
            string SQLString;
            System.Data.DataSet ds = new DataSet();
            List<TagData> listTags = new List<TagData>();

            // A null or empty DeviceID returns an empty list without touching the database, so an
            // empty list means "no tags" and null means the query failed.
            if (string.IsNullOrEmpty(DeviceID))
            {
                return listTags;
            }

            try
            {
                SQLString = "select tags.tagid, tags.tagname, tags.tagdescription from tags inner join Tags_DeviceID on tags.TagID = tags_deviceid.TagID where Tags_DeviceID.DeviceID = @DeviceID";
                try
                {
                    using (SqlConnection sqlcon = new Microsoft.Data.SqlClient.SqlConnection(mConnectionString))
                    {
                        sqlcon.Open();
                        using (SqlCommand SQLCommand = new SqlCommand(SQLString, sqlcon))
                        {
                            // AddWithValue infers the parameter type from the .NET string, so the
                            // device id is sent as text.
                            SQLCommand.Parameters.AddWithValue("@DeviceID", DeviceID);
                            using (SqlDataAdapter da = new SqlDataAdapter())
                            {
                                da.SelectCommand = SQLCommand;
                                da.Fill(ds);

                                if (ds != null)
                                {
                                    foreach (DataRow row in ds.Tables[0].Rows)
                                    {
                                        TagData m = GetTagDataFromDataRow(row);
                                        if (m != null)
                                        {
                                            listTags.Add(m);
                                        }
                                    }
                                    
                                }
                            }
                        }
                    }

                    return listTags;

                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error in DBTags_Get_All_Tags_Assigned_ToDeviceID " + ex.ToString());
                    return null;
                }
            }
            catch (Exception ec)
            {
                Console.WriteLine("Error in DBTags_Get_All_Tags_Assigned_ToDeviceID " + ec.ToString());
                return null;
            }
        }


        /// <summary>
        /// Expects the columns tagid, tagname and tagdescription in that order. A null row gives
        /// null, which the caller skips. A NULL tagid becomes an empty string through DBNull's
        /// ToString.
        /// </summary>
        public static TagData GetTagDataFromDataRow(DataRow tagrow)
        {
            if (tagrow != null)
            {
                TagData m = new TagData();
                m.TagID = tagrow[0].ToString();
                
                if (tagrow[1] !=  DBNull.Value) {
                    m.TagName = tagrow[1].ToString();
                } else
                {
                    m.TagName = "";
                }

                if (tagrow[2] != DBNull.Value)
                {
                    m.TagDescription = tagrow[2].ToString();
                }
                else
                {
                    m.TagDescription = "";
                }
                return m;
            }
            else
            {
                return null;
            }
        }

    }

}

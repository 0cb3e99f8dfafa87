/*
 * Runs a caller-supplied SELECT against SQL Server and wraps the result in a DataSetData, with
 * optional paging and a total row count. The query text fills the DataSet through an adapter. A
 * second scalar query on the same open connection supplies the count that drives the page total.
 * Both commands use a 100 second timeout, and errors are rethrown to the caller.
 */
using System;
using Microsoft.Data.SqlClient;
using System.Data;
using static galdevel.ClassEnums;
using System.ComponentModel.Design;


namespace galdevel
{
    public class DBRetrieveData
    {
        /// <summary>
        /// page is zero-based, and a PageSize of 0 or less returns all rows unpaged. sqlCountString
        /// picks the count query: "NOCOUNT" skips counting, an empty string counts with the first
        /// column of the first row of SqlString itself, and any other text is run as the count
        /// query.
        /// </summary>
        public static DataSetData RetrieveDatasetMSSql(string SqlString, int page, int PageSize, string sqlCountString, string connectionString)
        {
            string SQL;
            DataSetData dsDatasetData = new DataSetData();
            DataSet ds;

            long sqlRecordCount = 0;
            long totalPages = 0;
            int startRow = 0;

            try
            {
                // The original text is kept in SQL because SqlString is reused for the count query
                // below. The adapter's command was already built from the original text, so
                // reassigning SqlString does not change what Fill reads.
                SQL = SqlString;

                /* MSSQL */
                using (SqlConnection objMSSQLConn = new SqlConnection(connectionString))
                {
                    objMSSQLConn.Open();
                    using (SqlCommand objMSSQLCmd = new SqlCommand(SqlString, objMSSQLConn))
                    {
                        using (SqlDataAdapter objMSSQLDataAdapter = new SqlDataAdapter())
                        {
                            objMSSQLDataAdapter.SelectCommand = objMSSQLCmd;
                            objMSSQLDataAdapter.SelectCommand.CommandTimeout = 100;

                            if (sqlCountString != "NOCOUNT" && sqlCountString != "")
                            {
                                SqlString = sqlCountString;
                            }

                            sqlRecordCount = 0;

                            if (sqlCountString != "NOCOUNT")
                            {
                                // A null sqlCountString passes both tests above and arrives here
                                // as a null SqlString, giving a count of 0.
                                if (!string.IsNullOrEmpty(SqlString))
                                {
                                    using (SqlCommand objMSSQLRecordCountCmd = new SqlCommand(SqlString, objMSSQLConn))
                                    {
                                        objMSSQLRecordCountCmd.CommandTimeout = 100;
                                        sqlRecordCount = Convert.ToInt64(objMSSQLRecordCountCmd.ExecuteScalar());
                                    }
                                }
                                else
                                {
                                    sqlRecordCount = 0;
                                }
                            }

                            if (PageSize > 0)
                            {
                                // For example, 45 rows with PageSize 20 gives ceil(2.25) = 3
                                // pages.
                                totalPages = Convert.ToInt64(Math.Ceiling(Convert.ToDouble(sqlRecordCount) / PageSize));

                                if (page > 0)
                                {
                                    // Page 2 with PageSize 20 starts at row 40. Fill reads past
                                    // the skipped rows and keeps at most PageSize rows in a table
                                    // named eventlog.
                                    startRow = page * PageSize;
                                }
                                else
                                {
                                    startRow = 0;
                                }
                                ds = new DataSet();
                                objMSSQLDataAdapter.Fill(ds, startRow, PageSize, "eventlog");
                            }
                            else
                            {
                                ds = new DataSet();
                                objMSSQLDataAdapter.Fill(ds);
                            }

                            if (ds.Tables.Count > 0)
                            {
                                dsDatasetData.data = ds;
                                dsDatasetData.Status = true;
                                dsDatasetData.StatusText = "Data Received";
                                dsDatasetData.TotalRecords = sqlRecordCount;
                                // The value stored is the last zero-based page index, so 3 pages
                                // are reported as 2, and a count of 0 is reported as -1.
                                dsDatasetData.TotalPages = totalPages - 1;
                                dsDatasetData.SqlString = SQL;
                                dsDatasetData.SqlCountString = sqlCountString;
                                return dsDatasetData;

                            }
                            else
                            {
                                // When no result table exists, the untouched DataSetData is
                                // returned with Status false.
                                return dsDatasetData;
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

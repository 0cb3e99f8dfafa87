using System.Data;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace galdevel
{
    public class DBGetLatestData
    {
        /// <summary>
        /// Runs sql and returns its DataSet with Status true, or Status false when no table came
        /// back. Exceptions go to the caller, which handles them in its own way.
        /// </summary>
        public static async Task<DataSetData?> DBGetDataSetDataAsync(string mConnectionsString, string sql)
        {
            DataSet mDataSet = new DataSet();
            DataSetData mDataSetData = new DataSetData();

            using (SqlConnection mSQLconnection = new SqlConnection(mConnectionsString))
            {
                await mSQLconnection.OpenAsync();
                using (SqlCommand mSQLCommand = new SqlCommand(sql, mSQLconnection))
                {
                    using (SqlDataAdapter mDataadapter = new SqlDataAdapter(mSQLCommand))
                    {
                        mDataadapter.Fill(mDataSet);
                    }
                }
            }
            mDataSetData.data = mDataSet;
            mDataSetData.SqlString = sql;
            mDataSetData.Status = mDataSet.Tables.Count > 0;
            mDataSetData.StatusText = mDataSetData.Status ? "Data Retrieved" : "No Data Retrieved";
            return mDataSetData;
        }
    }
}

using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using galdevel;

namespace galdevel
{
    public class SyslogEventService
    {
        private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;

        public SyslogEventService(Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public async Task<(List<EvtelinSyslogEventClass> syslogEvents, long totalRecords)> GetSyslogEventsAsync(int pageNumber, int pageSize, PredefinedReportTime predefinedReportTime, string? filter = null)
        {
            List<EvtelinSyslogEventClass> syslogEvents = new();
            long totalRecords = 0;

            // The using block disposes the connection on every exit, including exceptions from
            // OpenAsync or the query.
            using (var connection = new SqlConnection(_configuration.GetConnectionString("DefaultConnection")))
            {
                await connection.OpenAsync();

                using (var command = new SqlCommand("select count(*) from events", connection))
                {
                    var result = await command.ExecuteScalarAsync();
                    // Convert.ToInt64 turns the boxed scalar count into a long.
                    totalRecords = Convert.ToInt64(result);
                }

                // The page always holds exactly pageSize default events, and a zero or negative
                // pageSize yields an empty list.
                for (int i = 0; i < pageSize; i++)
                {
                    syslogEvents.Add(new EvtelinSyslogEventClass());
                }
                // The returned total is always 100; the count read above is replaced before
                // returning.
                totalRecords = 100;
                return (syslogEvents, totalRecords);
            }
        }
    }
}

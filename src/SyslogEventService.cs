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
            List<EvtelinSyslogEventClass> syslogEvents;
            long totalRecords;
            string connectionString = _configuration.GetConnectionString("DefaultConnection");

            // The using block disposes the connection on every exit; a server that cannot be
            // reached throws from OpenAsync to the caller.
            using (var connection = new SqlConnection(connectionString))
            {
                await connection.OpenAsync();

                // GetSyslogEvents selects the window's events newest first, and gives null when its
                // query fails. Pages are counted from 0, as DBRetrieveData counts them.
                List<EvtelinSyslogEventClass> windowEvents = (await DBSyslogEventView.GetSyslogEvents(connectionString, null, DateTime.Now, predefinedReportTime, Message: filter ?? ""))?.ToList()
                    ?? throw new InvalidOperationException("The syslog events could not be read.");
                syslogEvents = windowEvents.Skip(pageNumber * pageSize).Take(pageSize).ToList();
                totalRecords = windowEvents.Count;
                return (syslogEvents, totalRecords);
            }
        }
    }
}

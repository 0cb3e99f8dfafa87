/*
 * Inserts five events timed back from the current clock, then checks that SyslogEventService pages
 * the events that match the search text within the last ten minutes, newest first, along with
 * their total.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;

namespace galdevel.Tests
{
    public class SyslogEventServiceTests
    {
        [Fact]
        public async Task Returns_a_page_of_the_windows_matching_events_and_their_total()
        {
            // A private fixture instance gives this test its own database, so its inserts never
            // reach the shared collection database.
            using var standIn = new StandInFixture();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            using (var connection = new SqlConnection(standIn.ConnectionString))
            {
                connection.Open();
                // N1, N2 and N4 match. N3 lacks "link", and N5, at 1200 seconds old, falls outside
                // the ten-minute window, so the total is 3.
                foreach (var (id, age, text) in new[] { ("N1", 60, "link down on eth0"), ("N2", 120, "link up on eth0"), ("N3", 180, "cpu high"), ("N4", 240, "link flap"), ("N5", 1200, "link old") })
                {
                    using var insert = new SqlCommand("insert into events (eventid, timecollected, device, severity, facility, event) values (@id, @time, 3232235777, 3, 23, @text)", connection);
                    insert.Parameters.AddWithValue("@id", id);
                    insert.Parameters.AddWithValue("@time", now - age);
                    insert.Parameters.AddWithValue("@text", text);
                    insert.ExecuteNonQuery();
                }
            }
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string?> { ["ConnectionStrings:DefaultConnection"] = standIn.ConnectionString })
                .Build();
            var service = new SyslogEventService(configuration);

            var (firstPage, total) = await service.GetSyslogEventsAsync(0, 2, PredefinedReportTime.Last10Minutes, "link");
            Assert.Equal(new[] { "link down on eth0", "link up on eth0" }, firstPage.Select(e => e.message));
            Assert.Equal(3, total);
            // Page 1 of size 2 holds only the third match, N4, with its device's host name filled
            // in.
            var (secondPage, _) = await service.GetSyslogEventsAsync(1, 2, PredefinedReportTime.Last10Minutes, "link");
            Assert.Equal(new[] { ("N4", "core-router") }, secondPage.Select(e => (e.eventguid, e.hostname)));

            // Past the last page the list is empty, but the total is still 3.
            var (pastEnd, totalPastEnd) = await service.GetSyslogEventsAsync(5, 2, PredefinedReportTime.Last10Minutes, "link");
            Assert.Empty(pastEnd);
            Assert.Equal(3, totalPastEnd);
        }
    }
}

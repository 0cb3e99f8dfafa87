/*
 * Drives the data-layer classes into failure cases and pins down how each one answers. Against a
 * closed port, some return null, an empty list, false or 0, while others let the SqlException
 * through. Against the shared fixture database, unmatched ids, bad filters and odd paging
 * arguments give fixed results. Each unreachable test builds its own dead connection string; the
 * rest only read the database that the collection fixture seeds once.
 */
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;

namespace galdevel.Tests
{
    /// <summary>
    /// The error paths that the data-layer jobs rest on, grouped by how the classes handle them.
    /// </summary>
    [Collection("stand-in")]
    public class ErrorPathTests
    {
        readonly string cs;

        /// <summary>
        /// xUnit passes in the collection's single fixture, so every test here reads the same
        /// seeded database.
        /// </summary>
        public ErrorPathTests(StandInFixture fixture)
        {
            cs = fixture.ConnectionString;
        }

        /// <summary>A connection string to a port on which nothing listens.</summary>
        static string Unreachable()
        {
            // Binding to port 0 lets the OS pick a free port, and stopping the listener right away
            // leaves nothing listening there. Connect Timeout=2 keeps each failed connect short.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return $"Server=127.0.0.1,{port};Database=reports;User Id=sa;Password=test;Encrypt=False;Connect Timeout=2";
        }

        [Fact]
        public async Task Unreachable_server_gives_null_empty_or_false_where_the_class_swallows_the_error()
        {
            string down = Unreachable();
            // These calls catch the connection failure themselves. The interface, warning-monitor
            // and rack-to-device lists come back empty, the datacenter insert gives false, and the
            // rest give null.
            Assert.Null(DBDevices.DBGetAllDevices(down));
            Assert.Null(DBDevices.DBGetDeviceByDeviceId(down, "DEV-1"));
            Assert.Null(DBTags.DBTags_Get_All_Tags_Assigned_ToDeviceID(down, "DEV-1"));
            Assert.Empty(await DBNetworkInterfaces.GetAllNetworkInterfacesByDeviceWithStats(down, 3232235777));
            Assert.Null(await DBNetworkInterfaces.GetNetworkInterfaceWithStatsByDeviceAndByNetworkInterfaceId(down, 3232235777, 1));
            Assert.Null(await DBSyslogEventView.GetSyslogEvents(down, null, StandInFixture.Time));
            Assert.Null(await DBSyslogEventView.GetSyslogEventsCountsGroupByDevice(down, StandInFixture.Time));
            Assert.Empty(MonitorFunctions.getAllMonitorsWithStatusWarning(down));
            Assert.Empty(DBDcim.DBGetDcimRackToDeviceIdByRackId(down, "R-1"));
            Assert.Null(DBDcim.DBGetDcimRackToMonitorIdByRackIdAndMonitorId(down, "R-1", 100));
            Assert.False(DBDcim.DBAddDcimDatacenter(down, new DcimDatacenter { name = "x" }));
        }

        [Fact]
        public async Task Unreachable_server_is_rethrown_where_the_class_rethrows()
        {
            string down = Unreachable();
            // These methods let the SqlException reach the caller;
            // GetSyslogEventsCountsByTimeRange raises it through its task.
            Assert.Throws<SqlException>(() => DBDcim.DBGetDcimDatacenterAsList(down));
            Assert.Throws<SqlException>(() => DBDcim.DBGetDcimRackByRackId(down, "R-1"));
            Assert.Throws<SqlException>(() => DBDeviceGroups.DBGetAllDeviceGroupsAsList(down));
            Assert.Throws<SqlException>(() => DBMonitorList.DBGetAllMonitorLists(down));
            Assert.Throws<SqlException>(() => DBMonitors.DBGetAllMonitorsAsList(down));
            Assert.Throws<SqlException>(() => DBMonitors.DBgetMonitorCountsByMonitorStatus(down, MonitorStatus.Down));
            await Assert.ThrowsAsync<SqlException>(() => DBSyslogEventView.GetSyslogEventsCountsByTimeRange(down, StandInFixture.Time));
            Assert.Throws<SqlException>(() => DBRetrieveData.RetrieveDatasetMSSql("select eventid from events", 0, 10, "", down));
            // SyslogEventService reads its connection string from
            // ConnectionStrings:DefaultConnection, so the in-memory configuration aims it at the
            // dead port.
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string?> { ["ConnectionStrings:DefaultConnection"] = down })
                .Build();
            await Assert.ThrowsAsync<SqlException>(() => new SyslogEventService(configuration).GetSyslogEventsAsync(0, 10, PredefinedReportTime.Last24Hours));
        }

        [Fact]
        public void Unreachable_server_gives_0_for_the_datacenter_counts()
        {
            string down = Unreachable();
            // Both counts fall back to 0 on a failed connect, which looks the same as a datacenter
            // with no racks or devices.
            Assert.Equal(0, DBDcim.DBGetDcimRackCountByDatacenterId(down, "DC-1"));
            Assert.Equal(0, DBDcim.DBGetDcimDeviceCountByDatacenterId(down, "DC-1"));
        }

        [Fact]
        public async Task Ids_that_match_nothing_give_null()
        {
            // Lookups by an id that no row holds return null rather than throwing.
            Assert.Null(DBDcim.DBGetDcimDatacenterByDatacenterId(cs, "DC-9"));
            Assert.Null(DBDcim.DBGetDcimRackByRackId(cs, "R-404"));
            Assert.Null(DBDcim.DBGetDcimRackToMonitorIdByRackIdAndMonitorId(cs, "R-1", 999));
            Assert.Null(DBDevices.DBGetDeviceByDeviceId(cs, "DEV-404"));
            // The only device at 10.0.0.2 has a NULL deviceID, so its row is skipped.
            Assert.Null(DBDevices.DBGetDeviceByIPAddress(cs, 167772162));
            Assert.Null(DBDeviceGroups.DBGetDeviceGroupById(cs, 99));
            Assert.Null(DBMonitorList.DBGetMonitorListById(cs, 99));
            Assert.Null(DBMonitors.DBGetMonitorsConfigurationByMonitorId(cs, 999));
            Assert.Null(await DBNetworkInterfaces.GetNetworkInterfaceWithStatsByDeviceAndByNetworkInterfaceId(cs, 3232235777, 99));
        }

        [Fact]
        public async Task Bad_filters_empty_monitor_type_list_throws_and_a_non_IPv4_device_gives_null()
        {
            // An empty monitor-type list throws ArgumentOutOfRangeException instead of matching
            // nothing.
            Assert.Throws<ArgumentOutOfRangeException>(() => DBMonitors.DBGetAllMonitorsByMonitorTypeAsList(cs, new List<MonitorType>()));
            Assert.Null(await DBSyslogEventView.GetSyslogEvents(cs, new List<string> { "192.168.1.1", "core-router" }, StandInFixture.Time));
        }

        [Fact]
        public void Paging_past_the_end_without_a_count_and_without_a_page_size()
        {
            const string Sql = "select eventid from events order by timecollected desc";
            // Page 5 at 2 rows lies past the 6 counted rows, so no rows come back, while
            // TotalRecords and TotalPages still come from the count query.
            var pastEnd = DBRetrieveData.RetrieveDatasetMSSql(Sql, 5, 2, "select count(*) from events", cs);
            Assert.Equal((6L, 2L, 0), (pastEnd.TotalRecords, pastEnd.TotalPages, pastEnd.data.Tables[0].Rows.Count));

            // With NOCOUNT no count runs, so TotalRecords stays 0 and TotalPages -1, but the page
            // still holds its 2 rows.
            var noCount = DBRetrieveData.RetrieveDatasetMSSql(Sql, 0, 2, "NOCOUNT", cs);
            Assert.Equal((0L, -1L, 2), (noCount.TotalRecords, noCount.TotalPages, noCount.data.Tables[0].Rows.Count));

            // A page size of 0 returns all 6 rows whatever the page index, and TotalPages stays
            // -1.
            var everyRow = DBRetrieveData.RetrieveDatasetMSSql(Sql, 3, 0, "select count(*) from events", cs);
            Assert.Equal((6L, -1L, 6), (everyRow.TotalRecords, everyRow.TotalPages, everyRow.data.Tables[0].Rows.Count));
        }
    }
}

namespace galdevel.Tests
{
    /// <summary>
    /// One test a data-layer job, each calling the static DB classes with a connection string to
    /// the stand-in, as a caller does.
    /// </summary>
    [Collection("stand-in")]
    public class DataLayerTests
    {
        readonly string cs;

        /// <summary>
        /// xUnit passes in the fixture that this class shares, so every test here reaches the same
        /// database through one connection string and sees rows that the other tests have added or
        /// deleted.
        /// </summary>
        public DataLayerTests(StandInFixture fixture)
        {
            cs = fixture.ConnectionString;
        }

        [Fact]
        public void Datacenters_list_get_add_count_and_assign_devices()
        {
            var datacenters = DBDcim.DBGetDcimDatacenterAsList(cs);
            // Take(2) limits the check to DC-1 and DC-2, which the list returns first; the
            // datacenter added further down also appears in every later call.
            Assert.Equal(new[] { "DC-1", "DC-2" }, datacenters.Select(d => d.datacenterid).Take(2));
            Assert.Equal(("Main hall", "Primary", 1), (datacenters[0].name, datacenters[0].description, datacenters[0].groupid));
            Assert.Equal(("Backup site", "", 0), (datacenters[1].name, datacenters[1].description, datacenters[1].groupid));
            Assert.Equal("Backup site", DBDcim.DBGetDcimDatacenterByDatacenterId(cs, "DC-2").name);

            Assert.True(DBDcim.DBAddDcimDatacenter(cs, new DcimDatacenter { name = "New hall", description = "added" }));
            var added = DBDcim.DBGetDcimDatacenterAsList(cs).Single(d => d.name == "New hall");
            // The test gives the new datacenter no id, yet the id read back parses as a GUID, so
            // the insert path creates one.
            Assert.True(Guid.TryParse(added.datacenterid, out _));
            Assert.Equal("added", DBDcim.DBGetDcimDatacenterByDatacenterId(cs, added.datacenterid).description);

            // DC-1 holds racks R-1 and R-2, and devices DEV-1 and DEV-2.
            Assert.Equal(2, DBDcim.DBGetDcimRackCountByDatacenterId(cs, "DC-1"));
            Assert.Equal(2, DBDcim.DBGetDcimDeviceCountByDatacenterId(cs, "DC-1"));
            Assert.Equal(new[] { "DEV-1", "DEV-2" }, DBDcim.DBGetDevicesAssisgnedToDcimDatacenterAsList(cs, "DC-1").Select(d => d.deviceID));

            Assert.True(DBDcim.DBAddDeviceToDcimDatacenterByDeviceId(cs, added.datacenterid, "DEV-3"));
            Assert.Equal(1, DBDcim.DBGetDcimDeviceCountByDatacenterId(cs, added.datacenterid));
            Assert.Equal(167772161, DBDcim.DBGetDevicesAssisgnedToDcimDatacenterAsList(cs, added.datacenterid).Single().ipaddress);
            Assert.True(DBDcim.DBDeleteDeviceFromDcimDatacenterByDeviceId(cs, added.datacenterid, "DEV-3"));
            Assert.Equal(0, DBDcim.DBGetDcimDeviceCountByDatacenterId(cs, added.datacenterid));
        }

        [Fact]
        public void Racks_list_get_add_delete_and_their_devices_and_monitors()
        {
            // Only the first three racks of the full list are compared; by datacenter, DC-1 gives
            // exactly R-1 and R-2.
            Assert.Equal(new[] { "R-1", "R-2", "R-3" }, DBDcim.DBGetDcimRackAsList(cs).Select(r => r.rackid).Take(3));
            Assert.Equal(new[] { "R-1", "R-2" }, DBDcim.DBGetDcimRackAsListByDatacenterId(cs, "DC-1").Select(r => r.rackid));
            var rack = DBDcim.DBGetDcimRackByRackId(cs, "R-2");
            Assert.Equal(("Rack B", "", 2, "", "DC-1"), (rack.name, rack.description, rack.order, rack.locationid, rack.datacenterid));

            var devices = DBDcim.DBGetDcimRackToDeviceIdByRackId(cs, "R-1");
            // Rack-to-device and rack-to-monitor links carry their own order field; monitor 101
            // reads order 0, the same value a link added without an order gets below.
            Assert.Equal(new[] { ("DEV-1", 1), ("DEV-2", 2) }, devices.Select(d => (d.deviceid, d.order)));
            var monitors = DBDcim.DBGetDcimRackToMonitorIdByRackId(cs, "R-1");
            Assert.Equal(new[] { (100, 1), (101, 0) }, monitors.Select(m => (m.monitorid, m.order)));

            // Linking monitor 102 to R-2 passes no order, and the link reads back with order 0;
            // nothing in this class deletes that link afterwards.
            Assert.True(DBDcim.DBAddMonitorIdToDcimRackByRackIdAndMonitorId(cs, "R-2", 102));
            var link = DBDcim.DBGetDcimRackToMonitorIdByRackIdAndMonitorId(cs, "R-2", 102);
            Assert.Equal(("R-2", 102, 0), (link.rackid, link.monitorid, link.order));

            // R-9 is added to DC-2 and deleted by id, after which a lookup by id gives null rather
            // than throwing. Deleting by datacenter then empties DC-2 while DC-1 keeps its two
            // racks.
            Assert.True(DBDcim.DBAddDcimRack(cs, new DcimRack { rackid = "R-9", name = "Rack Z", datacenterid = "DC-2" }));
            Assert.Equal(new[] { "R-3", "R-9" }, DBDcim.DBGetDcimRackAsListByDatacenterId(cs, "DC-2").Select(r => r.rackid));
            Assert.True(DBDcim.DBDeleteDcimRack(cs, new DcimRack { rackid = "R-9" }));
            Assert.Null(DBDcim.DBGetDcimRackByRackId(cs, "R-9"));
            Assert.True(DBDcim.DBDeleteDcimRacksByDatacenterId(cs, "DC-2"));
            Assert.Empty(DBDcim.DBGetDcimRackAsListByDatacenterId(cs, "DC-2"));
            Assert.Equal(2, DBDcim.DBGetDcimRackCountByDatacenterId(cs, "DC-1"));
        }

        [Fact]
        public void Devices_all_by_address_id_group_and_types()
        {
            // Row 4 has a NULL deviceID, so GetDeviceFromDataRow drops it.
            var all = DBDevices.DBGetAllDevices(cs);
            Assert.Equal(new[] { 1, 2, 3, 5 }, all.Select(d => d.ID));
            var router = all[0];
            Assert.Equal(("DEV-1", 3232235777, "core-router", "Core router"), (router.deviceID, router.ipaddress, router.hostname, router.description));
            Assert.Equal(((Devicetype)1, true, 1690000000L, 1, 10, 1699999000L), (router.devicetype, router.active, router.timeadded, router.status, router.devicegroup, router.lastactive));
            Assert.Equal(("SN-100", "Acme", "R-9000", 86400L, 99, 5, 1, 0), (router.serialnumber, router.devicevendor, router.devicemodel, router.systemuptime, router.AvailabilityToday, router.MonitorsOk, router.MonitorsDown, router.MonitorsSeverityExceeded));

            Assert.Equal("edge-switch", DBDevices.DBGetDeviceByIPAddress(cs, 3232235778).hostname);
            var noHostname = DBDevices.DBGetDeviceByDeviceId(cs, "DEV-3");
            // DEV-3 has no host name or serial number, and both read back as empty strings rather
            // than null.
            Assert.Equal((167772161L, "", ""), (noHostname.ipaddress, noHostname.hostname, noHostname.serialnumber));
            Assert.Equal(new[] { "DEV-3", "DEV-5" }, DBDevices.DBGetDevicesByDeviceGroupId(cs, 20).Select(d => d.deviceID));
            // Types 1 and 3 return devices of either type, so the list acts as an any-of filter.
            Assert.Equal(new[] { "DEV-1", "DEV-5" }, DBDevices.DBGetDevicesByDeviceType(cs, new List<Devicetype> { (Devicetype)1, (Devicetype)3 }).Select(d => d.deviceID));
        }

        [Fact]
        public void Device_groups_all_and_by_id()
        {
            var groups = DBDeviceGroups.DBGetAllDeviceGroupsAsList(cs);
            Assert.Equal(new[] { (10, "Core", 1, true), (20, "Branch", 2, false) },
                groups.Select(g => (g.DeviceGroupID, g.DeviceGroupDescription, g.DeviceType, g.BindToDeviceType)));
            Assert.Equal("Branch", DBDeviceGroups.DBGetDeviceGroupById(cs, 20).DeviceGroupDescription);
        }

        [Fact]
        public void Tags_assigned_to_a_device()
        {
            // Sorting by TagID keeps the assert independent of the order in which tags come back;
            // a tag with no description reads as an empty string.
            var tags = DBTags.DBTags_Get_All_Tags_Assigned_ToDeviceID(cs, "DEV-1").OrderBy(t => t.TagID);
            Assert.Equal(new[] { ("1", "critical", "Critical devices"), ("2", "lab", "") }, tags.Select(t => (t.TagID, t.TagName, t.TagDescription)));
        }

        [Fact]
        public async Task Network_interfaces_of_a_device_and_one_by_id()
        {
            // Interfaces are looked up by the device's numeric address, not by its DEV id; Lo0
            // reports an MTU of 65536.
            var interfaces = await DBNetworkInterfaces.GetAllNetworkInterfacesByDeviceWithStats(cs, 3232235777);
            Assert.Equal(new[] { (1L, "Gi0/1", 1500), (2L, "Gi0/2", 1500), (3L, "Lo0", 65536) }, interfaces.Select(i => (i.IfIndex, i.NodeIfName, i.IfMTU)));
            Assert.Equal(("", 5000L, 7000L, false), (interfaces[0].NodeIfAlias, interfaces[0].ifInbps, interfaces[0].ifOutbps, interfaces[0].CollectStats));

            // The last argument is the IfIndex, so 2 selects Gi0/2. The result also carries status
            // fields next to its rates: admin status 1 and oper status 2 come with severity 2 and
            // the text Down, and IfLastChange is text.
            var uplink = await DBNetworkInterfaces.GetNetworkInterfaceWithStatsByDeviceAndByNetworkInterfaceId(cs, 3232235777, 2);
            Assert.Equal(("GigabitEthernet0/2", "uplink", 6, 1500, 1000000000L, "00:11:22:33:44:02"), (uplink.IfDescr, uplink.NodeIfAlias, uplink.IfType, uplink.IfMTU, uplink.IfSpeed, uplink.IfPhysAddress));
            Assert.Equal((1, 2, "12345", 2, "Down"), (uplink.IfAdminStatus, uplink.IfOperStatus, uplink.IfLastChange, uplink.Severity, uplink.StatusText));
            Assert.Equal((Network_Interface_Type.FiberChannelInterface, true, 0L, 2048L), (uplink.InterfaceType, uplink.CollectStats, uplink.ifInbps, uplink.ifOutbps));
        }

        [Fact]
        public void Monitor_lists_all_by_id_and_their_monitors()
        {
            Assert.Equal(new[] { (1, "Core monitors"), (2, "Edge monitors") }, DBMonitorList.DBGetAllMonitorLists(cs).Select(l => (l.ID, l.Description)));
            Assert.Equal("Edge monitors", DBMonitorList.DBGetMonitorListById(cs, 2).Description);
            // Monitor-list items give the device as text ("3232235777"), while DBMonitors gives it
            // as a long; a missing monitor description reads as an empty string.
            var items = DBMonitorList.DBGetAllMonitorsFromMonitorList(cs, 1);
            Assert.Equal(new[] { (100, 1, "3232235777", "CPU load"), (101, 2, "3232235777", "") },
                items.Select(i => (i.MonitorID, i.MonitorType, i.Device, i.MonitorDescription)));
        }

        [Fact]
        public void Monitors_all_by_id_device_types_and_count_by_status()
        {
            // Monitors 100 to 105 cover every status case below: 100 is Up, 101 Down, 102 and 103
            // ThresholdReached, 104 Down on an inactive device, and 105 has no status at all.
            Assert.Equal(new long[] { 100, 101, 102, 103, 104, 105 }, DBMonitors.DBGetAllMonitorsAsList(cs).Select(m => m.MonitorID));

            var cpu = DBMonitors.DBGetMonitorsConfigurationByMonitorId(cs, 100);
            Assert.Equal((3232235777L, "1.3.6.1.4.1.9.2.1.58.0", "CPU load", 60, true, "%", 1), (cpu.Device, cpu.OID, cpu.Description, cpu.Interval, cpu.Active, cpu.Legend, cpu.DataType));
            Assert.Equal((true, 90.0, (ThresholdCheckType)1, 3, true, 70.5, 2), (cpu.EnableThreshold, cpu.ThresholdValue, cpu.ThresholdCheckType, cpu.ThresholdAlarmCounts, cpu.EnableClearThreshold, cpu.ClearThresholdValue, cpu.AlertSeverityLevel));
            Assert.Equal((1, "OK", 12.5, "12.5", (MonitorType)1, (MonitorAgentType)1), (cpu.Status, cpu.StatusText, cpu.LastValue, cpu.LastTextValue, cpu.MonType, cpu.MonAgentType));
            Assert.Equal((">90", "<70", 1024.0, ScaleType.Divide, "", true, "7"), (cpu.ThresholdStrValue, cpu.ClearThresholdStrValue, cpu.ValueScale, cpu.ValueScaleType, cpu.WQL, cpu.EnableNotification, cpu.NotificationListID));

            // A NULL status reads as NotActive.
            var uptime = DBMonitors.DBGetMonitorsConfigurationByMonitorId(cs, 105);
            // The enum is cast because Status is an int; (int)MonitorStatus.NotActive is 3. The
            // other fields of monitor 105 read as empty or off.
            Assert.Equal(((int)MonitorStatus.NotActive, "", ScaleType.None, false, ""), (uptime.Status, uptime.StatusText, uptime.ValueScaleType, uptime.EnableNotification, uptime.NotificationListID));
            Assert.Equal(ScaleType.Multiply, DBMonitors.DBGetMonitorsConfigurationByMonitorId(cs, 102).ValueScaleType);

            Assert.Equal(new long[] { 100, 101 }, DBMonitors.DBGetAllMonitorsByDeviceAsList(cs, 3232235777).Select(m => m.MonitorID));
            Assert.Equal(new long[] { 100, 103 }, DBMonitors.DBGetAllMonitorsByMonitorTypeAsList(cs, new List<MonitorType> { (MonitorType)1 }).Select(m => m.MonitorID));
            // Types 2 and 4 give 101, 104 and 105 together, and null applies no type filter,
            // returning all six monitors.
            Assert.Equal(new long[] { 101, 104, 105 }, DBMonitors.DBGetAllMonitorsByMonitorTypeAsList(cs, new List<MonitorType> { (MonitorType)2, (MonitorType)4 }).Select(m => m.MonitorID));
            Assert.Equal(6, DBMonitors.DBGetAllMonitorsByMonitorTypeAsList(cs, null).Count);

            // Monitor 104 is down too, but on an inactive device.
            Assert.Equal(1, DBMonitors.DBgetMonitorCountsByMonitorStatus(cs, MonitorStatus.Down));
            // ThresholdReached counts 102 and 103 and Up counts only 100, the same split the
            // warning list below shows.
            Assert.Equal(2, DBMonitors.DBgetMonitorCountsByMonitorStatus(cs, MonitorStatus.ThresholdReached));
            Assert.Equal(1, DBMonitors.DBgetMonitorCountsByMonitorStatus(cs, MonitorStatus.Up));
        }

        [Fact]
        public void Monitors_in_warning_on_active_devices_with_the_address_when_no_hostname()
        {
            var warnings = MonitorFunctions.getAllMonitorsWithStatusWarning(cs).OrderBy(m => m.MonitorID).ToList();
            Assert.Equal(new[]
            {
                (101, "core-router", "3232235777", "DEV-1", "Ping", MonitorStatus.Down, "Timeout", "no reply", (MonitorType)2),
                (102, "edge-switch", "3232235778", "DEV-2", "Disk", MonitorStatus.ThresholdReached, "Disk 85%", "85", (MonitorType)3),
                (103, "10.0.0.1", "167772161", "DEV-3", "Memory", MonitorStatus.ThresholdReached, "Memory 95%", "95", (MonitorType)1),
            }, warnings.Select(m => (m.MonitorID, m.Hostname, m.Device, m.DeviceID, m.Description, m.Status, m.StatusText, m.LastValue, m.MonType)));
        }

        [Fact]
        public async Task Syslog_events_counts_by_device_and_counts_by_quarter_hour()
        {
            var events = (await DBSyslogEventView.GetSyslogEvents(cs, null, StandInFixture.Time)).ToList();
            Assert.Equal(new[] { "E1", "E3", "E2" }, events.Select(e => e.eventguid));
            var first = events[0];
            Assert.Equal((StandInFixture.Time.AddSeconds(-60), "192.168.1.1", "core-router", 23, 3, "Interface Gi0/2 down"),
                (first.DateTime, first.ipAddress, first.hostname, first.facility, first.severity, first.message));

            var filtered = await DBSyslogEventView.GetSyslogEvents(cs, new List<string> { "192.168.1.2", " " }, StandInFixture.Time, Message: "admin");
            Assert.Equal(new[] { "E2" }, filtered.Select(e => e.eventguid));
            // Last24Hours makes SetPredefinedReportTime span 86,400 seconds; with no device
            // filter, E3 matches "admin" as well as E2.
            var lastDay = await DBSyslogEventView.GetSyslogEvents(cs, null, StandInFixture.Time, PredefinedReportTime.Last24Hours, Message: "admin");
            Assert.Equal(new[] { "E3", "E2" }, lastDay.Select(e => e.eventguid));

            var counts = await DBSyslogEventView.GetSyslogEventsCountsGroupByDevice(cs, StandInFixture.Time);
            // Counts come back as longs, ordered here with the largest first.
            Assert.Equal(new[] { ("edge-switch", 3L), ("core-router", 2L) }, counts.Select(c => (c.hostname, c.eventcount)));

            // Assert.Single requires exactly one series. Each point gives its quarter hour as a
            // date string and its count as text, for example 3 events in the quarter hour starting
            // 15 minutes before Time.
            var series = Assert.Single(await DBSyslogEventView.GetSyslogEventsCountsByTimeRange(cs, StandInFixture.Time));
            Assert.Equal("syslogcount", series.name);
            Assert.Equal(new[] { (StandInFixture.Time.AddHours(-2), "1"), (StandInFixture.Time.AddHours(-1), "1"), (StandInFixture.Time.AddMinutes(-15), "3") },
                series.monitorDataSets.Select(s => (DateTime.Parse(s.date), s.dataVal)));
        }

        [Fact]
        public void Paged_query_returns_one_page_with_total_and_last_page_index()
        {
            // Paging is zero-based with two rows a page: the count query gives 6 rows, so pages
            // run 0 to 2 and TotalPages holds the last index, 2. Page 1 is the third and fourth
            // rows by timecollected descending, returned in the table named eventlog.
            var page = DBRetrieveData.RetrieveDatasetMSSql("select eventid, event from events order by timecollected desc", 1, 2, "select count(*) from events", cs);
            Assert.True(page.Status);
            Assert.Equal((6L, 2L), (page.TotalRecords, page.TotalPages));
            var rows = page.data.Tables["eventlog"].Rows.Cast<System.Data.DataRow>();
            Assert.Equal(new[] { "E2", "E4" }, rows.Select(r => (string)r[0]));
        }
    }
}

-- Rows for the data-layer tests. Events are dated relative to T0 = 1699999200 (2023-11-14 22:00:00
-- UTC, on a 15-minute boundary), which the tests pass as the report time.

INSERT INTO devicegroups (id, description, devicetype, bindtodevicetype) VALUES
    (10, 'Core', 1, 1),
    (20, 'Branch', 2, 0);

INSERT INTO devices (id, deviceid, ipaddress, hostname, description, devicetype, active, timeadded, status, devicegroup, lastactive, serialnumber, devicevendor, devicemodel, systemuptime, availabilitytoday, monitorsok, monitorsdown) VALUES
    (1, 'DEV-1', 3232235777, 'core-router', 'Core router', 1, 1, 1690000000, 1, 10, 1699999000, 'SN-100', 'Acme', 'R-9000', 86400, 99, 5, 1),
    (2, 'DEV-2', 3232235778, 'edge-switch', 'Edge switch', 2, 1, 1690000100, 1, 10, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (3, 'DEV-3', 167772161, NULL, NULL, 2, 1, NULL, 0, 20, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (4, NULL, 167772162, 'orphan', NULL, 1, 1, NULL, 0, 20, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (5, 'DEV-5', 167772163, 'retired', NULL, 3, 0, NULL, 0, 20, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL);

INSERT INTO tags (tagid, tagname, tagdescription) VALUES
    (1, 'critical', 'Critical devices'),
    (2, 'lab', NULL),
    (3, 'edge', 'Edge devices');

INSERT INTO tags_deviceid (tagid, deviceid) VALUES
    (1, 'DEV-1'),
    (2, 'DEV-1'),
    (3, 'DEV-2');

INSERT INTO snmpinterfaces (device, nodeid, ifdescr, ifname, ifalias, iftype, ifmtu, ifspeed, ifphysaddress, ifadminstatus, ifoperstatus, iflastchange, statusseverity, statustext, interfacetype, collectstats, ifinbps, ifoutbps) VALUES
    (3232235777, 2, 'GigabitEthernet0/2', 'Gi0/2', 'uplink', 6, 1500, 1000000000, '00:11:22:33:44:02', 1, 2, '12345', 2, 'Down', 1, 1, NULL, 2048),
    (3232235777, 1, 'GigabitEthernet0/1', 'Gi0/1', NULL, 6, 1500, 1000000000, '00:11:22:33:44:01', 1, 1, NULL, 1, 'Up', 0, 0, 5000, 7000),
    (3232235777, 3, 'Loopback0', 'Lo0', NULL, 24, 65536, 0, NULL, 1, 1, NULL, 1, 'Up', 0, 0, 0, 0),
    (3232235778, 1, 'Port 1', 'p1', NULL, 6, 1500, 100000000, NULL, 1, 1, NULL, 1, 'Up', 0, 1, 10, 20);

INSERT INTO monitorgroups (id, description) VALUES
    (1, 'Core monitors'),
    (2, 'Edge monitors');

INSERT INTO monitorlist (monitorgroupid, monitorid, monitortype, device, description) VALUES
    (1, 100, 1, 3232235777, 'CPU load'),
    (1, 101, 2, 3232235777, NULL),
    (2, 102, 3, 3232235778, 'Disk');

INSERT INTO snmpmonitors (id, device, oid, description, interval, active, legend, datatype, enablethreshold, thresholdvalue, thresholdchecktype, thresholdalarmcount, enableclearthreshold, clearthresholdvalue, alertseveritylevel, statusseverity, statustext, lastvalue, lasttextvalue, monitortype, monitoragent, thresholdstrvalue, clearthresholdstrvalue, valuescale, valuescaletype, wql, enablenotification, notificationlistid) VALUES
    (100, 3232235777, '1.3.6.1.4.1.9.2.1.58.0', 'CPU load', 60, 1, '%', 1, 1, 90, 1, 3, 1, 70.5, 2, 1, 'OK', 12.5, '12.5', 1, 1, '>90', '<70', 1024, 1, NULL, 1, '7'),
    (101, 3232235777, NULL, 'Ping', 30, 1, 'ms', 1, 0, 0, 0, 1, 0, 0, 1, 0, 'Timeout', NULL, 'no reply', 2, 0, NULL, NULL, NULL, NULL, NULL, 0, NULL),
    (102, 3232235778, NULL, 'Disk', 300, 1, '%', 1, 1, 80, 1, 1, 0, 0, 2, 2, 'Disk 85%', 85, '85', 3, 1, NULL, NULL, NULL, 2, NULL, NULL, NULL),
    (103, 167772161, NULL, 'Memory', 60, 1, '%', 1, 1, 90, 1, 1, 0, 0, 2, 2, 'Memory 95%', 95, '95', 1, 2, NULL, NULL, NULL, NULL, 'select * from Win32_OperatingSystem', NULL, NULL),
    (104, 167772163, NULL, 'Fan', 60, 1, 'rpm', 1, 0, 0, 0, 1, 0, 0, 1, 0, 'Fan stopped', 0, '0', 2, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL),
    (105, 3232235778, NULL, 'Uptime', 60, 0, 's', 2, 0, 0, 0, 1, 0, 0, 1, NULL, NULL, NULL, NULL, 4, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL);

INSERT INTO severitytypes (severity, description) VALUES
    (0, 'Emergency'), (1, 'Alert'), (2, 'Critical'), (3, 'Error'),
    (4, 'Warning'), (5, 'Notice'), (6, 'Informational'), (7, 'Debug');

INSERT INTO events (eventid, timecollected, device, name, severity, facility, event, logmessage) VALUES
    ('E1', 1699999200 - 60, 3232235777, 'link', 3, 23, 'Interface Gi0/2 down', 'Interface Gi0/2 down'),
    ('E2', 1699999200 - 300, 3232235778, 'config', 5, 4, 'Config saved by admin', 'Config saved by admin'),
    ('E3', 1699999200 - 120, 3232235777, 'login', 6, 4, 'User admin logged in', 'User admin logged in'),
    ('E4', 1699999200 - 3600, 3232235778, 'env', 4, 23, 'Fan speed high', 'Fan speed high'),
    ('E5', 1699999200 - 7200, 3232235778, 'env', 2, 23, 'Power supply failure', 'Power supply failure'),
    ('E6', 1699999200 - 90000, 3232235777, 'old', 3, 23, 'Outside the last day', 'Outside the last day');

INSERT INTO dcim_datacenter (datacenterid, name, description, groupid) VALUES
    ('DC-1', 'Main hall', 'Primary', 1),
    ('DC-2', 'Backup site', NULL, NULL);

INSERT INTO dcim_rack (rackid, name, description, [order], locationid, datacenterid) VALUES
    ('R-1', 'Rack A', 'Row 1', 1, 'L-1', 'DC-1'),
    ('R-2', 'Rack B', NULL, 2, NULL, 'DC-1'),
    ('R-3', 'Rack C', 'Remote', 1, 'L-9', 'DC-2');

INSERT INTO dcim_racktodeviceid (rackid, deviceid, [order]) VALUES
    ('R-1', 'DEV-1', 1),
    ('R-1', 'DEV-2', 2);

INSERT INTO dcim_racktomonitorid (rackid, monitorid, [order]) VALUES
    ('R-1', 100, 1),
    ('R-1', 101, NULL);

INSERT INTO dcim_datacentertodeviceid (datacenterid, deviceid) VALUES
    ('DC-1', 'DEV-1'),
    ('DC-1', 'DEV-2');

-- Tables and function that the DB classes read and write, for Microsoft SQL Server. Column order
-- follows the mappers: devices in DeviceTable order, since "select * from devices" is read by
-- ordinal.

CREATE TABLE devices (
    id int NOT NULL PRIMARY KEY,
    deviceid nvarchar(36) NULL,
    ipaddress bigint NULL,
    hostname nvarchar(255) NULL,
    description nvarchar(255) NULL,
    devicetype int NOT NULL,
    active bit NOT NULL,
    timeadded bigint NULL,
    status int NOT NULL,
    devicegroup int NOT NULL,
    lastactive bigint NULL,
    serialnumber nvarchar(100) NULL,
    devicevendor nvarchar(100) NULL,
    devicemodel nvarchar(100) NULL,
    hardwareversion nvarchar(100) NULL,
    softwareversion nvarchar(100) NULL,
    firmwareversion nvarchar(100) NULL,
    assetid nvarchar(100) NULL,
    deviceoid nvarchar(255) NULL,
    systemuptime bigint NULL,
    availabilitytoday int NULL,
    availabilityyesterday int NULL,
    monitorsok int NULL,
    monitorsdown int NULL,
    monitorsseverityexceeded int NULL
);

CREATE TABLE devicegroups (
    id int NOT NULL PRIMARY KEY,
    description nvarchar(255) NULL,
    devicetype int NOT NULL,
    bindtodevicetype bit NOT NULL
);

CREATE TABLE monitorgroups (
    id int NOT NULL PRIMARY KEY,
    description nvarchar(255) NULL
);

CREATE TABLE monitorlist (
    monitorgroupid int NOT NULL,
    monitorid int NOT NULL,
    monitortype int NOT NULL,
    device bigint NULL,
    description nvarchar(255) NULL
);

CREATE TABLE snmpmonitors (
    id int NOT NULL PRIMARY KEY,
    device bigint NOT NULL,
    oid nvarchar(255) NULL,
    description nvarchar(255) NULL,
    interval int NOT NULL,
    active bit NOT NULL,
    legend nvarchar(255) NULL,
    datatype int NOT NULL,
    enablethreshold bit NOT NULL,
    thresholdvalue float NOT NULL,
    thresholdchecktype int NOT NULL,
    thresholdalarmcount int NOT NULL,
    enableclearthreshold bit NOT NULL,
    clearthresholdvalue float NOT NULL,
    alertseveritylevel int NOT NULL,
    statusseverity int NULL,
    statustext nvarchar(255) NULL,
    lastvalue float NULL,
    lasttextvalue nvarchar(255) NULL,
    monitortype int NOT NULL,
    monitoragent int NOT NULL,
    thresholdstrvalue nvarchar(255) NULL,
    clearthresholdstrvalue nvarchar(255) NULL,
    valuescale float NULL,
    valuescaletype int NULL,
    wql nvarchar(1000) NULL,
    enablenotification bit NULL,
    notificationlistid nvarchar(255) NULL
);

CREATE TABLE snmpinterfaces (
    device bigint NOT NULL,
    nodeid int NOT NULL,
    ifdescr nvarchar(255) NULL,
    ifname nvarchar(255) NULL,
    ifalias nvarchar(255) NULL,
    iftype int NULL,
    ifmtu int NULL,
    ifspeed bigint NULL,
    ifphysaddress nvarchar(50) NULL,
    ifadminstatus int NULL,
    ifoperstatus int NULL,
    iflastchange nvarchar(50) NULL,
    statusseverity int NULL,
    statustext nvarchar(255) NULL,
    interfacetype int NULL,
    collectstats bit NULL,
    ifinbps bigint NULL,
    ifoutbps bigint NULL
);

CREATE TABLE events (
    eventid nvarchar(36) NOT NULL PRIMARY KEY,
    parentid nvarchar(36) NULL,
    childid nvarchar(36) NULL,
    timecollected bigint NOT NULL,
    device bigint NOT NULL,
    name nvarchar(255) NULL,
    severity int NOT NULL,
    facility int NOT NULL,
    event nvarchar(4000) NULL,
    logmessage nvarchar(4000) NULL,
    devicetype int NULL,
    eventcount int NULL,
    status int NULL,
    msgid nvarchar(255) NULL,
    acktime bigint NULL,
    ackuser nvarchar(255) NULL,
    source nvarchar(255) NULL,
    category nvarchar(255) NULL,
    eventuser nvarchar(255) NULL,
    eventcode nvarchar(255) NULL
);

CREATE TABLE severitytypes (
    severity int NOT NULL PRIMARY KEY,
    description nvarchar(50) NULL
);

CREATE TABLE tags (
    tagid int NOT NULL PRIMARY KEY,
    tagname nvarchar(255) NULL,
    tagdescription nvarchar(255) NULL
);

CREATE TABLE tags_deviceid (
    tagid int NOT NULL,
    deviceid nvarchar(36) NOT NULL
);

CREATE TABLE dcim_datacenter (
    datacenterid nvarchar(36) NOT NULL PRIMARY KEY DEFAULT (NEWID()),
    name nvarchar(255) NULL,
    description nvarchar(255) NULL,
    groupid int NULL
);

CREATE TABLE dcim_rack (
    rackid nvarchar(36) NOT NULL PRIMARY KEY,
    name nvarchar(255) NULL,
    description nvarchar(255) NULL,
    [order] int NULL,
    locationid nvarchar(36) NULL,
    datacenterid nvarchar(36) NULL
);

CREATE TABLE dcim_racktodeviceid (
    rackid nvarchar(36) NOT NULL,
    deviceid nvarchar(36) NOT NULL,
    [order] int NULL
);

CREATE TABLE dcim_racktomonitorid (
    rackid nvarchar(36) NOT NULL,
    monitorid int NOT NULL,
    [order] int NULL
);

CREATE TABLE dcim_datacentertodeviceid (
    datacenterid nvarchar(36) NOT NULL,
    deviceid nvarchar(36) NOT NULL
);
GO

-- Dotted text of an IPv4 address stored as a number: 3232235777 gives 192.168.1.1.
CREATE FUNCTION dbo.inet_ntoa (@ip bigint)
RETURNS nvarchar(15)
AS
BEGIN
    RETURN CAST(@ip / 16777216 % 256 AS nvarchar(3)) + '.'
        + CAST(@ip / 65536 % 256 AS nvarchar(3)) + '.'
        + CAST(@ip / 256 % 256 AS nvarchar(3)) + '.'
        + CAST(@ip % 256 AS nvarchar(3))
END
GO

namespace nsconstants
{
    /// <summary>
    /// Ordinals by which DBDevices.GetDeviceFromDataRow reads a "select * from devices" row; the
    /// devices table keeps its columns in this order.
    /// </summary>
    public enum DeviceTable
    {
        iD = 0,
        deviceID,
        ipAddress,
        hostName,
        description,
        deviceType,
        active,
        timeAdded,
        status,
        deviceGroup,
        lastActive,
        serialNumber,
        deviceVendor,
        deviceModel,
        hardwareVersion,
        softwareVersion,
        firmwareVersion,
        assetId,
        deviceOID,
        SystemUptime,
        AvailabilityToday,
        AvailabilityYesterday,
        MonitorsOk,
        MonitorsDown,
        MonitorsSeverityExceeded = 24
    }
}

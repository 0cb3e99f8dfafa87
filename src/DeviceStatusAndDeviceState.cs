/*
 * Declares a serializable container holding a list of DeviceStatus and a list of DeviceState
 * objects, both starting empty; neither element class has members.
 */
namespace galdevel
{
    [Serializable]
    public class DeviceStatusAndDeviceState
    {
        public List<DeviceStatus> deviceStatuses { get; set; } = new List<DeviceStatus>();

        public List<DeviceState> deviceStates { get; set; } = new List<DeviceState>();

        public DeviceStatusAndDeviceState()
        {
        }

    }

    [Serializable]
    public class DeviceStatus
    {
    }

    [Serializable]
    public class DeviceState
    {
    }
}

/*
 * Declares Devices, an empty public class with no members or behavior.
 */
using static galdevel.ClassEnums;

namespace galdevel
{
    public class Devices
    {
    }
}

/*
 * Names four kinds of network interface, numbered 0 to 3 in declaration order; inserting a member
 * renumbers those after it.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;
namespace galdevel
{
    public enum Network_Interface_Type
    {
        NormalInterface,
        FiberChannelInterface,
        WMIInterface,
        VMwareInterfaces
    }

}

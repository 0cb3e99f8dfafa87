/*
 * Declares an empty public class in the galdevel namespace with no members.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Data.SqlClient;


namespace galdevel
{
    public class CertmanagerDbFunctions
    {
    }
}

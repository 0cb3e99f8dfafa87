namespace galdevel.Configuration
{
    /// <summary>
    /// Bound to the "SQLServerConfiguration" section in Program.cs; nothing reads a member of it.
    /// </summary>
    public class ConfigurationClass
    {
    }
}

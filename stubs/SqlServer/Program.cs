// Stand-in for Microsoft SQL Server: runs the .sql files named on the command line on a SQLite
// database file, then serves that database over TDS on 127.0.0.1 until it is stopped (Ctrl+C).
//   dotnet run --project stubs/SqlServer -- --port 1433 --database reports.db src/schema.sql
using SqlServerStandIn;

int port = 1433;
string database = "reports.db";
var scripts = new List<string>();
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "--port":
            port = int.Parse(args[++i]);
            break;
        case "--database":
            database = args[++i];
            break;
        default:
            scripts.Add(args[i]);
            break;
    }
}

using (var db = SqlEngine.Open(database))
{
    foreach (var script in scripts)
    {
        SqlEngine.RunScript(db, script);
    }
}

using var server = new TdsServer(database, port);
server.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{server.Port} with {database}");
await Task.Delay(Timeout.Infinite);

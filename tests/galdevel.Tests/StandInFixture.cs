using Microsoft.Data.Sqlite;
using SqlServerStandIn;

namespace galdevel.Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in in-process on a free port, with a temporary database loaded
    /// from src/schema.sql and testdata.sql.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        /// <summary>The report time that the test events are dated from (epoch seconds).</summary>
        public const long T0 = 1699999200;

        public static readonly DateTime Time = DateTimeOffset.FromUnixTimeSeconds(T0).UtcDateTime;

        readonly string _database = Path.Combine(Path.GetTempPath(), $"galdevel-{Guid.NewGuid():N}.db");
        readonly TdsServer _server;

        public string ConnectionString { get; }

        public StandInFixture()
        {
            using (var db = SqlEngine.Open(_database))
            {
                SqlEngine.RunScript(db, Path.Combine(AppContext.BaseDirectory, "schema.sql"));
                SqlEngine.RunScript(db, Path.Combine(AppContext.BaseDirectory, "testdata.sql"));
            }
            _server = new TdsServer(_database, 0);
            _server.Start();
            ConnectionString = $"Server=127.0.0.1,{_server.Port};Database=reports;User Id=sa;Password=test;Encrypt=False";
        }

        public void Dispose()
        {
            _server.Dispose();
            SqliteConnection.ClearAllPools();
            File.Delete(_database);
        }
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}

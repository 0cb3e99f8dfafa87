// Stand-in for Microsoft SQL Server: runs the project's T-SQL on a SQLite database. Only what the
// project's SQL and src/schema.sql use is rewritten or supplied as a function.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>One result set of a batch, read whole.</summary>
public sealed record ResultSet(string[] Names, List<object?[]> Rows);

/// <summary>What a batch gave back: its result sets, and the rows that its inserts and deletes
/// changed (-1 when it changed none).</summary>
public sealed record BatchResult(List<ResultSet> Sets, int RecordsAffected);

public static class SqlEngine
{
    static readonly DateTime SqlZeroDate = new(1900, 1, 1);

    static readonly Dictionary<string, TimeSpan> DateParts = new(StringComparer.OrdinalIgnoreCase)
    {
        ["second"] = TimeSpan.FromSeconds(1),
        ["minute"] = TimeSpan.FromMinutes(1),
    };

    static readonly (Regex Pattern, string Replacement)[] Rewrites =
    [
        (new(@"with\s*\(\s*nolock\s*\)", RegexOptions.IgnoreCase), ""),
        (new(@"\bisnull\s*\(", RegexOptions.IgnoreCase), "ifnull("),
        (new(@"\bdbo\.", RegexOptions.IgnoreCase), ""),
        (new(@"\bconvert\s*\(\s*char\s*\(\s*\d+\s*\)\s*,\s*([^()]+?)\s*\)", RegexOptions.IgnoreCase), "cast($1 as text)"),
        (new(@"\b(dateadd|datediff)\s*\(\s*([a-z]+)\s*,", RegexOptions.IgnoreCase), "$1('$2',"),
        (new(@"(order\s+by\s+)'([^']*)'", RegexOptions.IgnoreCase), "$1\"$2\""),
    ];

    /// <summary>Opens the database file with the T-SQL functions that SQLite lacks.</summary>
    public static SqliteConnection Open(string databasePath)
    {
        var db = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString());
        db.Open();
        db.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), isDeterministic: false);
        db.CreateFunction("inet_ntoa", (object? n) => IsNull(n) ? null
            : string.Join(".", new[] { 24, 16, 8, 0 }.Select(shift => (Convert.ToInt64(n) >> shift) & 255)));
        db.CreateFunction("dateadd", (string part, object? n, object? date) => IsNull(n) || IsNull(date) ? null
            : (ToDate(date) + DateParts[part] * Convert.ToInt64(n)).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        db.CreateFunction("datediff", (string part, object? start, object? end) => IsNull(start) || IsNull(end) ? (long?)null
            : ToDate(end).Ticks / DateParts[part].Ticks - ToDate(start).Ticks / DateParts[part].Ticks);
        return db;
    }

    /// <summary>Rewrites what SQLite cannot run as SQL Server writes it.</summary>
    public static string Translate(string sql) =>
        Rewrites.Aggregate(sql, (text, rewrite) => rewrite.Pattern.Replace(text, rewrite.Replacement));

    /// <summary>Runs a batch with its parameters (named with their "@") and reads every result
    /// whole.</summary>
    public static BatchResult Execute(SqliteConnection db, string sql, IEnumerable<KeyValuePair<string, object?>> parameters)
    {
        using var command = db.CreateCommand();
        command.CommandText = Translate(sql);
        foreach (var parameter in parameters)
        {
            command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
        }
        var sets = new List<ResultSet>();
        using var reader = command.ExecuteReader();
        do
        {
            if (reader.FieldCount == 0)
            {
                continue;
            }
            var set = new ResultSet(Enumerable.Range(0, reader.FieldCount).Select(reader.GetName).ToArray(), []);
            while (reader.Read())
            {
                var row = new object?[reader.FieldCount];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                set.Rows.Add(row);
            }
            sets.Add(set);
        }
        while (reader.NextResult());
        return new BatchResult(sets, reader.RecordsAffected);
    }

    /// <summary>Runs a .sql file batch by batch (split on GO lines). A CREATE FUNCTION batch is
    /// skipped: the stand-in supplies that function itself.</summary>
    public static void RunScript(SqliteConnection db, string path)
    {
        foreach (var batch in Regex.Split(File.ReadAllText(path), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
        {
            if (batch.Trim().Length > 0 && !Regex.IsMatch(batch, @"\bcreate\s+function\b", RegexOptions.IgnoreCase))
            {
                Execute(db, batch, []);
            }
        }
    }

    static bool IsNull(object? value) => value is null or DBNull;

    /// <summary>A date as SQL Server takes it: a number of days after 1900-01-01, or a text.</summary>
    static DateTime ToDate(object? value) => value switch
    {
        string text => DateTime.Parse(text, CultureInfo.InvariantCulture),
        _ => SqlZeroDate.AddDays(Convert.ToDouble(value)),
    };
}

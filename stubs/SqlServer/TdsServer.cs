// Stand-in for Microsoft SQL Server: a TDS server on 127.0.0.1 that answers Microsoft.Data.SqlClient
// with what SqlEngine runs on SQLite. It speaks only what the project's calls use: PRELOGIN without
// encryption, LOGIN7 (any user and password), SQL batches, sp_executesql RPCs with NVARCHAR and
// INTN parameters, and replies of COLMETADATA, ROW, DONE and ERROR tokens.
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Gives each accepted loopback connection its own SQLite connection through SqlEngine and answers
/// every TDS message with one reply. Unlike SQL Server, which answers an unsupported request with
/// an error message and keeps the session open, this stub lets a NotSupportedException from an
/// unknown packet type or from an RPC other than sp_executesql reach ServeAsync, which logs it and
/// closes the connection.
/// </summary>
public sealed class TdsServer : IDisposable
{
    const int PacketSize = 4096;
    const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
    const ushort SelectCommand = 0xC1;
    const ushort SpExecuteSql = 10;
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];

    enum ColumnType { Int, Float, Text }

    readonly string _databasePath;
    readonly TcpListener _listener;

    public TdsServer(string databasePath, int port)
    {
        _databasePath = databasePath;
        _listener = new TcpListener(IPAddress.Loopback, port);
    }

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public void Start()
    {
        _listener.Start();
        _ = AcceptAsync();
    }

    public void Dispose() => _listener.Stop();

    async Task AcceptAsync()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await _listener.AcceptTcpClientAsync();
            }
            catch (Exception)
            {
                return; // the listener was stopped
            }
            _ = Task.Run(() => ServeAsync(client));
        }
    }

    async Task ServeAsync(TcpClient client)
    {
        using (client)
        using (var db = SqlEngine.Open(_databasePath))
        {
            var stream = client.GetStream();
            try
            {
                while (await ReadMessageAsync(stream) is (byte type, byte[] payload))
                {
                    byte[] reply = type switch
                    {
                        0x12 => PreloginReply(),
                        0x10 => LoginReply(),
                        0x01 => Run(db, Encoding.Unicode.GetString(payload.AsSpan(AllHeadersLength(payload))), []),
                        0x03 => RunRpc(db, payload),
                        _ => throw new NotSupportedException($"TDS packet type 0x{type:X2}"),
                    };
                    await WriteMessageAsync(stream, reply);
                }
            }
            catch (Exception e)
            {
                if (e is not IOException)
                {
                    Console.Error.WriteLine("SQL Server stand-in closed a connection: " + e.Message);
                }
            }
        }
    }

    /// <summary>Reads one message: packets until the end-of-message status bit; null at the end of
    /// the stream. A reset-connection bit (0x08) needs no answer.</summary>
    static async Task<(byte Type, byte[] Payload)?> ReadMessageAsync(NetworkStream stream)
    {
        var payload = new MemoryStream();
        var header = new byte[8];
        do
        {
            if (await stream.ReadAtLeastAsync(header, header.Length, throwOnEndOfStream: false) < header.Length)
            {
                return null;
            }
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - header.Length];
            await stream.ReadExactlyAsync(body);
            payload.Write(body);
        }
        while ((header[1] & 0x01) == 0);
        return (header[0], payload.ToArray());
    }

    /// <summary>Sends a reply as tabular-result packets of at most 4096 bytes.</summary>
    static async Task WriteMessageAsync(NetworkStream stream, byte[] message)
    {
        int offset = 0;
        byte packetId = 1;
        do
        {
            int size = Math.Min(PacketSize - 8, message.Length - offset);
            var packet = new byte[size + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(offset + size == message.Length ? 0x01 : 0x00);
            BinaryPrimitives.WriteUInt16BigEndian(packet.AsSpan(2), (ushort)packet.Length);
            packet[6] = packetId++;
            message.AsSpan(offset, size).CopyTo(packet.AsSpan(8));
            await stream.WriteAsync(packet);
            offset += size;
        }
        while (offset < message.Length);
    }

    static int AllHeadersLength(byte[] payload) => (int)BinaryPrimitives.ReadUInt32LittleEndian(payload);

    /// <summary>VERSION (16.0) and ENCRYPTION = 0x02, not supported.</summary>
    static byte[] PreloginReply() => [0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 0x02];

    /// <summary>The collation ENVCHANGE, LOGINACK for TDS 7.4, DONE.</summary>
    static byte[] LoginReply()
    {
        const string ProgramName = "SQL Server stand-in";
        var w = new BinaryWriter(new MemoryStream());
        w.Write((byte)0xE3);
        w.Write((ushort)(3 + Collation.Length));
        w.Write((byte)7);
        w.Write((byte)Collation.Length);
        w.Write(Collation);
        w.Write((byte)0);
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + 1 + ProgramName.Length * 2 + 4));
        w.Write((byte)1);
        w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
        WriteBVarChar(w, ProgramName);
        w.Write(new byte[] { 16, 0, 0, 0 });
        WriteDone(w, 0, 0, 0);
        return ((MemoryStream)w.BaseStream).ToArray();
    }

    /// <summary>An sp_executesql call: the statement, its declarations, then the values named with
    /// their "@".</summary>
    static byte[] RunRpc(SqliteConnection db, byte[] payload)
    {
        var r = new BinaryReader(new MemoryStream(payload));
        r.BaseStream.Position = AllHeadersLength(payload);
        if (r.ReadUInt16() != 0xFFFF || r.ReadUInt16() != SpExecuteSql)
        {
            throw new NotSupportedException("only sp_executesql is served");
        }
        r.ReadUInt16(); // option flags
        var parameters = new List<KeyValuePair<string, object?>>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
            r.ReadByte(); // status flags
            parameters.Add(new(name, ReadValue(r)));
        }
        return Run(db, (string)parameters[0].Value!, parameters.Skip(2));
    }

    static object? ReadValue(BinaryReader r)
    {
        switch (r.ReadByte())
        {
            case 0xE7: // NVARCHAR: max length, collation, length (0xFFFF for NULL)
                r.ReadUInt16();
                r.ReadBytes(Collation.Length);
                ushort length = r.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
            case 0x26: // INTN: max length, length (0 for NULL)
                r.ReadByte();
                return r.ReadByte() switch
                {
                    0 => null,
                    4 => r.ReadInt32(),
                    8 => r.ReadInt64(),
                    var size => throw new NotSupportedException($"INTN of {size} bytes"),
                };
            case var type:
                throw new NotSupportedException($"parameter type 0x{type:X2}");
        }
    }

    /// <summary>Runs a batch and writes its result sets, or an ERROR token when it fails.</summary>
    static byte[] Run(SqliteConnection db, string sql, IEnumerable<KeyValuePair<string, object?>> parameters)
    {
        var w = new BinaryWriter(new MemoryStream());
        try
        {
            var result = SqlEngine.Execute(db, sql, parameters);
            bool countsChanges = result.RecordsAffected >= 0;
            for (int i = 0; i < result.Sets.Count; i++)
            {
                WriteResultSet(w, result.Sets[i]);
                bool more = i < result.Sets.Count - 1 || countsChanges;
                WriteDone(w, (ushort)(DoneCount | (more ? DoneMore : 0)), SelectCommand, result.Sets[i].Rows.Count);
            }
            if (countsChanges || result.Sets.Count == 0)
            {
                WriteDone(w, countsChanges ? DoneCount : (ushort)0, 0, Math.Max(0, result.RecordsAffected));
            }
        }
        catch (Exception e)
        {
            w = new BinaryWriter(new MemoryStream());
            WriteError(w, e.Message);
            WriteDone(w, DoneError, 0, 0);
        }
        return ((MemoryStream)w.BaseStream).ToArray();
    }

    /// <summary>COLMETADATA and ROW tokens; each column's type comes from its values: integers
    /// INTN 8, reals FLTN 8, anything else (or only NULLs) NVARCHAR(4000).</summary>
    static void WriteResultSet(BinaryWriter w, ResultSet set)
    {
        // Unlike SQL Server, which describes each column by its declared type, this stub picks a
        // type from the values returned. Any integer column goes out as bigint (INTN 8), so the
        // client sees Int64 where SQL Server would send int. Text is always nvarchar(4000), and a
        // column holding only NULLs is sent as nvarchar whatever its declared type.
        var types = set.Names.Select((_, i) => TypeOf(set.Rows.Select(row => row[i]).Where(v => v is not null))).ToArray();
        w.Write((byte)0x81);
        w.Write((ushort)set.Names.Length);
        for (int i = 0; i < set.Names.Length; i++)
        {
            w.Write(0u); // user type
            w.Write((ushort)0x0001); // nullable
            switch (types[i])
            {
                case ColumnType.Int:
                    w.Write((byte)0x26);
                    w.Write((byte)8);
                    break;
                case ColumnType.Float:
                    w.Write((byte)0x6D);
                    w.Write((byte)8);
                    break;
                default:
                    w.Write((byte)0xE7);
                    w.Write((ushort)8000);
                    w.Write(Collation);
                    break;
            }
            WriteBVarChar(w, set.Names[i].Length > 128 ? set.Names[i][..128] : set.Names[i]);
        }
        foreach (var row in set.Rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < row.Length; i++)
            {
                WriteValue(w, types[i], row[i]);
            }
        }
    }

    static ColumnType TypeOf(IEnumerable<object?> values)
    {
        var present = values.ToList();
        if (present.Count == 0 || present.Any(v => v is not (long or double)))
        {
            return ColumnType.Text;
        }
        return present.Any(v => v is double) ? ColumnType.Float : ColumnType.Int;
    }

    static void WriteValue(BinaryWriter w, ColumnType type, object? value)
    {
        if (type == ColumnType.Text)
        {
            if (value is null)
            {
                w.Write((ushort)0xFFFF);
                return;
            }
            var text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture)!);
            w.Write((ushort)text.Length);
            w.Write(text);
        }
        else if (value is null)
        {
            w.Write((byte)0);
        }
        else
        {
            w.Write((byte)8);
            if (type == ColumnType.Int)
            {
                w.Write(Convert.ToInt64(value));
            }
            else
            {
                w.Write(Convert.ToDouble(value));
            }
        }
    }

    static void WriteDone(BinaryWriter w, ushort status, ushort command, long rowCount)
    {
        w.Write((byte)0xFD);
        w.Write(status);
        w.Write(command);
        w.Write(rowCount);
    }

    /// <summary>ERROR token: number, state, class 16, message, server, procedure, line.</summary>
    static void WriteError(BinaryWriter w, string message)
    {
        const string ServerName = "stand-in";
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + ServerName.Length * 2 + 1 + 4));
        // Every failure goes out as error number 50000, state 1, class 16, carrying the SQLite
        // message text. SQL Server instead gives each kind of error its own number, state and
        // message.
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        WriteBVarChar(w, ServerName);
        WriteBVarChar(w, "");
        w.Write(1);
    }

    static void WriteBVarChar(BinaryWriter w, string text)
    {
        w.Write((byte)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
    }
}

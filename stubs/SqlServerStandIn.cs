// Stand-in for SQL Server, not SQL Server: a small server on 127.0.0.1 that speaks enough TDS for
// Mono's System.Data.SqlClient (as LINQ to SQL and the tests use it) and runs every statement on
// SQLite through Mono.Data.Sqlite, translating only the T-SQL that SQLite rejects.
// Usage: mono SqlServerStandIn.exe PORT DATABASE-FILE [SCRIPT.sql ...]  (the scripts run at start)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var database = "Data Source=" + args[1];
            using (var db = Sql.Open(database))
                foreach (var script in args.Skip(2))
                    Sql.Run(db, File.ReadAllText(script), new Dictionary<string, object>());

            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => new Session(client, database).Run()) { IsBackground = true }.Start();
            }
        }
    }

    public enum ColumnType { Int, BigInt, Bit, Float, DateTime, NVarChar }

    /// <summary>One statement's outcome: a result set (Names not null) or a count of rows changed.</summary>
    public class Result
    {
        public string[] Names;
        public ColumnType[] Types;
        public List<object[]> Rows;
        public int Count;
    }

    public static class Sql
    {
        const RegexOptions I = RegexOptions.IgnoreCase;
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.FFFFFFF";

        public static SqliteConnection Open(string database)
        {
            var db = new SqliteConnection(database);
            db.Open();
            Run(db, "PRAGMA busy_timeout = 10000", new Dictionary<string, object>());
            return db;
        }

        public static List<Result> Run(SqliteConnection db, string sql, Dictionary<string, object> parameters)
        {
            var results = new List<Result>();
            foreach (var statement in Split(Translate(sql)))
                using (var command = db.CreateCommand())
                {
                    command.CommandText = statement;
                    foreach (var p in parameters)
                        command.Parameters.AddWithValue(p.Key, p.Value);
                    using (var reader = command.ExecuteReader())
                    {
                        var result = new Result { Count = Math.Max(reader.RecordsAffected, 0) };
                        if (reader.FieldCount > 0)
                        {
                            var n = reader.FieldCount;
                            result.Names = Enumerable.Range(0, n).Select(reader.GetName).ToArray();
                            var declared = Enumerable.Range(0, n).Select(reader.GetDataTypeName).ToArray();
                            result.Rows = new List<object[]>();
                            while (reader.Read())
                            {
                                var row = new object[n];
                                reader.GetValues(row);
                                result.Rows.Add(row);
                            }
                            result.Types = Enumerable.Range(0, n).Select(i => TypeOf(declared[i], result.Rows, i)).ToArray();
                            result.Count = result.Rows.Count;
                        }
                        results.Add(result);
                    }
                }
            return results;
        }

        // The client reads each column with the getter of its SQL type, so the type comes from the
        // values (SQLite's own for expressions), or from the declared type when every value is null.
        static ColumnType TypeOf(string declared, List<object[]> rows, int i)
        {
            // Column types come from the values, not from a schema as in SQL Server. An integer
            // column whose values all fit in int is sent as int even when declared bigint, and one
            // with a larger value is sent as bigint.
            var value = rows.Select(r => r[i]).FirstOrDefault(v => !(v is DBNull));
            if (value is bool) return ColumnType.Bit;
            if (value is double || value is float || value is decimal) return ColumnType.Float;
            if (value is DateTime) return ColumnType.DateTime;
            if (value is string) return ColumnType.NVarChar;
            if (value != null)
                return rows.All(r => r[i] is DBNull || Math.Abs(Convert.ToInt64(r[i])) <= int.MaxValue) ? ColumnType.Int : ColumnType.BigInt;
            declared = (declared ?? "").ToLowerInvariant();
            if (declared.Contains("bit")) return ColumnType.Bit;
            if (declared.Contains("float") || declared.Contains("real")) return ColumnType.Float;
            if (declared.Contains("date")) return ColumnType.DateTime;
            if (declared.Contains("char") || declared.Contains("text")) return ColumnType.NVarChar;
            return ColumnType.Int;
        }

        /// <summary>
        /// Only whole-line -- comments, dbo. prefixes, N before literals, SCOPE_IDENTITY(), int
        /// IDENTITY(x, y), (max) and CONVERT are rewritten. Other T-SQL that SQL Server accepts
        /// reaches SQLite unchanged.
        /// </summary>
        public static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"(?m)^\s*--.*$", "");
            sql = Regex.Replace(sql, @"(\[dbo\]|\bdbo)\.", "", I);
            sql = Regex.Replace(sql, @"(\bN)?('(?:[^']|'')*')", "$2", I);
            sql = Regex.Replace(sql, @"\bSCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", I);
            sql = Regex.Replace(sql, @"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)", "INTEGER", I);
            sql = Regex.Replace(sql, @"\(\s*max\s*\)", "", I);
            // A blank line ends a statement here, while SQL Server reads blank lines in a batch as
            // whitespace, so a statement spanning a blank line is cut in two.
            sql = Regex.Replace(sql, @"\r?\n[ \t]*\r?\n", ";\n");
            var convert = new Regex(@"\bCONVERT\s*\(", I);
            for (var m = convert.Match(sql); m.Success; m = convert.Match(sql, m.Index))
            {
                int end = m.Index + m.Length, depth = 0, comma = -1;
                for (; depth > 0 || sql[end] != ')'; end++)
                {
                    if (sql[end] == '(') depth++;
                    else if (sql[end] == ')') depth--;
                    else if (sql[end] == ',' && depth == 0 && comma < 0) comma = end;
                }
                var type = sql.Substring(m.Index + m.Length, comma - m.Index - m.Length).Trim();
                sql = sql.Substring(0, m.Index) + "CAST(" + sql.Substring(comma + 1, end - comma - 1) + " AS " + type + ")" + sql.Substring(end + 1);
            }
            return sql;
        }

        /// <summary>Splits at semicolons outside quotes and brackets; a leading SELECT TOP (n) becomes LIMIT n.</summary>
        public static IEnumerable<string> Split(string sql)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            var close = '\0';
            foreach (var c in sql)
            {
                if (close != '\0') { if (c == close) close = '\0'; }
                else if (c == '\'') close = '\'';
                else if (c == '[') close = ']';
                else if (c == ';') { statements.Add(current.ToString()); current.Clear(); continue; }
                current.Append(c);
            }
            statements.Add(current.ToString());
            foreach (var statement in statements.Where(s => s.Trim().Length > 0))
            {
                // Only a leading SELECT TOP (n) with parentheses becomes LIMIT n. TOP n without
                // parentheses, or TOP in a subquery, goes to SQLite unchanged, unlike SQL Server,
                // which accepts both.
                var top = Regex.Match(statement, @"^\s*SELECT\s+TOP\s*\(\s*(\d+)\s*\)", I);
                yield return top.Success ? "SELECT" + statement.Substring(top.Length) + " LIMIT " + top.Groups[1].Value : statement;
            }
        }
    }

    /// <summary>Reads the client's little-endian TDS fields from one message.</summary>
    class TdsReader
    {
        readonly byte[] data;
        public int Pos;
        public TdsReader(byte[] data) { this.data = data; }
        public bool More { get { return Pos < data.Length; } }
        public int U8() { return data[Pos++]; }
        public int U16() { Pos += 2; return BitConverter.ToUInt16(data, Pos - 2); }
        public int I32() { Pos += 4; return BitConverter.ToInt32(data, Pos - 4); }
        public void SkipHeaders() { Pos += BitConverter.ToInt32(data, Pos); }
        public string Text(int bytes) { Pos += bytes; return Encoding.Unicode.GetString(data, Pos - bytes, bytes); }
        public string Rest() { return Text(data.Length - Pos); }

        /// <summary>A parameter's TYPE_INFO and value, as the value to bind in SQLite.</summary>
        public object Value()
        {
            var type = U8();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F:
                    U8();
                    var length = U8();
                    if (length == 0) return DBNull.Value;
                    Pos += length;
                    var at = Pos - length;
                    if (type == 0x6D) return length == 4 ? BitConverter.ToSingle(data, at) : BitConverter.ToDouble(data, at);
                    if (type == 0x6F)
                        return Tds.Epoch.AddDays(BitConverter.ToInt32(data, at))
                            .AddTicks(BitConverter.ToUInt32(data, at + 4) * 100000L / 3).ToString(Sql.DateFormat, CultureInfo.InvariantCulture);
                    if (length == 1) return (long)data[at];
                    if (length == 2) return (long)BitConverter.ToInt16(data, at);
                    return length == 4 ? BitConverter.ToInt32(data, at) : BitConverter.ToInt64(data, at);
                case 0xE7: case 0xEF:
                    var max = U16();
                    Pos += 5;
                    if (max == 0xFFFF) return Plp();
                    var size = U16();
                    return size == 0xFFFF ? (object)DBNull.Value : Text(size);
                case 0x63:
                    Pos += 9;
                    var ntext = I32();
                    return ntext < 0 ? (object)DBNull.Value : Text(ntext);
                default:
                    throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            }
        }

        object Plp()
        {
            var total = BitConverter.ToUInt64(data, Pos);
            Pos += 8;
            if (total == ulong.MaxValue) return DBNull.Value;
            var text = new StringBuilder();
            for (var chunk = I32(); chunk > 0; chunk = I32())
                text.Append(Text(chunk));
            return text.ToString();
        }
    }

    /// <summary>Token writers for the server's answers.</summary>
    static class Tds
    {
        public static readonly DateTime Epoch = new DateTime(1900, 1, 1);
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public static void BVarChar(BinaryWriter w, string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        public static void Done(BinaryWriter w, byte token, int status, int command, long count)
        {
            w.Write(token);
            w.Write((ushort)status);
            w.Write((ushort)command);
            w.Write(count);
        }

        public static void EnvChange(BinaryWriter w, byte type, byte[] newValue, byte[] oldValue)
        {
            w.Write((byte)0xE3);
            w.Write((ushort)(3 + newValue.Length + oldValue.Length));
            w.Write(type);
            w.Write((byte)newValue.Length);
            w.Write(newValue);
            w.Write((byte)oldValue.Length);
            w.Write(oldValue);
        }

        public static void LoginAck(BinaryWriter w)
        {
            EnvChange(w, 7, Collation, new byte[0]);
            const string name = "SQL Server stand-in";
            w.Write((byte)0xAD);
            w.Write((ushort)(10 + 2 * name.Length));
            w.Write((byte)1);
            w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(w, name);
            w.Write(new byte[] { 11, 0, 0x0B, 0xB8 });
            Done(w, 0xFD, 0, 0, 0);
        }

        /// <summary>
        /// Every failure reaches the client as error number 50000 with severity 16 and the
        /// exception's message, unlike SQL Server, which sends each error's own number.
        /// </summary>
        public static void Error(BinaryWriter w, string message, byte done)
        {
            var body = new MemoryStream();
            var b = new BinaryWriter(body, Encoding.Unicode);
            b.Write(50000);
            b.Write((byte)1);
            b.Write((byte)16);
            b.Write((ushort)message.Length);
            b.Write(Encoding.Unicode.GetBytes(message));
            BVarChar(b, "standin");
            BVarChar(b, "");
            b.Write(1);
            w.Write((byte)0xAA);
            w.Write((ushort)body.Length);
            w.Write(body.ToArray());
            Done(w, done, 0x02, 0, 0);
        }

        public static void Results(BinaryWriter w, List<Result> results, bool rpc)
        {
            for (var i = 0; i < results.Count; i++)
            {
                var r = results[i];
                var more = rpc || i < results.Count - 1 ? 0x01 : 0x00;
                if (r.Names == null)
                {
                    Done(w, rpc ? (byte)0xFF : (byte)0xFD, 0x10 | more, 0xC5, r.Count);
                    continue;
                }
                w.Write((byte)0x81);
                w.Write((ushort)r.Names.Length);
                for (var c = 0; c < r.Names.Length; c++)
                {
                    w.Write(0);
                    w.Write((ushort)0x0001);
                    TypeInfo(w, r.Types[c]);
                    BVarChar(w, r.Names[c]);
                }
                foreach (var row in r.Rows)
                {
                    w.Write((byte)0xD1);
                    for (var c = 0; c < row.Length; c++)
                        Value(w, r.Types[c], row[c]);
                }
                Done(w, rpc ? (byte)0xFF : (byte)0xFD, 0x10 | more, 0xC1, r.Count);
            }
            if (rpc)
            {
                w.Write((byte)0x79);
                w.Write(0);
                Done(w, 0xFE, 0, 0xE0, 0);
            }
            else if (results.Count == 0)
                Done(w, 0xFD, 0, 0, 0);
        }

        static void TypeInfo(BinaryWriter w, ColumnType type)
        {
            switch (type)
            {
                case ColumnType.Int: w.Write(new byte[] { 0x26, 4 }); break;
                case ColumnType.BigInt: w.Write(new byte[] { 0x26, 8 }); break;
                case ColumnType.Bit: w.Write(new byte[] { 0x68, 1 }); break;
                case ColumnType.Float: w.Write(new byte[] { 0x6D, 8 }); break;
                case ColumnType.DateTime: w.Write(new byte[] { 0x6F, 8 }); break;
                default: w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation); break;
            }
        }

        static void Value(BinaryWriter w, ColumnType type, object value)
        {
            if (value is DBNull)
            {
                if (type == ColumnType.NVarChar) w.Write((ushort)0xFFFF);
                else w.Write((byte)0);
                return;
            }
            switch (type)
            {
                case ColumnType.Int: w.Write((byte)4); w.Write(Convert.ToInt32(value)); break;
                case ColumnType.BigInt: w.Write((byte)8); w.Write(Convert.ToInt64(value)); break;
                case ColumnType.Bit: w.Write((byte)1); w.Write(Convert.ToBoolean(value)); break;
                case ColumnType.Float: w.Write((byte)8); w.Write(Convert.ToDouble(value)); break;
                case ColumnType.DateTime:
                    var date = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                    var days = (int)(date.Date - Epoch).TotalDays;
                    var ticks = (long)Math.Round(date.TimeOfDay.Ticks * 3 / 100000.0);
                    if (ticks >= 300L * 86400) { days++; ticks -= 300L * 86400; }
                    w.Write((byte)8);
                    w.Write(days);
                    w.Write((uint)ticks);
                    break;
                default:
                    var bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    w.Write((ushort)bytes.Length);
                    w.Write(bytes);
                    break;
            }
        }
    }

    /// <summary>One client connection, with its own SQLite connection.</summary>
    class Session
    {
        readonly TcpClient client;
        readonly Stream net;
        readonly string database;
        SqliteConnection db;
        byte packet;
        long transaction;

        public Session(TcpClient client, string database)
        {
            this.client = client;
            net = client.GetStream();
            this.database = database;
        }

        public void Run()
        {
            try
            {
                db = Sql.Open(database);
                for (var message = Read(out var type); message != null; message = Read(out type))
                    Handle(type, message);
            }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally
            {
                if (db != null) db.Dispose();
                client.Close();
            }
        }

        byte[] Read(out int type)
        {
            var body = new MemoryStream();
            type = 0;
            while (true)
            {
                var header = ReadExactly(8);
                if (header == null) return null;
                type = header[0];
                var payload = ReadExactly((header[2] << 8 | header[3]) - 8);
                if (payload == null) return null;
                body.Write(payload, 0, payload.Length);
                if ((header[1] & 0x01) != 0) return body.ToArray();
            }
        }

        byte[] ReadExactly(int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = net.Read(buffer, read, count - read)) == 0) return null;
            return buffer;
        }

        void Handle(int type, byte[] message)
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            var reader = new TdsReader(message);
            var rpc = type == 0x03;
            try
            {
                switch (type)
                {
                    // The pre-login answer is the same fixed bytes whatever options the client
                    // sent.
                    case 0x12:
                        w.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 11, 0, 0x0B, 0xB8, 0, 0, 0x02 });
                        break;
                    // Any login is accepted without reading its user, password or database, unlike
                    // SQL Server.
                    case 0x10:
                        Tds.LoginAck(w);
                        break;
                    case 0x01:
                        reader.SkipHeaders();
                        Tds.Results(w, Sql.Run(db, reader.Rest(), new Dictionary<string, object>()), false);
                        break;
                    case 0x03:
                        Tds.Results(w, Execute(reader), true);
                        break;
                    case 0x0E:
                        reader.SkipHeaders();
                        Transaction(w, reader.U16());
                        break;
                    case 0x06:
                        Tds.Done(w, 0xFD, 0x20, 0, 0);
                        break;
                    default:
                        throw new NotSupportedException("packet type 0x" + type.ToString("X2"));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                body.SetLength(0);
                Tds.Error(w, e.Message, rpc ? (byte)0xFE : (byte)0xFD);
            }
            w.Flush();
            Send(body.ToArray());
        }

        /// <summary>An RPC: sp_executesql with the statement, its declarations, then the parameters.</summary>
        List<Result> Execute(TdsReader reader)
        {
            reader.SkipHeaders();
            var name = reader.U16();
            if (name == 0xFFFF) reader.U16();
            else reader.Text(2 * name);
            reader.U16();
            var values = new List<KeyValuePair<string, object>>();
            while (reader.More)
            {
                var parameter = reader.Text(2 * reader.U8());
                reader.U8();
                values.Add(new KeyValuePair<string, object>(parameter, reader.Value()));
            }
            // Every RPC is run as sp_executesql whatever procedure name or id it carries: the
            // first parameter is the statement, the second is dropped, and the rest bind by name.
            var parameters = values.Skip(2).ToDictionary(v => v.Key, v => v.Value);
            return Sql.Run(db, (string)values[0].Value, parameters);
        }

        /// <summary>
        /// The isolation level and name in the request are not read. BEGIN IMMEDIATE takes SQLite's
        /// write lock at once, and a second begin in a session fails in SQLite, where SQL Server
        /// nests it.
        /// </summary>
        void Transaction(BinaryWriter w, int request)
        {
            var descriptor = BitConverter.GetBytes(transaction);
            switch (request)
            {
                case 5:
                    Sql.Run(db, "BEGIN IMMEDIATE", new Dictionary<string, object>());
                    descriptor = BitConverter.GetBytes(++transaction);
                    Tds.EnvChange(w, 8, descriptor, new byte[0]);
                    break;
                case 7:
                    Sql.Run(db, "COMMIT", new Dictionary<string, object>());
                    Tds.EnvChange(w, 9, new byte[0], descriptor);
                    break;
                case 8:
                    Sql.Run(db, "ROLLBACK", new Dictionary<string, object>());
                    Tds.EnvChange(w, 10, new byte[0], descriptor);
                    break;
                default:
                    throw new NotSupportedException("transaction request " + request);
            }
            Tds.Done(w, 0xFD, 0, 0, 0);
        }

        void Send(byte[] body)
        {
            const int size = 4096 - 8;
            var offset = 0;
            do
            {
                var length = Math.Min(size, body.Length - offset);
                var last = offset + length == body.Length;
                net.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, ++packet, 0 }, 0, 8);
                net.Write(body, offset, length);
                offset += length;
            } while (offset < body.Length);
            net.Flush();
        }
    }
}

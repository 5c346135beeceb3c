// A stand-in for Microsoft SQL Server: one client connection speaking TDS 7.4 (pre-login without
// encryption, LOGIN7 with SQL or SSPI login, SQL batches, RPC sp_executesql, transaction requests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>
    /// Serves one TDS client connection until it closes. Run reassembles each message from its
    /// packets and dispatches it by type to pre-login, login, batch, RPC or transaction handling,
    /// which write reply tokens through Tokens. Send cuts each reply into packets of the negotiated
    /// size. A request can only run once a successful login has created the engine. Unlike SQL
    /// Server, it offers no TLS, and it reads no further message until the current request has
    /// finished.
    /// </summary>
    internal class TdsSession
    {
        private const byte TypeBatch = 1, TypeRpc = 3, TypeReply = 4, TypeAttention = 6, TypeTransaction = 14, TypeLogin = 16, TypePrelogin = 18;

        private readonly TcpClient _client;
        private readonly Catalog _catalog;
        private readonly int _spid;
        private Stream _stream;
        private int _packetSize = 4096;
        private Engine _engine;
        private string _loginDatabase;

        public TdsSession(TcpClient client, Catalog catalog, int spid)
        {
            _client = client;
            _catalog = catalog;
            _spid = spid;
        }

        public void Run()
        {
            try
            {
                _client.NoDelay = true;
                _stream = _client.GetStream();
                while (true)
                {
                    byte type, status;
                    byte[] message = ReadMessage(out type, out status);
                    if (message == null) break;
                    if ((status & 0x18) != 0 && _engine != null) _engine.Reset(_loginDatabase);
                    var tokens = new Tokens();
                    switch (type)
                    {
                        case TypePrelogin: Send(PreloginReply()); continue;
                        case TypeLogin: Login(message, tokens); break;
                        case TypeBatch: _engine.RunBatch(Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), null, tokens, false); break;
                        case TypeRpc: Rpc(message, tokens); break;
                        case TypeTransaction: Transaction(message, tokens); break;
                        // The reply is a DONE with the attention bit, but nothing is cancelled
                        // because the previous request has already run to its end, while SQL
                        // Server cancels the running request.
                        case TypeAttention: tokens.Done(Tokens.Done_, 0x20, 0, 0); break;
                        default: continue;
                    }
                    Send(tokens.ToArray());
                    if (type == TypeLogin && _engine == null) break;
                }
            }
            catch (IOException) { }
            catch (Exception e) { Console.Error.WriteLine("session " + _spid + ": " + e); }
            finally
            {
                if (_engine != null) _engine.Dispose();
                _client.Close();
            }
        }

        private byte[] ReadMessage(out byte type, out byte status)
        {
            var body = new MemoryStream();
            type = 0;
            status = 0;
            bool first = true;
            while (true)
            {
                byte[] header = ReadExact(8);
                if (header == null) return null;
                if (first)
                {
                    type = header[0];
                    status = header[1];
                    first = false;
                }
                byte[] data = ReadExact(((header[2] << 8) | header[3]) - 8);
                if (data == null) return null;
                body.Write(data, 0, data.Length);
                if ((header[1] & 1) != 0) return body.ToArray();
            }
        }

        private byte[] ReadExact(int count)
        {
            var buffer = new byte[count];
            for (int done = 0; done < count;)
            {
                int n = _stream.Read(buffer, done, count - done);
                if (n <= 0) return null;
                done += n;
            }
            return buffer;
        }

        private void Send(byte[] data)
        {
            int chunk = _packetSize - 8, packet = 1;
            var packets = new MemoryStream();
            for (int at = 0; at < data.Length || at == 0; at += chunk)
            {
                int n = Math.Min(chunk, data.Length - at);
                bool last = at + n >= data.Length;
                var header = new byte[] { TypeReply, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(_spid >> 8), (byte)_spid, (byte)packet++, 0 };
                packets.Write(header, 0, 8);
                packets.Write(data, at, n);
                if (last) break;
            }
            _stream.Write(packets.GetBuffer(), 0, (int)packets.Length);
            _stream.Flush();
        }

        private static int HeadersLength(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        private static byte[] PreloginReply()
        {
            // VERSION, ENCRYPTION = not supported (so the login comes in the clear), INSTOPT, THREADID, MARS.
            var options = new[] { new byte[] { 11, 0, 0x08, 0x34, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            var ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                ms.Write(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)(options[i].Length >> 8), (byte)options[i].Length }, 0, 5);
                offset += options[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] o in options) ms.Write(o, 0, o.Length);
            return ms.ToArray();
        }

        /// <summary>
        /// The password is never read or checked, and an integrated login takes the local process
        /// user without any SSPI exchange, while SQL Server authenticates both.
        /// </summary>
        private void Login(byte[] m, Tokens tokens)
        {
            Func<int, string> field = at => Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
            // The packet size the client asks for is taken as sent, while SQL Server keeps it
            // within the range it allows.
            int packetSize = BitConverter.ToInt32(m, 8);
            bool integrated = (m[25] & 0x80) != 0;
            string user = integrated ? "NT AUTHORITY\\" + Environment.UserName : field(40);
            string database = field(68), attachFile = m.Length >= 86 ? field(82) : "";
            if (database.Length == 0) database = attachFile.Length > 0 ? attachFile : "master";
            try
            {
                if (attachFile.Length > 0 && _catalog.PathOf(database) == null) _catalog.Attach(database, attachFile);
                if (_catalog.PathOf(database) == null)
                    throw new SqlError(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.", 11);
                _engine = new Engine(_catalog, database);
            }
            catch (SqlError e)
            {
                tokens.Error(e.Number, e.Class, e.Message);
                tokens.Error(18456, 14, "Login failed for user '" + user + "'.");
                tokens.Done(Tokens.Done_, 2, 0, 0);
                return;
            }
            _loginDatabase = database;
            tokens.EnvChange(1, database, "master");
            tokens.EnvChange(7, Tokens.Collation, new byte[0]);
            tokens.EnvChange(4, packetSize.ToString(), _packetSize.ToString());
            tokens.LoginAck();
            tokens.Done(Tokens.Done_, 0, 0, 0);
            _packetSize = packetSize;
        }

        private void Rpc(byte[] m, Tokens tokens)
        {
            int pos = HeadersLength(m);
            while (pos < m.Length)
            {
                string proc;
                int nameLength = BitConverter.ToUInt16(m, pos);
                pos += 2;
                if (nameLength == 0xFFFF)
                {
                    int id = BitConverter.ToUInt16(m, pos);
                    pos += 2;
                    // Only procedure id 10 gets a name, and any other id reaches RunProc as the
                    // text "proc id N" instead of its procedure name.
                    proc = id == 10 ? "sp_executesql" : "proc id " + id;
                }
                else
                {
                    proc = Encoding.Unicode.GetString(m, pos, nameLength * 2);
                    pos += nameLength * 2;
                }
                pos += 2; // option flags
                var parameters = new List<KeyValuePair<string, object>>();
                while (pos < m.Length && m[pos] != 0x80 && m[pos] != 0xFF)
                {
                    int length = m[pos++];
                    string name = Encoding.Unicode.GetString(m, pos, length * 2);
                    // Parameter status flags are skipped, so an OUTPUT parameter is never sent
                    // back, while SQL Server returns it in a RETURNVALUE token.
                    pos += length * 2 + 1; // name, status flags
                    object value;
                    try
                    {
                        value = TypedValue.Read(m, ref pos);
                    }
                    catch (SqlError e)
                    {
                        tokens.Error(e.Number, e.Class, e.Message);
                        tokens.Done(Tokens.DoneProc, 2, 0, 0);
                        return;
                    }
                    parameters.Add(new KeyValuePair<string, object>(name, value));
                }
                if (string.Equals(proc, "sp_executesql", StringComparison.OrdinalIgnoreCase))
                    _engine.RunBatch(parameters.Count > 0 ? parameters[0].Value as string ?? "" : "", parameters.GetRange(Math.Min(2, parameters.Count), Math.Max(0, parameters.Count - 2)), tokens, true);
                else
                    _engine.RunProc(proc, parameters, tokens);
                if (pos < m.Length) pos++;
            }
        }

        private void Transaction(byte[] m, Tokens tokens)
        {
            int request = BitConverter.ToUInt16(m, HeadersLength(m));
            try
            {
                switch (request)
                {
                    case 5: _engine.Begin(tokens); break;
                    case 7: _engine.Commit(tokens); break;
                    case 8: _engine.Rollback(tokens); break;
                    // Savepoint and distributed-transaction requests, which SQL Server accepts,
                    // get this error here.
                    default: throw new SqlError(8509, "Transaction request " + request + " is not supported.");
                }
                tokens.Done(Tokens.Done_, 0, 0, 0);
            }
            catch (SqlError e)
            {
                tokens.Error(e.Number, e.Class, e.Message);
                tokens.Done(Tokens.Done_, 2, 0, 0);
            }
        }
    }

    /// <summary>Writes the tokens of a tabular reply.</summary>
    internal class Tokens
    {
        public const byte Done_ = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        // SQL_Latin1_General_CP1_CI_AS
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream _ms = new MemoryStream();
        private readonly BinaryWriter _w;

        public Tokens()
        {
            _w = new BinaryWriter(_ms, Encoding.Unicode);
        }

        public byte[] ToArray()
        {
            _w.Flush();
            return _ms.ToArray();
        }

        private void BVarChar(string s)
        {
            _w.Write((byte)s.Length);
            _w.Write(Encoding.Unicode.GetBytes(s));
        }

        private void WithLength(byte token, Action body)
        {
            _w.Write(token);
            _w.Flush();
            long at = _ms.Position;
            _w.Write((ushort)0);
            body();
            _w.Flush();
            long end = _ms.Position;
            _ms.Position = at;
            _w.Write((ushort)(end - at - 2));
            _w.Flush();
            _ms.Position = end;
        }

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            WithLength(0xE3, () => { _w.Write(type); BVarChar(newValue); BVarChar(oldValue); });
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            WithLength(0xE3, () =>
            {
                _w.Write(type);
                _w.Write((byte)newValue.Length);
                _w.Write(newValue);
                _w.Write((byte)oldValue.Length);
                _w.Write(oldValue);
            });
        }

        public void LoginAck()
        {
            WithLength(0xAD, () =>
            {
                _w.Write((byte)1);
                _w.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                BVarChar("SQL Server stand-in");
                _w.Write(new byte[] { 11, 0, 0x08, 0x34 });
            });
        }

        public void Error(int number, byte cls, string message)
        {
            WithLength(0xAA, () =>
            {
                _w.Write(number);
                _w.Write((byte)1);
                _w.Write(cls);
                _w.Write((ushort)message.Length);
                _w.Write(Encoding.Unicode.GetBytes(message));
                BVarChar("127.0.0.1");
                BVarChar("");
                _w.Write(1);
            });
        }

        public void Done(byte token, ushort status, ushort command, long count)
        {
            _w.Write(token);
            _w.Write(status);
            _w.Write(command);
            _w.Write(count);
        }

        public void ReturnStatus(int value)
        {
            _w.Write((byte)0x79);
            _w.Write(value);
        }

        public void ColumnMetadata(IList<Column> columns)
        {
            _w.Write((byte)0x81);
            _w.Write((ushort)columns.Count);
            foreach (Column c in columns)
            {
                _w.Write(0); // user type
                // Every column is flagged nullable, while SQL Server reports each column's real
                // nullability.
                _w.Write((ushort)0x0009); // nullable, updatable unknown
                switch (c.Kind)
                {
                    case Kind.TinyInt: _w.Write((byte)0x26); _w.Write((byte)1); break;
                    case Kind.SmallInt: _w.Write((byte)0x26); _w.Write((byte)2); break;
                    case Kind.Int: _w.Write((byte)0x26); _w.Write((byte)4); break;
                    case Kind.BigInt: _w.Write((byte)0x26); _w.Write((byte)8); break;
                    case Kind.Bit: _w.Write((byte)0x68); _w.Write((byte)1); break;
                    case Kind.Float: _w.Write((byte)0x6D); _w.Write((byte)8); break;
                    case Kind.DateTime: _w.Write((byte)0x6F); _w.Write((byte)8); break;
                    case Kind.Guid: _w.Write((byte)0x24); _w.Write((byte)16); break;
                    // Binary columns are always described as varbinary and the other non-numeric
                    // kinds as nvarchar with the fixed collation, sized 8000 or max, while SQL
                    // Server sends each column's declared type and length.
                    case Kind.Binary: _w.Write((byte)0xA5); _w.Write((ushort)(c.Max ? 0xFFFF : 8000)); break;
                    default: _w.Write((byte)0xE7); _w.Write((ushort)(c.Max ? 0xFFFF : 8000)); _w.Write(Collation); break;
                }
                BVarChar(c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name);
            }
        }

        public void Row(IList<Column> columns, object[] values)
        {
            _w.Write((byte)0xD1);
            for (int i = 0; i < columns.Count; i++)
            {
                Column c = columns[i];
                object v = values[i];
                bool isNull = v == null || v is DBNull;
                switch (c.Kind)
                {
                    case Kind.TinyInt:
                    case Kind.SmallInt:
                    case Kind.Int:
                    case Kind.BigInt:
                        int size = c.Kind == Kind.TinyInt ? 1 : c.Kind == Kind.SmallInt ? 2 : c.Kind == Kind.Int ? 4 : 8;
                        if (isNull) { _w.Write((byte)0); break; }
                        _w.Write((byte)size);
                        long l = Convert.ToInt64(v is string ? long.Parse((string)v) : v);
                        if (size == 1) _w.Write((byte)l); else if (size == 2) _w.Write((short)l); else if (size == 4) _w.Write(checked((int)l)); else _w.Write(l);
                        break;
                    case Kind.Bit:
                        if (isNull) { _w.Write((byte)0); break; }
                        _w.Write((byte)1);
                        _w.Write((byte)(Values.ToBool(v) ? 1 : 0));
                        break;
                    case Kind.Float:
                        if (isNull) { _w.Write((byte)0); break; }
                        _w.Write((byte)8);
                        _w.Write(Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    case Kind.DateTime:
                        if (isNull) { _w.Write((byte)0); break; }
                        DateTime d = Values.ToDateTime(v);
                        int ticks = (int)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                        int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                        if (ticks >= 300 * 86400) { ticks = 0; days++; }
                        _w.Write((byte)8);
                        _w.Write(days);
                        _w.Write(ticks);
                        break;
                    case Kind.Guid:
                        if (isNull) { _w.Write((byte)0); break; }
                        _w.Write((byte)16);
                        _w.Write(Values.ToGuid(v).ToByteArray());
                        break;
                    default:
                        byte[] bytes = isNull ? null : c.Kind == Kind.Binary ? Values.ToBytes(v) : Encoding.Unicode.GetBytes(Values.ToText(v));
                        if (!c.Max)
                        {
                            _w.Write((ushort)(bytes == null ? 0xFFFF : bytes.Length));
                            if (bytes != null) _w.Write(bytes);
                        }
                        else if (bytes == null) _w.Write(ulong.MaxValue);
                        else
                        {
                            _w.Write((ulong)bytes.Length);
                            if (bytes.Length > 0)
                            {
                                _w.Write(bytes.Length);
                                _w.Write(bytes);
                            }
                            _w.Write(0);
                        }
                        break;
                }
            }
        }
    }

    internal enum Kind { TinyInt, SmallInt, Int, BigInt, Bit, Float, DateTime, Guid, String, Binary }

    internal class Column
    {
        public string Name;
        public Kind Kind;
        public bool Max;
    }

    /// <summary>Reads one TYPE_INFO and value of an RPC parameter.</summary>
    internal static class TypedValue
    {
        public static object Read(byte[] m, ref int pos)
        {
            byte type = m[pos++];
            int length;
            switch (type)
            {
                case 0x1F: return DBNull.Value;
                case 0x30: return (long)m[pos++];
                case 0x32: return m[pos++] != 0;
                case 0x34: pos += 2; return (long)BitConverter.ToInt16(m, pos - 2);
                case 0x38: pos += 4; return (long)BitConverter.ToInt32(m, pos - 4);
                case 0x7F: pos += 8; return BitConverter.ToInt64(m, pos - 8);
                case 0x3B: pos += 4; return (double)BitConverter.ToSingle(m, pos - 4);
                case 0x3E: pos += 8; return BitConverter.ToDouble(m, pos - 8);
                case 0x3D: pos += 8; return DateTime8(m, pos - 8);
                case 0x26: // INTN
                case 0x68: // BITN
                case 0x6D: // FLTN
                case 0x6F: // DATETIMN
                case 0x6E: // MONEYN
                case 0x24: // GUIDTYPE
                    pos++;
                    length = m[pos++];
                    pos += length;
                    if (length == 0) return DBNull.Value;
                    int at = pos - length;
                    switch (type)
                    {
                        case 0x26: return length == 1 ? m[at] : length == 2 ? BitConverter.ToInt16(m, at) : length == 4 ? BitConverter.ToInt32(m, at) : BitConverter.ToInt64(m, at);
                        case 0x68: return m[at] != 0;
                        case 0x6D: return length == 4 ? BitConverter.ToSingle(m, at) : BitConverter.ToDouble(m, at);
                        case 0x6F: return length == 8 ? DateTime8(m, at) : new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(m, at)).AddMinutes(BitConverter.ToUInt16(m, at + 2));
                        case 0x6E: return length == 4 ? BitConverter.ToInt32(m, at) / 10000m : (((long)BitConverter.ToInt32(m, at) << 32) | BitConverter.ToUInt32(m, at + 4)) / 10000m;
                        default: var g = new byte[16]; Array.Copy(m, at, g, 0, 16); return new Guid(g);
                    }
                case 0x6A: // DECIMALN
                case 0x6C: // NUMERICN
                    {
                        pos += 2;
                        byte scale = m[pos++];
                        length = m[pos++];
                        pos += length;
                        if (length == 0) return DBNull.Value;
                        int b = pos - length;
                        var ints = new int[4];
                        for (int i = 0; i < length - 1 && i < 16; i++) ints[i / 4] |= m[b + 1 + i] << (8 * (i % 4));
                        return new decimal(ints[0], ints[1], ints[2], m[b] == 0, scale);
                    }
                case 0x28: // DATEN
                case 0x29: // TIMEN
                case 0x2A: // DATETIME2N
                case 0x2B: // DATETIMEOFFSETN
                    {
                        int scale = type == 0x28 ? 0 : m[pos++];
                        length = m[pos++];
                        pos += length;
                        if (length == 0) return DBNull.Value;
                        int b = pos - length;
                        int timeLength = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                        long time = 0;
                        for (int i = 0; i < timeLength; i++) time |= (long)m[b + i] << (8 * i);
                        for (int i = scale; i < 7; i++) time *= 10;
                        if (type == 0x29) return new DateTime(1900, 1, 1).AddTicks(time);
                        int days = m[b + timeLength] | (m[b + timeLength + 1] << 8) | (m[b + timeLength + 2] << 16);
                        return new DateTime(1, 1, 1).AddDays(days).AddTicks(time);
                    }
                case 0xE7: // NVARCHAR
                case 0xEF: // NCHAR
                case 0xA7: // BIGVARCHAR
                case 0xAF: // BIGCHAR
                case 0xA5: // BIGVARBINARY
                case 0xAD: // BIGBINARY
                    {
                        int max = BitConverter.ToUInt16(m, pos);
                        pos += 2;
                        bool text = type != 0xA5 && type != 0xAD;
                        if (text) pos += 5;
                        byte[] data = max == 0xFFFF ? Plp(m, ref pos) : UsBytes(m, ref pos);
                        if (data == null) return DBNull.Value;
                        if (!text) return data;
                        // Single-byte text is decoded with one fixed encoding, and the collation
                        // skipped above is not used, while SQL Server decodes by that collation's
                        // code page.
                        return type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.GetEncoding(28591).GetString(data);
                    }
                case 0x63: // NTEXT
                case 0x23: // TEXT
                case 0x22: // IMAGE
                    {
                        pos += 4;
                        if (type != 0x22) pos += 5;
                        length = BitConverter.ToInt32(m, pos);
                        pos += 4;
                        if (length < 0) return DBNull.Value;
                        pos += length;
                        if (type == 0x22) { var d = new byte[length]; Array.Copy(m, pos - length, d, 0, length); return d; }
                        return type == 0x63 ? Encoding.Unicode.GetString(m, pos - length, length) : Encoding.GetEncoding(28591).GetString(m, pos - length, length);
                    }
                default:
                    // Types outside this switch, such as xml and table-valued parameters, are
                    // refused here, while SQL Server accepts them.
                    throw new SqlError(8016, "The parameter type 0x" + type.ToString("X2") + " is not supported by this server.");
            }
        }

        private static DateTime DateTime8(byte[] m, int at)
        {
            return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, at)).AddTicks((long)Math.Round(BitConverter.ToUInt32(m, at + 4) * (TimeSpan.TicksPerSecond / 300.0)));
        }

        private static byte[] UsBytes(byte[] m, ref int pos)
        {
            int length = BitConverter.ToUInt16(m, pos);
            pos += 2;
            if (length == 0xFFFF) return null;
            var data = new byte[length];
            Array.Copy(m, pos, data, 0, length);
            pos += length;
            return data;
        }

        private static byte[] Plp(byte[] m, ref int pos)
        {
            ulong total = BitConverter.ToUInt64(m, pos);
            pos += 8;
            if (total == ulong.MaxValue) return null;
            var data = new MemoryStream();
            while (true)
            {
                int chunk = BitConverter.ToInt32(m, pos);
                pos += 4;
                if (chunk == 0) return data.ToArray();
                data.Write(m, pos, chunk);
                pos += chunk;
            }
        }
    }
}

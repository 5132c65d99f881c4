// Stand-in for Microsoft SQL Server's network side: the TDS 7.x wire protocol (MS-TDS), without encryption,
// as System.Data.SqlClient speaks it (PRELOGIN, LOGIN7, SQL batch, RPC, transaction manager requests,
// attention, RESETCONNECTION). Result sets, row counts, errors and ENVCHANGEs are written as TDS tokens.
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Column of a result set, with the SQL Server type it is sent as and its browse-mode facts.</summary>
class Col
{
    /// <summary>
    /// Serves the server end of a TDS connection: TdsConnection reads framed packets, answers
    /// PRELOGIN and LOGIN7 itself, and passes SQL batches, RPC calls and transaction manager
    /// requests to a Session. TdsReader decodes RPC parameters. TokenWriter encodes each reply,
    /// building result sets from ResultSet and Col.
    /// </summary>
    public string Name = "";
    public SqlT Type = SqlT.NVarChar;
    public bool Nullable = true, Identity, Updatable, Key, Hidden, Expression;
    public int Table; // 1-based index into the TABNAME list (browse mode), 0 = none
    public string BaseName;
}

class ResultSet
{
    public List<Col> Cols = new();
    public List<object[]> Rows = new();
    public List<string[]> Tables; // browse mode: multi-part base table names
}

/// <summary>Builds the token stream of one response message.</summary>
class TokenWriter
{
    readonly MemoryStream ms = new();
    public int Length => (int)ms.Length;
    public byte[] ToArray() => ms.ToArray();
    public void Clear() => ms.SetLength(0);

    public void B(byte b) => ms.WriteByte(b);
    public void U16(int v) { Span<byte> s = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(s, (ushort)v); ms.Write(s); }
    public void I32(int v) { Span<byte> s = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(s, v); ms.Write(s); }
    public void I64(long v) { Span<byte> s = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(s, v); ms.Write(s); }
    public void Bytes(byte[] b) => ms.Write(b);
    public void BStr(string s) { s ??= ""; B((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsStr(string s) { s ??= ""; U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public void EnvChange(byte type, string newV, string oldV)
    {
        var nb = Encoding.Unicode.GetBytes(newV); var ob = Encoding.Unicode.GetBytes(oldV);
        B(0xE3); U16(1 + 1 + nb.Length + 1 + ob.Length); B(type);
        B((byte)newV.Length); Bytes(nb); B((byte)oldV.Length); Bytes(ob);
    }
    public void EnvChangeBin(byte type, byte[] newV, byte[] oldV)
    {
        B(0xE3); U16(1 + 1 + newV.Length + 1 + oldV.Length); B(type);
        B((byte)newV.Length); Bytes(newV); B((byte)oldV.Length); Bytes(oldV);
    }
    public void LoginAck()
    {
        const string prog = "Microsoft SQL Server";
        B(0xAD); U16(1 + 4 + 1 + prog.Length * 2 + 4); B(1);
        // The TDS version in LOGINACK is fixed and does not depend on what the client asked for in
        // LOGIN7, whereas SQL Server answers with the version it negotiates.
        B(0x74); B(0x00); B(0x00); B(0x04);
        BStr(prog); B(11); B(0); B(0x0B); B(0xB8);
    }
    public void Message(bool error, int number, byte cls, string msg, string proc = "", int line = 1)
    {
        msg ??= ""; if (msg.Length > 4000) msg = msg[..4000];
        const string server = "SQLSTANDIN";
        B(error ? (byte)0xAA : (byte)0xAB);
        U16(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4);
        I32(number); B(1); B(cls); UsStr(msg); BStr(server); BStr(proc); I32(line);
    }
    public const int DONE_MORE = 1, DONE_ERROR = 2, DONE_INXACT = 4, DONE_COUNT = 0x10, DONE_ATTN = 0x20;
    public void Done(byte token, int status, int curCmd, long count) { B(token); U16(status); U16(curCmd); I64(count); }
    public void ReturnStatus(int v) { B(0x79); I32(v); }

    // ---- result sets ----
    public void ColMetadata(ResultSet rs)
    {
        B(0x81); U16(rs.Cols.Count);
        foreach (var c in rs.Cols)
        {
            I32(0);
            int flags = (c.Nullable ? 1 : 0) | (c.Updatable ? 0x08 : 0) | (c.Identity ? 0x10 : 0); // updatability 2 (unknown): clients test it with mask 0x0B
            U16(flags);
            TypeInfo(c.Type);
            BStr(c.Name);
        }
        if (rs.Tables != null)
        {
            var t = new TokenWriter();
            foreach (var parts in rs.Tables) { t.B((byte)parts.Length); foreach (var p in parts) t.UsStr(p); }
            B(0xA4); U16(t.Length); Bytes(t.ToArray());
            var ci = new TokenWriter();
            for (int i = 0; i < rs.Cols.Count; i++)
            {
                var c = rs.Cols[i];
                int st = (c.Expression ? 4 : 0) | (c.Key ? 8 : 0) | (c.Hidden ? 0x10 : 0);
                bool diff = c.BaseName != null && !string.Equals(c.BaseName, c.Name, StringComparison.Ordinal);
                if (diff) st |= 0x20;
                ci.B((byte)(i + 1)); ci.B((byte)c.Table); ci.B((byte)st);
                if (diff) ci.BStr(c.BaseName);
            }
            B(0xA5); U16(ci.Length); Bytes(ci.ToArray());
        }
    }

    void TypeInfo(SqlT t)
    {
        switch (t.N)
        {
            case "tinyint": B(0x26); B(1); break;
            case "smallint": B(0x26); B(2); break;
            case "int": B(0x26); B(4); break;
            case "bigint": B(0x26); B(8); break;
            case "bit": B(0x68); B(1); break;
            case "float": B(0x6D); B(8); break;
            case "real": B(0x6D); B(4); break;
            case "decimal": B(0x6A); B(DecLen(t.P)); B((byte)t.P); B((byte)t.S); break;
            // Every date and time type is sent as an 8-byte DATETIMEN, unlike SQL Server, which
            // sends date, time and datetime2 columns with their own types, so clients read all of
            // them back as datetime.
            case "datetime": case "date": case "smalldatetime": case "datetime2": case "time": B(0x6F); B(8); break;
            // Variable-length columns that are not max always declare 8000 bytes here, whereas SQL
            // Server sends each column's declared length.
            case "varbinary": B(0xA5); U16(t.Len == -1 ? 0xFFFF : 8000); break;
            default: B(0xE7); U16(t.Len == -1 ? 0xFFFF : 8000); Bytes(Collation); break;
        }
    }
    static byte DecLen(int p) => (byte)(p <= 9 ? 5 : p <= 19 ? 9 : p <= 28 ? 13 : 17);

    public void Row(ResultSet rs, object[] row)
    {
        B(0xD1);
        for (int i = 0; i < rs.Cols.Count; i++) Value(rs.Cols[i].Type, row[i]);
    }

    void Value(SqlT t, object v)
    {
        if (v is DBNull) v = null;
        switch (t.N)
        {
            case "tinyint": if (v == null) B(0); else { B(1); B((byte)Convert.ToInt32(v)); } break;
            case "smallint": if (v == null) B(0); else { B(2); U16((short)Convert.ToInt32(v)); } break;
            case "int": if (v == null) B(0); else { B(4); I32(Convert.ToInt32(v)); } break;
            case "bigint": if (v == null) B(0); else { B(8); I64(Convert.ToInt64(v)); } break;
            case "bit": if (v == null) B(0); else { B(1); B((byte)(Convert.ToBoolean(v) ? 1 : 0)); } break;
            case "float": if (v == null) B(0); else { B(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); } break;
            case "real": if (v == null) B(0); else { B(4); Bytes(BitConverter.GetBytes(Convert.ToSingle(v))); } break;
            case "decimal":
                if (v == null) { B(0); break; }
                {
                    decimal d = Math.Round(Convert.ToDecimal(v), t.S, MidpointRounding.AwayFromZero);
                    var bits = decimal.GetBits(d);
                    int scale = (bits[3] >> 16) & 0xFF;
                    var mag = new System.Numerics.BigInteger(new decimal(bits[0], bits[1], bits[2], false, 0) * 1m);
                    for (int s = scale; s < t.S; s++) mag *= 10;
                    var len = DecLen(t.P); B(len); B((byte)(d < 0 ? 0 : 1));
                    var mb = mag.ToByteArray(); var buf = new byte[len - 1];
                    Array.Copy(mb, buf, Math.Min(mb.Length, buf.Length)); Bytes(buf);
                }
                break;
            case "datetime": case "date": case "smalldatetime": case "datetime2": case "time":
                if (v == null) { B(0); break; }
                {
                    var dt = (DateTime)v; var days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                    var ticks = (long)Math.Round((dt - dt.Date).TotalMilliseconds * 0.3);
                    B(8); I32(days); I32((int)ticks);
                }
                break;
            case "varbinary":
                if (v == null) { U16(0xFFFF); break; }
                { var b = (byte[])v; U16(b.Length); Bytes(b); }
                break;
            default:
                if (t.Len == -1)
                {
                    if (v == null) { I64(-1); break; }
                    var b = Encoding.Unicode.GetBytes(v.ToString());
                    I64(b.Length); if (b.Length > 0) { I32(b.Length); Bytes(b); } I32(0);
                }
                else if (v == null) U16(0xFFFF);
                else { var b = Encoding.Unicode.GetBytes(v.ToString()); U16(b.Length); Bytes(b); }
                break;
        }
    }
}

/// <summary>Reads the request values of RPC parameters (TYPE_INFO + value).</summary>
class TdsReader
{
    readonly byte[] d; public int P;
    public TdsReader(byte[] data, int pos = 0) { d = data; P = pos; }
    public bool End => P >= d.Length;
    public byte B() => d[P++];
    public int U16() { var v = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(P)); P += 2; return v; }
    public int I32() { var v = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(P)); P += 4; return v; }
    public long I64() { var v = BinaryPrimitives.ReadInt64LittleEndian(d.AsSpan(P)); P += 8; return v; }
    public byte[] Bytes(int n) { var b = d.AsSpan(P, n).ToArray(); P += n; return b; }
    public string Str(int chars) { var s = Encoding.Unicode.GetString(d, P, chars * 2); P += chars * 2; return s; }
    public string BStr() => Str(B());

    /// <summary>Reads TYPE_INFO and the value; returns the CLR value and the SQL type.</summary>
    public object Value(out SqlT type)
    {
        byte t = B();
        switch (t)
        {
            case 0x30: type = SqlT.Of("tinyint"); return (long)B();
            case 0x34: type = SqlT.Of("smallint"); return (long)(short)U16();
            case 0x38: type = SqlT.Int; return (long)I32();
            case 0x7F: type = SqlT.Of("bigint"); return I64();
            case 0x32: type = SqlT.Of("bit"); return (long)B();
            case 0x3E: type = SqlT.Of("float"); { var v = BitConverter.ToDouble(d, P); P += 8; return v; }
            case 0x3B: type = SqlT.Of("real"); { var v = (double)BitConverter.ToSingle(d, P); P += 4; return v; }
            case 0x26:
                {
                    B(); int len = B(); type = SqlT.Of(len == 8 ? "bigint" : len == 1 ? "tinyint" : len == 2 ? "smallint" : "int");
                    return len switch { 0 => null, 1 => (long)B(), 2 => (long)(short)U16(), 4 => (long)I32(), _ => I64() };
                }
            case 0x68: { B(); int len = B(); type = SqlT.Of("bit"); return len == 0 ? null : (long)B(); }
            case 0x6D:
                {
                    B(); int len = B(); type = SqlT.Of("float");
                    if (len == 0) return null;
                    if (len == 4) { var f = BitConverter.ToSingle(d, P); P += 4; return (double)f; }
                    var v = BitConverter.ToDouble(d, P); P += 8; return v;
                }
            case 0x6A: case 0x6C:
                {
                    B(); int p = B(), s = B(); type = new SqlT("decimal", p, s);
                    int len = B(); if (len == 0) return null;
                    int sign = B(); var mag = new System.Numerics.BigInteger(Bytes(len - 1).Concat(new byte[] { 0 }).ToArray());
                    decimal dv = (decimal)mag; for (int i = 0; i < s; i++) dv /= 10;
                    return sign == 0 ? -dv : dv;
                }
            case 0x6E: case 0x3C: case 0x7A:
                {
                    int len = t == 0x3C ? 8 : 4;
                    if (t == 0x6E) { B(); len = B(); }
                    type = new SqlT("decimal", 19, 4); if (len == 0) return null;
                    long v = len == 4 ? I32() : ((long)(uint)I32() << 32 | (uint)I32());
                    return v / 10000m;
                }
            case 0x6F: case 0x3D: case 0x3A:
                {
                    int len = t == 0x3D ? 8 : 4;
                    if (t == 0x6F) { B(); len = B(); }
                    type = SqlT.Of("datetime"); if (len == 0) return null;
                    if (len == 4) { int days = U16(), mins = U16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
                    int dd = I32(); uint tk = (uint)I32();
                    return new DateTime(1900, 1, 1).AddDays(dd).AddMilliseconds(Math.Round(tk / 0.3));
                }
            case 0x28: { type = SqlT.Of("date"); int len = B(); if (len == 0) return null; return DateTime.MinValue.AddDays(U24()); }
            case 0x29: case 0x2A: case 0x2B:
                {
                    int scale = B(); int len = B(); type = SqlT.Of(t == 0x29 ? "time" : "datetime");
                    if (len == 0) return null;
                    int tlen = scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    ulong tv = 0; for (int i = 0; i < tlen; i++) tv |= (ulong)B() << (8 * i);
                    for (int i = scale; i < 7; i++) tv *= 10;
                    DateTime baseD = DateTime.MinValue;
                    if (t != 0x29) baseD = baseD.AddDays(U24());
                    if (t == 0x2B) P += 2;
                    return baseD.AddTicks((long)tv);
                }
            case 0x24: { type = SqlT.NVarChar; B(); int len = B(); return len == 0 ? null : new Guid(Bytes(16)).ToString().ToUpperInvariant(); }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                {
                    int max = U16(); Bytes(5); bool uni = t == 0xE7 || t == 0xEF; type = SqlT.NVarChar;
                    byte[] raw;
                    if (max == 0xFFFF) raw = Plp(); else { int len = U16(); raw = len == 0xFFFF ? null : Bytes(len); }
                    if (raw == null) return null;
                    return uni ? Encoding.Unicode.GetString(raw) : Encoding.Latin1.GetString(raw);
                }
            case 0xA5: case 0xAD:
                {
                    int max = U16(); type = SqlT.Of("varbinary");
                    if (max == 0xFFFF) return Plp();
                    int len = U16(); return len == 0xFFFF ? null : Bytes(len);
                }
            case 0x63: case 0x23: case 0x22:
                {
                    I32(); if (t != 0x22) Bytes(5); type = SqlT.NVarChar;
                    int tp = B(); if (tp != 0) { Bytes(tp); Bytes(8); } // text pointer + timestamp (not sent by clients for params)
                    int len = I32(); if (len == -1) return null;
                    var raw = Bytes(len);
                    return t == 0x63 ? Encoding.Unicode.GetString(raw) : t == 0x23 ? Encoding.Latin1.GetString(raw) : raw;
                }
            // Types not listed here, such as sql_variant, xml or table-valued parameters, throw,
            // while SQL Server accepts them as RPC parameters.
            default: throw new NotSupportedException($"TDS type 0x{t:X2} in RPC parameter");
        }
    }
    int U24() { int v = d[P] | d[P + 1] << 8 | d[P + 2] << 16; P += 3; return v; }
    byte[] Plp()
    {
        long total = I64(); if (total == -1) return null;
        var ms = new MemoryStream();
        while (true) { int n = I32(); if (n == 0) break; ms.Write(d, P, n); P += n; }
        return ms.ToArray();
    }
}

/// <summary>One client connection: packet framing, login, and dispatch of requests to its Session.</summary>
class TdsConnection
{
    readonly NetworkStream ns; int packetSize = 4096; Session session;
    public TdsConnection(TcpClient c) { ns = c.GetStream(); }

    (byte type, byte status, byte[] data) ReadMessage()
    {
        var ms = new MemoryStream(); byte type = 0, status0 = 0; bool first = true;
        var hdr = new byte[8];
        while (true)
        {
            if (!ReadFull(hdr, 8)) return (0, 0, null);
            int len = hdr[2] << 8 | hdr[3];
            var body = new byte[len - 8];
            if (!ReadFull(body, body.Length)) return (0, 0, null);
            if (first) { type = hdr[0]; status0 = hdr[1]; first = false; }
            if (hdr[0] == 6) return (6, hdr[1], body); // attention
            ms.Write(body);
            if ((hdr[1] & 1) != 0) break;
        }
        return (type, status0, ms.ToArray());
    }
    bool ReadFull(byte[] b, int n)
    {
        int o = 0;
        while (o < n) { int r = ns.Read(b, o, n - o); if (r <= 0) return false; o += r; }
        return true;
    }
    void Send(byte type, byte[] payload)
    {
        int max = packetSize - 8, off = 0; byte id = 1;
        do
        {
            int n = Math.Min(max, payload.Length - off);
            var pk = new byte[n + 8];
            pk[0] = type; pk[1] = (byte)(off + n >= payload.Length ? 1 : 0);
            // Bytes 4 and 5 of the header, the SPID, stay zero, while SQL Server puts the
            // session's process id there.
            pk[2] = (byte)((n + 8) >> 8); pk[3] = (byte)(n + 8); pk[6] = id++;
            Array.Copy(payload, off, pk, 8, n);
            ns.Write(pk); off += n;
        } while (off < payload.Length);
        ns.Flush();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = ReadMessage();
                if (data == null) break;
                switch (type)
                {
                    case 0x12: Send(4, PreloginResponse()); break;
                    case 0x10: Login(data); break;
                    case 0x06: { var w = new TokenWriter(); w.Done(0xFD, TokenWriter.DONE_ATTN, 0, 0); Send(4, w.ToArray()); break; }
                    case 0x01: case 0x03: case 0x0E:
                        {
                            var w = new TokenWriter();
                            if ((status & 0x18) != 0) session.Reset(w);
                            int hl = BinaryPrimitives.ReadInt32LittleEndian(data);
                            var r = new TdsReader(data, hl);
                            try
                            {
                                if (type == 0x01) session.Batch(w, Encoding.Unicode.GetString(data, hl, data.Length - hl));
                                else if (type == 0x03) Rpc(w, r);
                                else session.TransMgr(w, r);
                            }
                            catch (Exception ex)
                            {
                                // Any failure becomes error 50000 of class 16 carrying the
                                // exception text, instead of the specific error number and state
                                // SQL Server would report.
                                w.Message(true, 50000, 16, ex.Message);
                                w.Done(type == 3 ? (byte)0xFE : (byte)0xFD, TokenWriter.DONE_ERROR, 0, 0);
                            }
                            Send(4, w.ToArray());
                            break;
                        }
                    default: Console.Error.WriteLine($"unsupported packet type {type}"); return;
                }
            }
        }
        catch (IOException) { }
        catch (Exception ex) { Console.Error.WriteLine("connection: " + ex); }
        finally { session?.Dispose(); ns.Dispose(); }
    }

    /// <summary>
    /// ENCRYPTION is always answered as not supported, so no TLS handshake follows and the login
    /// travels unencrypted, unlike SQL Server, which offers encryption.
    /// </summary>
    static byte[] PreloginResponse()
    {
        // VERSION, ENCRYPTION (NOT_SUP), INSTOPT, THREADID, MARS, terminator
        var opts = new (byte tok, byte[] val)[] {
            (0, new byte[] { 11, 0, 0x0B, 0xB8, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }),
            (3, new byte[] { 0, 0, 0, 0 }), (4, new byte[] { 0 }) };
        var ms = new MemoryStream(); int off = opts.Length * 5 + 1;
        foreach (var (tok, val) in opts) { ms.WriteByte(tok); ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off); ms.WriteByte(0); ms.WriteByte((byte)val.Length); off += val.Length; }
        ms.WriteByte(0xFF);
        foreach (var (_, val) in opts) ms.Write(val);
        return ms.ToArray();
    }

    void Login(byte[] d)
    {
        var r = new TdsReader(d);
        int reqPacket = BinaryPrimitives.ReadInt32LittleEndian(d.AsSpan(8));
        string Field(int at) { int off = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(at)), len = BinaryPrimitives.ReadUInt16LittleEndian(d.AsSpan(at + 2)); return Encoding.Unicode.GetString(d, off, len * 2); }
        // The user name is read but never checked, and the password is not read at all, so every
        // login that can open its database succeeds, unlike SQL Server, which authenticates the
        // login.
        string user = Field(40), db = Field(68);
        if (reqPacket >= 512 && reqPacket <= 32767) packetSize = reqPacket;
        var w = new TokenWriter();
        try { session = new Session(string.IsNullOrEmpty(db) ? Server.MainDb : db); }
        catch (Exception ex) { w.Message(true, 4060, 11, "Cannot open database \"" + db + "\" requested by the login. " + ex.Message); w.Done(0xFD, TokenWriter.DONE_ERROR, 0, 0); Send(4, w.ToArray()); return; }
        w.EnvChange(1, session.CurDb, "master");
        w.Message(false, 5701, 0, "Changed database context to '" + session.CurDb + "'.");
        w.EnvChangeBin(7, TokenWriter.Collation, Array.Empty<byte>());
        w.EnvChange(2, "us_english", "");
        w.LoginAck();
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.Done(0xFD, 0, 0, 0);
        Send(4, w.ToArray());
    }

    void Rpc(TokenWriter w, TdsReader r)
    {
        int nameLen = r.U16(); string proc;
        // Only procedure ids 10 and 12 get names. Any other id becomes "proc#" plus the number,
        // unlike SQL Server, which runs each special procedure id it defines.
        if (nameLen == 0xFFFF) { int id = r.U16(); proc = id == 10 ? "sp_executesql" : id == 12 ? "sp_prepexec" : "proc#" + id; }
        else proc = r.Str(nameLen);
        r.U16(); // option flags
        var pars = new List<(string name, object val, SqlT type, bool output)>();
        while (!r.End)
        {
            byte b = r.B(); if (b == 0xFF || b == 0x80) break; // batch separator
            r.P--;
            string name = r.BStr(); byte st = r.B();
            var v = r.Value(out var t);
            pars.Add((name, v, t, (st & 1) != 0));
        }
        session.Rpc(w, proc, pars);
    }
}

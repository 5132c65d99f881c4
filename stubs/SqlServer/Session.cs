// Stand-in for a SQL Server session (SPID): runs T-SQL batches statement by statement on SQLite.
// Variables, IF/WHILE/BEGIN..END, transactions (@@TRANCOUNT, XACT_ABORT), NOCOUNT, USE, temp tables,
// EXEC of stored procedures (stored as T-SQL text and interpreted), sp_executesql (text and RPC),
// CREATE DATABASE / TABLE / VIEW / PROCEDURE, and the result sets sent back with SQL Server's types.
using System.Data;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

/// <summary>
/// Each entry point (Batch, Rpc, TransMgr, RunScript) resets the token writer and the variable
/// frames, then runs its work inside Guard, which turns SqlError and the listed SQLite and .NET
/// exceptions into ERROR tokens with SQL Server numbers through MapError. Text is parsed with
/// ScriptDom, and Exec handles each statement: DML, views and conditions are rendered to SQLite SQL
/// by Renderer, and the variables in the top frame are bound as command parameters by Cmd. Stored
/// procedures are kept as their T-SQL text in a "__procs" table and parsed again on first call into
/// a cache shared by all sessions. CallProc, EXEC string and sp_executesql push a new frame and
/// raise depth, which turns DONE tokens into DONEINPROC. Result columns get SQL Server types from
/// declared column types, from hints in the select list, or else from the values read.
/// </summary>
class Var { public SqlT T; public object V; }

class Session : IDisposable
{
    public SqliteConnection Db;
    public string CurDb, LoginDb;
    public int TranCount; long tranId;
    bool xactAbort, noCount, fmtOnly, browse;
    TokenWriter w; int depth; bool rpc;
    readonly List<Dictionary<string, Var>> frames = new();
    readonly Dictionary<string, string> attached = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, Dictionary<string, SqlT>> colCache = new(StringComparer.OrdinalIgnoreCase);
    long rowCount; public string LastErrorMsg = ""; public int LastErrorNum;

    class BreakEx : Exception { } class ContinueEx : Exception { } class ReturnEx : Exception { public object V; }

    public Session(string db)
    {
        Db = Server.Open(Server.MainDb);
        foreach (var name in Server.Databases().Take(9)) Attach(name);
        LoginDb = CurDb = Server.CanonicalDb(db) ?? throw new Exception("database does not exist");
        Attach(CurDb);
    }

    public void Dispose() { try { Db.Dispose(); } catch { } }

    // ---------------- databases ----------------
    void Attach(string name)
    {
        if (name.Equals(Server.MainDb, StringComparison.OrdinalIgnoreCase) || attached.ContainsKey(name)) return;
        // Unlike SQL Server, where another database can be used inside an open transaction, this
        // throws error 40000 when a database not yet attached is first touched while TranCount is
        // above zero.
        if (TranCount > 0) throw new SqlError(40000, $"Database '{name}' cannot be opened inside a transaction by the stand-in.");
        if (attached.Count >= 9)
        {
            // SQLite attaches at most 10 databases: let go of the oldest monthly one
            var old = attached.Keys.Where(k => !Server.IsBuiltin(k) && !k.Equals(CurDb, StringComparison.OrdinalIgnoreCase)).OrderBy(k => k, StringComparer.OrdinalIgnoreCase).FirstOrDefault();
            if (old != null) { Run($"DETACH DATABASE {Renderer.Q(old)}"); attached.Remove(old); }
        }
        Run($"ATTACH DATABASE {Renderer.SqlLit(Server.PathOf(name))} AS {Renderer.Q(name)}");
        attached[name] = name;
    }
    /// <summary>Attaches the databases created since (by CREATE DATABASE on other connections), outside transactions.</summary>
    void AttachNew()
    {
        if (TranCount > 0) return;
        foreach (var n in Server.Databases().Take(9))
            if (!attached.ContainsKey(n)) Attach(n);
    }
    /// <summary>Prefix that names database db (null = current) in SQLite SQL.</summary>
    public string Qualify(string db)
    {
        db ??= CurDb;
        if (db.Equals(Server.MainDb, StringComparison.OrdinalIgnoreCase)) return CurDb.Equals(Server.MainDb, StringComparison.OrdinalIgnoreCase) ? "" : "main.";
        var canon = Server.CanonicalDb(db) ?? throw new SqlError(911, $"Database '{db}' does not exist. Make sure that the name is entered correctly.");
        if (db.Equals("tempdb", StringComparison.OrdinalIgnoreCase)) return "temp.";
        Attach(canon);
        return Renderer.Q(canon) + ".";
    }
    public string SchemaOf(string db)
    {
        var q = Qualify(db); return q == "" ? "main" : q.TrimEnd('.');
    }

    public Dictionary<string, SqlT> TableCols(SchemaObjectName so)
    {
        string b = so.BaseIdentifier.Value;
        string schema = b.StartsWith("#") || b.StartsWith("@") ? "temp" : SchemaOf(so.DatabaseIdentifier?.Value);
        if (b.StartsWith("@")) b = b.ToLowerInvariant();
        string key = schema + "." + b;
        if (colCache.TryGetValue(key, out var c)) return c;
        c = new(StringComparer.OrdinalIgnoreCase);
        using (var cmd = Db.CreateCommand())
        {
            cmd.CommandText = $"SELECT name, type FROM pragma_table_info({Renderer.SqlLit(b)}, {Renderer.SqlLit(schema.Trim('"'))})";
            using var r = cmd.ExecuteReader();
            while (r.Read()) c[r.GetString(0)] = SqlT.Parse(r.GetString(1)) ?? SqlT.NVarChar;
        }
        if (c.Count > 0) colCache[key] = c;
        return c;
    }

    public object ObjectId(string name, string type)
    {
        if (name == null) return null;
        var parts = Regex.Matches(name, @"\[([^\]]*)\]|""([^""]*)""|([^.\[\]""]+)|(?<=\.)(?=\.)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value).ToList();
        if (parts.Count == 0) return null;
        string b = parts[^1], db = parts.Count >= 3 ? parts[^3] : null;
        if (db == "") db = null;
        string schema;
        if (b.StartsWith("#")) schema = "temp";
        else { if (db != null && Server.CanonicalDb(db) == null) return null; schema = SchemaOf(db); }
        var n = Query1($"SELECT count(*) FROM {schema}.sqlite_master WHERE type IN ('table','view') AND name = {Renderer.SqlLit(b)} COLLATE NOCASE");
        // Any type other than "U" also finds procedures, but "U" still matches views, unlike SQL
        // Server, where OBJECT_ID(name, 'U') gives NULL for a view. The id returned is Conv.ObjId
        // of the name, not a stored object id.
        if ((long)n == 0 && type != "U")
            n = Query1($"SELECT count(*) FROM {schema}.\"__procs\" WHERE name = {Renderer.SqlLit(b)} COLLATE NOCASE");
        return (long)n > 0 ? (long)Conv.ObjId(b) : null;
    }

    public object Global(string name) => name.ToUpperInvariant() switch
    {
        "@@TRANCOUNT" => (long)TranCount, "@@ROWCOUNT" => rowCount, "@@ERROR" => (long)LastErrorNum, "@@SPID" => 51L,
        "@@VERSION" => "Microsoft SQL Server 2012 (stand-in on SQLite)", "@@SERVERNAME" => "SQLSTANDIN",
        "@@IDENTITY" => Query1("SELECT last_insert_rowid()"), "@@FETCH_STATUS" => -1L, _ => null
    };

    // ---------------- variables ----------------
    Dictionary<string, Var> Frame => frames[^1];
    public Var GetVar(string name) => frames.Count > 0 && Frame.TryGetValue(name.TrimStart('@').ToLowerInvariant(), out var v) ? v : null;
    void SetVar(string name, object v)
    {
        var x = GetVar(name) ?? throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");
        x.V = Conv.To(v, x.T);
    }

    string lastSql;
    SqliteCommand Cmd(string sql)
    {
        var cmd = Db.CreateCommand(); cmd.CommandText = sql; cmd.CommandTimeout = 60; lastSql = sql;
        if (frames.Count > 0 && sql.Contains('@'))
            foreach (var (k, v) in Frame)
                if (sql.Contains("@" + k)) cmd.Parameters.AddWithValue("@" + k, v.V ?? DBNull.Value);
        return cmd;
    }
    int Run(string sql) { using var c = Cmd(sql); return c.ExecuteNonQuery(); }
    object Query1(string sql)
    {
        using var c = Cmd(sql); var v = c.ExecuteScalar();
        return v is DBNull ? null : v;
    }
    public List<string> ColumnsOf(string sql)
    {
        using var c = Cmd(sql); using var r = c.ExecuteReader();
        return Enumerable.Range(0, r.FieldCount).Select(r.GetName).ToList();
    }

    // ---------------- entry points ----------------
    static readonly Regex BrowseRx = new(@"\bSET\s+(FMTONLY|NO_BROWSETABLE)\s+(ON|OFF)\s*;?", RegexOptions.IgnoreCase);
    string currentText;
    static string Short(string t) { t = Regex.Replace(t ?? "", @"\s+", " ").Trim(); return t.Length > 300 ? t[..300] + "..." : t; }
    public void Batch(TokenWriter tw, string text)
    {
        currentText = text;
        w = tw; rpc = false; depth = 0;
        if (Server.Verbose) Console.Error.WriteLine("batch: " + text);
        fmtOnly = browse = false;
        if (BrowseRx.IsMatch(text))
        {
            foreach (Match m in BrowseRx.Matches(text))
                if (m.Groups[2].Value.Equals("ON", StringComparison.OrdinalIgnoreCase)) { if (m.Groups[1].Value.ToUpperInvariant() == "FMTONLY") fmtOnly = true; else browse = true; }
            text = BrowseRx.Replace(text, " ");
        }
        frames.Clear(); frames.Add(new());
        bool ok = Guard(() => { AttachNew(); RunText(text); });
        fmtOnly = browse = false;
        w.Done(0xFD, (ok ? 0 : TokenWriter.DONE_ERROR) | (TranCount > 0 ? TokenWriter.DONE_INXACT : 0), 0, 0);
    }

    public void Rpc(TokenWriter tw, string proc, List<(string name, object val, SqlT type, bool output)> pars)
    {
        w = tw; rpc = true; depth = 0; frames.Clear(); frames.Add(new());
        if (Server.Verbose) Console.Error.WriteLine($"rpc {proc}: " + string.Join(", ", pars.Select(p => p.name + "=" + p.val)));
        currentText = proc + " " + (pars.Count > 0 ? pars[0].val as string : "");
        bool ok = Guard(() =>
        {
            if (proc.Equals("sp_reset_connection", StringComparison.OrdinalIgnoreCase)) Reset(w);
            else if (proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var stmt = pars.Count > 0 ? pars[0].val as string : "";
                var vars = new Dictionary<string, Var>();
                var decl = pars.Count > 1 ? pars[1].val as string : null;
                var declTypes = ParseParamDecl(decl);
                foreach (var p in pars.Skip(2))
                {
                    var n = p.name.TrimStart('@').ToLowerInvariant();
                    var t = declTypes.TryGetValue(n, out var dt) ? dt : p.type;
                    vars[n] = new Var { T = t, V = Conv.To(Conv.ToStore(p.val), t) };
                }
                RunText(stmt ?? "", vars);
            }
            else
            {
                var args = pars.Select(p => (p.name, Conv.ToStore(p.val))).ToList();
                var parts = proc.Split('.').Select(x => x.Trim('[', ']')).ToList();
                CallProc(parts[^1], args, null, parts.Count >= 3 ? parts[^3] : null);
            }
        });
        // The return status sent is always 0, unlike SQL Server, which sends the called
        // procedure's RETURN value; the value CallProc returns is discarded here.
        w.ReturnStatus(0);
        w.Done(0xFE, (ok ? 0 : TokenWriter.DONE_ERROR) | (TranCount > 0 ? TokenWriter.DONE_INXACT : 0), 0, 0);
    }

    public void TransMgr(TokenWriter tw, TdsReader r)
    {
        w = tw;
        int req = r.U16();
        Guard(() =>
        {
            switch (req)
            {
                case 5: Begin(); break;
                case 7: if (TranCount > 0) { TranCount = 1; Commit(); } break;
                case 8:
                    {
                        string name = r.End ? "" : r.BStr();
                        if (name != "" && TranCount > 0) Run($"ROLLBACK TO {Renderer.Q(name)}"); else if (TranCount > 0) Rollback();
                        break;
                    }
                case 9: { string name = r.BStr(); Run($"SAVEPOINT {Renderer.Q(name)}"); break; }
            }
        });
        w.Done(0xFD, TranCount > 0 ? TokenWriter.DONE_INXACT : 0, 0, 0);
    }

    public void Reset(TokenWriter tw)
    {
        if (TranCount > 0) { try { Run("ROLLBACK"); } catch { } TranCount = 0; }
        var temps = new List<string>();
        using (var c = Cmd("SELECT name FROM temp.sqlite_master WHERE type='table'"))
        using (var r = c.ExecuteReader()) while (r.Read()) temps.Add(r.GetString(0));
        foreach (var t in temps) Run("DROP TABLE temp." + Renderer.Q(t));
        colCache.Clear();
        CurDb = LoginDb; noCount = false; xactAbort = false;
        tw.EnvChangeBin(18, Array.Empty<byte>(), Array.Empty<byte>());
    }

    /// <summary>Runs an action; errors become ERROR tokens. Returns false on error.</summary>
    bool Guard(Action a)
    {
        try { a(); return true; }
        catch (Exception ex) when (ex is SqlError or SqliteException or NotSupportedException or InvalidOperationException or FormatException or OverflowException or InvalidCastException or ArgumentException)
        {
            var (num, msg) = ex is SqlError se ? (se.Number, se.Message) : MapError(ex);
            LastErrorNum = num; LastErrorMsg = msg;
            w.Message(true, num, 16, msg);
            Console.Error.WriteLine($"error {num}: {msg}" + (Server.Verbose ? $"\n  sqlite: {lastSql}" : $"\n  in: {Short(currentText)}"));
            // Besides SET XACT_ABORT ON, only error 1205 rolls the transaction back here; with
            // XACT_ABORT off, any other error leaves the transaction open.
            if ((xactAbort || num == 1205) && TranCount > 0) Rollback();
            return false;
        }
        catch (ReturnEx) { return true; }
    }

    static (int, string) MapError(Exception ex)
    {
        var m = ex.Message; Match x;
        if ((x = Regex.Match(m, @"^SQLite Error \d+: '(.*)'\.?$", RegexOptions.Singleline)).Success) m = x.Groups[1].Value;
        if (m.StartsWith("Conversion failed")) return (m.Contains("date") ? 241 : 245, m);
        if ((x = Regex.Match(m, @"no such table: (?:\w+\.)?([^\s']+)")).Success) return (208, $"Invalid object name '{x.Groups[1].Value}'.");
        if ((x = Regex.Match(m, @"no such column: ([^\s']+)")).Success) return (207, $"Invalid column name '{x.Groups[1].Value.Split('.').Last()}'.");
        if (m.Contains("UNIQUE constraint failed")) return (2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key. " + m);
        if ((x = Regex.Match(m, @"NOT NULL constraint failed: (\S+)\.(\S+)")).Success) return (515, $"Cannot insert the value NULL into column '{x.Groups[2].Value}', table '{x.Groups[1].Value}'; column does not allow nulls. INSERT fails.");
        if (m.Contains("syntax error")) return (102, "Incorrect syntax: " + m);
        if (m.Contains("database is locked") || m.Contains("busy")) return (1222, "Lock request time out period exceeded.");
        if (m.Contains("ambiguous column name")) return (209, "Ambiguous column name: " + m);
        return (50000, m);
    }

    static readonly ThreadLocal<TSql160Parser> parser = new(() => new TSql160Parser(true));
    static TSqlScript Parse(string text)
    {
        var frag = parser.Value.Parse(new StringReader(text), out var errs);
        if (errs.Count > 0) throw new SqlError(102, $"Incorrect syntax near line {errs[0].Line}: {errs[0].Message}");
        return (TSqlScript)frag;
    }

    // The XML string-splitting idiom (CONVERT(xml, '<root><v>' + REPLACE(col, sep, '</v><v>') + '</v></root>')
    // ... OUTER APPLY x.nodes('/root/v')) is turned into a JSON split, which SQLite has.
    static readonly Regex XmlSplitRx = new(@"\(\s*SELECT\s+\w+\.(\w+)\s+FROM\s*\(\s*SELECT\s+\w+\s*=\s*CONVERT\s*\(\s*xml\s*,\s*'<root><v>'\s*\+\s*REPLACE\s*\(\s*(?<col>[^,]+?)\s*,\s*'(?<sep>[^']*)'\s*,\s*'</v><v>'\s*\)\s*\+\s*'</v></root>'\s*\)\s*(?<from>FROM\s.*?)\)\s*\w+\s+(?:OUTER|CROSS)\s+APPLY\s*\(.*?nodes\s*\([^)]*\)\s*\w+\s*\(\s*\w+\s*\)\s*\)\s*\w+\s*\)",
        RegexOptions.IgnoreCase | RegexOptions.Singleline);
    static string Rewrite(string text) => !text.Contains("</v><v>") ? text : XmlSplitRx.Replace(text, m =>
        $"(SELECT j.[value] FROM (SELECT {m.Groups["col"].Value} AS s {m.Groups["from"].Value}) A CROSS JOIN json_each('[\"' + REPLACE(REPLACE(A.s, '\"', ''), '{m.Groups["sep"].Value}', '\",\"') + '\"]') j)");

    void RunText(string text, Dictionary<string, Var> vars = null)
    {
        var script = Parse(Rewrite(text));
        if (vars != null) { frames.Add(vars); depth++; }
        try { foreach (var b in script.Batches) foreach (var st in b.Statements) Exec(st); }
        finally { if (vars != null) { frames.RemoveAt(frames.Count - 1); depth--; } }
    }

    /// <summary>Runs a script file (the Database/*.sql loaded on a new store), printing errors.</summary>
    public int RunScript(string text, string file)
    {
        int errors = 0;
        var script = Parse(text);
        foreach (var b in script.Batches)
        {
            w = new TokenWriter(); frames.Clear(); frames.Add(new());
            foreach (var st in b.Statements)
            {
                var tw = w;
                if (!Guard(() => Exec(st)))
                {
                    errors++;
                    var snippet = Renderer.Q(new Renderer(this, st).Text(st).Split('\n')[0]);
                    Console.Error.WriteLine($"{file}: {LastErrorMsg} in {snippet}");
                }
            }
        }
        return errors;
    }

    // ---------------- statements ----------------
    byte DoneTok => depth > 0 || rpc ? (byte)0xFF : (byte)0xFD;
    void DoneCount(long n, int cmd = 0)
    {
        rowCount = n;
        w.Done(DoneTok, TokenWriter.DONE_MORE | (noCount ? 0 : TokenWriter.DONE_COUNT) | (TranCount > 0 ? TokenWriter.DONE_INXACT : 0), cmd, noCount ? 0 : n);
    }

    void Exec(TSqlStatement st)
    {
        switch (st)
        {
            case SelectStatement ss: Select(ss); break;
            case InsertStatement or UpdateStatement or DeleteStatement:
                {
                    if (fmtOnly) break;
                    var sql = new Renderer(this, st).R(st);
                    DoneCount(Run(sql), st is InsertStatement ? 0xC3 : st is UpdateStatement ? 0xC5 : 0xC4);
                    break;
                }
            case TruncateTableStatement tt:
                Run("DELETE FROM " + new Renderer(this, st).TableName(tt.TableName)); break;
            case DeclareVariableStatement dv:
                foreach (var d in dv.Declarations)
                {
                    var t = SqlT.Parse(Text(st, d.DataType)) ?? SqlT.NVarChar;
                    var v = new Var { T = t };
                    Frame[d.VariableName.Value.TrimStart('@').ToLowerInvariant()] = v;
                    if (d.Value != null) v.V = Conv.To(Eval(d.Value), t);
                }
                break;
            case DeclareTableVariableStatement dtv:
                {
                    var name = dtv.Body.VariableName.Value.ToLowerInvariant();
                    Run($"DROP TABLE IF EXISTS temp.{Renderer.Q(name)}");
                    CreateTable(new Renderer(this, st), "temp." + Renderer.Q(name), dtv.Body.Definition, true);
                    break;
                }
            case SetVariableStatement sv:
                {
                    var v = GetVar(sv.Variable.Name) ?? throw new SqlError(137, $"Must declare the scalar variable \"{sv.Variable.Name}\".");
                    object val = Eval(sv.Expression);
                    val = sv.AssignmentKind switch
                    {
                        AssignmentKind.AddEquals => Add(v.V, val), AssignmentKind.SubtractEquals => Conv.Num(v.V) - Conv.Num(val),
                        AssignmentKind.MultiplyEquals => Conv.Num(v.V) * Conv.Num(val), AssignmentKind.DivideEquals => Conv.Num(v.V) / Conv.Num(val), _ => val
                    };
                    v.V = Conv.To(val, v.T);
                    break;
                }
            case IfStatement ifs:
                if (Cond(ifs.Predicate)) Exec(ifs.ThenStatement); else if (ifs.ElseStatement != null) Exec(ifs.ElseStatement);
                break;
            case WhileStatement ws:
                {
                    int guard = 0;
                    while (Cond(ws.Predicate))
                    {
                        // SQL Server puts no cap on WHILE iterations; here the millionth-plus pass
                        // fails with error 40000 even if the loop would end later.
                        if (++guard > 1_000_000) throw new SqlError(40000, "WHILE loop did not end.");
                        try { Exec(ws.Statement); } catch (BreakEx) { break; } catch (ContinueEx) { }
                    }
                    break;
                }
            case BeginEndBlockStatement be: foreach (var s in be.StatementList.Statements) Exec(s); break;
            case TryCatchStatement tc:
                {
                    var saved = w; var tw = new TokenWriter(); w = tw;
                    bool failed = false;
                    try { foreach (var s in tc.TryStatements.Statements) Exec(s); }
                    catch (Exception ex) when (ex is SqlError or SqliteException)
                    {
                        failed = true; var (n, m) = ex is SqlError se ? (se.Number, se.Message) : MapError(ex);
                        LastErrorNum = n; LastErrorMsg = m;
                    }
                    finally { w = saved; }
                    // Tokens from the TRY block are buffered and replayed only on success, so rows
                    // and messages sent before an error in TRY are dropped, unlike SQL Server,
                    // which has already sent them to the client when control moves to CATCH.
                    if (!failed) w.Bytes(tw.ToArray());
                    else foreach (var s in tc.CatchStatements.Statements) Exec(s);
                    break;
                }
            case BreakStatement: throw new BreakEx();
            case ContinueStatement: throw new ContinueEx();
            case ReturnStatement rs: throw new ReturnEx { V = rs.Expression != null ? Eval(rs.Expression) : 0L };
            case BeginTransactionStatement: Begin(); break;
            case CommitTransactionStatement:
                if (TranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                Commit(); break;
            case RollbackTransactionStatement rb:
                if (TranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
                // A name that is not a recorded savepoint rolls back the whole transaction,
                // whereas SQL Server raises an error for a name that matches no transaction or
                // savepoint.
                if (rb.Name != null && SavePoints.Contains(rb.Name.Value)) Run($"ROLLBACK TO {Renderer.Q(rb.Name.Value)}");
                else Rollback();
                break;
            case SaveTransactionStatement sts:
                if (TranCount == 0) throw new SqlError(628, "Cannot issue SAVE TRANSACTION when there is no active transaction.");
                SavePoints.Add(sts.Name.Value); Run($"SAVEPOINT {Renderer.Q(sts.Name.Value)}"); break;
            case PredicateSetStatement ps:
                if ((ps.Options & SetOptions.NoCount) != 0) noCount = ps.IsOn;
                if ((ps.Options & SetOptions.XactAbort) != 0) xactAbort = ps.IsOn;
                if ((ps.Options & SetOptions.FmtOnly) != 0) fmtOnly = ps.IsOn;
                break;
            case ExecuteStatement ex: Execute(ex); break;
            case UseStatement us:
                {
                    var db = Server.CanonicalDb(us.DatabaseName.Value) ?? throw new SqlError(911, $"Database '{us.DatabaseName.Value}' does not exist. Make sure that the name is entered correctly.");
                    Attach(db);
                    if (!db.Equals(CurDb, StringComparison.OrdinalIgnoreCase)) { w.EnvChange(1, db, CurDb); CurDb = db; colCache.Clear(); }
                    break;
                }
            case CreateTableStatement ct:
                {
                    var r = new Renderer(this, st);
                    bool temp = ct.SchemaObjectName.BaseIdentifier.Value.StartsWith("#");
                    CreateTable(r, r.TableName(ct.SchemaObjectName), ct.Definition, temp);
                    break;
                }
            case DropTableStatement dt:
                foreach (var o in dt.Objects) { Run((dt.IsIfExists ? "DROP TABLE IF EXISTS " : "DROP TABLE ") + new Renderer(this, st).TableName(o)); }
                colCache.Clear(); break;
            case DropViewStatement dvw:
                foreach (var o in dvw.Objects) Run((dvw.IsIfExists ? "DROP VIEW IF EXISTS " : "DROP VIEW ") + new Renderer(this, st).TableName(o));
                break;
            case ViewStatementBody vb:
                {
                    var r = new Renderer(this, st);
                    var name = r.TableName(vb.SchemaObjectName);
                    if (vb is not CreateViewStatement) Run("DROP VIEW IF EXISTS " + name);
                    Run("CREATE VIEW " + name + " AS " + r.R(vb.SelectStatement));
                    break;
                }
            case ProcedureStatementBody pb:
                {
                    var name = pb.ProcedureReference.Name.BaseIdentifier.Value;
                    var schema = SchemaOf(pb.ProcedureReference.Name.DatabaseIdentifier?.Value);
                    if (pb is CreateProcedureStatement && (long)Query1($"SELECT count(*) FROM {schema}.\"__procs\" WHERE name={Renderer.SqlLit(name)} COLLATE NOCASE") > 0)
                        throw new SqlError(2714, $"There is already an object named '{name}' in the database.");
                    var text = Text(st, st);
                    Run($"INSERT OR REPLACE INTO {schema}.\"__procs\"(name, body) VALUES ({Renderer.SqlLit(name)}, {Renderer.SqlLit(text)})");
                    lock (procCache) procCache.Remove(schema + "." + name.ToLowerInvariant());
                    break;
                }
            case DropProcedureStatement dp:
                foreach (var o in dp.Objects)
                    Run($"DELETE FROM {SchemaOf(o.DatabaseIdentifier?.Value)}.\"__procs\" WHERE name={Renderer.SqlLit(o.BaseIdentifier.Value)} COLLATE NOCASE");
                lock (procCache) procCache.Clear();
                break;
            case CreateDatabaseStatement cd:
                {
                    if (TranCount > 0) throw new SqlError(226, "CREATE DATABASE statement not allowed within multi-statement transaction.");
                    var name = cd.DatabaseName.Value;
                    if (Server.CanonicalDb(name) != null) throw new SqlError(1801, $"Database '{name}' already exists. Choose a different database name.");
                    Server.CreateDatabase(name);
                    if (attached.Count < 9) Attach(name);
                    break;
                }
            case AlterTableAddTableElementStatement at: AlterAdd(new Renderer(this, st), at); break;
            case CreateIndexStatement ci:
                {
                    var r = new Renderer(this, st);
                    var tn = r.TableName(ci.OnName); var dot = tn.LastIndexOf("\".\"", StringComparison.Ordinal);
                    string schema = tn.StartsWith("temp.") ? "temp." : dot > 0 ? tn[..(dot + 1)] + "." : "";
                    string table = schema == "" ? tn : tn[(tn.LastIndexOf('.') + 1)..];
                    // IF NOT EXISTS makes a second CREATE INDEX with the same name succeed
                    // silently, whereas SQL Server raises an error for a duplicate index name on
                    // the table.
                    Run($"CREATE {(ci.Unique ? "UNIQUE " : "")}INDEX IF NOT EXISTS {schema}{Renderer.Q(ci.Name.Value)} ON {table} ({string.Join(",", ci.Columns.Select(c => Renderer.Q(c.Column.MultiPartIdentifier.Identifiers[^1].Value)))})");
                    break;
                }
            case PrintStatement pr: w.Message(false, 0, 0, Conv.Text(Eval(pr.Expression), null, -1)); break;
            case RaiseErrorStatement re:
                {
                    var msg = Conv.Text(Eval(re.FirstParameter), null, -1); var sev = (int)(Conv.Num(Eval(re.SecondParameter)) ?? 16);
                    int ai = 0; var rargs = re.OptionalParameters.Select(Eval).ToList();
                    msg = Regex.Replace(msg, @"%[-+ 0#]*\d*(?:\.\d+)?[sdiuxX]", m => ai < rargs.Count ? Conv.Text(rargs[ai++], null, -1) : m.Value);
                    if (sev > 10) throw new SqlError(50000, msg, (byte)sev);
                    w.Message(false, 50000, (byte)sev, msg); break;
                }
            case ThrowStatement th:
                throw th.ErrorNumber == null ? new SqlError(LastErrorNum, LastErrorMsg) : new SqlError((int)Conv.Num(Eval(th.ErrorNumber)), Conv.Text(Eval(th.Message), null, -1));
            // These SET options, including IDENTITY_INSERT, ROWCOUNT and the isolation level, are
            // accepted and ignored, while SQL Server acts on them: SET ROWCOUNT, for example, has
            // no effect on how many rows are returned here.
            case SetIdentityInsertStatement or SetTransactionIsolationLevelStatement or SetRowCountStatement
                or SetCommandStatement or SetOnOffStatement or LabelStatement or SetStatisticsStatement or SetErrorLevelStatement or SetTextSizeStatement:
                break;
            // ALTER DATABASE in any form is accepted and does nothing here.
            case AlterDatabaseStatement or AlterDatabaseScopedConfigurationStatement: break;
            default:
                if (st.GetType().Name.StartsWith("AlterDatabase")) break;
                throw new SqlError(40000, $"{st.GetType().Name} is not supported by the SQL Server stand-in.");
        }
    }
    readonly HashSet<string> SavePoints = new(StringComparer.OrdinalIgnoreCase);

    static string Text(TSqlStatement st, TSqlFragment f)
    {
        var sb = new System.Text.StringBuilder(); var t = st.ScriptTokenStream;
        for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++) sb.Append(t[i].Text);
        return sb.ToString().Replace("[", "").Replace("]", "");
    }

    static object Add(object a, object b)
    {
        if (a == null || b == null) return null;
        if (a is string || b is string) { if (a is string sa && b is string sb) return sa + sb; return Conv.Num(a) + Conv.Num(b); }
        if (a is long la && b is long lb) return la + lb;
        return Conv.Num(a) + Conv.Num(b);
    }

    object Eval(ScalarExpression e)
    {
        switch (e)
        {
            case null: return null;
            case IntegerLiteral il: return long.TryParse(il.Value, out var l) ? l : double.Parse(il.Value);
            case StringLiteral sl: return Conv.CanonLiteral(sl.Value);
            case NullLiteral: return null;
            case VariableReference v: return (GetVar(v.Name) ?? throw new SqlError(137, $"Must declare the scalar variable \"{v.Name}\".")).V;
        }
        return Query1("SELECT " + new Renderer(this, e).R(e));
    }
    bool Cond(BooleanExpression b) => Query1("SELECT CASE WHEN " + new Renderer(this, b).R(b) + " THEN 1 ELSE 0 END") is long l && l == 1;

    // ---------------- transactions ----------------
    void Begin()
    {
        if (TranCount == 0)
        {
            AttachNew();
            // BEGIN IMMEDIATE takes SQLite's write lock for the whole database file when the
            // outermost transaction starts, so another session that then tries to write fails with
            // "database is locked", mapped to error 1222, rather than waiting on row or page locks
            // as in SQL Server.
            Run("BEGIN IMMEDIATE"); tranId++; SavePoints.Clear();
            w.EnvChangeBin(8, BitConverter.GetBytes(tranId), Array.Empty<byte>());
        }
        TranCount++;
    }
    void Commit()
    {
        TranCount--;
        if (TranCount == 0) { Run("COMMIT"); w.EnvChangeBin(9, Array.Empty<byte>(), BitConverter.GetBytes(tranId)); }
    }
    void Rollback()
    {
        try { Run("ROLLBACK"); } catch (SqliteException) { }
        TranCount = 0; colCache.Clear();
        w.EnvChangeBin(10, Array.Empty<byte>(), BitConverter.GetBytes(tranId));
    }

    // ---------------- SELECT ----------------
    void Select(SelectStatement ss)
    {
        var r = new Renderer(this, ss);
        var qs = ss.QueryExpression as QuerySpecification;
        if (ss.Into != null)
        {
            r.SkipInto(ss.Into);
            var name = r.TableName(ss.Into);
            var sql = r.R(ss.QueryExpression);
            if (ss.WithCtesAndXmlNamespaces != null) sql = r.R(ss.WithCtesAndXmlNamespaces) + " " + sql;
            bool temp = ss.Into.BaseIdentifier.Value.StartsWith("#");
            var (rs, _, _) = ReadResult(r, ss.QueryExpression, "SELECT * FROM (" + sql + ") LIMIT 0");
            var defs = rs.Cols.Select((c, i) => Renderer.Q(c.Name == "" ? "Column" + (i + 1) : c.Name) + " " + StoreType(c.Type) + (c.Type.IsString ? " COLLATE NOCASE" : ""));
            Run($"CREATE {(temp ? "TEMP " : "")}TABLE {(temp ? "\"" + ss.Into.BaseIdentifier.Value.Replace("\"", "\"\"") + "\"" : name)} ({string.Join(", ", defs)})");
            Run($"INSERT INTO {name} SELECT * FROM ({sql})");
            colCache.Clear();
            DoneCount((long)Query1("SELECT count(*) FROM " + name));
            return;
        }
        if (qs != null && qs.SelectElements.Any(e => e is SelectSetVariable)) { AssignSelect(r, ss, qs); return; }
        string text = r.R(ss.QueryExpression);
        if (ss.WithCtesAndXmlNamespaces != null) text = r.R(ss.WithCtesAndXmlNamespaces) + " " + text;
        SendQuery(r, ss.QueryExpression, text);
    }

    void AssignSelect(Renderer r, SelectStatement ss, QuerySpecification qs)
    {
        var els = qs.SelectElements.Cast<SelectSetVariable>().ToList();
        var acc = new bool[els.Count];
        for (int i = 0; i < els.Count; i++)
        {
            var e = els[i].Expression;
            if (e is BinaryExpression be && be.BinaryExpressionType == BinaryExpressionType.Add && Leftmost(be) is VariableReference vr
                && vr.Name.Equals(els[i].Variable.Name, StringComparison.OrdinalIgnoreCase))
            { acc[i] = true; r.Repl[els[i]] = "(" + RestAfterLeftmost(r, be) + ") AS c" + i; }
            else r.Repl[els[i]] = r.R(e) + " AS c" + i;
        }
        var sql = r.R(qs);
        if (ss.WithCtesAndXmlNamespaces != null) sql = r.R(ss.WithCtesAndXmlNamespaces) + " " + sql;
        long n = 0;
        using (var c = Cmd(sql))
        using (var rd = c.ExecuteReader())
            while (rd.Read())
            {
                n++;
                for (int i = 0; i < els.Count; i++)
                {
                    var v = rd.IsDBNull(i) ? null : rd.GetValue(i);
                    var x = GetVar(els[i].Variable.Name) ?? throw new SqlError(137, $"Must declare the scalar variable \"{els[i].Variable.Name}\".");
                    x.V = Conv.To(acc[i] ? Add(x.V, v) : v, x.T);
                }
            }
        rowCount = n;
    }
    static ScalarExpression Leftmost(BinaryExpression be) => be.FirstExpression is BinaryExpression b && b.BinaryExpressionType == BinaryExpressionType.Add ? Leftmost(b) : be.FirstExpression;
    /// <summary>For @v + a + b + c renders a + b + c (the part added to the variable row by row).</summary>
    static string RestAfterLeftmost(Renderer r, BinaryExpression be)
    {
        if (be.FirstExpression is BinaryExpression b && b.BinaryExpressionType == BinaryExpressionType.Add)
            return "tadd(" + RestAfterLeftmost(r, b) + "," + r.R(be.SecondExpression) + ")";
        return r.R(be.SecondExpression);
    }

    static readonly HashSet<string> storageNames = new() { "REAL", "TEXT", "BLOB", "NUMERIC", "NUM", "INT", "" };

    (ResultSet, List<object[]>, List<object[]>) ReadResult(Renderer r, QueryExpression qe, string sql)
    {
        // hints and names from the select list (when it has no '*', or a single one)
        var qs = Renderer.First(qe);
        var els = qs?.SelectElements.ToList() ?? new List<SelectElement>();
        using var cmd = Cmd(sql);
        using var rd = cmd.ExecuteReader();
        int n = rd.FieldCount;
        var hints = new SqlT[n]; var names = new string[n]; var isExpr = new bool[n];
        int stars = els.Count(e => e is SelectStarExpression);
        if (stars <= 1)
        {
            int k = 0, starWidth = n - (els.Count - stars);
            foreach (var e in els)
            {
                if (e is SelectStarExpression) { k += starWidth; continue; }
                if (k >= n) break;
                if (e is SelectScalarExpression se)
                {
                    hints[k] = r.Infer(se.Expression);
                    if (se.ColumnName == null && se.Expression is not ColumnReferenceExpression) names[k] = "";
                    isExpr[k] = se.Expression is not ColumnReferenceExpression;
                }
                k++;
            }
        }
        var rs = new ResultSet();
        var decl = new string[n];
        DataTable schema = null;
        try { if (n > 0) schema = rd.GetSchemaTable(); } catch (Exception) { schema = null; }
        for (int i = 0; i < n; i++)
        {
            decl[i] = schema != null && i < schema.Rows.Count ? schema.Rows[i]["DataTypeName"] as string : null;
            if (decl[i] == "INTEGER" && !(schema.Rows[i]["IsKey"] is true)) decl[i] = null;
            rs.Cols.Add(new Col { Name = names[i] ?? rd.GetName(i) });
        }
        if (!browse) schema = null;
        var rows = new List<object[]>();
        while (rd.Read())
        {
            var row = new object[n];
            for (int i = 0; i < n; i++) row[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
            rows.Add(row);
        }
        for (int i = 0; i < n; i++)
        {
            var c = rs.Cols[i];
            SqlT t = decl[i] != null && !storageNames.Contains(decl[i]) ? SqlT.Parse(decl[i]) : null;
            
            if (isExpr[i] || t == null) t = hints[i] ?? t;
            if (t == null)
            {
                var vals = rows.Select(x => x[i]).Where(v => v != null).ToList();
                t = vals.Count == 0 ? SqlT.NVarChar : vals.All(v => v is long) ? (vals.Any(v => (long)v is > int.MaxValue or < int.MinValue) ? SqlT.Of("bigint") : SqlT.Int)
                    : vals.All(v => v is long or double) ? SqlT.Float : vals.All(v => v is byte[]) ? SqlT.Of("varbinary") : SqlT.NVarChar;
            }
            c.Type = t;
        }
        // convert every value to its column's type; a column whose values do not fit is sent as text
        var outRows = new List<object[]>(rows.Count);
        foreach (var row in rows) outRows.Add(new object[n]);
        for (int i = 0; i < n; i++)
        {
            var c = rs.Cols[i];
            try { for (int j = 0; j < rows.Count; j++) outRows[j][i] = Conv.ToClr(rows[j][i], c.Type); }
            catch (Exception ex) when (ex is SqlError or FormatException or InvalidCastException or OverflowException)
            {
                c.Type = SqlT.NVarChar;
                for (int j = 0; j < rows.Count; j++) outRows[j][i] = Conv.ToClr(rows[j][i], c.Type);
            }
            if (c.Type.IsString && outRows.Any(x => x[i] is string str && str.Length > 4000)) c.Type = new SqlT("nvarchar", len: -1);
        }
        if (schema != null) Browse(rs, schema);
        return (rs, outRows, rows);
    }

    void SendQuery(Renderer r, QueryExpression qe, string sql)
    {
        var (rs, outRows, rows) = ReadResult(r, qe, sql);
        w.ColMetadata(rs);
        if (!fmtOnly) foreach (var row in outRows) w.Row(rs, row);
        DoneCount(fmtOnly ? 0 : rows.Count, 0xC1);
    }

    /// <summary>Browse mode (SqlCommandBuilder): base table, base column, key, identity and updatability per column.</summary>
    void Browse(ResultSet rs, DataTable schema)
    {
        rs.Tables = new();
        var tableIdx = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < rs.Cols.Count && i < schema.Rows.Count; i++)
        {
            var row = schema.Rows[i]; var c = rs.Cols[i];
            var table = row["BaseTableName"] as string; var col = row["BaseColumnName"] as string;
            var sch = row["BaseSchemaName"] as string;
            if (string.IsNullOrEmpty(table) || string.IsNullOrEmpty(col)) { c.Expression = true; continue; }
            string key = sch + "." + table;
            if (!tableIdx.TryGetValue(key, out var ti))
            {
                var cat = row["BaseCatalogName"] as string;
                string[] parts = cat == "main" || string.IsNullOrEmpty(cat) ? new[] { "dbo", table } : cat == "temp" ? new[] { table } : new[] { cat, "dbo", table };
                rs.Tables.Add(parts); ti = tableIdx[key] = rs.Tables.Count;
            }
            c.Table = ti; c.BaseName = col;
            c.Key = row["IsKey"] is bool k && k;
            if (c.Key && string.Equals(row["DataTypeName"] as string, "INTEGER", StringComparison.OrdinalIgnoreCase)) c.Identity = true;
            c.Nullable = !(row["AllowDBNull"] is bool nb && !nb) && !c.Identity;
            c.Updatable = !c.Identity;
        }
    }

    // ---------------- EXEC ----------------
    void Execute(ExecuteStatement ex)
    {
        var spec = ex.ExecuteSpecification;
        if (spec.ExecutableEntity is ExecutableStringList sl)
        {
            var text = string.Concat(sl.Strings.Select(x => Conv.Text(Eval(x), null, -1)));
            RunText(text, new Dictionary<string, Var>());
            return;
        }
        var pr = (ExecutableProcedureReference)spec.ExecutableEntity;
        string name = pr.ProcedureReference?.ProcedureReference?.Name?.BaseIdentifier?.Value
            ?? Conv.Text(Eval(pr.ProcedureReference?.ProcedureVariable), null, -1);
        string db = pr.ProcedureReference?.ProcedureReference?.Name?.DatabaseIdentifier?.Value;
        var args = pr.Parameters.Select(p => (name: p.Variable?.Name, val: Eval(p.ParameterValue))).ToList();
        object ret;
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            var stmt = args.Count > 0 ? args[0].val as string : "";
            var declTypes = ParseParamDecl(args.Count > 1 ? args[1].val as string : null);
            var vars = new Dictionary<string, Var>(); var order = declTypes.Keys.ToList();
            for (int i = 2; i < args.Count; i++)
            {
                var pn = args[i].name?.TrimStart('@').ToLowerInvariant() ?? (i - 2 < order.Count ? order[i - 2] : "p" + i);
                var t = declTypes.TryGetValue(pn, out var dt) ? dt : SqlT.NVarChar;
                vars[pn] = new Var { T = t, V = Conv.To(args[i].val, t) };
            }
            foreach (var k in order) if (!vars.ContainsKey(k)) vars[k] = new Var { T = declTypes[k] };
            RunText(stmt ?? "", vars);
            ret = 0L;
        }
        else if (name.StartsWith("sp_", StringComparison.OrdinalIgnoreCase) && !ProcExists(name, db)) ret = 0L; // system procedures: accepted, nothing to do
        else ret = CallProc(name, args, pr.Parameters.Select(p => p.IsOutput ? (p.ParameterValue as VariableReference)?.Name : null).ToList(), db);
        if (spec.Variable != null) SetVar(spec.Variable.Name, ret);
    }

    static Dictionary<string, SqlT> ParseParamDecl(string decl)
    {
        var d = new Dictionary<string, SqlT>();
        if (string.IsNullOrWhiteSpace(decl)) return d;
        foreach (Match m in Regex.Matches(decl, @"@(\w+)\s+([\w\[\]]+(?:\s*\([^)]*\))?)"))
            d[m.Groups[1].Value.ToLowerInvariant()] = SqlT.Parse(m.Groups[2].Value.Replace("[", "").Replace("]", "")) ?? SqlT.NVarChar;
        return d;
    }

    static readonly Dictionary<string, ProcedureStatementBody> procCache = new();
    bool ProcExists(string name, string db) => (long)Query1($"SELECT count(*) FROM {SchemaOf(db)}.\"__procs\" WHERE name={Renderer.SqlLit(name)} COLLATE NOCASE") > 0;

    object CallProc(string name, List<(string name, object val)> args, List<string> outputs, string db = null)
    {
        string schema = SchemaOf(db), key = schema + "." + name.ToLowerInvariant();
        ProcedureStatementBody def;
        lock (procCache) procCache.TryGetValue(key, out def);
        if (def == null)
        {
            var body = Query1($"SELECT body FROM {schema}.\"__procs\" WHERE name={Renderer.SqlLit(name)} COLLATE NOCASE") as string
                ?? throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
            def = Parse(body).Batches[0].Statements.OfType<ProcedureStatementBody>().First();
            lock (procCache) procCache[key] = def;
        }
        var vars = new Dictionary<string, Var>();
        for (int i = 0; i < def.Parameters.Count; i++)
        {
            var p = def.Parameters[i]; var pn = p.VariableName.Value.TrimStart('@').ToLowerInvariant();
            var t = SqlT.Parse(Text(def, p.DataType)) ?? SqlT.NVarChar;
            int ai = args.FindIndex(a => a.name != null && a.name.TrimStart('@').Equals(pn, StringComparison.OrdinalIgnoreCase));
            if (ai < 0 && i < args.Count && args[i].name == null) ai = i;
            object v = ai >= 0 ? args[ai].val : p.Value != null ? Eval(p.Value) : throw new SqlError(201, $"Procedure or function '{name}' expects parameter '{p.VariableName.Value}', which was not supplied.");
            vars[pn] = new Var { T = t, V = Conv.To(v, t) };
        }
        frames.Add(vars); depth++;
        object ret = 0L;
        try { foreach (var s in def.StatementList?.Statements ?? (IEnumerable<TSqlStatement>)Array.Empty<TSqlStatement>()) Exec(s); }
        catch (ReturnEx re) { ret = re.V; }
        finally
        {
            frames.RemoveAt(frames.Count - 1); depth--;
        }
        if (outputs != null)
            for (int i = 0; i < def.Parameters.Count && i < outputs.Count; i++)
                if (outputs[i] != null) SetVar(outputs[i], vars[def.Parameters[i].VariableName.Value.TrimStart('@').ToLowerInvariant()].V);
        return ret;
    }

    // ---------------- DDL ----------------
    static string StoreType(SqlT t) => t.N switch
    {
        "decimal" => $"decimal_{t.P}_{t.S}_real", // REAL affinity: 3.0000 stays 3.0, so decimal / int does not divide as integers
        "nvarchar" => t.Len == -1 ? "ntext" : "nvarchar",
        _ => t.N
    };

    void CreateTable(Renderer r, string name, TableDefinition def, bool temp)
    {
        var cols = new List<string>(); var fix = new List<(string col, string fn)>();
        string identity = null;
        foreach (var cd in def.ColumnDefinitions)
        {
            var cn = cd.ColumnIdentifier.Value;
            if (cd.ComputedColumnExpression != null) { cols.Add($"{Renderer.Q(cn)} AS ({r.R(cd.ComputedColumnExpression)})"); continue; }
            var t = SqlT.Parse(r.Text(cd.DataType).Replace("[", "").Replace("]", "")) ?? SqlT.NVarChar;
            // IDENTITY seed and increment are ignored: the column becomes SQLite's rowid, so
            // IDENTITY(100,5) still numbers rows 1, 2, 3 and so on.
            if (cd.IdentityOptions != null) { identity = cn; cols.Add($"{Renderer.Q(cn)} integer PRIMARY KEY"); continue; }
            var sb = new System.Text.StringBuilder(Renderer.Q(cn) + " " + StoreType(t));
            if (t.IsString) sb.Append(" COLLATE NOCASE");
            foreach (var c in cd.Constraints)
            {
                if (c is NullableConstraintDefinition nc && !nc.Nullable) sb.Append(" NOT NULL");
                if (c is UniqueConstraintDefinition uc) sb.Append(uc.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE");
            }
            if (cd.DefaultConstraint != null) sb.Append(" DEFAULT (" + DefaultExpr(r, cd.DefaultConstraint.Expression) + ")");
            cols.Add(sb.ToString());
            if (t.IsDate) fix.Add((cn, t.N == "date" ? "tdate({0})" : "tdt({0})"));
            if (t.N == "bit") fix.Add((cn, "tbit({0})"));
            if (t.N == "decimal") fix.Add((cn, "tround({0}, " + t.S + ")"));
        }
        foreach (var tc in def.TableConstraints)
            if (tc is UniqueConstraintDefinition uc)
            {
                var cs = uc.Columns.Select(c => c.Column.MultiPartIdentifier.Identifiers[^1].Value).ToList();
                if (cs.Count == 1 && cs[0].Equals(identity, StringComparison.OrdinalIgnoreCase)) continue;
                if (uc.IsPrimaryKey && cols.Any(c => c.Contains("PRIMARY KEY"))) continue;
                cols.Add((uc.IsPrimaryKey ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(",", cs.Select(Renderer.Q)) + ")");
            }
        Run($"CREATE {(temp && !name.StartsWith("temp.") ? "TEMP " : "")}TABLE {name} ({string.Join(", ", cols)})");
        Triggers(name, fix);
        colCache.Clear();
    }

    /// <summary>Triggers that keep datetimes in their stored form and bits as 0/1, whatever the statement wrote.</summary>
    void Triggers(string name, List<(string col, string fn)> fix)
    {
        if (fix.Count == 0) return;
        int dot = name.LastIndexOf("\".\"", StringComparison.Ordinal);
        string schema = name.StartsWith("temp.") ? "temp." : dot > 0 ? name[..(dot + 1)] + "." : "";
        string table = name[schema.Length..];
        string bare = table.Trim('"');
        string sets = string.Join(", ", fix.Select(f => $"{Renderer.Q(f.col)} = " + string.Format(f.fn, Renderer.Q(f.col))));
        string cond = string.Join(" OR ", fix.Select(f => $"NEW.{Renderer.Q(f.col)} IS NOT " + string.Format(f.fn, "NEW." + Renderer.Q(f.col))));
        string tmp = schema == "temp." ? "TEMP " : "";
        string sch = schema == "temp." ? "" : schema;
        Run($"CREATE {tmp}TRIGGER {sch}{Renderer.Q("__fi_" + bare)} AFTER INSERT ON {table} WHEN {cond} BEGIN UPDATE {table} SET {sets} WHERE rowid = NEW.rowid; END");
        Run($"CREATE {tmp}TRIGGER {sch}{Renderer.Q("__fu_" + bare)} AFTER UPDATE OF {string.Join(",", fix.Select(f => Renderer.Q(f.col)))} ON {table} WHEN {cond} BEGIN UPDATE {table} SET {sets} WHERE rowid = NEW.rowid; END");
    }

    static string DefaultExpr(Renderer r, ScalarExpression e)
    {
        while (e is ParenthesisExpression p) e = p.Expression;
        if (e is FunctionCall fc)
        {
            var n = fc.FunctionName.Value.ToUpperInvariant();
            // SQL Server's GETDATE keeps fractions of a second; this default stores whole seconds
            // only.
            if (n is "GETDATE" or "SYSDATETIME" or "CURRENT_TIMESTAMP") return "strftime('%Y-%m-%d %H:%M:%S','now','localtime')";
            if (n is "GETUTCDATE") return "strftime('%Y-%m-%d %H:%M:%S','now')";
            // NEWID here gives 32 hex digits with no hyphens, unlike SQL Server's uniqueidentifier
            // text of the form 8-4-4-4-12.
            if (n is "NEWID") return "upper(hex(randomblob(16)))";
        }
        if (e is ParameterlessCall) return "strftime('%Y-%m-%d %H:%M:%S','now','localtime')";
        return r.R(e);
    }

    /// <summary>ALTER TABLE ... ADD column / ADD CONSTRAINT DF DEFAULT x FOR col (SQLite: the table is rebuilt).</summary>
    void AlterAdd(Renderer r, AlterTableAddTableElementStatement at)
    {
        var name = r.TableName(at.SchemaObjectName);
        int dot = name.LastIndexOf("\".\"", StringComparison.Ordinal);
        string schema = name.StartsWith("temp.") ? "temp" : dot > 0 ? name[..(dot + 1)] : "main";
        string bare = at.SchemaObjectName.BaseIdentifier.Value;
        foreach (var cd in at.Definition.ColumnDefinitions)
        {
            var t = SqlT.Parse(r.Text(cd.DataType).Replace("[", "").Replace("]", "")) ?? SqlT.NVarChar;
            var def = cd.DefaultConstraint != null ? " DEFAULT (" + DefaultExpr(r, cd.DefaultConstraint.Expression) + ")" : "";
            Run($"ALTER TABLE {name} ADD COLUMN {Renderer.Q(cd.ColumnIdentifier.Value)} {StoreType(t)}{(t.IsString ? " COLLATE NOCASE" : "")}{def}");
        }
        // Of the table constraints only DEFAULT ... FOR col is applied; other constraints in an
        // ALTER TABLE ... ADD are ignored here.
        foreach (var dc in at.Definition.TableConstraints.OfType<DefaultConstraintDefinition>())
        {
            var col = dc.Column.Value; var expr = DefaultExpr(r, dc.Expression);
            var sql = Query1($"SELECT sql FROM {schema}.sqlite_master WHERE type='table' AND name={Renderer.SqlLit(bare)} COLLATE NOCASE") as string
                ?? throw new SqlError(4902, $"Cannot find the object \"{bare}\" because it does not exist or you do not have permissions.");
            var rx = new Regex("(\"" + Regex.Escape(col) + "\" [a-z_0-9]+(?: COLLATE NOCASE)?(?: NOT NULL)?)( DEFAULT \\((?:[^()]|\\([^()]*\\))*\\))?", RegexOptions.IgnoreCase);
            var newSql = rx.Replace(sql, m => m.Groups[1].Value + " DEFAULT (" + expr + ")", 1);
            var trig = new List<string>();
            using (var c = Cmd($"SELECT sql FROM {schema}.sqlite_master WHERE type='trigger' AND tbl_name={Renderer.SqlLit(bare)} COLLATE NOCASE"))
            using (var rd = c.ExecuteReader()) while (rd.Read()) trig.Add(rd.GetString(0));
            string tmpName = bare + "__old";
            string pre = schema == "main" ? "" : schema + ".";
            Run($"ALTER TABLE {name} RENAME TO {Renderer.Q(tmpName)}");
            var create = Regex.Replace(newSql, @"^CREATE TABLE\s+(""[^""]*""|\S+)", "CREATE TABLE " + pre + Renderer.Q(bare), RegexOptions.IgnoreCase);
            Run(create);
            Run($"INSERT INTO {pre}{Renderer.Q(bare)} SELECT * FROM {pre}{Renderer.Q(tmpName)}");
            Run($"DROP TABLE {pre}{Renderer.Q(tmpName)}");
            foreach (var tsql in trig)
                Run(Regex.Replace(tsql, @"^CREATE\s+TRIGGER\s+", "CREATE TRIGGER " + pre, RegexOptions.IgnoreCase));
        }
        colCache.Clear();
    }
}

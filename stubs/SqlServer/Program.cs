// Stand-in for the Microsoft SQL Server instance the program connects to (SQL Server cannot be had here).
// Listens on 127.0.0.1 (port 1433 unless --port / SQLSERVER_PORT says otherwise), speaks TDS, and keeps
// each database (AWS_V5, master, LineInventory, PMS, AMMWS, Flowrecord_yyyyMM01 ...) as one SQLite file
// in the store folder (--store / SQLSERVER_STORE). On an empty store it runs the project's Database/*.sql.
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

static class Server
{
    public const string MainDb = "AWS_V5";
    public static string Store;
    public static bool Verbose;
    static readonly string[] Builtin = { "master", "tempdb", "LineInventory", "PMS", "AMMWS" };
    static readonly object dbLock = new();

    public static int Main(string[] args)
    {
        int port = int.TryParse(Environment.GetEnvironmentVariable("SQLSERVER_PORT"), out var ep) ? ep : 1433;
        Store = Environment.GetEnvironmentVariable("SQLSERVER_STORE") ?? Path.Combine(Path.GetTempPath(), "sqlserver-standin");
        string dbDir = null; bool fresh = false;
        for (int i = 0; i < args.Length; i++)
            switch (args[i])
            {
                case "--port": port = int.Parse(args[++i]); break;
                case "--store": Store = args[++i]; break;
                case "--database": dbDir = args[++i]; break;
                case "--fresh": fresh = true; break;
                case "--verbose": Verbose = true; break;
                default: Console.Error.WriteLine("usage: SqlServer [--port 1433] [--store DIR] [--database DIR-with-sql-files] [--fresh] [--verbose]"); return 2;
            }
        Store = Path.GetFullPath(Store);
        if (fresh && Directory.Exists(Store)) Directory.Delete(Store, true);
        Directory.CreateDirectory(Store);
        SQLitePCL.Batteries_V2.Init();
        if (!File.Exists(PathOf(MainDb))) Initialise(dbDir ?? FindDatabaseDir());

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port} (store {Store})");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new TdsConnection(client).Run()) { IsBackground = true }.Start();
        }
    }

    static string FindDatabaseDir()
    {
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Database", "schema.sql"))) return Path.Combine(d.FullName, "Database");
        return null;
    }

    /// <summary>Creates the built-in databases and runs Database/schema.sql, procedures.sql, seed.sql, then any other .sql.</summary>
    static void Initialise(string dbDir)
    {
        CreateFile(MainDb);
        foreach (var b in Builtin) if (b != "tempdb") CreateFile(b);
        using (var m = Open("master"))
        {
            using var c = m.CreateCommand();
            c.CommandText = "CREATE TABLE IF NOT EXISTS sysdatabases (name nvarchar COLLATE NOCASE PRIMARY KEY, dbid int, filename nvarchar)";
            c.ExecuteNonQuery();
        }
        // dbids follow this order from 1, so master and tempdb get 1 and 2 as on SQL Server, but
        // model and msdb do not exist and the next database gets 3.
        foreach (var b in new[] { "master", "tempdb", MainDb, "LineInventory", "PMS", "AMMWS" }) Register(b);
        if (dbDir == null) { Console.Error.WriteLine("no Database/ folder found: store left empty"); return; }
        using var s = new Session(MainDb);
        var files = new List<string>();
        foreach (var f in new[] { "schema.sql", "procedures.sql", "seed.sql" }) if (File.Exists(Path.Combine(dbDir, f))) files.Add(Path.Combine(dbDir, f));
        files.AddRange(Directory.GetFiles(dbDir, "*.sql").OrderBy(x => x, StringComparer.Ordinal).Where(x => !files.Contains(x)));
        foreach (var f in files)
        {
            int errors = s.RunScript(File.ReadAllText(f), Path.GetFileName(f));
            Console.WriteLine($"ran {Path.GetFileName(f)}" + (errors > 0 ? $" ({errors} errors)" : ""));
        }
    }

    public static bool IsBuiltin(string db) => Builtin.Contains(db, StringComparer.OrdinalIgnoreCase);
    public static string PathOf(string db) => Path.Combine(Store, db + ".db");

    public static SqliteConnection Open(string db)
    {
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = PathOf(db), Pooling = false, DefaultTimeout = 30 }.ToString());
        c.Open();
        Conv.Register(c);
        using var cmd = c.CreateCommand();
        // SQLite locks the whole database file for a write, so writers to one database wait on
        // each other, where SQL Server locks rows or pages; LIKE here ignores case only for ASCII
        // letters, unlike SQL Server's case-insensitive collations.
        cmd.CommandText = "PRAGMA busy_timeout=15000; PRAGMA case_sensitive_like=OFF;";
        cmd.ExecuteNonQuery();
        return c;
    }

    static void CreateFile(string db)
    {
        using var c = Open(db);
        using var cmd = c.CreateCommand();
        cmd.CommandText = "PRAGMA journal_mode=WAL; CREATE TABLE IF NOT EXISTS \"__procs\" (name nvarchar COLLATE NOCASE PRIMARY KEY, body ntext)";
        cmd.ExecuteNonQuery();
    }

    static void Register(string db)
    {
        using var m = Open("master");
        using var c = m.CreateCommand();
        c.CommandText = "INSERT OR IGNORE INTO sysdatabases(name, dbid, filename) VALUES ($n, (SELECT ifnull(max(dbid),0)+1 FROM sysdatabases), $f)";
        c.Parameters.AddWithValue("$n", db); c.Parameters.AddWithValue("$f", PathOf(db));
        c.ExecuteNonQuery();
    }

    public static void CreateDatabase(string name)
    {
        lock (dbLock) { CreateFile(name); Register(name); }
    }

    /// <summary>The database's name as stored (case as created), or null when there is none.</summary>
    public static string CanonicalDb(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        if (name.Equals("tempdb", StringComparison.OrdinalIgnoreCase)) return "tempdb";
        if (name.Equals(MainDb, StringComparison.OrdinalIgnoreCase)) return MainDb;
        foreach (var f in Directory.GetFiles(Store, "*.db"))
        {
            var n = Path.GetFileNameWithoutExtension(f);
            if (n.Equals(name, StringComparison.OrdinalIgnoreCase)) return n;
        }
        return null;
    }

    /// <summary>Databases to attach to a new session: the built-in ones first, then the newest monthly ones.</summary>
    public static IEnumerable<string> Databases()
    {
        var all = Directory.GetFiles(Store, "*.db").Select(Path.GetFileNameWithoutExtension).Where(n => n != MainDb).ToList();
        return all.Where(n => Builtin.Contains(n, StringComparer.OrdinalIgnoreCase))
            .Concat(all.Where(n => !Builtin.Contains(n, StringComparer.OrdinalIgnoreCase)).OrderByDescending(n => n, StringComparer.OrdinalIgnoreCase));
    }
}

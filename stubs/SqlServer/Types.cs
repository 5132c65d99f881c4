// Stand-in for SQL Server's type system and built-in functions: T-SQL type names, implicit and explicit
// conversions (CAST / CONVERT with date styles), date functions, and the SQLite user functions that give
// SQLite T-SQL's behaviour (ISNULL, LEN, CHARINDEX, LEFT/RIGHT, DATEADD/DATEDIFF/DATEPART, GETDATE, '+').
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>A T-SQL data type: base name (lower case), length (-1 = max), precision and scale.</summary>
class SqlT
{
    public string N; public int Len, P, S;
    public SqlT(string n, int p = 0, int s = 0, int len = 0) { N = n; P = p; S = s; Len = len; }
    public static readonly SqlT Int = new("int"), NVarChar = new("nvarchar", len: 4000), Float = new("float"), DateTimeT = new("datetime");
    public static SqlT Of(string n) => new(n);
    public bool IsNumeric => N is "int" or "bigint" or "smallint" or "tinyint" or "bit" or "decimal" or "float" or "real";
    public bool IsInteger => N is "int" or "bigint" or "smallint" or "tinyint";
    public bool IsString => N is "nvarchar";
    public bool IsDate => N is "datetime" or "date" or "smalldatetime" or "datetime2" or "time";
    public override string ToString() => N == "decimal" ? $"decimal({P},{S})" : N;

    static readonly Regex TypeRx = new(@"^\s*(\w+)\s*(?:\(\s*(max|\d+)\s*(?:,\s*(\d+)\s*)?\))?", RegexOptions.IgnoreCase);
    /// <summary>Parses a declared type ("nvarchar(50)", "decimal(18,4)", "integer") into a SqlT; null if unknown.</summary>
    public static SqlT Parse(string text)
    {
        if (string.IsNullOrEmpty(text)) return null;
        var dm = Regex.Match(text, @"^(?:decimal|numeric)_(\d+)_(\d+)(?:_real)?$", RegexOptions.IgnoreCase);
        if (dm.Success) return new SqlT("decimal", int.Parse(dm.Groups[1].Value), int.Parse(dm.Groups[2].Value));
        var m = TypeRx.Match(text); if (!m.Success) return null;
        string n = m.Groups[1].Value.ToLowerInvariant(); string a = m.Groups[2].Value, b = m.Groups[3].Value;
        int len = a.Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : a == "" ? 0 : int.Parse(a);
        switch (n)
        {
            case "integer": case "int": return Int;
            case "bigint": case "smallint": case "tinyint": case "bit": case "float": case "real":
            case "datetime": case "date": case "smalldatetime": case "datetime2": case "time": return new SqlT(n);
            // A datetimeoffset is read as datetime2 here, so the offset is dropped; SQL Server
            // keeps datetimeoffset as its own type holding the time zone offset.
            case "datetimeoffset": return new SqlT("datetime2");
            case "decimal": case "numeric": return new SqlT("decimal", a == "" ? 18 : len, b == "" ? 0 : int.Parse(b));
            case "money": return new SqlT("decimal", 19, 4);
            case "smallmoney": return new SqlT("decimal", 10, 4);
            case "double": return new SqlT("float");
            case "varbinary": case "binary": case "image": case "timestamp": case "rowversion": return new SqlT("varbinary", len: len);
            case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "xml": case "uniqueidentifier": case "sysname": case "sql_variant":
                // A char or varchar given without a length gets 30 here in every case, while SQL
                // Server uses 30 only in CAST and CONVERT and 1 in declarations; uniqueidentifier
                // also becomes text here, unlike SQL Server's own 16-byte type.
                return new SqlT("nvarchar", len: n is "text" or "ntext" or "xml" ? -1 : len == 0 ? (n == "sysname" ? 128 : 30) : len) { Raw = n };
            default: return null;
        }
    }
    public string Raw; // original string type name (char/varchar...) for CONVERT
}

static class Conv
{
    static readonly Regex DateLike = new(@"^\s*(\d{4}[-/.]\d{1,2}[-/.]\d{1,2}|\d{1,2}[-/.]\d{1,2}[-/.]\d{4}|\d{8})(?:[ T]+\d{1,2}:\d{1,2}(?::\d{1,2}(?:\.\d{1,7})?)?\s*(?:[AP]M)?)?\s*$", RegexOptions.IgnoreCase);
    static readonly string[] Formats = {
        "yyyy-M-d H:m:s.FFFFFFF", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy-M-d", "yyyy/M/d H:m:s.FFFFFFF", "yyyy/M/d H:m:s", "yyyy/M/d H:m", "yyyy/M/d",
        "yyyy.M.d H:m:s", "yyyy.M.d", "yyyyMMdd", "yyyyMMdd H:m:s", "yyyy-M-dTH:m:s.FFFFFFF", "yyyy-M-dTH:m:s",
        "M/d/yyyy h:m:s tt", "M/d/yyyy H:m:s", "M/d/yyyy h:m tt", "M/d/yyyy H:m", "M/d/yyyy", "d.M.yyyy H:m:s", "d.M.yyyy", "M-d-yyyy H:m:s", "M-d-yyyy" };

    public static bool TryDate(object v, out DateTime d)
    {
        d = default;
        switch (v)
        {
            case null: case DBNull: return false;
            case DateTime dt: d = dt; return true;
            case long l: d = new DateTime(1900, 1, 1).AddDays(l); return true;
            case double f: d = new DateTime(1900, 1, 1).AddDays(f); return true;
            case string s:
                s = s.Trim();
                if (DateTime.TryParseExact(s, Formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)) return true;
                if (DateTime.TryParseExact(s, new[] { "MMM d yyyy h:mmtt", "MMM d yyyy h:mm tt", "HH:mm:ss", "H:m", "H:m:s" }, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out d))
                { if (d.Year == 1) d = new DateTime(1900, 1, 1) + d.TimeOfDay; return true; }
                return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d);
        }
        return false;
    }
    /// <summary>The form datetimes are stored in: 'yyyy-MM-dd HH:mm:ss[.fff]' (text order = time order).</summary>
    public static string DtText(DateTime d) => d.Millisecond != 0 ? d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) : d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    /// <summary>A string that looks like a date is put in the stored form, so text comparisons work.</summary>
    public static string CanonLiteral(string s)
    {
        if (s.Length < 6 || s.Length > 30 || !DateLike.IsMatch(s)) return s;
        if (!TryDate(s, out var d)) return s;
        return s.Contains(':') ? DtText(d) : d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>Value as SQLite stores it (long, double, string, byte[] or null).</summary>
    public static object ToStore(object v) => v switch
    {
        null or DBNull => null,
        bool b => b ? 1L : 0L,
        int i => (long)i, short sh => (long)sh, byte by => (long)by, long l => l,
        decimal m => (double)m, float f => (double)f, double d => d,
        DateTime dt => DtText(dt),
        string s => CanonLiteral(s),
        Guid g => g.ToString().ToUpperInvariant(),
        _ => v
    };

    public static double? Num(object v)
    {
        switch (v)
        {
            case null: case DBNull: return null;
            case long l: return l; case double d: return d; case int i: return i; case decimal m: return (double)m;
            case bool b: return b ? 1 : 0;
            case string s:
                s = s.Trim();
                if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var r)) return r;
                if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1;
                if (s.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0;
                if (s == "") return 0;
                // This error always names int as the target, while SQL Server names the real
                // target type and uses other error numbers for some, such as 8114 for float.
                throw new SqlError(245, $"Conversion failed when converting the varchar value '{s}' to data type int.");
        }
        return Convert.ToDouble(v, CultureInfo.InvariantCulture);
    }

    /// <summary>Converts a stored value to the stored form of type t (CAST/CONVERT, assignment to a variable).</summary>
    public static object To(object v, SqlT t, int style = -1, SqlT from = null)
    {
        if (v == null || v is DBNull) return null;
        if (t == null) return v;
        switch (t.N)
        {
            case "int": case "bigint": case "smallint": case "tinyint":
                {
                    if (v is long) return v;
                    // Range is not checked here, and strings such as '1.5' are truncated; SQL
                    // Server raises an arithmetic overflow or a conversion error in those cases.
                    var n = Num(v).Value; return (long)Math.Truncate(n);
                }
            case "bit": return Num(v) != 0 ? 1L : 0L;
            // Only the scale is applied here and the result stays a double; SQL Server also checks
            // the precision and raises an arithmetic overflow when the value does not fit.
            case "decimal": return Math.Round(Num(v).Value, t.S, MidpointRounding.AwayFromZero);
            case "float": case "real": return Num(v).Value;
            case "datetime": case "smalldatetime": case "datetime2":
                // datetime keeps whole milliseconds and smalldatetime keeps seconds here, while
                // SQL Server rounds datetime to steps of about 3 ms and smalldatetime to the
                // minute.
                return TryDate(v, out var d) ? DtText(d) : throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            case "date": return TryDate(v, out var d2) ? d2.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            // A value that is not a date gives null here, while SQL Server raises a conversion
            // error for time as it does for the other date types.
            case "time": return TryDate(v, out var d3) ? d3.ToString("HH:mm:ss", CultureInfo.InvariantCulture) : null;
            case "varbinary": return v is byte[] ? v : System.Text.Encoding.Unicode.GetBytes(v.ToString());
            default:
                {
                    string s = Text(v, from, style);
                    int max = t.Len > 0 ? t.Len : -1;
                    if (max > 0 && s.Length > max) s = s[..max];
                    return s;
                }
        }
    }

    /// <summary>Text of a value the way CONVERT(varchar, v[, style]) writes it.</summary>
    public static string Text(object v, SqlT from, int style)
    {
        switch (v)
        {
            case string s:
                if ((from != null && from.IsDate) || (style >= 0 && TryDate(s, out _) && DateLike.IsMatch(s)))
                {
                    if (TryDate(s, out var d)) return DateText(d, style, from?.N == "date");
                }
                return s;
            case long l: return from?.N == "decimal" && from.S > 0 ? ((decimal)l).ToString("F" + from.S, CultureInfo.InvariantCulture) : l.ToString(CultureInfo.InvariantCulture);
            case double f:
                if (from?.N == "decimal") return Math.Round((decimal)f, from.S, MidpointRounding.AwayFromZero).ToString("F" + from.S, CultureInfo.InvariantCulture);
                if (from != null && from.IsInteger) return ((long)f).ToString(CultureInfo.InvariantCulture);
                if (Math.Abs(f) < 1e15 && f == Math.Round(f, 4)) return ((decimal)f).ToString(CultureInfo.InvariantCulture);
                return f.ToString("0.#####e+0", CultureInfo.InvariantCulture);
            case byte[] b: return System.Text.Encoding.Unicode.GetString(b);
        }
        return Convert.ToString(v, CultureInfo.InvariantCulture);
    }

    public static string DateText(DateTime d, int style, bool dateOnly = false)
    {
        string f = style switch
        {
            20 or 120 => "yyyy-MM-dd HH:mm:ss", 21 or 121 or 25 => "yyyy-MM-dd HH:mm:ss.fff", 23 => "yyyy-MM-dd", 126 or 127 => "yyyy-MM-ddTHH:mm:ss.fff",
            101 => "MM/dd/yyyy", 1 => "MM/dd/yy", 102 => "yyyy.MM.dd", 2 => "yy.MM.dd", 103 => "dd/MM/yyyy", 3 => "dd/MM/yy", 104 => "dd.MM.yyyy", 105 => "dd-MM-yyyy",
            106 => "dd MMM yyyy", 107 => "MMM dd, yyyy", 108 or 8 or 24 => "HH:mm:ss", 110 => "MM-dd-yyyy", 111 => "yyyy/MM/dd", 11 => "yy/MM/dd", 112 => "yyyyMMdd", 12 => "yyMMdd",
            114 => "HH:mm:ss:fff", 113 or 13 => "dd MMM yyyy HH:mm:ss:fff",
            _ => null
        };
        if (f != null) return d.ToString(f, CultureInfo.InvariantCulture);
        if (dateOnly) return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        var t = d.ToString("MMM ", CultureInfo.InvariantCulture) + d.Day.ToString().PadLeft(2) + d.ToString(" yyyy ", CultureInfo.InvariantCulture)
            + (d.Hour % 12 == 0 ? 12 : d.Hour % 12).ToString().PadLeft(2) + d.ToString(":mm", CultureInfo.InvariantCulture) + (d.Hour < 12 ? "AM" : "PM");
        return t;
    }

    /// <summary>Converts a stored value to the CLR value sent to the client for column type t.</summary>
    public static object ToClr(object v, SqlT t)
    {
        if (v == null || v is DBNull) return null;
        switch (t.N)
        {
            case "int": case "smallint": case "tinyint": return (int)(long)To(v, t);
            case "bigint": return (long)To(v, t);
            case "bit": return Num(v) != 0;
            case "decimal": return Math.Round((decimal)Num(v).Value, t.S, MidpointRounding.AwayFromZero);
            case "float": case "real": return Num(v).Value;
            case "datetime": case "date": case "smalldatetime": case "datetime2": case "time":
                if (TryDate(v, out var d)) return t.N == "date" ? d.Date : d;
                throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            case "varbinary": return v as byte[] ?? System.Text.Encoding.Unicode.GetBytes(v.ToString());
            default: return Text(v, null, -1);
        }
    }

    /// <summary>Type of a stored value, when nothing else tells it.</summary>
    public static SqlT TypeOfValue(object v) => v switch
    {
        long l => l is > int.MaxValue or < int.MinValue ? SqlT.Of("bigint") : SqlT.Int,
        double => SqlT.Float,
        byte[] => SqlT.Of("varbinary"),
        _ => SqlT.NVarChar
    };

    // ---- date parts ----
    public static string Part(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "dy" or "y" or "dayofyear" => "dayofyear", "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week",
        "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
        "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", var x => x
    };
    public static DateTime Add(string part, long n, DateTime d) => Part(part) switch
    {
        "year" => d.AddYears((int)n), "quarter" => d.AddMonths(3 * (int)n), "month" => d.AddMonths((int)n),
        "week" => d.AddDays(7 * n), "hour" => d.AddHours(n), "minute" => d.AddMinutes(n), "second" => d.AddSeconds(n),
        "millisecond" => d.AddMilliseconds(n), _ => d.AddDays(n)
    };
    public static long Diff(string part, DateTime a, DateTime b) => Part(part) switch
    {
        "year" => b.Year - a.Year, "quarter" => (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3,
        "month" => (b.Year - a.Year) * 12 + b.Month - a.Month, "week" => ((b.Date - a.Date).Days + (int)a.DayOfWeek - (int)b.DayOfWeek) / 7,
        "hour" => (long)Math.Floor((b - a.Date).TotalHours) - (long)Math.Floor((a - a.Date).TotalHours),
        "minute" => (long)(new DateTime(b.Year, b.Month, b.Day, b.Hour, b.Minute, 0) - new DateTime(a.Year, a.Month, a.Day, a.Hour, a.Minute, 0)).TotalMinutes,
        "second" => (long)(b.AddTicks(-(b.Ticks % TimeSpan.TicksPerSecond)) - a.AddTicks(-(a.Ticks % TimeSpan.TicksPerSecond))).TotalSeconds,
        "millisecond" => (long)(b - a).TotalMilliseconds, _ => (b.Date - a.Date).Days
    };
    /// <summary>
    /// weekday and week always count from Sunday here, whereas SQL Server follows the session's SET
    /// DATEFIRST.
    /// </summary>
    public static long DatePart(string part, DateTime d) => Part(part) switch
    {
        "year" => d.Year, "quarter" => (d.Month - 1) / 3 + 1, "month" => d.Month, "dayofyear" => d.DayOfYear, "day" => d.Day,
        "week" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
        "weekday" => (int)d.DayOfWeek + 1, "hour" => d.Hour, "minute" => d.Minute, "second" => d.Second, "millisecond" => d.Millisecond, _ => 0
    };

    static DateTime D(object v) => TryDate(v, out var d) ? d : throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");

    /// <summary>Registers the T-SQL built-ins on a SQLite connection.</summary>
    public static void Register(SqliteConnection c)
    {
        // GETDATE is cut to whole seconds here, while SQL Server's datetime keeps fractions of a
        // second.
        c.CreateFunction("getdate", () => DtText(new DateTime(DateTime.Now.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond)), false);
        c.CreateFunction("getutcdate", () => DtText(new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond * TimeSpan.TicksPerSecond)), false);
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction("tconvert", (string type, object v, object style, string from) =>
            To(v, SqlT.Parse(type), style == null ? -1 : (int)(long)Num(style), SqlT.Parse(from)), true);
        c.CreateFunction<object, object, object>("tadd", (object a, object b) =>
        {
            if (a == null || b == null) return null;
            if (a is string sa && b is string sb) return sa + sb;
            if (a is string || b is string)
            {
                // number + string: SQL Server converts the string to the number's type
                var other = a is string ? b : a; var s = (string)(a is string ? a : b);
                if (other is byte[]) return s;
                // A number plus a fractional string becomes a double here, while SQL Server
                // converts the string to the number's type, so 1 + '1.5' fails there.
                var n = Num(s).Value; return other is long l && n == Math.Truncate(n) ? l + (long)n : Num(other).Value + n;
            }
            if (a is long la && b is long lb) return la + lb;
            return Num(a).Value + Num(b).Value;
        }, true);
        c.CreateFunction("tlen", (object v) => v == null ? (object)null : (long)Text(v, null, -1).TrimEnd(' ').Length, true);
        c.CreateFunction("tdatalength", (object v) => v == null ? (object)null : v is byte[] b ? b.Length : (long)Text(v, null, -1).Length * 2, true);
        c.CreateFunction("tleft", (object v, object n) => v == null || n == null ? null : Text(v, null, -1) is var s ? s[..Math.Min(s.Length, Math.Max(0, (int)Num(n).Value))] : null, true);
        c.CreateFunction("tright", (object v, object n) => v == null || n == null ? null : Text(v, null, -1) is var s ? s[Math.Max(0, s.Length - Math.Max(0, (int)Num(n).Value))..] : null, true);
        c.CreateFunction("tsubstring", (object v, object st, object n) =>
        {
            if (v == null || st == null || n == null) return null;
            var s = Text(v, null, -1); long a = (long)Num(st).Value, len = (long)Num(n).Value;
            long from = Math.Max(1, a), to = Math.Min(s.Length + 1, a + len);
            return to <= from ? "" : s.Substring((int)from - 1, (int)(to - from));
        }, true);
        c.CreateFunction("tcharindex", (object find, object v, object start) =>
        {
            if (find == null || v == null) return null;
            var s = Text(v, null, -1); int st = start == null ? 0 : Math.Max(0, (int)Num(start).Value - 1);
            if (st > s.Length) return 0L;
            return (object)(long)(s.IndexOf(Text(find, null, -1), st, StringComparison.OrdinalIgnoreCase) + 1);
        }, true);
        c.CreateFunction("treplace", (object v, object a, object b) =>
            v == null || a == null || b == null ? null : Text(a, null, -1) == "" ? Text(v, null, -1) : Text(v, null, -1).Replace(Text(a, null, -1), Text(b, null, -1), StringComparison.OrdinalIgnoreCase), true);
        c.CreateFunction("treplicate", (object v, object n) => v == null || n == null ? null : string.Concat(Enumerable.Repeat(Text(v, null, -1), Math.Max(0, (int)Num(n).Value))), true);
        c.CreateFunction("tspace", (object n) => n == null ? null : new string(' ', Math.Max(0, (int)Num(n).Value)), true);
        c.CreateFunction("tstr", (object v, object len, object dec) =>
        {
            // SQL Server's STR returns asterisks when the number does not fit the length, but this
            // stub only pads and returns the longer string.
            if (v == null) return null; int l = len == null ? 10 : (int)Num(len).Value, dd = dec == null ? 0 : (int)Num(dec).Value;
            return Math.Round(Num(v).Value, dd, MidpointRounding.AwayFromZero).ToString("F" + dd, CultureInfo.InvariantCulture).PadLeft(l);
        }, true);
        c.CreateFunction("tdateadd", (string p, object n, object d) => n == null || d == null ? null : DtText(Add(p, (long)Num(n).Value, D(d))), true);
        c.CreateFunction("tdatediff", (string p, object a, object b) => a == null || b == null ? (object)null : Diff(p, D(a), D(b)), true);
        c.CreateFunction("tdatepart", (string p, object d) => d == null ? (object)null : DatePart(p, D(d)), true);
        c.CreateFunction<string, object, string>("tdatename", (string p, object d) => d == null ? null : Part(p) switch
        {
            "month" => D(d).ToString("MMMM", CultureInfo.InvariantCulture), "weekday" => D(d).DayOfWeek.ToString(), _ => DatePart(p, D(d)).ToString()
        }, true);
        c.CreateFunction("tdt", (object v) => v == null ? null : TryDate(v, out var d) ? DtText(d) : v, true);
        c.CreateFunction("tdate", (object v) => v == null ? null : TryDate(v, out var d) ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : v, true);
        c.CreateFunction("tbit", (object v) => v == null ? null : v is string s && !double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _) && !bool.TryParse(s.Trim(), out _) ? v : (object)(Num(v) != 0 ? 1L : 0L), true);
        c.CreateFunction("tisdate", (object v) => v != null && TryDate(v, out _) ? 1L : 0L, true);
        c.CreateFunction("tisnumeric", (object v) => v is long or double ? 1L : v is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? 1L : 0L, true);
        c.CreateFunction("tfloor", (object v) => v == null ? null : v is long ? v : Math.Floor(Num(v).Value), true);
        c.CreateFunction("tceiling", (object v) => v == null ? null : v is long ? v : Math.Ceiling(Num(v).Value), true);
        // A negative length is treated as 0 here and integers come back unchanged, while SQL
        // Server rounds to the left of the point, so ROUND(125, -1) gives 130.
        c.CreateFunction("tround", (object v, object n) => v == null ? null : v is long ? v : Math.Round(Num(v).Value, Math.Max(0, (int)Num(n ?? 0L).Value), MidpointRounding.AwayFromZero), true);
        c.CreateFunction("tpower", (object a, object b) => a == null || b == null ? (object)null : Math.Pow(Num(a).Value, Num(b).Value), true);
        c.CreateFunction("tsqrt", (object a) => a == null ? (object)null : Math.Sqrt(Num(a).Value), true);
        // Every non-null name yields a hash-based id here and null yields 0, while SQL Server's
        // OBJECT_ID returns null for a null name and for a name with no object.
        c.CreateFunction("objid", (string n) => n == null ? 0L : (long)(ObjId(n)), true);
    }

    public static int ObjId(string n)
    {
        unchecked
        {
            int h = 17; foreach (var ch in n.ToLowerInvariant()) h = h * 31 + ch;
            return (h & 0x3FFFFFFF) + 1000;
        }
    }
}

class SqlError : Exception
{
    public int Number; public byte Class;
    public SqlError(int number, string msg, byte cls = 16) : base(msg) { Number = number; Class = cls; }
}

// Stand-in for SQL Server's query compiler: turns one parsed T-SQL statement (ScriptDom tree) into SQLite SQL.
// The statement's own tokens are copied, and only the parts that differ are rewritten: names of tables in
// other databases / temp tables / catalog views, TOP -> LIMIT, '+', the T-SQL functions, CAST/CONVERT,
// UPDATE/DELETE ... FROM, INSERT without INTO, PIVOT. It also infers the SQL Server type of expressions.
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn;

/// <summary>
/// Renders one parsed T-SQL statement as SQLite text. The Indexer pass records each fragment's
/// visit order, the fragments starting at each token, and the table, derived-table and pivot
/// references. R tries Handle on a fragment and otherwise copies its tokens through Raw, which
/// renders any handled inner fragment through Handle and drops tokens listed in Skip. Repl entries
/// override Handle, so Cmp and callers must store a replacement before that fragment is rendered.
/// Infer and ColType estimate SQL Server types from literals, known columns and function names.
/// </summary>
class Renderer
{
    readonly Session s;
    readonly IList<TSqlParserToken> toks;
    readonly Dictionary<int, List<TSqlFragment>> starts = new();
    readonly Dictionary<TSqlFragment, int> order = new();
    public readonly HashSet<int> Skip = new();
    public readonly Dictionary<TSqlFragment, string> Repl = new();
    readonly List<NamedTableReference> tables = new();
    readonly List<QueryDerivedTable> derived = new();
    readonly List<PivotedTableReference> pivots = new();

    class Indexer : TSqlFragmentVisitor
    {
        public Renderer R;
        public override void Visit(TSqlFragment node)
        {
            if (node.FirstTokenIndex < 0) return;
            R.order[node] = R.order.Count;
            if (!R.starts.TryGetValue(node.FirstTokenIndex, out var l)) R.starts[node.FirstTokenIndex] = l = new();
            l.Add(node);
            if (node is NamedTableReference nt) R.tables.Add(nt);
            if (node is QueryDerivedTable qd) R.derived.Add(qd);
            if (node is PivotedTableReference pv) R.pivots.Add(pv);
        }
    }

    public Renderer(Session session, TSqlFragment root)
    {
        s = session; toks = root.ScriptTokenStream;
        root.Accept(new Indexer { R = this });
    }

    public static string Q(string n) => "\"" + n.Replace("\"", "\"\"") + "\"";
    public static string Lit(string v) => "'" + Conv.CanonLiteral(v).Replace("'", "''") + "'";
    public string Text(TSqlFragment f)
    {
        var sb = new StringBuilder();
        for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++) sb.Append(toks[i].Text);
        return sb.ToString();
    }

    public string R(TSqlFragment f)
    {
        if (f == null) return "";
        return Handle(f) ?? Raw(f);
    }

    string Raw(TSqlFragment f)
    {
        var sb = new StringBuilder(); int po = order.TryGetValue(f, out var o) ? o : -1;
        for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex;)
        {
            if (Skip.Contains(i)) { i++; continue; }
            TSqlFragment hit = null; string h = null;
            if (starts.TryGetValue(i, out var list))
                foreach (var c in list)
                {
                    if (order[c] <= po || c.LastTokenIndex > f.LastTokenIndex) continue;
                    h = Handle(c); if (h != null) { hit = c; break; }
                }
            if (hit != null) { sb.Append(' ').Append(h).Append(' '); i = hit.LastTokenIndex + 1; continue; }
            sb.Append(Tok(toks[i])); i++;
        }
        return sb.ToString();
    }

    string Tok(TSqlParserToken t)
    {
        switch (t.TokenType)
        {
            case TSqlTokenType.WhiteSpace: case TSqlTokenType.SingleLineComment: case TSqlTokenType.MultilineComment: return " ";
            case TSqlTokenType.QuotedIdentifier: return Q(Unbracket(t.Text));
            case TSqlTokenType.AsciiStringLiteral: return Lit(t.Text[1..^1].Replace("''", "'"));
            case TSqlTokenType.UnicodeStringLiteral: return Lit(t.Text[2..^1].Replace("''", "'"));
            case TSqlTokenType.Variable: return "@" + t.Text[1..].ToLowerInvariant();
            default: return t.Text;
        }
    }
    static string Unbracket(string t) => t.StartsWith("[") ? t[1..^1].Replace("]]", "]") : t.StartsWith("\"") ? t[1..^1].Replace("\"\"", "\"") : t;

    string Handle(TSqlFragment f)
    {
        if (Repl.TryGetValue(f, out var rep)) return rep;
        switch (f)
        {
            case Identifier id: return Q(id.Value);
            case SchemaObjectName so: return TableName(so);
            case NamedTableReference nt: return TableRef(nt);
            case ColumnReferenceExpression cr: return Column(cr);
            case VariableReference v: return "@" + v.Name.TrimStart('@').ToLowerInvariant();
            case GlobalVariableExpression g: return SqlLit(s.Global(g.Name));
            case StringLiteral sl: return Lit(sl.Value);
            case FunctionCall fc: return Function(fc);
            case LeftFunctionCall lf: return "tleft(" + string.Join(",", lf.Parameters.Select(R)) + ")";
            case RightFunctionCall rf: return "tright(" + string.Join(",", rf.Parameters.Select(R)) + ")";
            case ConvertCall cc: return Convert(cc.DataType, cc.Parameter, cc.Style);
            case TryConvertCall tc: return Convert(tc.DataType, tc.Parameter, tc.Style);
            case CastCall ca: return Convert(ca.DataType, ca.Parameter, null);
            case TryCastCall tca: return Convert(tca.DataType, tca.Parameter, null);
            // Every parameterless call other than CURRENT_TIMESTAMP gives the fixed text 'dbo'
            // here, including SYSTEM_USER, which returns the login name in SQL Server.
            case ParameterlessCall pc: return pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "getdate()" : "'dbo'";
            case BinaryExpression be when be.BinaryExpressionType == BinaryExpressionType.Add:
                {
                    var lt = Infer(be.FirstExpression); var rt = Infer(be.SecondExpression);
                    if (lt != null && rt != null && lt.IsNumeric && rt.IsNumeric) return null;
                    return "tadd(" + R(be.FirstExpression) + "," + R(be.SecondExpression) + ")";
                }
            case QuerySpecification qs: return Query(qs);
            case SelectScalarExpression sse:
                return R(sse.Expression) + (sse.ColumnName != null ? " AS " + Q(sse.ColumnName.Value ?? sse.ColumnName.Identifier?.Value ?? "") : "");
            case QueryParenthesisExpression qp: return "SELECT * FROM (" + R(qp.QueryExpression) + ")";
            case InsertSpecification ins: return Insert(ins);
            case UpdateSpecification up: return Update(up);
            case DeleteSpecification de: return Delete(de);
            case PivotedTableReference pv: return Pivot(pv);
            case ExistsPredicate ep: return (toks[ep.FirstTokenIndex].TokenType == TSqlTokenType.Exists ? "EXISTS (" : "(") + R(ep.Subquery.QueryExpression) + ")";   // after NOT the predicate starts at its "("
            case BooleanComparisonExpression bc: return Cmp(bc, bc.FirstExpression, bc.SecondExpression);
            case BooleanTernaryExpression bt: return Cmp(bt, bt.FirstExpression, bt.SecondExpression, bt.ThirdExpression);
            case InPredicate ip when ip.Subquery == null: return Cmp(ip, ip.Values.Prepend(ip.Expression).ToArray());
            case SchemaObjectFunctionTableReference tf:
                return tf.SchemaObject.BaseIdentifier.Value + "(" + string.Join(",", tf.Parameters.Select(R)) + ")" + (tf.Alias != null ? " AS " + Q(tf.Alias.Value) : "");
            case UnqualifiedJoin uj when uj.UnqualifiedJoinType != UnqualifiedJoinType.CrossJoin:
                // CROSS APPLY and OUTER APPLY raise error 40000 here, while SQL Server runs them.
                throw new SqlError(40000, "CROSS/OUTER APPLY is not supported by the SQL Server stand-in.");
        }
        return null;
    }

    /// <summary>A comparison of a date/datetime (or number) with a string, or of a date with a datetime: as SQL Server does
    /// by type precedence, the other side is converted first (tdate/tdt; a string constant to the number's type),
    /// so that the stored texts and the numbers compare right.</summary>
    string Cmp(TSqlFragment f, params ScalarExpression[] es)
    {
        var ts = es.Select(Infer).ToArray();
        if (ts.Any(t => t?.N == "time")) return null;
        string fn = ts.Any(t => t?.IsDate == true && t.N != "date") ? "tdt(" : ts.Any(t => t?.N == "date") ? "tdate(" : null;
        var num = fn == null ? ts.FirstOrDefault(t => t?.IsNumeric == true) : null;
        if (num != null) fn = $"tconvert('{num}',";
        if (fn == null) return null;
        for (int i = 0; i < es.Length; i++)
            if (ts[i] != null && (ts[i].IsString && (num == null || es[i] is StringLiteral or VariableReference) || fn == "tdt(" && ts[i].N == "date") && !Repl.ContainsKey(es[i]))
                Repl[es[i]] = fn + R(es[i]) + (num != null ? ",NULL,NULL)" : ")");
        return null;
    }

    public static string SqlLit(object v) => v switch
    {
        null => "NULL", long l => l.ToString(), int i => i.ToString(),
        double d => d.ToString("R", System.Globalization.CultureInfo.InvariantCulture),
        string str => "'" + str.Replace("'", "''") + "'", _ => "'" + v.ToString().Replace("'", "''") + "'"
    };

    // ---------------- names ----------------
    public string TableName(SchemaObjectName so)
    {
        string b = so.BaseIdentifier.Value, db = so.DatabaseIdentifier?.Value, sch = so.SchemaIdentifier?.Value;
        if (b.StartsWith("#")) return "temp." + Q(b);
        if (b.StartsWith("@")) return "temp." + Q(b.ToLowerInvariant());
        var cat = Catalog(b, sch, db);
        if (cat != null) return cat;
        return s.Qualify(db) + Q(b);
    }

    string Catalog(string b, string sch, string db)
    {
        string lb = b.ToLowerInvariant(); bool sys = string.Equals(sch, "sys", StringComparison.OrdinalIgnoreCase);
        string schema = s.SchemaOf(db);
        switch (lb)
        {
            case "sysdatabases": case "databases" when sys:
                return "(SELECT name, dbid, dbid AS database_id, filename FROM \"master\".\"sysdatabases\")";
            case "sysobjects": case "objects" when sys: case "tables" when sys: case "views" when sys: case "procedures" when sys:
                {
                    string filter = lb switch { "tables" => " WHERE xtype='U'", "views" => " WHERE xtype='V'", "procedures" => " WHERE xtype='P'", _ => "" };
                    // Catalog rows carry fixed uid 1, schema_id 1 and parent_obj 0, and every
                    // object is typed 'U', 'V' or 'P'. SQL Server reports real schema ids and
                    // parents, and further types such as 'FN', 'TR' or 'PK'.
                    return $"(SELECT * FROM (SELECT name, objid(name) AS id, objid(name) AS object_id, CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS xtype, CASE type WHEN 'view' THEN 'V' ELSE 'U' END AS type, 1 AS uid, 1 AS schema_id, 0 AS parent_obj FROM {schema}.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_%' ESCAPE '\\' UNION ALL SELECT name, objid(name), objid(name), 'P', 'P', 1, 1, 0 FROM {schema}.\"__procs\"){filter})";
                }
            case "syscolumns": case "columns" when sys:
                return $"(SELECT objid(m.name) AS id, objid(m.name) AS object_id, p.name AS name, p.cid + 1 AS colid, p.cid + 1 AS column_id, p.type AS typename FROM {schema}.sqlite_master m JOIN pragma_table_info(m.name, '{schema.Trim('"')}') p WHERE m.type IN ('table','view'))";
        }
        if (string.Equals(sch, "INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase))
        {
            // TABLE_SCHEMA is always 'dbo' here, whatever schema SQL Server would report.
            if (lb == "tables") return $"(SELECT '{s.CurDb}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, CASE type WHEN 'view' THEN 'VIEW' ELSE 'BASE TABLE' END AS TABLE_TYPE FROM {schema}.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_%' ESCAPE '\\')";
            if (lb == "columns") return $"(SELECT 'dbo' AS TABLE_SCHEMA, m.name AS TABLE_NAME, p.name AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, p.type AS DATA_TYPE FROM {schema}.sqlite_master m JOIN pragma_table_info(m.name, '{schema.Trim('"')}') p WHERE m.type IN ('table','view'))";
        }
        return null;
    }

    string TableRef(NamedTableReference nt)
    {
        var n = TableName(nt.SchemaObject);
        var alias = nt.Alias?.Value;
        if (alias == null && n.StartsWith("(")) alias = nt.SchemaObject.BaseIdentifier.Value;
        return n + (alias != null ? " AS " + Q(alias) : "");
    }

    string Column(ColumnReferenceExpression cr)
    {
        var ids = cr.MultiPartIdentifier?.Identifiers;
        if (cr.ColumnType == ColumnType.Wildcard)
            return ids == null || ids.Count == 0 ? "*" : Q(ids[^1].Value) + ".*";
        if (ids == null) return null;
        var parts = ids.Skip(Math.Max(0, ids.Count - 2)).Select(i => Q(i.Value));
        return string.Join(".", parts);
    }

    // ---------------- functions ----------------
    string Function(FunctionCall fc)
    {
        // Method calls on a target, such as an xml value() call, raise error 40000 here, while SQL
        // Server evaluates them.
        if (fc.CallTarget != null) throw new SqlError(40000, "Method calls (" + fc.FunctionName.Value + ") are not supported by the SQL Server stand-in.");
        string name = fc.FunctionName.Value.ToUpperInvariant();
        var ps = fc.Parameters;
        // Arguments beyond those a mapping names are dropped, unlike in SQL Server. ROUND's
        // optional third argument is ignored, and so is IDENT_CURRENT's table name.
        string A(int i) => i < ps.Count ? R(ps[i]) : "NULL";
        string Part(int i) => "'" + Text(ps[i]).Trim().Trim('\'', '[', ']') + "'";
        string all = string.Join(",", ps.Select(R));
        // Several functions give fixed values here where SQL Server reports real state. DB_ID is
        // 1, ERROR_SEVERITY is 16, ERROR_STATE and ERROR_LINE are 1, and ERROR_PROCEDURE is NULL.
        // The user-name functions give 'sa', HOST_NAME gives 'localhost', APP_NAME is empty, and
        // the three property functions give 0. PATINDEX removes every '%' and searches the rest as
        // plain text, so '_' and brackets match literally and a pattern is never tied to the start
        // or end. SQL Server matches it as a LIKE pattern.
        string res = name switch
        {
            "ISNULL" => $"ifnull({A(0)},{A(1)})",
            "LEN" => $"tlen({A(0)})",
            "DATALENGTH" => $"tdatalength({A(0)})",
            "CHARINDEX" => $"tcharindex({A(0)},{A(1)},{A(2)})",
            "PATINDEX" => $"tcharindex(replace({A(0)},'%',''),{A(1)},NULL)",
            "SUBSTRING" => $"tsubstring({A(0)},{A(1)},{A(2)})",
            "REPLACE" => $"treplace({A(0)},{A(1)},{A(2)})",
            "REPLICATE" => $"treplicate({A(0)},{A(1)})",
            "SPACE" => $"tspace({A(0)})",
            "STR" => $"tstr({A(0)},{A(1)},{A(2)})",
            "GETDATE" or "SYSDATETIME" or "CURRENT_TIMESTAMP" => "getdate()",
            "GETUTCDATE" or "SYSUTCDATETIME" => "getutcdate()",
            "DATEADD" => ps.Count > 2 && Infer(ps[2])?.N == "date" ? $"tdate(tdateadd({Part(0)},{A(1)},{A(2)}))" : $"tdateadd({Part(0)},{A(1)},{A(2)})",
            "DATEDIFF" or "DATEDIFF_BIG" => $"tdatediff({Part(0)},{A(1)},{A(2)})",
            "DATEPART" => $"tdatepart({Part(0)},{A(1)})",
            "DATENAME" => $"tdatename({Part(0)},{A(1)})",
            "YEAR" or "MONTH" or "DAY" => $"tdatepart('{name.ToLowerInvariant()}',{A(0)})",
            "ISDATE" => $"tisdate({A(0)})",
            "ISNUMERIC" => $"tisnumeric({A(0)})",
            "FLOOR" => $"tfloor({A(0)})", "CEILING" => $"tceiling({A(0)})", "ROUND" => $"tround({A(0)},{A(1)})",
            "POWER" => $"tpower({A(0)},{A(1)})", "SQRT" => $"tsqrt({A(0)})",
            "NEWID" => "newid()",
            "OBJECT_ID" => SqlLit(s.ObjectId(Eval(ps[0]) as string, ps.Count > 1 ? Eval(ps[1]) as string : null)),
            "DB_NAME" => SqlLit(s.CurDb),
            "DB_ID" => "1",
            "SCOPE_IDENTITY" or "IDENT_CURRENT" => "last_insert_rowid()",
            "FULLTEXTSERVICEPROPERTY" or "SERVERPROPERTY" or "DATABASEPROPERTYEX" => "0",
            "COUNT_BIG" => null,
            "ERROR_MESSAGE" => SqlLit(s.LastErrorMsg), "ERROR_NUMBER" => SqlLit((long)s.LastErrorNum),
            "ERROR_SEVERITY" => "16", "ERROR_STATE" => "1", "ERROR_LINE" => "1", "ERROR_PROCEDURE" => "NULL",
            "SUSER_SNAME" or "SUSER_NAME" or "USER_NAME" or "CURRENT_USER" => "'sa'",
            "HOST_NAME" => "'localhost'", "APP_NAME" => "''",
            "CONCAT" => "(" + string.Join(" || ", ps.Select(p => "ifnull(tconvert('nvarchar(max)'," + R(p) + ",NULL,NULL),'')")) + ")",
            _ => null
        };
        if (res != null) return res;
        string fname = name == "COUNT_BIG" ? "count" : fc.FunctionName.Value;
        string distinct = fc.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
        res = fname + "(" + distinct + all + ")";
        if (fc.OverClause != null) res += " " + R(fc.OverClause);
        return res;
    }

    /// <summary>
    /// Only string literals and variables are evaluated; any other expression gives null, so
    /// OBJECT_ID of a computed name passes null here. SQL Server evaluates the expression.
    /// </summary>
    object Eval(ScalarExpression e) => e switch
    {
        StringLiteral sl => sl.Value,
        VariableReference v => s.GetVar(v.Name)?.V,
        _ => null
    };

    string Convert(DataTypeReference dt, ScalarExpression p, ScalarExpression style)
    {
        var from = Infer(p);
        return $"tconvert('{Text(dt).Replace("[", "").Replace("]", "")}',{R(p)},{(style == null ? "NULL" : R(style))},{(from == null ? "NULL" : "'" + from + "'")})";
    }

    // ---------------- statements ----------------
    string Query(QuerySpecification qs)
    {
        var top = qs.TopRowFilter;
        // TOP ... PERCENT produces no LIMIT, so all rows come back, and WITH TIES is not applied,
        // unlike SQL Server. The TOP tokens are skipped in either case.
        string limit = top != null && !top.Percent ? " LIMIT " + R(top.Expression) : "";
        if (top != null) for (int i = top.FirstTokenIndex; i <= top.LastTokenIndex; i++) Skip.Add(i);
        var body = Raw(qs);
        return body + limit;
    }

    /// <summary>Marks the INTO clause of SELECT ... INTO so that it is left out.</summary>
    public void SkipInto(SchemaObjectName into)
    {
        int i = into.FirstTokenIndex - 1;
        while (i >= 0 && toks[i].TokenType != TSqlTokenType.Into) i--;
        for (int k = Math.Max(i, 0); k <= into.LastTokenIndex; k++) Skip.Add(k);
    }

    string Insert(InsertSpecification ins)
    {
        var target = ins.Target is NamedTableReference nt ? TableName(nt.SchemaObject) : R(ins.Target);
        var cols = ins.Columns.Count > 0 ? " (" + string.Join(",", ins.Columns.Select(c => Q(c.MultiPartIdentifier.Identifiers[^1].Value))) + ")" : "";
        // INSERT ... EXEC raises error 40000 here, while SQL Server inserts the procedure's result
        // set.
        string src = ins.InsertSource switch
        {
            ValuesInsertSource v when v.IsDefaultValues => "DEFAULT VALUES",
            ValuesInsertSource v => "VALUES " + string.Join(",", v.RowValues.Select(r => "(" + string.Join(",", r.ColumnValues.Select(R)) + ")")),
            SelectInsertSource si => R(si.Select),
            _ => throw new SqlError(40000, "INSERT ... EXEC is not supported by the SQL Server stand-in.")
        };
        return "INSERT INTO " + target + cols + " " + src;
    }

    string SetList(IList<SetClause> sets) => string.Join(", ", sets.Select(c => c is AssignmentSetClause a && a.Column != null
        ? Q(a.Column.MultiPartIdentifier.Identifiers[^1].Value) + " = " + AssignValue(a)
        : throw new SqlError(40000, "This SET clause is not supported by the SQL Server stand-in.")));
    string AssignValue(AssignmentSetClause a)
    {
        var col = Q(a.Column.MultiPartIdentifier.Identifiers[^1].Value); var v = R(a.NewValue);
        // Only +=, -=, *= and /= are combined with the column. %=, &=, |= and ^= fall to the
        // default and store the right-hand value alone, whereas SQL Server applies the operator.
        return a.AssignmentKind switch
        {
            AssignmentKind.AddEquals => $"tadd({col},{v})", AssignmentKind.SubtractEquals => $"{col} - ({v})",
            AssignmentKind.MultiplyEquals => $"{col} * ({v})", AssignmentKind.DivideEquals => $"{col} / ({v})", _ => v
        };
    }

    /// <summary>The FROM-clause table that a T-SQL UPDATE/DELETE target names (by alias or table name).</summary>
    NamedTableReference TargetInFrom(TableReference target, FromClause from, out string alias)
    {
        alias = null;
        if (from == null || target is not NamedTableReference t) return null;
        var name = t.SchemaObject.BaseIdentifier.Value;
        var cands = new List<NamedTableReference>();
        void Walk(TableReference tr)
        {
            switch (tr)
            {
                case NamedTableReference n: cands.Add(n); break;
                case JoinTableReference j: Walk(j.FirstTableReference); Walk(j.SecondTableReference); break;
                case JoinParenthesisTableReference jp: Walk(jp.Join); break;
            }
        }
        foreach (var tr in from.TableReferences) Walk(tr);
        var hit = cands.FirstOrDefault(x => string.Equals(x.Alias?.Value, name, StringComparison.OrdinalIgnoreCase))
               ?? cands.FirstOrDefault(x => string.Equals(x.SchemaObject.BaseIdentifier.Value, name, StringComparison.OrdinalIgnoreCase));
        if (hit != null) alias = hit.Alias?.Value ?? hit.SchemaObject.BaseIdentifier.Value;
        return hit;
    }

    string Update(UpdateSpecification up)
    {
        string where = up.WhereClause != null ? R(up.WhereClause.SearchCondition) : "1=1";
        var hit = TargetInFrom(up.Target, up.FromClause, out var alias);
        if (up.FromClause == null)
            return "UPDATE " + TableName(((NamedTableReference)up.Target).SchemaObject) + " SET " + SetList(up.SetClauses) + " WHERE " + where;
        string from = string.Join(", ", up.FromClause.TableReferences.Select(R));
        if (hit == null)
            return "UPDATE " + TableName(((NamedTableReference)up.Target).SchemaObject) + " SET " + SetList(up.SetClauses) + " FROM " + from + " WHERE " + where;
        var sets = up.SetClauses.Cast<AssignmentSetClause>().ToList();
        string cols = string.Join(", ", sets.Select(a => Q(a.Column.MultiPartIdentifier.Identifiers[^1].Value)));
        string vals = string.Join(", ", sets.Select(AssignValue));
        string a = Q(alias);
        // column names in the SET values that are unqualified refer to the FROM tables, as in T-SQL
        return $"UPDATE {TableName(hit.SchemaObject)} AS \"__u\" SET {(sets.Count > 1 ? "(" + cols + ")" : cols)} = (SELECT {vals} FROM {from} WHERE ({where}) AND {a}.rowid = \"__u\".rowid LIMIT 1) WHERE \"__u\".rowid IN (SELECT {a}.rowid FROM {from} WHERE {where})";
    }

    string Delete(DeleteSpecification de)
    {
        string where = de.WhereClause != null ? " WHERE " + R(de.WhereClause.SearchCondition) : "";
        var hit = TargetInFrom(de.Target, de.FromClause, out var alias);
        if (de.FromClause == null) return "DELETE FROM " + TableName(((NamedTableReference)de.Target).SchemaObject) + where;
        string from = string.Join(", ", de.FromClause.TableReferences.Select(R));
        if (hit == null)
        {
            var tn = TableName(((NamedTableReference)de.Target).SchemaObject);
            return $"DELETE FROM {tn} WHERE rowid IN (SELECT {tn}.rowid FROM {tn}, {from}{where})";
        }
        return $"DELETE FROM {TableName(hit.SchemaObject)} WHERE rowid IN (SELECT {Q(alias)}.rowid FROM {from}{where})";
    }

    /// <summary>PIVOT (agg(v) FOR col IN ([a],[b])) -> conditional aggregation grouped by the other columns.</summary>
    string Pivot(PivotedTableReference pv)
    {
        var src = R(pv.TableReference);
        var srcCols = s.ColumnsOf("SELECT * FROM " + src + " LIMIT 0");
        var pcol = pv.PivotColumn.MultiPartIdentifier.Identifiers[^1].Value;
        var vcols = pv.ValueColumns.Select(v => v.MultiPartIdentifier.Identifiers[^1].Value).ToList();
        var agg = pv.AggregateFunctionIdentifier.Identifiers[^1].Value;
        var group = srcCols.Where(c => !c.Equals(pcol, StringComparison.OrdinalIgnoreCase) && !vcols.Any(v => v.Equals(c, StringComparison.OrdinalIgnoreCase))).ToList();
        var sel = new List<string>(group.Select(Q));
        foreach (var inCol in pv.InColumns)
            sel.Add($"{agg}(CASE WHEN {Q(pcol)} = {Lit(inCol.Value)} THEN {Q(vcols[0])} END) AS {Q(inCol.Value)}");
        return "(SELECT " + string.Join(", ", sel) + " FROM " + src + (group.Count > 0 ? " GROUP BY " + string.Join(", ", group.Select(Q)) : "") + ") AS " + Q(pv.Alias?.Value ?? "pvt");
    }

    // ---------------- type inference ----------------
    int inferDepth;
    public SqlT ColType(string qualifier, string col)
    {
        if (inferDepth > 8) return null;
        inferDepth++;
        try { return ColType1(qualifier, col); } finally { inferDepth--; }
    }
    SqlT ColType1(string qualifier, string col)
    {
        foreach (var t in tables)
        {
            string al = t.Alias?.Value ?? t.SchemaObject.BaseIdentifier.Value;
            if (qualifier != null && !al.Equals(qualifier, StringComparison.OrdinalIgnoreCase)) continue;
            var cols = s.TableCols(t.SchemaObject);
            if (cols != null && cols.TryGetValue(col, out var ty)) return ty;
        }
        foreach (var d in derived)
        {
            if (qualifier != null && !string.Equals(d.Alias?.Value, qualifier, StringComparison.OrdinalIgnoreCase)) continue;
            var q = First(d.QueryExpression);
            var el = q?.SelectElements.OfType<SelectScalarExpression>().FirstOrDefault(e => string.Equals(ElementName(e), col, StringComparison.OrdinalIgnoreCase));
            if (el != null) return Infer(el.Expression);
        }
        // a pivoted column has the type of its aggregate over the value column
        foreach (var pv in pivots)
        {
            if (qualifier != null && !string.Equals(pv.Alias?.Value, qualifier, StringComparison.OrdinalIgnoreCase)) continue;
            if (!pv.InColumns.Any(c => c.Value.Equals(col, StringComparison.OrdinalIgnoreCase))) continue;
            var agg = new FunctionCall { FunctionName = pv.AggregateFunctionIdentifier.Identifiers[^1] };
            agg.Parameters.Add(pv.ValueColumns[0]);
            return Infer(agg);
        }
        return null;
    }
    public static QuerySpecification First(QueryExpression q) => q switch
    {
        QuerySpecification qs => qs, BinaryQueryExpression b => First(b.FirstQueryExpression), QueryParenthesisExpression p => First(p.QueryExpression), _ => null
    };
    public static string ElementName(SelectScalarExpression e) =>
        e.ColumnName?.Value ?? (e.Expression is ColumnReferenceExpression c && c.MultiPartIdentifier != null ? c.MultiPartIdentifier.Identifiers[^1].Value : null);

    static readonly string[] Prec = { "bit", "tinyint", "smallint", "int", "bigint", "decimal", "real", "float" };
    public SqlT Infer(ScalarExpression e)
    {
        switch (e)
        {
            case null: return null;
            case ColumnReferenceExpression cr when cr.MultiPartIdentifier != null:
                {
                    var ids = cr.MultiPartIdentifier.Identifiers;
                    return ColType(ids.Count > 1 ? ids[^2].Value : null, ids[^1].Value);
                }
            case VariableReference v: return s.GetVar(v.Name)?.T;
            case IntegerLiteral il: return long.TryParse(il.Value, out var lv) && lv > int.MaxValue ? new SqlT("decimal", il.Value.Length, 0) : SqlT.Int;
            case NumericLiteral nl: { var p = nl.Value.Replace("-", ""); int dot = p.IndexOf('.'); int sc = dot < 0 ? 0 : p.Length - dot - 1; return new SqlT("decimal", Math.Max(p.Replace(".", "").Length, sc + 1), sc); }
            case RealLiteral: return SqlT.Float;
            case StringLiteral: return new SqlT("nvarchar", len: 4000);
            case ParenthesisExpression pe: return Infer(pe.Expression);
            case UnaryExpression ue: return Infer(ue.Expression);
            case CastCall c: return SqlT.Parse(Text(c.DataType).Replace("[", "").Replace("]", ""));
            case ConvertCall c: return SqlT.Parse(Text(c.DataType).Replace("[", "").Replace("]", ""));
            case TryCastCall c: return SqlT.Parse(Text(c.DataType).Replace("[", "").Replace("]", ""));
            case TryConvertCall c: return SqlT.Parse(Text(c.DataType).Replace("[", "").Replace("]", ""));
            case LeftFunctionCall or RightFunctionCall: return SqlT.NVarChar;
            case ParameterlessCall: return SqlT.DateTimeT;
            // Every @@ global is typed int here, though SQL Server types some, such as @@VERSION
            // and @@SERVERNAME, as nvarchar.
            case GlobalVariableExpression: return SqlT.Int;
            case SearchedCaseExpression sc: return sc.WhenClauses.Select(w => Infer(w.ThenExpression)).FirstOrDefault(t => t != null) ?? Infer(sc.ElseExpression);
            case SimpleCaseExpression sc: return sc.WhenClauses.Select(w => Infer(w.ThenExpression)).FirstOrDefault(t => t != null) ?? Infer(sc.ElseExpression);
            case IIfCall ii: return Infer(ii.ThenExpression) ?? Infer(ii.ElseExpression);
            case CoalesceExpression co: return co.Expressions.Select(Infer).FirstOrDefault(t => t != null);
            case NullIfExpression ni: return Infer(ni.FirstExpression);
            case ScalarSubquery sq: { var q = First(sq.QueryExpression); return q?.SelectElements.FirstOrDefault() is SelectScalarExpression se ? Infer(se.Expression) : null; }
            case BinaryExpression be:
                {
                    var a = Infer(be.FirstExpression); var b = Infer(be.SecondExpression);
                    if (be.BinaryExpressionType == BinaryExpressionType.Add && (a?.IsString == true || b?.IsString == true))
                        return a?.IsNumeric == true ? a : b?.IsNumeric == true ? b : SqlT.NVarChar; // '1' + 1 is an int
                    if (a == null || b == null) return a ?? b;
                    if (a.IsDate) return a;
                    if (!a.IsNumeric || !b.IsNumeric) return a.IsNumeric ? a : b.IsNumeric ? b : SqlT.NVarChar;
                    if (a.N == "bit") a = SqlT.Int; if (b.N == "bit") b = SqlT.Int;
                    var hi = Array.IndexOf(Prec, a.N) >= Array.IndexOf(Prec, b.N) ? a : b;
                    if (hi.N != "decimal") return hi;
                    var da = a.N == "decimal" ? a : new SqlT("decimal", a.N == "bigint" ? 19 : 10, 0);
                    var db = b.N == "decimal" ? b : new SqlT("decimal", b.N == "bigint" ? 19 : 10, 0);
                    int sc = be.BinaryExpressionType switch
                    {
                        BinaryExpressionType.Multiply => da.S + db.S,
                        BinaryExpressionType.Divide => Math.Max(6, da.S + db.P + 1),
                        _ => Math.Max(da.S, db.S)
                    };
                    int p = be.BinaryExpressionType switch
                    {
                        BinaryExpressionType.Multiply => da.P + db.P + 1,
                        BinaryExpressionType.Divide => da.P - da.S + db.S + sc,
                        _ => Math.Max(da.S, db.S) + Math.Max(da.P - da.S, db.P - db.S) + 1
                    };
                    if (p > 38) { sc = Math.Max(Math.Min(sc, 6), sc - (p - 38)); p = 38; }
                    return new SqlT("decimal", p, Math.Min(sc, p));
                }
            case FunctionCall fc:
                {
                    string n = fc.FunctionName.Value.ToUpperInvariant();
                    SqlT a0() => fc.Parameters.Count > 0 ? Infer(fc.Parameters[0]) : null;
                    switch (n)
                    {
                        case "COUNT": case "LEN": case "CHARINDEX": case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY":
                        case "ISDATE": case "ISNUMERIC": case "OBJECT_ID": case "DATALENGTH": case "PATINDEX": case "DB_ID": case "ERROR_NUMBER": return SqlT.Int;
                        case "COUNT_BIG": case "ROW_NUMBER": case "RANK": case "DENSE_RANK": case "NTILE": case "DATEDIFF_BIG": return SqlT.Of("bigint");
                        case "GETDATE": case "SYSDATETIME": case "GETUTCDATE": return SqlT.DateTimeT;
                        case "DATEADD": return fc.Parameters.Count > 2 && Infer(fc.Parameters[2]) is { IsDate: true } dt ? dt : SqlT.DateTimeT;
                        case "SUM":
                            {
                                var t = a0(); if (t == null) return null;
                                if (t.N is "int" or "smallint" or "tinyint" or "bit") return SqlT.Int;
                                if (t.N == "decimal") return new SqlT("decimal", 38, t.S);
                                return t;
                            }
                        case "AVG":
                            {
                                var t = a0(); if (t == null) return null;
                                if (t.N is "smallint" or "tinyint" or "bit") return SqlT.Int;
                                if (t.N == "decimal") return new SqlT("decimal", 38, Math.Max(6, t.S));
                                return t;
                            }
                        case "MIN": case "MAX": case "ABS": case "FLOOR": case "CEILING": case "ROUND": case "LAG": case "LEAD": case "FIRST_VALUE": case "LAST_VALUE":
                            return a0();
                        case "ISNULL": return a0() ?? (fc.Parameters.Count > 1 ? Infer(fc.Parameters[1]) : null);
                        case "POWER": case "SQRT": case "RAND": case "LOG": case "EXP": return SqlT.Float;
                        case "SCOPE_IDENTITY": case "IDENT_CURRENT": return new SqlT("decimal", 38, 0);
                        case "FULLTEXTSERVICEPROPERTY": return SqlT.Int;
                        // Functions not listed default to nvarchar, so unlisted numeric functions
                        // such as SIGN are typed as text here. SQL Server gives SIGN the type of
                        // its argument.
                        default: return SqlT.NVarChar;
                    }
                }
        }
        return null;
    }
}

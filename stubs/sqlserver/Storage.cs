// Replacement for the company's SQL Server (not the real one): storage. One SQLite file per
// catalog in the data folder; RALNEZOStartup is made from startup.sql and every other catalog
// (a company) from company.sql when it is first opened. Statements run here, and their results
// are typed for TDS from the stored values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Keeps one SQLite file per catalog in the data folder and runs single statements on a
    /// connection, reading every row into memory and picking one TDS column type per column from
    /// the declared type and the values found. A missing catalog is built from an embedded SQL
    /// script, inside a transaction on a temporary file, before the file is moved into place.
    /// SQLite errors are mapped to SQL Server error numbers where the message has an obvious match.
    /// </summary>
    public enum ColType { Int, BigInt, Float, Bit, DateTime, NVarChar, VarBinary }

    /// <summary>What one statement gave: a result set (Names/Types/Rows) or only a row count.</summary>
    public sealed class StatementResult
    {
        public string[] Names;
        public ColType[] Types;
        public List<object[]> Rows;
        public long Count = -1;      // rows affected (INSERT/UPDATE/DELETE) or returned (SELECT); -1: none
        public ushort CurCmd;        // TDS DONE CurCmd: 0xC1 select, 0xC3 insert, 0xC4 delete, 0xC5 update
    }

    public sealed class Storage
    {
        public const string StartupCatalog = "RALNEZOStartup";
        static readonly string[] SystemCatalogs = { "master", "tempdb", "model", "msdb" };
        static readonly Regex ValidName = new Regex(@"^[A-Za-z0-9_][A-Za-z0-9_\-. ]{0,99}$");

        readonly string folder;
        readonly object gate = new object();
        readonly Dictionary<string, string> paths = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Storage(string dataFolder)
        {
            folder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(folder);
        }

        public string Folder => folder;

        /// <summary>An open (pooled) connection to the catalog, creating the catalog first if needed.</summary>
        public SqliteConnection Open(string catalog)
        {
            var c = new SqliteConnection(ConnectionString(PathOf(catalog)));
            c.Open();
            return c;
        }

        static string ConnectionString(string path) =>
            new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadWriteCreate, Pooling = true, DefaultTimeout = 30 }.ToString();

        /// <summary>The catalog's file (names match case-insensitively), created from its template on first use.</summary>
        public string PathOf(string catalog)
        {
            if (catalog == null || !ValidName.IsMatch(catalog) || catalog.Contains(".."))
                throw new TdsException(4060, "Cannot open database \"" + catalog + "\" requested by the login. The login failed.", 11);
            lock (gate)
            {
                if (paths.TryGetValue(catalog, out var known)) return known;
                string path = Directory.EnumerateFiles(folder, "*.db")
                    .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), catalog, StringComparison.OrdinalIgnoreCase));
                if (path == null)
                {
                    path = Path.Combine(folder, catalog + ".db");
                    string tmp = path + ".new";
                    File.Delete(tmp);
                    string template = TemplateFor(catalog);
                    using (var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = tmp, Pooling = false }.ToString()))
                    {
                        c.Open();
                        using var tx = c.BeginTransaction();
                        using var cmd = c.CreateCommand();
                        cmd.Transaction = tx;
                        cmd.CommandText = template;
                        if (template.Trim().Length > 0) cmd.ExecuteNonQuery();
                        tx.Commit();
                    }
                    File.Move(tmp, path);
                    using (var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString()))
                    {
                        c.Open();
                        using var cmd = c.CreateCommand();
                        cmd.CommandText = "PRAGMA journal_mode=WAL";
                        cmd.ExecuteNonQuery();
                    }
                }
                paths[catalog] = path;
                return path;
            }
        }

        static string TemplateFor(string catalog)
        {
            // master, tempdb, model and msdb are created here as empty SQLite files, so none of
            // the system views or procedures that SQL Server keeps in them exist.
            if (SystemCatalogs.Contains(catalog, StringComparer.OrdinalIgnoreCase)) return "";
            string name = string.Equals(catalog, StartupCatalog, StringComparison.OrdinalIgnoreCase) ? "startup.sql" : "company.sql";
            using var s = typeof(Storage).Assembly.GetManifestResourceStream(name)
                ?? throw new InvalidOperationException("missing embedded " + name);
            using var r = new StreamReader(s);
            return r.ReadToEnd();
        }

        /// <summary>Closes the pooled SQLite connections of every catalog this instance opened.</summary>
        public void ClearPools()
        {
            lock (gate)
                foreach (var p in paths.Values)
                    using (var c = new SqliteConnection(ConnectionString(p))) SqliteConnection.ClearPool(c);
        }

        /// <summary>Loads a file of SQL into catalogs: each section starts with a line
        /// "-- catalog: NAME"; its statements go through the same T-SQL rewriting as the client's.</summary>
        public void Load(string file)
        {
            string catalog = null;
            var text = new System.Text.StringBuilder();
            foreach (string line in File.ReadAllLines(file).Append("-- catalog: "))
            {
                var m = Regex.Match(line, @"^\s*--\s*catalog:\s*(\S*)\s*$", RegexOptions.IgnoreCase);
                if (!m.Success) { text.AppendLine(line); continue; }
                if (catalog != null && text.ToString().Trim().Length > 0)
                {
                    using var c = Open(catalog);
                    using var tx = c.BeginTransaction();
                    foreach (string stmt in TSql.Translate(text.ToString()).Statements)
                    {
                        try { Run(c, stmt, null, tx); }
                        catch (Exception e) { throw new InvalidOperationException(catalog + ": " + ToTds(e).Message + "\n" + stmt, e); }
                    }
                    tx.Commit();
                }
                catalog = m.Groups[1].Value;
                text.Clear();
            }
        }

        // ---------------------------------------------------------------- running a statement

        public static StatementResult Run(SqliteConnection c, string stmt, IList<KeyValuePair<string, object>> parms, SqliteTransaction tx = null)
        {
            using var cmd = c.CreateCommand();
            cmd.Transaction = tx;
            cmd.CommandText = stmt;
            if (parms != null)
                foreach (var p in parms)
                    if (stmt.IndexOf(p.Key, StringComparison.Ordinal) >= 0)
                        cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
            var res = new StatementResult();
            string verb = Regex.Match(stmt, @"^\s*(\w+)").Groups[1].Value.ToUpperInvariant();
            res.CurCmd = verb switch { "SELECT" or "WITH" or "VALUES" => 0xC1, "INSERT" or "REPLACE" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
            SqliteDataReader r;
            try { r = cmd.ExecuteReader(); }
            catch (InvalidOperationException e) when (e.Message.StartsWith("Must add values", StringComparison.Ordinal))
            {
                string code = Regex.Replace(stmt, "'([^']|'')*'", "''");
                var missing = Regex.Matches(code, @"@\w+").Select(m => m.Value)
                    .FirstOrDefault(v => parms == null || !parms.Any(p => string.Equals(p.Key, v, StringComparison.OrdinalIgnoreCase)));
                throw new TdsException(137, "Must declare the scalar variable \"" + (missing ?? "@") + "\".");
            }
            using var reader = r;
            if (r.FieldCount == 0)
            {
                if (res.CurCmd >= 0xC3) res.Count = Math.Max(0, r.RecordsAffected);
                return res;
            }
            int n = r.FieldCount;
            res.Names = new string[n];
            var decl = new string[n];
            for (int i = 0; i < n; i++)
            {
                res.Names[i] = r.GetName(i);
                // a declared type, or for expressions the first row's storage class, which is ignored
                try { decl[i] = r.GetDataTypeName(i); } catch (Exception) { decl[i] = null; }
                if (decl[i] is "INTEGER" or "REAL" or "TEXT" or "BLOB") decl[i] = null;
            }
            res.Rows = new List<object[]>();
            while (r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                res.Rows.Add(row);
            }
            res.Types = new ColType[n];
            for (int i = 0; i < n; i++) res.Types[i] = ChooseType(decl[i], res.Rows, i);
            res.Count = res.Rows.Count;
            return res;
        }

        /// <summary>One TDS type per column: from the declared type where there is one, else from
        /// the values (all integers: int; numbers: float; any text: nvarchar).</summary>
        static ColType ChooseType(string decl, List<object[]> rows, int col)
        {
            string d = (decl ?? "").ToUpperInvariant();
            bool any = false, allLong = true, allNum = true, allBlob = true, allBit = true;
            long min = 0, max = 0;
            foreach (var row in rows)
            {
                object v = row[col];
                if (v == null) continue;
                any = true;
                if (v is long l) { min = Math.Min(min, l); max = Math.Max(max, l); if (l != 0 && l != 1) allBit = false; allBlob = false; }
                else if (v is double) { allLong = false; allBit = false; allBlob = false; }
                else if (v is byte[]) { allLong = false; allNum = false; allBit = false; }
                else { allLong = false; allNum = false; allBit = false; allBlob = false; }
            }
            bool isDate = d.Contains("DATE") || d.Contains("TIME");
            if (!any)
            {
                if (isDate) return ColType.DateTime;
                if (d == "BIT") return ColType.Bit;
                if (d.Contains("INT")) return ColType.Int;
                // Declared NUMERIC, DECIMAL and MONEY columns go out as float, whereas SQL Server
                // sends decimal and money values as exact types.
                if (d.Contains("REAL") || d.Contains("FLOA") || d.Contains("DOUB") || d.Contains("NUM") || d.Contains("DEC") || d.Contains("MONEY")) return ColType.Float;
                if (d.Contains("BLOB") || d.Contains("BINARY") || d.Contains("IMAGE")) return ColType.VarBinary;
                return ColType.NVarChar;
            }
            if (allBlob) return ColType.VarBinary;
            if (isDate && rows.All(r => r[col] == null || (r[col] is string s && TSql.TryParseDate(s, out _)))) return ColType.DateTime;
            if (d.Contains("CHAR") || d.Contains("TEXT") || d.Contains("CLOB")) return ColType.NVarChar;
            if (d == "BIT" && allBit) return ColType.Bit;
            if (allLong && !d.Contains("REAL") && !d.Contains("FLOA") && !d.Contains("DOUB") && !d.Contains("NUM") && !d.Contains("DEC") && !d.Contains("MONEY"))
                return min >= int.MinValue && max <= int.MaxValue ? ColType.Int : ColType.BigInt;
            if (allNum) return ColType.Float;
            return ColType.NVarChar;
        }

        /// <summary>A value as the column's TDS type carries it.</summary>
        public static object Coerce(object v, ColType t)
        {
            if (v == null) return null;
            switch (t)
            {
                case ColType.Int: return (int)(long)v;
                case ColType.BigInt: return (long)v;
                case ColType.Bit: return (long)v != 0;
                case ColType.Float: return v is long l ? (double)l : (double)v;
                case ColType.DateTime: TSql.TryParseDate((string)v, out DateTime d); return d;
                case ColType.VarBinary: return (byte[])v;
                default:
                    return v switch
                    {
                        string s => s,
                        double dbl => dbl.ToString(CultureInfo.InvariantCulture),
                        long lg => lg.ToString(CultureInfo.InvariantCulture),
                        byte[] b => "0x" + Convert.ToHexString(b),
                        _ => System.Convert.ToString(v, CultureInfo.InvariantCulture),
                    };
            }
        }

        // ---------------------------------------------------------------- errors

        /// <summary>SQLite's complaint in SQL Server's words where there is an obvious match.</summary>
        public static TdsException ToTds(Exception e)
        {
            if (e is TdsException t) return t;
            string msg = e.Message;
            if (e is SqliteException se)
            {
                var m0 = Regex.Match(se.Message, @"^SQLite Error \d+: '(.*)'\.?$", RegexOptions.Singleline);
                msg = m0.Success ? m0.Groups[1].Value : se.Message;
            }
            Match m;
            if ((m = Regex.Match(msg, @"^no such table: (?:\w+\.)?(.+)$")).Success) return new TdsException(208, "Invalid object name '" + m.Groups[1].Value + "'.");
            if ((m = Regex.Match(msg, @"^no such column: (.+)$")).Success) return new TdsException(207, "Invalid column name '" + m.Groups[1].Value + "'.");
            if ((m = Regex.Match(msg, @"^table (\S+) already exists$")).Success) return new TdsException(2714, "There is already an object named '" + m.Groups[1].Value.Trim('"', '[', ']') + "' in the database.");
            if ((m = Regex.Match(msg, "^near \"(.*)\": syntax error$", RegexOptions.Singleline)).Success) return new TdsException(102, "Incorrect syntax near '" + m.Groups[1].Value + "'.");
            if (msg.Contains("incomplete input")) return new TdsException(102, "Incorrect syntax near the end of the batch.");
            if ((m = Regex.Match(msg, @"^NOT NULL constraint failed: (\w+)\.(\w+)$")).Success)
                return new TdsException(515, "Cannot insert the value NULL into column '" + m.Groups[2].Value + "', table '" + m.Groups[1].Value + "'; column does not allow nulls. INSERT fails.");
            // Every UNIQUE failure becomes 2627 with SQLite's own text inside, whereas SQL Server
            // gives 2601 for a unique index and names the constraint and the duplicate key value.
            if (msg.StartsWith("UNIQUE constraint failed", StringComparison.Ordinal)) return new TdsException(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key (" + msg + ").");
            return new TdsException(50000, msg);
        }
    }
}

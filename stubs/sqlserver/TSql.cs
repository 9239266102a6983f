// Replacement for the company's SQL Server (not the real one): turns the T-SQL the app sends
// into SQLite SQL. Plain regex rewrites over the statement text, with string literals and
// comments set aside first so that nothing inside a literal is touched.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>An error that goes back to the client as a TDS ERROR token.</summary>
    public sealed class TdsException : Exception
    {
        public int Number { get; }
        public byte Class { get; }
        public TdsException(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    public static class TSql
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        const char LitOpen = '\u0001', LitClose = '\u0002';
        static readonly Regex LitRef = new Regex("\u0001(\\d+)\u0002");

        /// <summary>One batch turned into SQLite statements, in order.</summary>
        public sealed class Batch
        {
            public List<string> Statements = new List<string>();
        }

        /// <summary>Rewrites a T-SQL batch and splits it at top-level semicolons.</summary>
        /// <param name="paramNames">names of the parameters that come with the batch (sp_executesql), so
        /// that @names in the text take their spelling (SQL Server matches them case-insensitively)</param>
        public static Batch Translate(string sql, ICollection<string> paramNames = null)
        {
            var lits = new List<string>();
            string code = Protect(sql, lits);
            var batch = new Batch();
            foreach (string piece in SplitTopLevel(code))
            {
                if (piece.Trim().Length == 0) continue;
                string s = RewriteStatement(piece, lits, paramNames);
                s = Restore(s, lits).Trim();
                if (s.Length > 0) batch.Statements.Add(s);
            }
            return batch;
        }

        // ---------------------------------------------------------------- literals and comments

        /// <summary>Replaces 'literals' by \u0001n\u0002 (N'..' loses its N) and drops comments.</summary>
        static string Protect(string sql, List<string> lits)
        {
            var sb = new StringBuilder(sql.Length);
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    var lit = new StringBuilder();
                    i++;
                    while (true)
                    {
                        if (i >= sql.Length) throw new TdsException(105, "Unclosed quotation mark after the character string '" + lit + "'.");
                        if (sql[i] == '\'')
                        {
                            if (i + 1 < sql.Length && sql[i + 1] == '\'') { lit.Append('\''); i += 2; continue; }
                            i++;
                            break;
                        }
                        lit.Append(sql[i++]);
                    }
                    // N'...' : drop the N when it stands alone before the quote
                    if (sb.Length > 0 && (sb[sb.Length - 1] == 'N' || sb[sb.Length - 1] == 'n') &&
                        (sb.Length == 1 || !IsIdentChar(sb[sb.Length - 2])))
                        sb.Length--;
                    sb.Append(LitOpen).Append(lits.Count).Append(LitClose);
                    lits.Add(lit.ToString());
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    sb.Append(' ');
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 2;
                    sb.Append(' ');
                }
                else if (c == '"' || c == '[')
                {
                    char close = c == '"' ? '"' : ']';
                    int end = sql.IndexOf(close, i + 1);
                    if (end < 0) end = sql.Length - 1;
                    sb.Append(sql, i, end - i + 1);
                    i = end + 1;
                }
                else { sb.Append(c); i++; }
            }
            return sb.ToString();
        }

        static bool IsIdentChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';

        /// <summary>
        /// Every literal that starts like 14-Dec-2026 becomes 2026-12-14 00:00:00, whatever column
        /// or function receives it. Such text inserted into an nvarchar column is therefore stored
        /// changed, unlike in SQL Server, which keeps text as it was sent.
        /// </summary>
        static string Restore(string code, List<string> lits) =>
            LitRef.Replace(code, m => "'" + NormalizeText(lits[int.Parse(m.Groups[1].Value)]).Replace("'", "''") + "'");

        static string AddLiteral(List<string> lits, string value)
        {
            lits.Add(value);
            return LitOpen + (lits.Count - 1).ToString(CultureInfo.InvariantCulture) + LitClose;
        }

        static bool TryLiteral(string expr, List<string> lits, out string value)
        {
            var m = Regex.Match(expr, "^\\s*\u0001(\\d+)\u0002\\s*$");
            value = m.Success ? lits[int.Parse(m.Groups[1].Value)] : null;
            return m.Success;
        }

        /// <summary>
        /// Statements are split only at semicolons outside parentheses. SQL Server does not need
        /// the semicolons, so two statements written without one stay a single piece here.
        /// </summary>
        static IEnumerable<string> SplitTopLevel(string code)
        {
            int depth = 0, start = 0;
            for (int i = 0; i < code.Length; i++)
            {
                char c = code[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == '[' || c == '"')
                {
                    int end = code.IndexOf(c == '[' ? ']' : '"', i + 1);
                    if (end > 0) i = end;
                }
                else if (c == ';' && depth <= 0)
                {
                    yield return code.Substring(start, i - start);
                    start = i + 1;
                }
            }
            yield return code.Substring(start);
        }

        // ---------------------------------------------------------------- one statement

        static string RewriteStatement(string s, List<string> lits, ICollection<string> paramNames)
        {
            // names and storage clauses SQLite has no use for
            s = Regex.Replace(s, @"(\[dbo\]|\bdbo)\s*\.\s*", "", I);
            s = Regex.Replace(s, @"\b(TEXTIMAGE_)?ON\s+\[PRIMARY\]", " ", I);
            s = Regex.Replace(s, @"\bINSERT\s+(?!INTO\b|OR\b)(?=[\[\w])", "INSERT INTO ", I);
            s = Regex.Replace(s, @"\bDELETE\s+(?!FROM\b)(?=[\[\w])", "DELETE FROM ", I);

            // CREATE TABLE: identity columns, case-insensitive text as SQL Server's default collation
            if (Regex.IsMatch(s, @"^\s*(CREATE|ALTER)\s+TABLE\b", I))
            {
                // The seed and step in IDENTITY(seed, step) are dropped, so IDENTITY(100,5)
                // numbers rows 1, 2, 3 as SQLite's AUTOINCREMENT does, where SQL Server gives 100,
                // 105, 110.
                s = Regex.Replace(s, @"(\[[^\]]+\]|\b\w+)\s+\[?(big|small|tiny)?int\]?\s+IDENTITY\b(\s*\(\s*-?\d+\s*,\s*-?\d+\s*\))?", "$1 INTEGER PRIMARY KEY AUTOINCREMENT", I);
                s = Regex.Replace(s, @"\bCOLLATE\s+\w+_CI_\w*", "COLLATE NOCASE", I);
                // A case-sensitive collation is removed, and the next step then marks the column
                // COLLATE NOCASE. The column therefore compares case-insensitively, unlike in SQL
                // Server.
                s = Regex.Replace(s, @"\bCOLLATE\s+\w+_CS_\w*", "", I);
                s = Regex.Replace(s, @"((?>\[?\b(?:n?varchar|n?char|n?text|sysname)\b\]?(?:\s*\(\s*\d+\s*\))?))(?!\s*COLLATE)", "$1 COLLATE NOCASE", I);
                s = Regex.Replace(s, @"(PRIMARY KEY AUTOINCREMENT)(\s+NOT\s+NULL)?\s+PRIMARY\s+KEY\b", "$1$2", I);
            }

            // binary constants: 0x0A1B (odd digits get a leading 0, as SQL Server pads them)
            s = Regex.Replace(s, @"(?<![\w@$#.])0x([0-9A-F]*)\b", m => "X'" + (m.Groups[1].Length % 2 == 1 ? "0" : "") + m.Groups[1].Value + "'", I);

            // functions and variables
            s = Regex.Replace(s, @"\bISNULL\s*\(", "IFNULL(", I);
            // datetime('now','localtime') has whole seconds only, where SQL Server's GETDATE
            // carries milliseconds.
            s = Regex.Replace(s, @"\bGETDATE\s*\(\s*\)", "(datetime('now','localtime'))", I);
            s = RewriteCalls(s, "LEFT", a => a.Count == 2 ? "substr(" + a[0] + ",1," + a[1] + ")" : null);
            s = RewriteCalls(s, "DATEADD", a => a.Count == 3 ? DateAdd(a[0], a[1], a[2]) : null);
            s = RewriteCalls(s, "CONVERT", a => Convert(a, lits));
            s = RewriteCalls(s, "CAST", a => a.Count == 1 ? Cast(a[0], lits) : null);

            // 'text' + x  is concatenation in T-SQL
            s = Regex.Replace(s, "(\u0002\\s*)\\+|\\+(\\s*\u0001)", m => m.Groups[1].Success ? m.Groups[1].Value + "||" : "||" + m.Groups[2].Value);

            s = RewriteTop(s);

            // @name takes the spelling of the parameter that was sent
            if (paramNames != null && paramNames.Count > 0)
            {
                var byLower = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var p in paramNames) byLower[p] = p;
                s = Regex.Replace(s, @"@\w+", m => byLower.TryGetValue(m.Value, out var exact) ? exact : m.Value);
            }
            return s;
        }

        /// <summary>SELECT [DISTINCT] TOP n ... becomes SELECT [DISTINCT] ... LIMIT n at the end of
        /// the same (sub)query.</summary>
        static string RewriteTop(string s)
        {
            var re = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(\(\s*(\d+|@\w+)\s*\)|(\d+))(\s+PERCENT)?", I);
            for (Match m = re.Match(s); m.Success; m = re.Match(s))
            {
                // TOP n PERCENT, which SQL Server accepts, is refused here with error 102.
                if (m.Groups[5].Success) throw new TdsException(102, "Incorrect syntax near 'PERCENT'.");
                string n = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
                int depth = 0, end = s.Length;
                for (int i = m.Index + m.Length; i < s.Length; i++)
                {
                    if (s[i] == '(') depth++;
                    else if (s[i] == ')') { if (depth == 0) { end = i; break; } depth--; }
                }
                s = s.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value + " " +
                    s.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd() + " LIMIT " + n + " " + s.Substring(end);
            }
            return s;
        }

        /// <summary>Finds NAME( args ) calls, innermost and last first, and replaces those for which
        /// <paramref name="f"/> returns text.</summary>
        static string RewriteCalls(string s, string name, Func<List<string>, string> f)
        {
            var re = new Regex(@"(?<![\w@.\]])" + name + @"\s*\(", I);
            int searchEnd = s.Length;
            while (true)
            {
                Match last = null;
                foreach (Match m in re.Matches(s))
                    if (m.Index < searchEnd) last = m;
                if (last == null) return s;
                int open = last.Index + last.Length - 1, depth = 0, close = -1;
                var args = new List<string>();
                int argStart = open + 1;
                for (int i = open; i < s.Length; i++)
                {
                    char c = s[i];
                    if (c == '(') depth++;
                    else if (c == ')') { depth--; if (depth == 0) { close = i; break; } }
                    else if (c == ',' && depth == 1) { args.Add(s.Substring(argStart, i - argStart).Trim()); argStart = i + 1; }
                }
                if (close < 0) return s;
                args.Add(s.Substring(argStart, close - argStart).Trim());
                string repl = f(args);
                if (repl == null) { searchEnd = last.Index; continue; }
                s = s.Substring(0, last.Index) + repl + s.Substring(close + 1);
                searchEnd = last.Index;
            }
        }

        /// <summary>
        /// Only style 103 (dd/mm/yyyy) has a format. Any other style, such as 101 (mm/dd/yyyy in
        /// SQL Server), falls back to SQLite's plain text of the value.
        /// </summary>
        static readonly Dictionary<int, string> Styles = new Dictionary<int, string>
        {
            [103] = "%d/%m/%Y",
        };

        /// <summary>CONVERT(type, expr [, style])</summary>
        static string Convert(List<string> a, List<string> lits)
        {
            if (a.Count < 2 || a.Count > 3) return null;
            var t = Regex.Match(a[0], @"^\[?(\w+)\]?\s*(\(\s*(\d+)\s*(,\s*\d+\s*)?\))?$", I);
            if (!t.Success) return null;
            string type = t.Groups[1].Value.ToLowerInvariant();
            string expr = a[1];
            int style = 0;
            if (a.Count == 3 && !int.TryParse(a[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out style)) return null;
            switch (type)
            {
                case "varchar": case "nvarchar": case "char": case "nchar":
                    string text = Styles.TryGetValue(style, out var fmt) ? "strftime('" + fmt + "'," + expr + ")" : "CAST(" + expr + " AS TEXT)";
                    return t.Groups[3].Success ? "substr(" + text + ",1," + t.Groups[3].Value + ")" : text;
                case "datetime": case "smalldatetime": case "datetime2": case "date":
                    return DateExpr(expr, type == "date", lits);
                case "int": case "bigint": case "smallint": case "tinyint": case "bit":
                    return "CAST(" + expr + " AS INTEGER)";
                case "float": case "real": case "decimal": case "numeric": case "money": case "smallmoney":
                    return "CAST(" + expr + " AS REAL)";
                default:
                    return expr;
            }
        }

        /// <summary>CAST(expr AS type): only date and bit types need help.</summary>
        static string Cast(string inner, List<string> lits)
        {
            var m = Regex.Match(inner, @"^(.*)\s+AS\s+\[?(\w+)\]?\s*(\([^)]*\))?\s*$", I | RegexOptions.Singleline);
            if (!m.Success) return null;
            string type = m.Groups[2].Value.ToLowerInvariant();
            if (type == "datetime" || type == "smalldatetime" || type == "datetime2" || type == "date")
                return DateExpr(m.Groups[1].Value, type == "date", lits);
            if (type == "bit") return "CAST(" + m.Groups[1].Value + " AS INTEGER)";
            // Other target types keep the CAST as written, so SQLite's rules apply. CAST(x AS
            // varchar(3)) is not cut to three characters here, although SQL Server would cut it.
            return null;
        }

        static string DateExpr(string expr, bool dateOnly, List<string> lits)
        {
            if (TryLiteral(expr, lits, out string text))
            {
                if (!TryParseDate(text, out DateTime d))
                    throw new TdsException(241, "Conversion failed when converting date and/or time from character string.");
                return AddLiteral(lits, Format(dateOnly ? d.Date : d));
            }
            return dateOnly ? "datetime(date(" + expr + "))" : "datetime(" + expr + ")";
        }

        static string DateAdd(string part, string n, string d)
        {
            string unit;
            switch (part.Trim().ToLowerInvariant())
            {
                case "day": case "dd": case "d": case "dayofyear": case "dy": case "y": case "weekday": case "dw": unit = "days"; break;
                case "week": case "wk": case "ww": return "datetime(" + d + ",((" + n + ")*7)||' days')";
                case "month": case "mm": case "m": unit = "months"; break;
                case "year": case "yy": case "yyyy": unit = "years"; break;
                case "hour": case "hh": unit = "hours"; break;
                case "minute": case "mi": case "n": unit = "minutes"; break;
                case "second": case "ss": case "s": unit = "seconds"; break;
                // Quarter, millisecond and the other date parts that SQL Server allows return null
                // here. The DATEADD call is then left unchanged, and SQLite has no such built-in
                // function to run it.
                default: return null;
            }
            return "datetime(" + d + ",(" + n + ")||' " + unit + "')";
        }

        // ---------------------------------------------------------------- dates

        static readonly string[] Months = { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };
        static readonly string[] MonthNames = { "january", "february", "march", "april", "may", "june", "july", "august", "september", "october", "november", "december" };

        // 14-Dec-2026, 14 - Dec - 2026, 14 Dec 2026, 14/Dec/2026, with an optional time (12-hour with AM/PM, or 24-hour)
        static readonly Regex MonthNameDate = new Regex(
            @"^\s*(\d{1,2})\s*[-/ .]\s*([A-Za-z]{3,9})\s*[-/ .,]\s*(\d{4})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2})(?:\.(\d{1,7}))?)?\s*([AaPp][Mm])?)?\s*$",
            RegexOptions.CultureInvariant);

        /// <summary>A text value in one of the month-name date forms the app sends (dd-MMM-yyyy,
        /// dd - MMM - yyyy, either with a time) becomes
        /// yyyy-MM-dd HH:mm:ss, as SQL Server stores text given to a datetime column. Anything else is kept.</summary>
        public static string NormalizeText(string s) =>
            s != null && s.Length <= 40 && DashDate.IsMatch(s) && TryParseMonthNameDate(s, out DateTime d) ? Format(d) : s;

        static readonly Regex DashDate = new Regex(@"^\s*\d{1,2}\s*-\s*[A-Za-z]{3,9}\s*-\s*\d{4}", RegexOptions.CultureInvariant);

        public static string Format(DateTime d) =>
            d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

        static bool TryParseMonthNameDate(string s, out DateTime d)
        {
            d = default;
            var m = MonthNameDate.Match(s);
            if (!m.Success) return false;
            string mon = m.Groups[2].Value.ToLowerInvariant();
            int month = Array.IndexOf(Months, mon.Length >= 3 ? mon.Substring(0, 3) : mon) + 1;
            if (month == 0 || (mon.Length > 3 && mon != MonthNames[month - 1] && !(month == 9 && mon == "sept"))) return false;
            int day = int.Parse(m.Groups[1].Value), year = int.Parse(m.Groups[3].Value);
            int h = 0, mi = 0, sec = 0;
            double frac = 0;
            if (m.Groups[4].Success)
            {
                h = int.Parse(m.Groups[4].Value); mi = int.Parse(m.Groups[5].Value);
                if (m.Groups[6].Success) sec = int.Parse(m.Groups[6].Value);
                if (m.Groups[7].Success) frac = double.Parse("0." + m.Groups[7].Value, CultureInfo.InvariantCulture);
                if (m.Groups[8].Success)
                {
                    if (h < 1 || h > 12) return false;
                    bool pm = char.ToLowerInvariant(m.Groups[8].Value[0]) == 'p';
                    h = h % 12 + (pm ? 12 : 0);
                }
            }
            if (year < 1753 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month) || h > 23 || mi > 59 || sec > 59) return false;
            d = new DateTime(year, month, day, h, mi, sec).AddMilliseconds(Math.Round(frac * 1000));
            return true;
        }

        /// <summary>Text to a date the way CONVERT(DATETIME, text, style) takes it: the month-name
        /// forms, ISO forms, yyyy.MM.dd, yyyyMMdd, and dd/MM/yyyy.</summary>
        public static bool TryParseDate(string s, out DateTime d)
        {
            if (TryParseMonthNameDate(s, out d)) return true;
            string[] formats =
            {
                "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
                "yyyy.MM.dd", "yyyy.MM.dd HH:mm:ss", "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "yyyyMMdd", "yyyyMMdd HH:mm:ss",
                "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "dd-MM-yyyy", "dd-MM-yyyy HH:mm:ss", "dd.MM.yyyy",
            };
            return DateTime.TryParseExact(s.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d);
        }
    }
}

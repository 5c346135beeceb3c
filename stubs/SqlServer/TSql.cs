// A stand-in for Microsoft SQL Server: splits a T-SQL batch into statements and rewrites the
// T-SQL that the project's code sends into SQLite's dialect. String literals are masked while
// rewriting, so nothing inside a literal is ever changed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>
    /// Turns a T-SQL batch into statements that SQLite can run. Split swaps each string literal for
    /// an index token into the literals list, and Rewrite edits one such masked statement, so the
    /// same list has to reach Unmask and Name. SQL Server parses by grammar and never sees GO,
    /// which is a client-tool separator, but this splits at GO lines and at any line starting with
    /// a listed keyword.
    /// </summary>
    internal static class TSql
    {
        private const RegexOptions Ci = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        private static readonly Regex LiteralToken = new Regex("\u0001(\\d+)\u0002");
        private static readonly HashSet<string> LineStarts = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            { "create", "alter", "drop", "use", "exec", "execute", "declare", "insert", "update", "delete", "print" };
        private const string Now = "strftime('%Y-%m-%d %H:%M:%f','now')";

        /// <summary>
        /// Replaces each string literal by a token (its text kept in <paramref name="literals"/>),
        /// drops comments and the N of N'..', then splits at ';', GO lines and lines that start a
        /// new statement.
        /// </summary>
        public static List<string> Split(string sql, List<string> literals)
        {
            // The N prefix is dropped, so N'x' and 'x' give the same literal here, while SQL
            // Server types the first as nvarchar and the second as varchar.
            var masked = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                // Double-quoted text is masked as a literal, while SQL Server with
                // QUOTED_IDENTIFIER ON reads "x" as an identifier.
                if (c == '\'' || c == '"')
                {
                    int end = i + 1;
                    while (end < sql.Length && (sql[end] != c || (end + 1 < sql.Length && sql[end + 1] == c && ++end > 0))) end++;
                    literals.Add(sql.Substring(i, Math.Min(end + 1, sql.Length) - i));
                    masked.Append('\u0001').Append(literals.Count - 1).Append('\u0002');
                    i = end;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i + 1 < sql.Length && sql[i + 1] != '\n') i++;
                    masked.Append(' ');
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? sql.Length : end + 1;
                    masked.Append(' ');
                }
                else if ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'' && (i == 0 || !IsWordChar(sql[i - 1])))
                {
                }
                else masked.Append(c);
            }

            var statements = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            string text = masked.ToString();
            Action flush = () =>
            {
                if (current.ToString().Trim().Length > 0) statements.Add(current.ToString().Trim());
                current.Clear();
            };
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '(') depth++;
                else if (c == ')') depth--;
                if (c == ';' && depth <= 0)
                {
                    flush();
                    continue;
                }
                if (c == '\n')
                {
                    int lineEnd = text.IndexOf('\n', i + 1);
                    string line = text.Substring(i + 1, (lineEnd < 0 ? text.Length : lineEnd) - i - 1).Trim();
                    if (Regex.IsMatch(line, @"^go(\s+\d+)?$", Ci))
                    {
                        flush();
                        depth = 0;
                        i = lineEnd < 0 ? text.Length : lineEnd - 1;
                        continue;
                    }
                    string word = Regex.Match(line, @"^\w+").Value;
                    if (depth <= 0 && LineStarts.Contains(word) && !Regex.IsMatch(current.ToString(), @"\bon\s*$", Ci))
                        flush();
                }
                current.Append(c);
            }
            flush();
            return statements;
        }

        public static string Unmask(string masked, List<string> literals)
        {
            return LiteralToken.Replace(masked, m => literals[int.Parse(m.Groups[1].Value)]);
        }

        /// <summary>The text of a literal token, or the word itself, without quotes or brackets.</summary>
        public static string Name(string maskedWord, List<string> literals)
        {
            string s = Unmask(maskedWord.Trim(), literals).Trim();
            if (s.Length >= 2 && (s[0] == '\'' || s[0] == '"' || s[0] == '[')) s = s.Substring(1, s.Length - 2).Replace("''", "'");
            return s;
        }

        public static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
        }

        /// <summary>Splits at commas outside parentheses.</summary>
        public static List<string> SplitList(string masked)
        {
            var items = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < masked.Length; i++)
            {
                if (masked[i] == '(') depth++;
                else if (masked[i] == ')') depth--;
                else if (masked[i] == ',' && depth == 0)
                {
                    items.Add(masked.Substring(start, i - start));
                    start = i + 1;
                }
            }
            items.Add(masked.Substring(start));
            return items;
        }

        /// <summary>Index of a keyword outside parentheses, or -1.</summary>
        public static int FindTopLevel(string masked, string keyword, int from = 0)
        {
            int depth = 0;
            for (int i = 0; i < masked.Length; i++)
            {
                if (masked[i] == '(') depth++;
                else if (masked[i] == ')') depth--;
                else if (depth == 0 && i >= from && string.Compare(masked, i, keyword, 0, keyword.Length, StringComparison.OrdinalIgnoreCase) == 0
                         && (i == 0 || !IsWordChar(masked[i - 1])) && (i + keyword.Length >= masked.Length || !IsWordChar(masked[i + keyword.Length])))
                    return i;
            }
            return -1;
        }

        /// <summary>The rewrites from T-SQL to SQLite on one masked statement.</summary>
        public static string Rewrite(string s)
        {
            // dbo.X / [dbo].[X]: SQLite has no schemas.
            s = Regex.Replace(s, @"(?<![\w\]])\[?dbo\]?\.", "", Ci);
            // insert X (...) without INTO.
            s = Regex.Replace(s, @"^(\s*insert)\s+(?!into\b)", "$1 into ", Ci);
            // select top n ... -> select ... limit n
            foreach (Match top in Regex.Matches(s, @"\b(select\s+(?:distinct\s+)?)top\s*(?:\(\s*(\d+|@\w+)\s*\)|(\d+|@\w+))\s", Ci).Cast<Match>().Reverse())
            {
                int end = top.Index + top.Length, depth = 0;
                for (; end < s.Length && depth >= 0; end++) depth += s[end] == '(' ? 1 : s[end] == ')' ? -1 : 0;
                if (depth < 0) end--;
                s = s.Substring(0, top.Index) + top.Groups[1].Value + s.Substring(top.Index + top.Length, end - top.Index - top.Length)
                    + " limit " + top.Groups[2].Value + top.Groups[3].Value + s.Substring(end);
            }
            // nvarchar(max), varbinary(max): SQLite takes no max.
            s = Regex.Replace(s, @"\(\s*max\s*\)", "", Ci);
            // DEFAULT f() needs parentheses in SQLite.
            s = Regex.Replace(s, @"\bdefault\s+(?!\()(\w+\s*\(\s*\))", "default ($1)", Ci);
            // datetime minus a number of days.
            s = Regex.Replace(s, @"\bgetutcdate\s*\(\s*\)\s*-\s*(@\w+|\d+)", "strftime('%Y-%m-%d %H:%M:%f','now','-'||($1)||' days')", Ci);
            s = Regex.Replace(s, @"\bgetutcdate\s*\(\s*\)", Now, Ci);
            s = Regex.Replace(s, @"\bgetdate\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f','now','localtime')", Ci);
            s = Regex.Replace(s, @"\bisnull\s*\(", "ifnull(", Ci);
            // SCOPE_IDENTITY() and @@IDENTITY become one value here, while in SQL Server only
            // @@IDENTITY also sees identities that triggers insert.
            s = Regex.Replace(s, @"\bscope_identity\s*\(\s*\)|@@identity\b", "@__identity", Ci);
            s = Regex.Replace(s, @"@@rowcount\b", "@__rowcount", Ci);
            s = Regex.Replace(s, @"\bdb_name\s*\(\s*\)", "@__dbname", Ci);
            // + next to a string literal is concatenation.
            s = Regex.Replace(s, "(?<=\u0002)\\s*\\+", " ||");
            s = Regex.Replace(s, "\\+\\s*(?=\u0001)", "|| ");
            if (Regex.IsMatch(s, @"^\s*create\s+table\b", Ci)) s = CreateTable(s);
            if (Regex.IsMatch(s, @"^\s*select\b", Ci)) s = NestedJoins(s);
            return s;
        }

        /// <summary>
        /// IDENTITY(1,1) columns become INTEGER PRIMARY KEY AUTOINCREMENT (a separate primary key
        /// on that column is dropped); storage options (CLUSTERED, WITH (...), ON [PRIMARY]) go.
        /// </summary>
        private static string CreateTable(string s)
        {
            int open = s.IndexOf('('), depth = 0, close = -1;
            for (int i = open; i >= 0 && i < s.Length && close < 0; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')' && --depth == 0) close = i;
            }
            if (close < 0) return s;
            var items = SplitList(s.Substring(open + 1, close - open - 1));
            string identity = null;
            for (int i = 0; i < items.Count; i++)
            {
                Match m = Regex.Match(items[i], @"^\s*(\S+)\s+\S+\s+identity\b", Ci);
                if (m.Success)
                {
                    identity = m.Groups[1].Value.Trim('[', ']');
                    // The seed and increment of IDENTITY are ignored and the declared type is
                    // replaced by INTEGER, while SQL Server honours IDENTITY(seed, increment) and
                    // keeps the column's type.
                    items[i] = " " + m.Groups[1].Value + " INTEGER PRIMARY KEY AUTOINCREMENT";
                }
            }
            items = items.Select(StorageOptions).ToList();
            if (identity != null)
                items.RemoveAll(item =>
                {
                    Match pk = Regex.Match(item, @"^\s*(constraint\s+\S+\s+)?primary\s+key\s*\(\s*\[?(\w+)\]?\s*(asc|desc)?\s*\)\s*$", Ci);
                    return pk.Success && string.Equals(pk.Groups[2].Value, identity, StringComparison.OrdinalIgnoreCase);
                });
            return s.Substring(0, open + 1) + string.Join(",", items) + ")" + StorageOptions(s.Substring(close + 1));
        }

        private static string StorageOptions(string s)
        {
            s = Regex.Replace(s, @"\b(non)?clustered\b", "", Ci);
            s = Regex.Replace(s, @"\bwith\s*\([^()]*\)", "", Ci);
            return Regex.Replace(s, @"\b(textimage_)?on\s+\[?primary\]?", "", Ci);
        }

        /// <summary>
        /// T-SQL lets a join's ON follow a nested join (A JOIN B JOIN C ON .. ON ..); SQLite needs
        /// the nested join in parentheses.
        /// </summary>
        private static string NestedJoins(string s)
        {
            int from = FindTopLevel(s, "from");
            if (from < 0) return s;
            var words = new List<KeyValuePair<int, string>>();
            int depth = 0;
            for (int i = from; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (depth == 0 && char.IsLetter(s[i]) && (i == 0 || !IsWordChar(s[i - 1])))
                {
                    string w = Regex.Match(s.Substring(i), @"^\w+").Value.ToLowerInvariant();
                    if (w == "where" || w == "group" || w == "order" || w == "having" || w == "union") break;
                    words.Add(new KeyValuePair<int, string>(i, w));
                    i += w.Length - 1;
                }
            }
            var pending = new Stack<int[]>(); // right operand start, nested flag
            var inserts = new List<KeyValuePair<int, string>>();
            for (int k = 0; k < words.Count; k++)
            {
                if (words[k].Value == "join" && (k == 0 || words[k - 1].Value != "cross"))
                {
                    if (pending.Count > 0) pending.Peek()[1] = 1;
                    pending.Push(new[] { words[k].Key + 4, 0 });
                }
                else if (words[k].Value == "on")
                {
                    if (pending.Count == 0) return s;
                    int[] join = pending.Pop();
                    if (join[1] == 1)
                    {
                        inserts.Add(new KeyValuePair<int, string>(join[0], " ("));
                        inserts.Add(new KeyValuePair<int, string>(words[k].Key, ") "));
                    }
                }
            }
            if (pending.Count > 0) return s;
            foreach (var insert in inserts.OrderByDescending(p => p.Key)) s = s.Insert(insert.Key, insert.Value);
            return s;
        }
    }
}

// Stand-in for SQL Server: rewrites the T-SQL forms that this program and its schema use into SQLite's.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    public static class TSqlTranslator
    {
        private static readonly Regex SelectTop = new Regex(@"\bSELECT\s+TOP\s+", RegexOptions.IgnoreCase);
        private static readonly Regex IsNull = new Regex(@"\bISNULL\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex IdentityColumn = new Regex(@"\bint\s+IDENTITY\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+NOT\s+NULL)?\s+PRIMARY\s+KEY", RegexOptions.IgnoreCase);

        public static string Translate(string sql)
        {
            sql = IdentityColumn.Replace(sql, "INTEGER PRIMARY KEY AUTOINCREMENT");
            sql = sql.Replace("@@IDENTITY", "last_insert_rowid()");
            sql = IsNull.Replace(sql, "ifnull(");
            Match match;
            while ((match = FindOutsideLiterals(SelectTop, sql)) != null)
            {
                sql = MoveTopToLimit(sql, match);
            }
            return sql;
        }

        // SELECT TOP n ... / SELECT TOP (expression) ...  =>  SELECT ... LIMIT n, at the end of that SELECT
        private static string MoveTopToLimit(string sql, Match match)
        {
            int start = match.Index + match.Length;
            int end = start;
            if (sql[start] == '(')
            {
                end = SkipTo(sql, start + 1, true) + 1;
            }
            else
            {
                while (end < sql.Length && !char.IsWhiteSpace(sql[end])) end++;
            }
            string count = sql.Substring(start, end - start);
            string rest = sql.Substring(end);
            int close = SkipTo(rest, 0, false);
            StringBuilder builder = new StringBuilder(sql.Substring(0, match.Index));
            builder.Append("SELECT ").Append(rest.Substring(0, close).TrimEnd());
            builder.Append(" LIMIT ").Append(count).Append(' ').Append(rest.Substring(close));
            return builder.ToString();
        }

        // Position of the ')' that closes the current level (or, with untilClose false, also of a ';' at
        // this level or the end of the text), quoted strings skipped.
        private static int SkipTo(string sql, int i, bool untilClose)
        {
            int depth = 0;
            for (; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    i = sql.IndexOf('\'', i + 1);
                    if (i < 0) return sql.Length;
                }
                else if (c == '(') depth++;
                else if (c == ')' && depth-- == 0) return i;
                else if (c == ';' && depth == 0 && !untilClose) return i;
            }
            return sql.Length;
        }

        private static Match FindOutsideLiterals(Regex regex, string sql)
        {
            foreach (Match match in regex.Matches(sql))
            {
                if (sql.Substring(0, match.Index).Split('\'').Length % 2 == 1) return match;
            }
            return null;
        }
    }
}

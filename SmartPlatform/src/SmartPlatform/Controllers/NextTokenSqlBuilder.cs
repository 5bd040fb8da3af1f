using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SmartPlatform.Controllers
{
    /// <summary>
    /// Builds and runs the next-token query of the nexttoken api: the next n values of the key
    /// column k of table t among the rows the where text v selects. v holds clauses "Name=Value"
    /// joined by '+' (and) or '-' (or); a '+' that reached the server as a space is read as '+'.
    /// Table and column names must be plain names; values go to the query as parameters.
    /// </summary>
    public static class NextTokenSqlBuilder
    {
        static readonly Regex NamePattern = new Regex(@"^[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?$");

        static string QuoteName(string Name)
        {
            string[] Parts = Name.Split('.');
            for (int i = 0; i < Parts.Length; i++)
                Parts[i] = "[" + Parts[i] + "]";
            return string.Join(".", Parts);
        }

        /// <summary>
        /// The WHERE text of v, or null when a clause is not "Name=Value" with a plain name.
        /// </summary>
        public static string Where(SqlOption Option, string v)
        {
            if (string.IsNullOrWhiteSpace(v))
                return string.Empty;
            StringBuilder Result = new StringBuilder();
            int Start = 0;
            string Join = string.Empty;
            for (int i = 0; i <= v.Length; i++)
            {
                if (i < v.Length && v[i] != '+' && v[i] != ' ' && v[i] != '-')
                    continue;
                string Clause = v.Substring(Start, i - Start).Trim();
                if (Clause.Length > 0)
                {
                    int Pos = Clause.IndexOf('=');
                    if (Pos <= 0)
                        return null;
                    string Name = Clause.Substring(0, Pos).Trim();
                    if (!NamePattern.IsMatch(Name))
                        return null;
                    Result.Append(Join).Append(QuoteName(Name)).Append('=').Append(Option.AddParameter(Clause.Substring(Pos + 1).Trim()));
                }
                if (i < v.Length)
                    Join = (v[i] == '-') ? " OR " : " AND ";
                Start = i + 1;
            }
            return Result.ToString();
        }

        /// <summary>
        /// The query: the largest key of the selected rows (0 when there is none).
        /// </summary>
        public static string Build(SqlOption Option, string t, string k, string v)
        {
            if (string.IsNullOrEmpty(t) || string.IsNullOrEmpty(k) || !NamePattern.IsMatch(t) || !NamePattern.IsMatch(k))
                return null;
            string Condition = Where(Option, v);
            if (Condition == null)
                return null;
            return "SELECT ISNULL(MAX(" + QuoteName(k) + "),0) AS Token FROM " + QuoteName(t) + (Condition.Length > 0 ? " WHERE " + Condition : string.Empty);
        }

        /// <summary>
        /// The next n keys (1 to 1000), comma-separated: with a largest key of 7 and n=3 the answer
        /// is "8,9,10".
        /// </summary>
        public static string nexttoken(string t, string k, string v, int n)
        {
            using AdvUser User = new AdvUser();
            using RunOption RunOption = new RunOption("NextToken", ActType.None);
            if (n < 1) n = 1;
            if (n > 1000) n = 1000;
            using SqlOption Option = new SqlOption(SqlSource.Application);
            string Sql = Build(Option, t, k, v);
            if (Sql == null)
                return "ERROR:" + User.Message(Messages.ErrorNotEnoughParam);
            if (Application.Query == null)
                return "ERROR:" + User.Message(Messages.ErrorInProcess);
            SqlResult Result = Application.Query.ExecSQLScaler(User, RunOption, Option, Sql, "Token");
            if (Result.ResultType != ResultType.Successfull || !long.TryParse(Convert.ToString(Result.Result, CultureInfo.InvariantCulture), out long Last))
                return "ERROR:" + Result.Note;
            List<string> Tokens = new List<string>();
            for (int i = 1; i <= n; i++)
                Tokens.Add((Last + i).ToString(CultureInfo.InvariantCulture));
            return string.Join(",", Tokens);
        }
    }
}

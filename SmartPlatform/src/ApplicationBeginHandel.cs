/*
 * Reads and writes the per-language page-header settings kept in the ApplicationBegins table. Save
 * checks with Get whether the language already has an undeleted row, then either updates that row
 * or inserts a new one. After a successful write it calls the application's begin initializer.
 * Load and Get fetch one undeleted row, by id or by language, and Loads returns all undeleted
 * rows. Delete removes a row by id through the shared query layer.
 */
using System;
using System.Linq;
using System.Data;

public static class ApplicationBeginHandel
{
    /// <summary>
    /// Turns the whole ApplicationBegin into a column list and upserts it, keyed on the language
    /// rather than on the id the caller holds.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationBegin Begin)
    {
        using (DetailList Detail = new DetailList())
        {
            // A missing code is filled with a new GUID on the caller's object itself, so after
            // Save the caller sees the code that was stored.
            if (string.IsNullOrEmpty(Begin.BeginCode)) Begin.BeginCode = Code.GetGuid();
            Detail.Add("LanguageId", Begin.Language.LanguageId, FieldType.Integer);
            Detail.Add("LanguageActive", Begin.LanguageActive, FieldType.Boolean);
            Detail.Add("BeginCode", Begin.BeginCode, FieldType.nvarchar);
            Detail.Add("BeginName", Begin.BeginName, FieldType.nvarchar);
            Detail.Add("BeginTitle", Begin.BeginTitle, FieldType.nvarchar);
            Detail.Add("BeginProgram", Begin.BeginProgram, FieldType.nvarchar);
            Detail.Add("BeginPage", Begin.BeginPage, FieldType.nvarchar);
            Detail.Add("BeginDescription", Begin.BeginDescription, FieldType.nvarchar);
            Detail.Add("BeginKeywords", Begin.BeginKeywords, FieldType.nvarchar);
            Detail.Add("BeginRobots", Begin.BeginRobots, FieldType.nvarchar);
            Detail.Add("BeginGenerator", Begin.BeginGenerator, FieldType.nvarchar);
            Detail.Add("BeginStatistics", Begin.BeginStatistics, FieldType.nvarchar);
            Detail.Add("BeginThemes", Begin.BeginThemes, FieldType.nvarchar);
            Detail.Add("BeginEditor", Begin.BeginEditor, FieldType.nvarchar);
            Detail.Add("BeginAccess", Begin.BeginAccess, FieldType.nvarchar);
            Detail.Add("IsViewPortTag", Begin.IsViewPortTag, FieldType.Boolean);
            Detail.Add("IsCompatibleEdge", Begin.IsCompatibleEdge, FieldType.Boolean);
            Detail.Add("IsBaseTag", Begin.IsBaseTag, FieldType.Boolean);
            Detail.Add("IsCanonicalTag", Begin.IsCanonicalTag, FieldType.Boolean);
            Detail.Add("IsShortLinkTag", Begin.IsShortLinkTag, FieldType.Boolean);
            Detail.Add("IsKeywordTag", Begin.IsKeywordTag, FieldType.Boolean);
            Detail.Add("IsLanguageTag", Begin.IsLanguageTag, FieldType.Boolean);
            Detail.Add("IsRssTag", Begin.IsRssTag, FieldType.Boolean);
            Detail.Add("IsCompatibleHTML5", Begin.IsCompatibleHTML5, FieldType.Boolean);
            Detail.Add("IsSearchTag", Begin.IsSearchTag, FieldType.Boolean);
            Detail.Add("IsOpenGraphTag", Begin.IsOpenGraphTag, FieldType.Boolean);
            Detail.Add("IsTwitterTag", Begin.IsTwitterTag, FieldType.Boolean);
            // Every save writes the row as not deleted. Get ignores deleted rows, so a language
            // whose only row is deleted gets a fresh insert instead of having the old row revived.
            Detail.Add("Deleted", false);
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                // The existing row is found by LanguageId, so any ApplicationBeginId already on
                // Begin is not used to pick the row to update.
                ApplicationBegin Item = Get(User, RunOption, Begin.Language.LanguageId);
                SqlResult Resulting;
                if (Item != null)
                {
                    // The key column is added only on the update path, as AutoInc, so ProUpdate
                    // can target the row found by Get. The insert path leaves it out.
                    Detail.Add("ApplicationBeginId", Item.ApplicationBeginId, FieldType.AutoInc);
                    Resulting = Application.Query.ProUpdate(User, RunOption, Option, "ApplicationBegins", Detail, "ApplicationBeginId");
                }
                else
                {
                    Resulting = Application.Query.ProInsert(User, RunOption, Option, "ApplicationBegins", Detail, "ApplicationBeginId");
                }
                // The initializer runs only after a successful insert or update, and the SqlResult
                // is returned unchanged either way.
                if (Resulting.ResultType == ResultType.Success) ApplicationInitial.InitialAplicationBegin(User, RunOption);
                return Resulting;

            }


        }
    }

    /// <summary>
    /// Returns null when the language has no undeleted row. "top 1" means only the first of several
    /// matching rows is ever seen.
    /// </summary>
    public static ApplicationBegin Get(AdvUser User, RunOption RunOption, int LanguageId)
    {
        using (AdvSql _Sql = new AdvSql(SqlSource.Platform, "ApplicationBegins"))
        {
            _Sql.Output = "top 1 *";
            _Sql.Append("LanguageId", LanguageId, FieldType.Integer, "=");
            _Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData _Table = Application.Query.ExecSQL(User, RunOption, _Sql.SqlOption, _Sql.Create()))
            {
                if (_Table.Read()) return new ApplicationBegin(_Table.RowToDetail());
                return null;
            }
        }

    }

    /// <summary>
    /// Same lookup as Get, but by row id. A deleted row returns null just like a missing one.
    /// </summary>
    public static ApplicationBegin Load(AdvUser User, RunOption RunOption, int ApplicationBeginId)
    {
        using (AdvSql _Sql = new AdvSql(SqlSource.Platform, "ApplicationBegins"))
        {
            _Sql.Output = "top 1 *";
            _Sql.Append("ApplicationBeginId", ApplicationBeginId, FieldType.Integer, "=");
            _Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData _Table = Application.Query.ExecSQL(User, RunOption, _Sql.SqlOption, _Sql.Create()))
            {
                if (_Table.Read()) return new ApplicationBegin(_Table.RowToDetail());
                return null;
            }
        }

    }

    /// <summary>
    /// Always returns a collection, which is empty when no undeleted rows exist, never null.
    /// </summary>
    public static ApplicationBegins Loads(AdvUser User, RunOption RunOption)
    {
        using (AdvSql _Sql = new AdvSql(SqlSource.Platform, "ApplicationBegins"))
        {
            _Sql.Output = "*";
            _Sql.Append("Deleted", false, FieldType.Boolean);
            using (AdvData _Table = Application.Query.ExecSQL(User, RunOption, _Sql.SqlOption, _Sql.Create()))
            {
                ApplicationBegins Items = new ApplicationBegins();
                while (_Table.Read()) Items.Add(new ApplicationBegin(_Table.RowToDetail()));
                return Items;

            }
        }
    }

    /// <summary>
    /// Deletes by id alone, through ProDelete. Unlike the readers, it does not filter on the
    /// Deleted flag.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationBeginId)
    {
        using (DetailList Detail = new DetailList())
        {
            Detail.Add("ApplicationBeginId", ApplicationBeginId, FieldType.AutoInc);
            using (SqlOption Option = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProDelete(User, RunOption, Option, "ApplicationBegins", Detail, "ApplicationBeginId");
            }

        }

    }

}

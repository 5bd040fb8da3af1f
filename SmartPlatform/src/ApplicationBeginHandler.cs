
/*
 * Stores and reads the per-language page-head settings kept in the ApplicationBegins table of the
 * platform database. Save upserts one row per language. It looks up the live row for the language
 * through Get and updates that row, or inserts a new row when none exists. After a successful
 * write it asks ApplicationInitial to rebuild its begin data. The read methods all filter on
 * Deleted = false and map the first or every matching row through the ApplicationBegin row
 * constructor, while the JSON helpers convert between an ApplicationBegin and JSON without
 * touching the database.
 */
using System;
using System.Collections.Generic;

public static class ApplicationBeginHandler
{
    #region FUNCTION

    /// <summary>
    /// Upserts the settings for Begin's language and returns the SQL result of the insert or
    /// update.
    /// </summary>
    public static SqlResult Save(AdvUser User, RunOption RunOption, ApplicationBegin Begin)
    {
        using (JsonObject Json = new JsonObject())
        {
            // A missing code is filled with a new GUID before serialising, so every saved row
            // carries a code that GetByCode and LoadByBeginCode can find; the assignment stays on
            // the caller's object.
            if (string.IsNullOrEmpty(Begin.BeginCode))
            {
                Begin.BeginCode = Code.GetGuid();
            }
            Json.Add("LanguageId", Begin.Language.LanguageId, FieldType.Numeric);
            Json.Add("LanguageActive", Begin.LanguageActive, FieldType.Boolean);

            Json.Add("BeginCode", Begin.BeginCode, FieldType.Unicode);
            Json.Add("BeginName", Begin.BeginName, FieldType.Unicode);

            Json.Add("BeginTitle", Begin.BeginTitle, FieldType.Unicode);
            Json.Add("BeginProgram", Begin.BeginProgram, FieldType.Unicode);
            Json.Add("BeginPage", Begin.BeginPage, FieldType.Unicode);
            Json.Add("BeginDescription", Begin.BeginDescription, FieldType.Unicode);
            Json.Add("BeginKeywords", Begin.BeginKeywords, FieldType.Unicode);
            Json.Add("BeginRobots", Begin.BeginRobots, FieldType.Unicode);
            Json.Add("BeginGenerator", Begin.BeginGenerator, FieldType.Unicode);
            Json.Add("BeginStatistics", Begin.BeginStatistics, FieldType.Unicode);

            Json.Add("BeginThemes", Begin.BeginThemes, FieldType.Unicode);
            Json.Add("BeginEditor", Begin.BeginEditor, FieldType.Unicode);
            Json.Add("BeginAccess", Begin.BeginAccess, FieldType.Unicode);

            Json.Add("IsViewPortTag", Begin.IsViewPortTag, FieldType.Boolean);
            Json.Add("IsCompatibleEdge", Begin.IsCompatibleEdge, FieldType.Boolean);
            Json.Add("IsBaseTag", Begin.IsBaseTag, FieldType.Boolean);
            Json.Add("IsCanonicalTag", Begin.IsCanonicalTag, FieldType.Boolean);
            Json.Add("IsShortLinkTag", Begin.IsShortLinkTag, FieldType.Boolean);
            Json.Add("IsKeywordTag", Begin.IsKeywordTag, FieldType.Boolean);
            Json.Add("IsLanguageTag", Begin.IsLanguageTag, FieldType.Boolean);
            Json.Add("IsRssTag", Begin.IsRssTag, FieldType.Boolean);
            Json.Add("IsCompatibleHTML5", Begin.IsCompatibleHTML5, FieldType.Boolean);
            Json.Add("IsSearchTag", Begin.IsSearchTag, FieldType.Boolean);
            Json.Add("IsOpenGraphTag", Begin.IsOpenGraphTag, FieldType.Boolean);
            Json.Add("IsTwitterTag", Begin.IsTwitterTag, FieldType.Boolean);
            // Every save writes Deleted = false, and the row to update is itself looked up only
            // among rows that are not deleted.
            Json.Add("Deleted", false);

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                // The row is matched by language, not by Begin.ApplicationBeginId. A second Begin
                // for LanguageId 2 therefore updates the existing live row for language 2 instead
                // of adding another one.
                ApplicationBegin _Begin = Get(User, RunOption, Begin.Language.LanguageId);
                SqlResult Result;
                if (_Begin != null)
                {
                    // The key comes from the stored row, so the update targets that row whatever
                    // id the incoming object holds.
                    Json.Add("ApplicationBeginId", _Begin.ApplicationBeginId, FieldType.Key);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "ApplicationBegins", Json, "ApplicationBeginId");
                }
                else
                {
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "ApplicationBegins", Json, "ApplicationBeginId");
                }
                // The begin data held by ApplicationInitial is rebuilt only after a successful
                // write; a failed result is returned unchanged.
                if (Result.ResultType == ResultType.Success)
                {
                    ApplicationInitial.InitialAplicationBegin(User, RunOption);
                }
                return Result;
            }
        }


    }

    /// <summary>
    /// Returns the first non-deleted row for the language, or null when the language has none; Save
    /// relies on this null to choose insert.
    /// </summary>
    public static ApplicationBegin Get(AdvUser User, RunOption RunOption, int LanguageId)
    {
        using (AdvSql SqlBuffer = new AdvSql(SqlSource.Platform, "ApplicationBegins"))
        {
            SqlBuffer.Output = "top 1 *";
            SqlBuffer.Append("LanguageId", LanguageId, FieldType.Numeric);
            SqlBuffer.Append("Deleted", false, FieldType.Boolean);

            using (AdvData data = Application.Query.ExecSQL(User, RunOption, SqlBuffer.SqlOption, SqlBuffer.Create()))
            {
                if (data.Read())
                {
                    return new ApplicationBegin(data.RowToDetail());
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Same lookup as Get but by primary key; a deleted or unknown id yields null.
    /// </summary>
    public static ApplicationBegin Load(AdvUser User, RunOption RunOption, int ApplicationBeginId)
    {
        using (AdvSql SqlBuffer = new AdvSql(SqlSource.Platform, "ApplicationBegins"))
        {
            SqlBuffer.Output = "top 1 *";
            SqlBuffer.Append("ApplicationBeginId", ApplicationBeginId, FieldType.Numeric);
            SqlBuffer.Append("Deleted", false, FieldType.Boolean);

            using (AdvData data = Application.Query.ExecSQL(User, RunOption, SqlBuffer.SqlOption, SqlBuffer.Create()))
            {
                if (data.Read())
                {
                    return new ApplicationBegin(data.RowToDetail());
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Returns every non-deleted row; the list is empty, never null, when nothing matches.
    /// </summary>
    public static ApplicationBegins Loads(AdvUser User, RunOption RunOption)
    {
        using (AdvSql SqlBuffer = new AdvSql(SqlSource.Platform, "ApplicationBegins"))
        {
            SqlBuffer.Output = "*";
            SqlBuffer.Append("Deleted", false, FieldType.Boolean);

            using (AdvData data = Application.Query.ExecSQL(User, RunOption, SqlBuffer.SqlOption, SqlBuffer.Create()))
            {
                ApplicationBegins List = new ApplicationBegins();
                while (data.Read())
                {
                    List.Add(new ApplicationBegin(data.RowToDetail()));
                }
                return List;
            }
        }
    }

    /// <summary>
    /// Deletes by key through ProDelete without first checking that the row exists or is live.
    /// </summary>
    public static SqlResult Delete(AdvUser User, RunOption RunOption, int ApplicationBeginId)
    {
        using (JsonObject Json = new JsonObject())
        {
            Json.Add("ApplicationBeginId", ApplicationBeginId, FieldType.Key);
            using(SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ProDelete(User, RunOption, SqlOption, "ApplicationBegins", Json, "ApplicationBeginId");
            }
        }
    }

    /// <summary>
    /// Matches on BeginCode among live rows and returns the first row read, or null.
    /// </summary>
    public static ApplicationBegin GetByCode(AdvUser User, RunOption RunOption, string BeginCode)
    {
        using (AdvSql SqlBuffer = new AdvSql(SqlSource.Platform, "ApplicationBegins"))
        {
            SqlBuffer.Append("BeginCode", BeginCode, FieldType.Unicode);
            SqlBuffer.Append("Deleted", false, FieldType.Boolean);

            using (AdvData data = Application.Query.ExecSQL(User, RunOption, SqlBuffer.SqlOption, SqlBuffer.Create()))
            {
                if (data.Read())
                {
                    return new ApplicationBegin(data.RowToDetail());
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Serialises the object with its own ToJson, marks the result as JSON data and always reports
    /// success; nothing is written to the database.
    /// </summary>
    public static Json SaveToJson(AdvUser user, RunOption runOption, ApplicationBegin begin, out ActionMessage message)
    {
        Json Json = begin.ToJson();
        Json.Type = DataType.Json;
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return Json;
    }

    public static ApplicationBegin LoadByBeginCode(AdvUser User, RunOption RunOption, string BeginCode)
    {
        // Single quotes in the code are doubled so they stay inside the string literal, e.g.
        // O'Hara becomes 'O''Hara'. A null code gives an empty literal, because the
        // null-conditional yields null and string concatenation treats null as empty.
        string sqlText = "Select top 1 * from ApplicationBegins Where BeginCode = '" + BeginCode?.Replace("'", "''") + "' And Deleted=0";

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData DataSource = Application.Query.ExecSQL(User, RunOption, SqlOption, sqlText))
            {
                if (DataSource.Read())
                {
                    return new ApplicationBegin(DataSource.RowToDetail());
                }
            }
        }
        return null;
    }

    /// <summary>
    /// A null list gives an ErrorEmptyData error message and a null result; otherwise the object is
    /// built from the list and success is reported.
    /// </summary>
    internal static ApplicationBegin LoadFromJson(AdvUser user, RunOption runOption, JsonList Json, out ActionMessage Message)
    {
        if (Json != null)
        {
            ApplicationBegin Begin = new ApplicationBegin(Json);
            Message = new ActionMessage(ResultType.Success, Messages.Success);
            return Begin;
        }
        Message = new ActionMessage(ResultType.Error, Messages.ErrorEmptyData, "input is null");
        return null;
    }

    #endregion 
}

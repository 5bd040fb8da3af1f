/*
 * Reads and writes rows of the BusinessShortLinks table in the UserManagement source. Save inserts
 * or updates depending on whether the link already has an id, and fills in a unique code when none
 * is set. Delete only sets Deleted, and every lookup filters on Deleted = false. Deleted rows
 * therefore vanish from lists, code checks and redirects while staying in the table.
 */
using System;
using SmartPlatform;

namespace ZalteLin;

static class ShortLinkHandler
{
  public static SqlResult Save(AdvUser user, RunOption runOption, AdvShortLink ShortLink)
  {
    using(SqlOption SqlOption = new SqlOption(SqlSource.UserManagement))
    {
      using(JsonList Detail = new JsonObject())
      {
        // Runs before the fields are gathered, so the stored row always carries a code. Generating
        // one queries the table up to ten times.
        if(String.IsNullOrEmpty(ShortLink.LinkCode))
          ShortLink.LinkCode = ShortLinkCode.GenerateUniqueShortcodeAsync(user, runOption);

        Detail.Add("BusinessId", ShortLink.BusinessId, FieldType.Integer);
        Detail.Add("UserId", ShortLink.UserId, FieldType.Integer);
        Detail.Add("LinkCode", ShortLink.LinkCode, FieldType.Text);
        Detail.Add("LinkUrl", ShortLink.LinkUrl, FieldType.Text);
        Detail.Add("LinkTitle", ShortLink.LinkTitle, FieldType.Text);
        // Each date column is written only when IsDateValidate accepts its value; a rejected date
        // is left out of the insert or update.
        if(Code.IsDateValidate(ShortLink.LinkCreate))
          Detail.Add("LinkCreate", ShortLink.LinkCreate, FieldType.Date);
        if(Code.IsDateValidate(ShortLink.LinkExpire))
          Detail.Add("LinkExpire", ShortLink.LinkExpire, FieldType.Date);
        Detail.Add("LinkVisit", ShortLink.LinkVisit, FieldType.Integer);
        if(Code.IsDateValidate(ShortLink.LinkLastVisit))
          Detail.Add("LinkLastVisit", ShortLink.LinkLastVisit, FieldType.Date);
        // Every save writes Deleted = false, so updating a row also clears its deleted mark.
        Detail.Add("Deleted", false, FieldType.Boolean);

        // A positive id updates the row with that BusinessShortLinkId. Zero or a negative id
        // inserts, and the table's identity column assigns the new id.
        if(ShortLink.BusinessShortLinkId > 0)
        {
          Detail.Add("BusinessShortLinkId", ShortLink.BusinessShortLinkId, FieldType.AutoInc);

          return Application.Query.ProUpdate(user, runOption, SqlOption,
            "BusinessShortLinks", Detail, "BusinessShortLinkId");
        }
        else
        {
          return Application.Query.ProInsert(user, runOption, SqlOption,
            "BusinessShortLinks", Detail, "BusinessShortLinkId");
        }
      }
    }
  }

  /// <summary>
  /// Returns all non-deleted links of one business, with the business id passed as a query
  /// parameter.
  /// </summary>
  internal static AdvData Loads(AdvUser User, RunOption RunOption, int businessId)
  {
    using(SqlOption SqlOption = new SqlOption(SqlSource.UserManagement))
    {
      return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from BusinessShortLinks Where BusinessId = " + SqlOption.AddParameter(businessId) + " And Deleted = 0");
    }
  }

  /// <summary>
  /// Returns the non-deleted row with this id, or null. Ownership is not checked here, so callers
  /// that need it compare BusinessId themselves, as ManageShortLink.Save does.
  /// </summary>
  internal static AdvShortLink? Load(AdvUser User, RunOption RunOption, int BusinessShortLinkId)
  {
    using(AdvSql SqlBuilder = new AdvSql(SqlSource.UserManagement, "BusinessShortLinks"))
    {
      SqlBuilder.Append("BusinessShortLinkId", BusinessShortLinkId.ToString(), FieldType.Integer);
      SqlBuilder.Append("Deleted", false, FieldType.Boolean);

      using(AdvData DataSet = Application.Query.ExecSQL(User, RunOption, SqlBuilder.SqlOption, SqlBuilder.Create()))
      {
        if(DataSet != null && DataSet.Read())
        {
          return new AdvShortLink(DataSet.RowToDetail());
        }
        else return null;
      }
    }
  }

  /// <summary>
  /// True when any non-deleted row already holds this code.
  /// </summary>
  internal static bool Exists(AdvUser User, RunOption RunOption, string LinkCode)
  {
    using(AdvSql SqlBuilder = new AdvSql(SqlSource.UserManagement, "BusinessShortLinks"))
    {
      SqlBuilder.Append("LinkCode", LinkCode, FieldType.Text);
      SqlBuilder.Append("Deleted", false, FieldType.Boolean);

      using(AdvData DataSet = Application.Query.ExecSQL(User, RunOption, SqlBuilder.SqlOption, SqlBuilder.Create()))
      {
        return DataSet != null && DataSet.Count > 0;
      }
    }
  }

  /// <summary>
  /// Updates only the Deleted column of the row with this id, leaving the rest of the row in place.
  /// </summary>
  internal static SqlResult Delete(AdvUser User, RunOption RunOption, int businessShortLinkId)
  {
    using(SqlOption SqlOption = new SqlOption(SqlSource.UserManagement))
    {
      using(JsonList Detail = new JsonObject())
      {
        Detail.Add("BusinessShortLinkId", businessShortLinkId, FieldType.AutoInc);
        Detail.Add("Deleted", true, FieldType.Boolean);

        return Application.Query.ProUpdate(User, RunOption, SqlOption,
          "BusinessShortLinks", Detail, "BusinessShortLinkId");
      }
    }
  }

  /// <summary>
  /// Used by the public redirect; returns the first non-deleted row holding this code, or null.
  /// </summary>
  internal static AdvShortLink? LoadByCode(AdvUser User, RunOption RunOption, string linkCode)
  {
    using(AdvSql SqlBuilder = new AdvSql(SqlSource.UserManagement, "BusinessShortLinks"))
    {
      SqlBuilder.Append("linkCode", linkCode, FieldType.Text);
      SqlBuilder.Append("Deleted", false, FieldType.Boolean);

      using(AdvData DataSet = Application.Query.ExecSQL(User, RunOption, SqlBuilder.SqlOption, SqlBuilder.Create()))
      {
        if(DataSet.Read())
        {    
          return new AdvShortLink(DataSet.RowToDetail());
        }
        else return null;
      }
    }
  }

  /// <summary>
  /// Finds a non-deleted link with exactly this address within one business. Both save paths use it
  /// to avoid a second link for the same address.
  /// </summary>
  internal static AdvShortLink? GetByUrl(AdvUser User, RunOption RunOption, int BusinessId, string LinkUrl)
  {
    using(AdvSql SqlBuilder = new AdvSql(SqlSource.UserManagement, "BusinessShortLinks"))
    {
      SqlBuilder.Append("BusinessId", BusinessId, FieldType.Integer);
      SqlBuilder.Append("LinkUrl", LinkUrl, FieldType.Text);
      SqlBuilder.Append("Deleted", false, FieldType.Boolean);

      using(AdvData DataSet = Application.Query.ExecSQL(User, RunOption, SqlBuilder.SqlOption, SqlBuilder.Create()))
      {
        if(DataSet.Read())
        {
          return new AdvShortLink(DataSet.RowToDetail());
        }
        else return null;
      }
    }
  }
}

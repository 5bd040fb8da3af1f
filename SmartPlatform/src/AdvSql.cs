using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Builds the SQL of one table: a SELECT (Create), an UPDATE of the fields given by AddField
/// (CreateUpdate) or a DELETE (CreateDelete), each limited by the conditions of Append and
/// AppendQuery. Values are never written into the text: each goes into SqlOption as a parameter
/// (@p0, @p1, ...), so the text is to be run with this SqlOption.
/// </summary>
public class AdvSql : Disposable
{
    public SqlOption SqlOption { get; set; }

    /// <summary>
    /// The page to read, when the SQL is built for a list (set from the Page of BaseDetail).
    /// </summary>
    public SqlPaging SqlPaging { get; set; }

    public string TableName { get; set; } = "";

    /// <summary>
    /// What the SELECT returns, e.g. "*", "top 1 *" or a column list.
    /// </summary>
    public string Output { get; set; } = "*";

    /// <summary>
    /// The ORDER BY list, without the words "order by".
    /// </summary>
    public string OrderBy { get; set; } = "";

    private readonly StringBuilder Where = new StringBuilder();

    private readonly List<string> Fields = new List<string>();

    public AdvSql()
        : this(SqlSource.Platform, "")
    {
    }

    public AdvSql(string TableName)
        : this(SqlSource.Platform, TableName)
    {
    }

    public AdvSql(SqlSource SqlSource)
        : this(SqlSource, "")
    {
    }

    public AdvSql(SqlSource SqlSource, string TableName)
    {
        SqlOption = new SqlOption(SqlSource);
        this.TableName = TableName ?? "";
    }

    public AdvSql(AdvUser User, RunOption RunOption, string TableName, JsonList BaseDetail)
        : this(User, RunOption, SqlSource.Platform, TableName, BaseDetail)
    {
    }

    public AdvSql(AdvUser User, RunOption RunOption, string TableName, DetailList BaseDetail)
        : this(User, RunOption, SqlSource.Platform, TableName, BaseDetail)
    {
    }

    /// <summary>
    /// For a list: the page comes from the "Page" of BaseDetail, ApplicationBase.MaxRowCount rows a page.
    /// </summary>
    public AdvSql(AdvUser User, RunOption RunOption, SqlSource SqlSource, string TableName, JsonList BaseDetail)
        : this(SqlSource, TableName)
    {
        SqlPaging = new SqlPaging(Code.GetPageIndex(BaseDetail), ApplicationBase.MaxRowCount);
    }

    public AdvSql(AdvUser User, RunOption RunOption, SqlSource SqlSource, string TableName, DetailList BaseDetail)
        : this(SqlSource, TableName)
    {
        int PageIndex = 1;
        if (BaseDetail != null && !string.IsNullOrEmpty(BaseDetail.GetItem("Page")) && !int.TryParse(BaseDetail.GetItem("Page"), out PageIndex))
        {
            PageIndex = 1;
        }
        SqlPaging = new SqlPaging(PageIndex, ApplicationBase.MaxRowCount);
    }

    /// <summary>
    /// Adds the condition "FieldName Operator value", joined to the others by "and". FieldName may
    /// be an expression such as lower(name). A null value with "=" or "&lt;&gt;" tests for NULL.
    /// FieldType names the column's type; the value itself goes as a parameter of its own type.
    /// </summary>
    public void Append(string FieldName, object Value, FieldType FieldType = FieldType.nvarchar, string Operator = "=")
    {
        string Op = string.IsNullOrWhiteSpace(Operator) ? "=" : Operator.Trim();
        string Condition;
        if ((Value == null || Value is DBNull) && (Op == "=" || Op == "<>" || Op == "!="))
        {
            Condition = "(" + FieldName + (Op == "=" ? " is null)" : " is not null)");
        }
        else
        {
            Condition = "(" + FieldName + " " + Op + " " + SqlOption.AddParameter(Value) + ")";
        }
        AppendQuery(Condition, "and");
    }

    /// <summary>
    /// Adds WhereQuery to the conditions as it is, after the word UseAnd ("and", "or", or "" for
    /// none). No word is put before the first condition or right after an opening bracket.
    /// </summary>
    public void AppendQuery(string WhereQuery, string UseAnd = "")
    {
        if (string.IsNullOrEmpty(WhereQuery))
        {
            return;
        }
        string Before = Where.ToString().TrimEnd();
        if (Before.Length > 0 && !Before.EndsWith("(") && !string.IsNullOrWhiteSpace(UseAnd))
        {
            Where.Append(" " + UseAnd.Trim() + " ");
        }
        Where.Append(WhereQuery);
    }

    /// <summary>
    /// A field that CreateUpdate sets to Value.
    /// </summary>
    public void AddField(string FieldName, object Value, FieldType FieldType = FieldType.nvarchar)
    {
        Fields.Add(FieldName + "=" + SqlOption.AddParameter(Value));
    }

    private string WhereText()
    {
        string Text = Where.ToString().Trim();
        return Text.Length > 0 ? " where " + Text : "";
    }

    public string Create()
    {
        string Text = "select " + (string.IsNullOrWhiteSpace(Output) ? "*" : Output) + " from " + TableName + WhereText();
        if (!string.IsNullOrWhiteSpace(OrderBy))
        {
            Text += " order by " + OrderBy;
        }
        return Text;
    }

    public string CreateUpdate()
    {
        return "update " + TableName + " set " + string.Join(",", Fields) + WhereText();
    }

    public string CreateDelete()
    {
        return "delete from " + TableName + WhereText();
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                SqlOption?.Dispose();
                SqlPaging?.Dispose();
            }
            disposed = true;
        }
        base.Dispose(disposing);
    }
}

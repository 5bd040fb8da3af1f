/*
 * Turns field values into SQL literal text and builds INSERT statements from a set of fields.
 * CheckField checks one value against its field type and writes the literal, and ProInsert calls
 * it for each non-Id field to build the column list and the value list. ProInsert returns the
 * statement as text inside an ActionResult and does not run it.
 */
using System;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.Data.SqlClient;

namespace SmartSql.Framework.Data.SqlClient;

/// <summary>
/// اسكربت نويس بانك اطلاعاتي
/// </summary>
public static class DataBaseScript
{
    #region Private

    /// <summary>
    /// Returns false when a value cannot be written for its type, and Value is then empty. On
    /// success, Value holds literal SQL text: null, a number, 0 or 1, a hex string, or quoted text.
    /// </summary>
    public static bool CheckField(AdvUser User, RunOption RunOption, JsonItem Item, out string Value)
    {
        Value = "";
        string _Value = Item.ToString();
        switch(Item.FieldType)
        {
            case FieldType.Id:
            case FieldType.Guid:
            case FieldType.Int:
                // Id, Guid and Int values must parse as a long. When they do, the untrimmed
                // original text is written, so "42" gives 42 and "abc" gives false.
                if(string.IsNullOrWhiteSpace(_Value)) return false;
                else if(string.Equals(_Value.Trim(), "null", StringComparison.OrdinalIgnoreCase)) Value = "null";
                else if(long.TryParse(_Value.Trim(), out long I)) Value = Item.ToString();
                else return false;
                break;
            case FieldType.Decimal:
                // A decimal is read with the user's number format and written with the invariant
                // culture, so the literal always uses a period as the decimal point.
                if(string.IsNullOrWhiteSpace(_Value)) return false;
                else if(string.Equals(_Value.Trim(), "null", StringComparison.OrdinalIgnoreCase)) Value = "null";
                else if(AdvNumber.TryParse(User.NumberFormat(RunOption), _Value.Trim(), out decimal N)) Value = N.ToString(CultureInfo.InvariantCulture);
                else return false;
                break;
            case FieldType.Bool:
                // Bool never fails. Blank or "null" gives null, "false" or "0" gives 0, and any
                // other text, such as "yes", gives 1.
                if(string.IsNullOrWhiteSpace(_Value)) Value = "null";
                else if(string.Equals(_Value.Trim(), "null", StringComparison.OrdinalIgnoreCase)) Value = "null";
                else if(string.IsNullOrEmpty(_Value) || string.Equals(_Value.Trim(), "false", StringComparison.OrdinalIgnoreCase) || string.Equals(_Value.Trim(), "0", StringComparison.OrdinalIgnoreCase)) Value = "0";
                else Value = "1";
                break;
            case FieldType.Date:
            case FieldType.Time:
            case FieldType.DateTime:
                // Date and time text is not checked here. It is trimmed and quoted with
                // Code.Quote, and only empty text becomes null.
                if(string.IsNullOrEmpty(_Value)) Value = "null";
                else if(string.Equals(_Value.Trim(), "null", StringComparison.OrdinalIgnoreCase)) Value = "null";
                else Value = Code.Quote(_Value.Trim(), "'");
                break;
            case FieldType.BigBinary:
                // Binary text must be 0x followed only by hex digits, for example 0x1A2B. "0x"
                // alone passes, because All is true for an empty string.
                if(string.Equals(_Value?.Trim(), "null", StringComparison.OrdinalIgnoreCase)) Value = "null";
                else if(_Value != null && _Value.Trim().StartsWith("0x", StringComparison.OrdinalIgnoreCase) && _Value.Trim().Substring(2).All(Uri.IsHexDigit)) Value = _Value.Trim();
                else return false;
                break;
            case FieldType.BigString:
                // BigString and Text values are quoted without the N prefix. Other types fall to
                // the default branch, which adds N for a Unicode literal.
                if(_Value == null) Value = "null";
                else Value = Code.Quote(_Value, "'");
                break;
            case FieldType.Text:
                if(_Value == null) Value = "null";
                else Value = Code.Quote(_Value, "'");
                break;
            default:
                if(_Value == null) Value = "null";
                else Value = "N" + Code.Quote(_Value, "'");
                break;
        }

        return true;
    }

    #endregion

    #region Insert

    /// <summary>
    /// Builds an INSERT for TableName from the non-Id fields in Detail. TableName is placed in the
    /// statement exactly as given. The first invalid field stops the build, is logged, and returns
    /// NotValid with the field's name and type in the message.
    /// </summary>
    public static ActionResult ProInsert(AdvUser User, RunOption RunOption, string TableName, Parameters Detail, string FiledCon)
    {
        StringBuilder SqlF = new StringBuilder();
        try
        {
            ActionResult SqlItem = new ActionResult(ResultType.Successful);
            ActionResult SqlValue = new ActionResult(ResultType.Successful);
            string Value = "";

            if(Detail != null && Detail.Count > 0)
            {
                foreach(JsonItem Item in Detail)
                {
                    if(Item.FieldType != FieldType.Id)
                    {
                        if(!CheckField(User, RunOption, Item, out Value))
                        {
                            string Message = Application.Message(Messages.FieldValueNotValid, null) + ":" + Item.Name + " :" + Value + "(" + Item.FieldType.ToString() + ")";
                            long LogId = Application.Savelog(User, RunOption, LogType.Error, ResultType.NotSuccess, "", Message, TableName);
                            return new ActionResult(ResultType.NotValid, Message);
                        }

                        if(Value != null)
                        {
                            if(!SqlItem.IsNullOrEmpty()) SqlItem.Append(",");
                            // Column names are put in brackets with ] doubled, so a]b becomes
                            // [a]]b].
                            SqlItem.Append("[" + Item.Name.Replace("]", "]]") + "]");
                            if(!SqlValue.IsNullOrEmpty()) SqlValue.Append(",");
                            SqlValue.Append(Value);
                        }
                    }
                }
            }

            // With no usable fields the statement becomes "insert into T ()Values()".
            string Pro = "insert into " + TableName + " (" + SqlItem.ToString() + ")Values(" + SqlValue.ToString() + ")";
            // When FiledCon is not empty, the statement is followed by a select of @@IDENTITY,
            // returned as column Id, with 0 in place of null.
            if(!string.IsNullOrEmpty(FiledCon)) return new ActionResult(Pro + "  Select isnull(@@IDENTITY,0) as Id");
            else return new ActionResult(Pro);
        } catch(Exception ex)
        {
            Int32 ErrorNumber = 0;
            if(ex is SqlException) ErrorNumber = (ex as SqlException).Number;
            // Any exception is returned as an Error result carrying the exception message.
            return new ActionResult(ResultType.Error, ex.Message);
        }
    }
    #endregion
}

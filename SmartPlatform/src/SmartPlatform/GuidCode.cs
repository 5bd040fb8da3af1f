/*
 * Holds a code value and a table name and checks that the code is not already used by another
 * undeleted row of that table. CheckExist builds one query against the platform source and turns
 * its outcome into an ActionMessage plus a boolean.
 */
using System;

namespace SmartPlatform
{
    internal class GuidCode : Disposable
    {
        public String Code;
        public String TableName = "";

        public GuidCode(String TableName, String Code)
        {
            this.TableName = TableName;
            this.Code = Code;
        }

        /// <summary>
        /// Returns true only when the query succeeds and finds no row. An empty Code fails as
        /// ErrorParam without querying, a found row fails as ErrorDublicate with Code in the
        /// message, and a failed query passes its SqlResult on.
        /// </summary>
        public Boolean CheckExist(AdvUser User, RunOption RunOption, string FieldName, int FieldValue
            , String FieldCode, out ActionMessage Message)
        {
            if (string.IsNullOrEmpty(Code))
            {
                Message = new ActionMessage(ResultType.ErrorParam
                                    , Messages.ErrorEmptyData, "", null);
                return false;
            }
            using (AdvSql SqlText = new AdvSql(SqlSource.Platform, TableName))
            {
                SqlText.Output = FieldName;
                SqlText.Append(FieldCode, Code, FieldType.Text, "=");
                // Rows whose FieldName equals FieldValue are excluded, so passing the current
                // row's key lets that row keep its own code when it is edited.
                SqlText.Append(FieldName, FieldValue, FieldType.Integer, "<>");
                SqlText.Append("Deleted", false, FieldType.Boolean);
                using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlText.SqlOption, SqlText.Create()))
                {
                    if (Data.SqlResult.ResultType == ResultType.Normal)
                    {
                        if (!Data.Empty())
                        {
                            Message = new ActionMessage(ResultType.ErrorDublicate
                                                , Messages.ErrorExistData, Code, null);
                            return false;
                        }
                        else
                        {
                            Message = new ActionMessage(ResultType.Normal
                                              , Messages.Success);
                            return true;
                        }
                    }
                    else
                    {
                        Message = new ActionMessage(Data.SqlResult);
                        return false;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
    }
}

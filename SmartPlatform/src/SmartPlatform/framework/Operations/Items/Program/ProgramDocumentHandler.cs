/*
 * Reads program documents from ProgramDocumentsInfo and writes them to ProgramDocuments, always in
 * the platform database. Reads can select by document category, by program or by document id, and
 * each of them skips rows flagged Deleted. Save inserts or updates depending on whether DocumentId
 * is positive. SaveToJson only converts an ObjectDocument to Json and reports success, without
 * touching the database.
 */
#region "References"
using System;
using System.Linq;
#endregion
namespace SmartPlatform.framework.Operations.Items.Program
{
    public static class ProgramDocumentHandler
    {
        public static AdvData Loads(AdvUser User, RunOption RunOption, DocumentType DocumentType)
        {
            // Any DocumentType not listed in the switch keeps this default of type 1. Database and
            // Object additionally require a non-null tableId or objectId; for example, Maintenance
            // produces "and(DocumentType=4)".
            string nFilter = "and(DocumentType=1)";
            string nOrderBy = " Order by DocumentDate";
            switch (DocumentType)
            {
                case DocumentType.Database:
                    nFilter = "and(tableId is not null)and(DocumentType=2)";
                    break;
                case DocumentType.Object:
                    nFilter = "and(objectId is not null)and(DocumentType=3)";
                    break;
                case DocumentType.Maintenance:
                    nFilter = "and(DocumentType=4)";
                    break;
            }
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                // Each filter begins with "and", so it appends directly after "Deleted=0 ", and
                // results are sorted by DocumentDate.
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * from ProgramDocumentsInfo where Deleted=0 " + nFilter + nOrderBy);
            }
        }
        public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                return Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * from ProgramDocumentsInfo where (ProgramId=" + ProgramId + ")and(Deleted=0)");
            }
        }
        public static SqlResult Save(AdvUser User, RunOption RunOption, ObjectDocument Document)
        {
            using (JsonList BaseFilter = new JsonArray())
            {
                BaseFilter.Add("DocumentType", Document.DocumentType, FieldType.Integer);
                BaseFilter.Add("ProgramId", Document.ProgramId, FieldType.Integer);
                BaseFilter.Add("UserId", Document.UserId, FieldType.Integer);
                BaseFilter.Add("DocumentDate", Document.DocumentDate, FieldType.Date);
                BaseFilter.Add("DocumentTitle", Document.DocumentTitle, FieldType.String);
                BaseFilter.Add("DocumentNote", Document.DocumentNote, FieldType.String);
                BaseFilter.Add("DocumentFile", Document.DocumentFile, FieldType.String);
                BaseFilter.Add("Deleted", "false", FieldType.Boolean);
                using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
                {
                    // A positive DocumentId updates that row; otherwise the insert is called with
                    // an empty key column name, unlike the update branch.
                    if (Document.DocumentId > 0)
                    {
                        BaseFilter.Add("ProgramDocumentId", Document.DocumentId, FieldType.Id);
                        return Application.Query.ProUpdate(User, RunOption, nSqlOption, "ProgramDocuments", BaseFilter, "ProgramDocumentId");
                    }
                    return Application.Query.ProInsert(User, RunOption, nSqlOption, "ProgramDocuments", BaseFilter, "");
                }
            }
        }
        public static ObjectDocument LoadById(AdvUser User, RunOption RunOption, int ProgramDocumentId)
        {
            using (SqlOption nSqlOption = new SqlOption(SqlSource.Platform))
            {
                using (AdvData nData = Application.Query.ExecSQL(User, RunOption, nSqlOption, "Select * from ProgramDocumentsInfo where (ProgramDocumentId=" + ProgramDocumentId + ")and(Deleted=0)"))
                {
                    // Only the first matching row is used; the method returns null when the
                    // document is missing or deleted.
                    if (nData.Read())
                    {
                        return new ObjectDocument(nData.RowToDetail());
                    }
                    return null;
                }
            }
        }
        /// <summary>
        /// Nothing is written here: the document is converted to Json, typed as Data, and the
        /// message is always Success.
        /// </summary>
        public static Json SaveToJson(AdvUser user, RunOption runOption, ObjectDocument objectDocument, out ActionMessage message)
        {
            Json nJson = objectDocument.ToJson();
            nJson.Type = DataType.Data;
            message = new ActionMessage(ResultType.Successfull, Messages.Success);
            return nJson;
        }
    }
}

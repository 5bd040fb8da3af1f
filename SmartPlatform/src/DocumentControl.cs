/*
 * Returns the non-deleted DocumentsInfo rows for one document kind, ordered by DocumentDate, by
 * adding a kind-specific filter to a fixed base query.
 */
using System;

// ドキュメント
public static class DocumentControl
{
    public static AdvData Load(AdvUser User, RunOption RunOption, DocumentType DocumentType)
    {
        // Any kind the switch below does not match keeps this DocumentType=1 filter. Database also
        // requires a tableId, and Object also requires an objectId.
        string WorkWhere = "and(DocumentType=1)";
        string WorkOrder = " Order by DocumentDate";

        switch (DocumentType)
        {
            case global::SmartPlatform.BaseLibrary.DocumentType.Database:
                WorkWhere = "and(tableId is not null)and(DocumentType=2)";
                break;
            case global::SmartPlatform.BaseLibrary.DocumentType.Object:
                WorkWhere = "and(objectId is not null)and(DocumentType=3)";
                break;
            case global::SmartPlatform.BaseLibrary.DocumentType.Maintenance:
                WorkWhere = "and(DocumentType=4)";
                break;
        }

        using (var sql = new SqlOption())
        {
            return Application.Query.ExecSQL(User, RunOption, sql, "Select * from DocumentsInfo where Deleted=0 " + WorkWhere + WorkOrder);
        }
    }
}

/*
 * Describes a stored procedure whose script removes duplicate ApplicationFunctions rows, treating
 * names as equal after trimming and lowercasing. The procedure first checks that the table exists.
 * It then numbers the non-deleted rows of each normalised name by ascending ApplicationFunctionId.
 * Inside one transaction, it returns the rows numbered above 1 as a result set and then deletes
 * them. The deleted count is sent as an informational message; any error rolls back and is
 * re-raised with its text and line.
 */
using System.Text;

namespace SmartPlatform
{
    internal class SpDeleteDuplicateFunctions : PlatformModel
    {
        public SpDeleteDuplicateFunctions() : base()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpDeleteDuplicateFunctions";

            // The script is assembled line by line and stored in ModelScript; CREATE OR ALTER lets
            // it run again to replace an existing procedure body.
            StringBuilder SB = new StringBuilder();
            SB.AppendLine("CREATE OR ALTER PROCEDURE [dbo].[Sp_DeleteDuplicateFunctions]");
            SB.AppendLine("AS");
            SB.AppendLine("BEGIN");
            SB.AppendLine("    SET NOCOUNT ON;");
            SB.AppendLine();
            SB.AppendLine("    BEGIN TRY");
            // The existence check runs before the transaction starts, and its severity 16 error
            // passes control straight to the CATCH block.
            SB.AppendLine("        IF NOT EXISTS (");
            SB.AppendLine("            SELECT 1 ");
            SB.AppendLine("            FROM sys.tables ");
            SB.AppendLine("            WHERE name = 'ApplicationFunctions' ");
            SB.AppendLine("            AND schema_id = SCHEMA_ID('dbo')");
            SB.AppendLine("        )");
            SB.AppendLine("        BEGIN");
            SB.AppendLine("            RAISERROR (N'جدول ApplicationFunctions وجود ندارد.', 16, 1);");
            SB.AppendLine("            RETURN;");
            SB.AppendLine("        END");
            SB.AppendLine();
            SB.AppendLine("        BEGIN TRANSACTION;");
            SB.AppendLine();
            SB.AppendLine("        DECLARE @Results TABLE (");
            SB.AppendLine("            FunctionName NVARCHAR(50),");
            SB.AppendLine("            ApplicationFunctionId INT,");
            SB.AppendLine("            FunctionCode UNIQUEIDENTIFIER,");
            SB.AppendLine("            RowNum INT");
            SB.AppendLine("        );");
            SB.AppendLine();
            SB.AppendLine("        INSERT INTO @Results (FunctionName, ApplicationFunctionId, FunctionCode, RowNum)");
            SB.AppendLine("        SELECT ");
            // Null names become '', so null and blank names form one group. E.g. 'Save ' with id 3
            // and 'save' with id 7 share the group 'save': id 3 gets RowNum 1 and stays, and id 7
            // gets 2 and is deleted.
            SB.AppendLine("            TRIM(LOWER(ISNULL(FunctionName, ''))) AS FunctionName,");
            SB.AppendLine("            ApplicationFunctionId,");
            SB.AppendLine("            FunctionCode,");
            SB.AppendLine("            ROW_NUMBER() OVER (");
            SB.AppendLine("                PARTITION BY TRIM(LOWER(ISNULL(FunctionName, ''))) ");
            SB.AppendLine("                ORDER BY ApplicationFunctionId ASC");
            SB.AppendLine("            ) AS RowNum");
            SB.AppendLine("        FROM ApplicationFunctions");
            // Soft-deleted rows are left out, so they are neither kept as the first row of a group
            // nor removed.
            SB.AppendLine("        WHERE Deleted = 0 OR Deleted IS NULL;");
            SB.AppendLine();
            // When no group has a second row, the severity 16 error moves control to the CATCH
            // block, so the caller sees an error and nothing is deleted.
            SB.AppendLine("        IF NOT EXISTS (SELECT 1 FROM @Results WHERE RowNum > 1)");
            SB.AppendLine("        BEGIN");
            SB.AppendLine("            RAISERROR (N'هیچ FunctionName تکراری با تعداد بیشتر از 1 پیدا نشد.', 16, 1);");
            SB.AppendLine("            COMMIT TRANSACTION;");
            SB.AppendLine("            RETURN;");
            SB.AppendLine("        END");
            SB.AppendLine();
            SB.AppendLine("        PRINT N'FunctionNameها و FunctionCodeهای انتخاب\u200Cشده برای حذف:';");
            SB.AppendLine("        SELECT FunctionName, FunctionCode");
            SB.AppendLine("        FROM @Results");
            SB.AppendLine("        WHERE RowNum > 1;");
            SB.AppendLine();
            SB.AppendLine("        DELETE FROM ApplicationFunctions ");
            SB.AppendLine("        WHERE ApplicationFunctionId IN (");
            SB.AppendLine("            SELECT ApplicationFunctionId ");
            SB.AppendLine("            FROM @Results ");
            SB.AppendLine("            WHERE RowNum > 1");
            SB.AppendLine("        );");
            SB.AppendLine();
            // @@ROWCOUNT must be read straight after the DELETE, because any later statement
            // resets it.
            SB.AppendLine("        DECLARE @DeletedRows INT = @@ROWCOUNT;");
            SB.AppendLine("        COMMIT TRANSACTION;");
            SB.AppendLine();
            SB.AppendLine("        DECLARE @Message NVARCHAR(200) = ");
            SB.AppendLine("            CAST(@DeletedRows AS NVARCHAR(10)) + N' رکورد از ApplicationFunctions حذف شد.';");
            // Severity 10 is informational: the count reaches the caller as a message without
            // entering the CATCH block.
            SB.AppendLine("        RAISERROR (@Message, 10, 1);");
            SB.AppendLine();
            SB.AppendLine("    END TRY");
            SB.AppendLine("    BEGIN CATCH");
            // Rolls back only when a transaction is open, so errors raised before BEGIN
            // TRANSACTION do not cause a second failure.
            SB.AppendLine("        IF @@TRANCOUNT > 0");
            SB.AppendLine("            ROLLBACK TRANSACTION;");
            SB.AppendLine();
            SB.AppendLine("        DECLARE @ErrorMessage NVARCHAR(4000) = ERROR_MESSAGE();");
            SB.AppendLine("        DECLARE @ErrorLine INT = ERROR_LINE();");
            SB.AppendLine("        RAISERROR (N'خطا در اجرای پروسیجر: %s، خط: %d', 16, 1, @ErrorMessage, @ErrorLine);");
            SB.AppendLine("    END CATCH");
            SB.AppendLine("END;");
            ModelScript = SB.ToString();
        }
    }
}

/*
 * Describes a stored procedure whose script removes ObjectCategories rows whose names repeat after
 * trimming and lowercasing. It checks that the table exists and numbers the non-deleted rows of
 * each normalised name by CategoryCode. Within one transaction, it returns those numbered above 1
 * and deletes the rows with those codes. The deleted count is reported as an informational
 * message; any error rolls back and is re-raised with its text and line.
 */
using System.Text;

namespace SmartPlatform
{
    internal class SpDeleteDuplicateObjectCategories : ProgramModel
    {
        public SpDeleteDuplicateObjectCategories() : base()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpDeleteDuplicateObjectCategories";

            StringBuilder SB = new StringBuilder();
            SB.AppendLine("CREATE OR ALTER PROCEDURE [dbo].[Sp_DeleteDuplicateObjectCategories]");
            SB.AppendLine("AS");
            SB.AppendLine("BEGIN");
            SB.AppendLine("    SET NOCOUNT ON;");
            SB.AppendLine();
            SB.AppendLine("    BEGIN TRY");
            // Checked before the transaction begins; a missing table raises a severity 16 error
            // that goes straight to the CATCH block.
            SB.AppendLine("        IF NOT EXISTS (");
            SB.AppendLine("            SELECT 1 ");
            SB.AppendLine("            FROM sys.tables ");
            SB.AppendLine("            WHERE name = 'ObjectCategories' ");
            SB.AppendLine("            AND schema_id = SCHEMA_ID('dbo')");
            SB.AppendLine("        )");
            SB.AppendLine("        BEGIN");
            SB.AppendLine("            RAISERROR (N'جدول ObjectCategories وجود ندارد.', 16, 1);");
            SB.AppendLine("            RETURN;");
            SB.AppendLine("        END");
            SB.AppendLine();
            SB.AppendLine("        BEGIN TRANSACTION;");
            SB.AppendLine();
            SB.AppendLine("        DECLARE @Results TABLE (");
            SB.AppendLine("            Name NVARCHAR(50),");
            SB.AppendLine("            Code UNIQUEIDENTIFIER,");
            SB.AppendLine("            RowNum INT");
            SB.AppendLine("        );");
            SB.AppendLine();
            SB.AppendLine("        INSERT INTO @Results (Name, Code, RowNum)");
            SB.AppendLine("        SELECT ");
            // Null names count as '', so null and blank names share one group. Within each group,
            // the row with the lowest CategoryCode in uniqueidentifier ordering gets RowNum 1 and
            // is kept.
            SB.AppendLine("            TRIM(LOWER(ISNULL(CategoryName, ''))) AS Name,");
            SB.AppendLine("            CategoryCode AS Code,");
            SB.AppendLine("            ROW_NUMBER() OVER (PARTITION BY TRIM(LOWER(ISNULL(CategoryName, ''))) ORDER BY CategoryCode) AS RowNum");
            SB.AppendLine("        FROM ObjectCategories");
            // Rows already soft-deleted take no part, neither as the kept row nor as a duplicate.
            SB.AppendLine("        WHERE Deleted = 0 OR Deleted IS NULL;");
            SB.AppendLine();
            // With no RowNum above 1, the severity 16 error hands control to the CATCH block, so
            // the call ends as an error with nothing deleted.
            SB.AppendLine("        IF NOT EXISTS (SELECT 1 FROM @Results WHERE RowNum > 1)");
            SB.AppendLine("        BEGIN");
            SB.AppendLine("            RAISERROR (N'هیچ CategoryName تکراری با تعداد بیشتر از 1 پیدا نشد.', 16, 1);");
            SB.AppendLine("            COMMIT TRANSACTION;");
            SB.AppendLine("            RETURN;");
            SB.AppendLine("        END");
            SB.AppendLine();
            SB.AppendLine("        PRINT N'CategoryNameها و CategoryCodeهای انتخاب\u200Cشده برای حذف:';");
            SB.AppendLine("        SELECT Name, Code");
            SB.AppendLine("        FROM @Results");
            SB.AppendLine("        WHERE RowNum > 1;");
            SB.AppendLine();
            // Deletes by CategoryCode, the value each numbered row carries, after the list of
            // codes has been returned to the caller.
            SB.AppendLine("        DELETE FROM ObjectCategories ");
            SB.AppendLine("        WHERE CategoryCode IN (");
            SB.AppendLine("            SELECT Code ");
            SB.AppendLine("            FROM @Results ");
            SB.AppendLine("            WHERE RowNum > 1");
            SB.AppendLine("        );");
            SB.AppendLine();
            // Read immediately after the DELETE, since the next statement would reset @@ROWCOUNT.
            SB.AppendLine("        DECLARE @DeletedRows INT = @@ROWCOUNT;");
            SB.AppendLine("        COMMIT TRANSACTION;");
            SB.AppendLine();
            SB.AppendLine("        DECLARE @Message NVARCHAR(200) = ");
            SB.AppendLine("            CAST(@DeletedRows AS NVARCHAR(10)) + N' رکورد از ObjectCategories حذف شد.';");
            // Severity 10 only informs: the count reaches the caller as a message and does not
            // enter the CATCH block.
            SB.AppendLine("        RAISERROR (@Message, 10, 1);");
            SB.AppendLine();
            SB.AppendLine("    END TRY");
            SB.AppendLine("    BEGIN CATCH");
            // Rolls back only if a transaction is open, which is not the case for errors raised
            // before BEGIN TRANSACTION.
            SB.AppendLine("        IF @@TRANCOUNT > 0");
            SB.AppendLine("            ROLLBACK TRANSACTION;");
            SB.AppendLine();
            SB.AppendLine("        DECLARE @ErrorMessage NVARCHAR(4000) = ERROR_MESSAGE();");
            SB.AppendLine("        DECLARE @ErrorLine INT = ERROR_LINE();");
            SB.AppendLine("        RAISERROR (N'خطا در اجرای پروسیجر: %s، خط: %d', 16, 1, @ErrorMessage, @ErrorLine);");
            SB.AppendLine("    END CATCH");
            SB.AppendLine("END;");
        }
    }
}

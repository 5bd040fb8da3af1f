/*
 * Describes a stored procedure whose script removes ApplicationSettings rows whose names repeat
 * after trimming and lowercasing. It checks that the table exists and numbers the non-deleted rows
 * of each normalised name by SettingCode. Within one transaction, it returns those numbered above
 * 1 and then deletes the rows with those codes. The deleted count goes back as an informational
 * message; any error rolls back and is re-raised with its text and line.
 */
using System.Text;

namespace SmartPlatform
{
    internal class SpDeleteDuplicateSettings : ProgramModel
    {
        public SpDeleteDuplicateSettings() : base()
        {
            ModelType = DataModelType.StoreProcedure;
            ModelSchema = "dbo";
            ModelName = "SpDeleteDuplicateSettings";

            // The assembled text is stored in ModelScript; CREATE OR ALTER makes re-running it
            // replace the procedure.
            StringBuilder SB = new StringBuilder();
            SB.AppendLine("CREATE OR ALTER PROCEDURE [dbo].[Sp_DeleteDuplicateSettings]");
            SB.AppendLine("AS");
            SB.AppendLine("BEGIN");
            SB.AppendLine("    SET NOCOUNT ON;");
            SB.AppendLine();
            SB.AppendLine("    BEGIN TRY");
            // Checked before the transaction opens; a missing table raises a severity 16 error
            // that jumps to the CATCH block.
            SB.AppendLine("        IF NOT EXISTS (");
            SB.AppendLine("            SELECT 1 ");
            SB.AppendLine("            FROM sys.tables ");
            SB.AppendLine("            WHERE name = 'ApplicationSettings' ");
            SB.AppendLine("            AND schema_id = SCHEMA_ID('dbo')");
            SB.AppendLine("        )");
            SB.AppendLine("        BEGIN");
            SB.AppendLine("            RAISERROR (N'جدول ApplicationSettings وجود ندارد.', 16, 1);");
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
            // Null names count as ''. E.g. 'Theme' and ' theme' both become 'theme', and of the
            // two, the row with the lower SettingCode in uniqueidentifier order gets RowNum 1 and
            // stays.
            SB.AppendLine("            TRIM(LOWER(ISNULL(SettingName, ''))) AS Name,");
            SB.AppendLine("            SettingCode AS Code,");
            SB.AppendLine("            ROW_NUMBER() OVER (PARTITION BY TRIM(LOWER(ISNULL(SettingName, ''))) ORDER BY SettingCode) AS RowNum");
            SB.AppendLine("        FROM ApplicationSettings");
            // Soft-deleted rows are excluded, so they are neither kept nor counted as duplicates.
            SB.AppendLine("        WHERE Deleted = 0 OR Deleted IS NULL;");
            SB.AppendLine();
            // Without any RowNum above 1, the severity 16 error moves control to the CATCH block,
            // so the caller gets an error and nothing is deleted.
            SB.AppendLine("        IF NOT EXISTS (SELECT 1 FROM @Results WHERE RowNum > 1)");
            SB.AppendLine("        BEGIN");
            SB.AppendLine("            RAISERROR (N'هیچ SettingName تکراری با تعداد بیشتر از 1 پیدا نشد.', 16, 1);");
            SB.AppendLine("            COMMIT TRANSACTION;");
            SB.AppendLine("            RETURN;");
            SB.AppendLine("        END");
            SB.AppendLine();
            SB.AppendLine("        PRINT N'SettingNameها و SettingCodeهای انتخاب\u200Cشده برای حذف:';");
            SB.AppendLine("        SELECT Name, Code");
            SB.AppendLine("        FROM @Results");
            SB.AppendLine("        WHERE RowNum > 1;");
            SB.AppendLine();
            SB.AppendLine("        DELETE FROM ApplicationSettings ");
            // Deletes by SettingCode after the codes to remove have been returned as a result set.
            SB.AppendLine("        WHERE SettingCode IN (");
            SB.AppendLine("            SELECT Code ");
            SB.AppendLine("            FROM @Results ");
            SB.AppendLine("            WHERE RowNum > 1");
            SB.AppendLine("        );");
            SB.AppendLine();
            // Taken right after the DELETE, since any further statement resets @@ROWCOUNT.
            SB.AppendLine("        DECLARE @DeletedRows INT = @@ROWCOUNT;");
            SB.AppendLine("        COMMIT TRANSACTION;");
            SB.AppendLine();
            SB.AppendLine("        DECLARE @Message NVARCHAR(200) = ");
            SB.AppendLine("            CAST(@DeletedRows AS NVARCHAR(10)) + N' رکورد از ApplicationSettings حذف شد.';");
            // Severity 10 is informational, so the count reaches the caller as a message and skips
            // the CATCH block.
            SB.AppendLine("        RAISERROR (@Message, 10, 1);");
            SB.AppendLine();
            SB.AppendLine("    END TRY");
            SB.AppendLine("    BEGIN CATCH");
            // Rolls back only when a transaction is open, as it is not for errors raised before
            // BEGIN TRANSACTION.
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

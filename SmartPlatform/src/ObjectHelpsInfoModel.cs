/*
 * Defines the dbo.ObjectHelpsInfo view as a CREATE VIEW script held in ModelScript, built one line
 * at a time with a StringBuilder.
 */
using System.Text;

public class ObjectHelpsInfoModel : PlatformModel
{
    public ObjectHelpsInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "ObjectHelpsInfo";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[ObjectHelpsInfo]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT dbo.ObjectHelps.ObjectHelpId, dbo.ObjectHelps.ObjectId, dbo.ObjectHelps.HelpTitle, dbo.ObjectHelps.HelpNote, dbo.Objects.ObjectTitle, dbo.ObjectHelps.HelpType, dbo.ObjectHelps.HelpImage, dbo.ObjectHelps.Deleted, ");
        builder.AppendLine("                  dbo.Objects.ObjectName");
        // The LEFT OUTER JOIN keeps help rows whose ObjectId matches no dbo.Objects row. For those
        // rows, ObjectTitle and ObjectName come back NULL.
        builder.AppendLine("FROM     dbo.ObjectHelps LEFT OUTER JOIN");
        builder.AppendLine("                  dbo.Objects ON dbo.ObjectHelps.ObjectId = dbo.Objects.ObjectId");

        ModelScript = builder.ToString();
    }
}

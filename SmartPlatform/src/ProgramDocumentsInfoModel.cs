using System.Text;

/// <summary>
/// View model that joins each program document to the name of its object and of its data model
/// (TableId is a ProgramModels row), as ProgramDocumentHandler and the document pages read them.
/// </summary>
public class ProgramDocumentsInfoModel : PlatformModel
{
    public ProgramDocumentsInfoModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "ProgramDocumentsInfo";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[ProgramDocumentsInfo]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        dbo.ProgramDocuments.*, dbo.Objects.ObjectName, dbo.Objects.ObjectTitle, dbo.ProgramModels.ModelName AS TableName, dbo.ProgramModels.ModelTitle AS TableTitle");
        builder.AppendLine("FROM            dbo.ProgramDocuments LEFT OUTER JOIN");
        builder.AppendLine("                         dbo.Objects ON dbo.ProgramDocuments.ObjectId = dbo.Objects.ObjectId LEFT OUTER JOIN");
        builder.AppendLine("                         dbo.ProgramModels ON dbo.ProgramDocuments.TableId = dbo.ProgramModels.ProgramModelId");

        ModelScript = builder.ToString();
    }
}

using System.Text;

/// <summary>
/// View model over ProgramModels under the table names that the data model pages, the trash page
/// and the studio read and write: Tables with TableId, TableName, TableTitle, TableTop and
/// TableLeft.
/// </summary>
public class TablesModel : PlatformModel
{
    public TablesModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "Tables";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[Tables]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        ProgramModelId AS TableId, ProgramId, ModelTypeId, ModelCode, ModelSchema, ModelName, ModelName AS TableName, ModelTitle AS TableTitle,");
        builder.AppendLine("                         ModelTop AS TableTop, ModelLeft AS TableLeft, Deleted");
        builder.AppendLine("FROM            dbo.ProgramModels");

        ModelScript = builder.ToString();
    }
}

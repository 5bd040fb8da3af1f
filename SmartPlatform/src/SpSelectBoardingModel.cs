using System.Text;

internal class SpSelectBoardingModel : PlatformModel
{
    /// <summary>
    /// Builds SpSelectBoarding, which lists the boarding help rows (HelpType 11) of an object;
    /// UltraPage.PageBoarding opens the boarding dialog when it returns a row.
    /// </summary>
    public SpSelectBoardingModel()
    {
        ModelType = DataModelType.StoreProcedure;
        ModelSchema = "dbo";
        ModelName = "SpSelectBoarding";
        StringBuilder builder = new StringBuilder();
        builder.AppendLine("CREATE PROCEDURE [dbo].[SpSelectBoarding]");
        builder.AppendLine("	@UserId int,");
        builder.AppendLine("	@ObjectId int");
        builder.AppendLine("AS");
        builder.AppendLine("BEGIN");
        builder.AppendLine("	SET NOCOUNT ON;");
        builder.AppendLine("");
        builder.AppendLine("	Select ObjectHelpId,ObjectId,HelpTitle,HelpNote,HelpImage From ObjectHelps");
        builder.AppendLine("	where (ObjectId=@ObjectId)and(HelpType=11)and(Deleted=0)");
        builder.AppendLine("	order by ObjectHelpId");
        builder.AppendLine("END");
        ModelScript = builder.ToString();
    }
}

using System.Text;

/// <summary>
/// View models for the dashboard services (ServiceDashboard), which read the boards of a program
/// by BoardId, BoardType and the UserId of a user or of his group, and their items by BoardItemId
/// and BoardId: the program's boards (ProgramBoards) for each user or group of the board's class,
/// and their items (ProgramBoardItems), under those names.
/// </summary>
public class BoardsModel : PlatformModel
{
    public BoardsModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "Boards";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[Boards]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        dbo.ProgramBoards.ProgramBoardId AS BoardId, dbo.Users.UserId, dbo.ProgramBoards.*");
        builder.AppendLine("FROM            dbo.ProgramBoards INNER JOIN");
        builder.AppendLine("                         dbo.Users ON dbo.Users.UserClass = dbo.ProgramBoards.ApplicationClassId");

        ModelScript = builder.ToString();
    }
}

public class BoardItemsModel : PlatformModel
{
    public BoardItemsModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "BoardItems";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[BoardItems]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        ProgramBoardItemId AS BoardItemId, ProgramBoardId AS BoardId, dbo.ProgramBoardItems.*");
        builder.AppendLine("FROM            dbo.ProgramBoardItems");

        ModelScript = builder.ToString();
    }
}

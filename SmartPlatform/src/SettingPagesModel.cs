using System.Text;

/// <summary>
/// View models for the studio's setting page shortcuts (StudioShortcut, ProgramShortcutHandler),
/// which list, open and delete a program's setting pages and their items by ProgramShortcutId and
/// SettingPageItemId: the ProgramSettingPages and ProgramSettingPageItems rows, where their saves
/// write, under those names.
/// </summary>
public class SettingPagesModel : PlatformModel
{
    public SettingPagesModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "SettingPages";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[SettingPages]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        ProgramSettingPageId AS ProgramShortcutId, dbo.ProgramSettingPages.*");
        builder.AppendLine("FROM            dbo.ProgramSettingPages");

        ModelScript = builder.ToString();
    }
}

public class SettingPageItemsModel : PlatformModel
{
    public SettingPageItemsModel()
    {
        ModelType = DataModelType.View;
        ModelSchema = "dbo";
        ModelName = "SettingPageItems";

        StringBuilder builder = new();
        builder.AppendLine("CREATE   VIEW [dbo].[SettingPageItems]");
        builder.AppendLine("AS");
        builder.AppendLine("SELECT        ProgramSettingPageItemId AS SettingPageItemId, ProgramSettingPageId AS ProgramShortcutId, dbo.ProgramSettingPageItems.*");
        builder.AppendLine("FROM            dbo.ProgramSettingPageItems");

        ModelScript = builder.ToString();
    }
}

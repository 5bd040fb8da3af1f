using System;
using DormeRo;
using SmartPlatform;
using SmartPortal;


/// <summary>
/// Export page. It offers two Ajax buttons: one exports just the application definition, the other
/// also includes its objects and writes them to a backup file.
/// </summary>
public static class ManageApplicationExport
{
    static readonly string BaseUrl = "/admin/application/export/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string xActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (xActionType)
        {
            case ""            : return ManageApplicationExport.Show(User, RunOption, BaseDetail);
            case "application": return ManageApplicationExport.Detail(User, RunOption, BaseDetail);
            case "all"        : return ManageApplicationExport.All(User, RunOption, BaseDetail);
            // Actions other than "", "application" and "all" return the generic message. The
            // buttons post "/Application/" and "/All/", so the action parser must match these
            // lowercase cases.
            default           : return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
    }

    internal static ActionResult Show(AdvUser  User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem _ao_item = new AdvObjectItem("Page", ComponentType.Division))
        {
            _ao_item.Items = new AdvObjectItems();

            AdvObjectItem _ao_child        = _ao_item.Items.Add("Form"       , ComponentType.Form);
            _ao_child.Items                = new AdvObjectItems();
            _ao_child.Action               = User.CreateUrl(RunOption, BaseUrl);
            _ao_child.Class.Append(PlatformClass.Ajax);
            AdvObjectItem _ao_child1       = _ao_child.Items.Add("Application", ComponentType.Button, HtmlButtonType.Form);
            _ao_child1.Title               = User.Title(Titles.Application);
            _ao_child1.Action              = "/Application/".Const();
            _ao_child1.Class.Append(PlatformClass.PullRight);
            // Both buttons write their reply into the "Message" element added below. That name
            // must stay the same in all three places.
            _ao_child1.AddAttribute(ItemAttribute.ObjectPrompt , Ultra_Type.InPage  );
            _ao_child1.AddAttribute(ItemAttribute.ObjectArray  , "Message"      );

            AdvObjectItem _ao_child2       = _ao_child.Items.Add("All"          , ComponentType.Button, HtmlButtonType.Form);
            _ao_child2.Title               = User.Title(Titles.All);
            _ao_child2.Action              = "/All/".Const();
            _ao_child2.Class.Append(PlatformClass.PullRight);
            _ao_child2.AddAttribute(ItemAttribute.ObjectPrompt , Ultra_Type.InPage  );
            _ao_child2.AddAttribute(ItemAttribute.ObjectArray  , "Message"      );

            _ao_child = _ao_child.Items.Add("Message"      , ComponentType.Division);

            using (AdvObjectItem _ao_page_links = new AdvObjectItem("PageLinks" , ComponentType.Toolbar))
            {
                _ao_page_links.Items = new AdvObjectItems();
                _ao_child            = _ao_page_links.Items.Add("Back"        , ComponentType.Button        );
                _ao_child.Action     = User.CreateUrl(RunOption, ManageApplicationExport.BaseUrl);
                _ao_child.Title      = User.Title(Titles.Back);
                _ao_child.Image      = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Begin), ElementCompiler.Compile(User, RunOption, _ao_item, RunOption.DrawOption, BaseDetail.GetList()), "Backup", "", "", _ao_page_links, BaseDetail);
            }
        }
    }

    internal static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The JSON is returned directly for display, without writing a file. If it is null, a
        // warning prolog is shown instead.
        Json? xJson = Application.ApplicationInfo.ToJson();

        if (xJson.IsNotNull())
            return PortalPage.ShowJson(User, RunOption, xJson!.ToString(), Titles.Business, ManageApplicationExport.BaseUrl, ManageApplicationExport.BaseUrl, BaseDetail);

        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Unknown, "ExportProgramMenu", User.Message(Messages.ErrorFindObject), "");
    }

    internal static ActionResult All(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // xJson is checked before Add and again further down. The check further down only
        // guards the file write.
        Json? xJson = Application.ApplicationInfo.ToJson();
        // The four true flags are passed straight through to ObjectHandler.Loads. If no objects
        // load, the export is written without an "Objects" entry and no error is shown.
        AdvObjects? xObjects = ObjectHandler.Loads(User, RunOption, Application.ApplicationProgram, true, true, true, true);

        if (xObjects.IsNotNull() && xJson.IsNotNull())
        {
            JsonItem _ji_item = xJson.Add("Objects", "");
            // The entry is created with an empty value. Its type is then set and its items filled
            // from the object JSON array.
            _ji_item.Type    = DataType.Array;

            Json? xJsonObjects = xObjects.ToJson(User, RunOption, out ActionMessage _am_error);

            if (xJsonObjects.IsNotNull())
            {
                _ji_item.Items = xJsonObjects.ToArray();
            }
            else
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Unknown, "ExportProgramMenu", _am_error.Note.ToString(), "");
        }

        if (xJson.IsNotNull())
        {
            // The date text comes from AdvDate with calendar type 3 and the given pattern. Exports
            // that produce the same text on one day use the same name, and the file written later
            // lands on the earlier one's path.
            string xfile = "Application" + AdvDate.ToString(User, RunOption, CalendarType.Persian, DateTime.Now, "yyyy-MM-dd") + ".json";
            string xpath = "/Files/Backup/";

            // The save result is not checked. The link is shown even if writing the file failed.
            AdvResult _ar_result = Application.Files.SaveFile(User, RunOption, new ActionResult(xJson!.ToString()), xpath + xfile, true, false, true, false);

            return PortalPage.ShowLink(User, RunOption, xpath + xfile, Titles.Business, ManageApplicationExport.BaseUrl, ManageApplicationExport.BaseUrl, BaseDetail);
        }

        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Unknown, "ExportProgramMenu", User.Message(Messages.ErrorFindObject), "");
    }
}

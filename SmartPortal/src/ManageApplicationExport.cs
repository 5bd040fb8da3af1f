/*
 * Serves the application export page under one base path. Draw routes an empty action to Show,
 * "application" to Detail and "all" to All. Show builds a form with Application and All buttons
 * that share one message area. Detail returns the application record as JSON. All adds the loaded
 * objects under an "Objects" array, writes the JSON to a dated file in the backup folder and
 * returns a link to it. Detail and All answer with a warning when no JSON can be produced.
 */
using System;
using DormeRo;
using SmartPlatform;
using SmartPortal;


public static class ManageApplicationExport
{
    /// <summary>
    /// Route prefix used for action lookup, the form target and every link on this page.
    /// </summary>
    static readonly string BaseUrl = "/admin/application/export/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string xActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        switch (xActionType)
        {
            case ""            : return ManageApplicationExport.Show(User, RunOption, BaseDetail);
            case "application": return ManageApplicationExport.Detail(User, RunOption, BaseDetail);
            case "all"        : return ManageApplicationExport.All(User, RunOption, BaseDetail);
            // Unknown action text returns the not-found-action message instead of a page.
            default           : return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
    }

    internal static ActionResult Show(AdvUser  User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem Item        = Page.Items.Add("Form"       , ComponentType.Form);
            Item.Items                = new AdvObjectItems();
            // The form targets BaseUrl and carries the Ajax class.
            Item.Action               = User.CreateUrl(RunOption, BaseUrl);
            Item.Class.Append(PlatformClass.Ajax);
            AdvObjectItem ApplicationButton       = Item.Items.Add("Application", ComponentType.Button, HtmlButtonType.Form);
            ApplicationButton.Title               = User.Title(Titles.Application);
            ApplicationButton.Action              = "/Application/".Const();
            ApplicationButton.Class.Append(PlatformClass.PullRight);
            // Both buttons set ObjectArray to "Message", the division added after them.
            ApplicationButton.AddAttribute(ItemAttribute.ObjectPrompt , Ultra_Type.InPage  );
            ApplicationButton.AddAttribute(ItemAttribute.ObjectArray  , "Message"      );

            AdvObjectItem AllButton       = Item.Items.Add("All"          , ComponentType.Button, HtmlButtonType.Form);
            AllButton.Title               = User.Title(Titles.All);
            AllButton.Action              = "/All/".Const();
            AllButton.Class.Append(PlatformClass.PullRight);
            AllButton.AddAttribute(ItemAttribute.ObjectPrompt , Ultra_Type.InPage  );
            AllButton.AddAttribute(ItemAttribute.ObjectArray  , "Message"      );

            // Item is reassigned to the empty Message division, which the two buttons refer to.
            Item = Item.Items.Add("Message"      , ComponentType.Division);

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks" , ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                Item            = PageLinks.Items.Add("Back"        , ComponentType.Button        );
                // Back on this page points to BaseUrl itself.
                Item.Action     = User.CreateUrl(RunOption, ManageApplicationExport.BaseUrl);
                Item.Title      = User.Title(Titles.Back);
                Item.Image      = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Begin), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "Backup", "", "", PageLinks, BaseDetail);
            }
        }
    }

    internal static ActionResult Detail(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // ToJson may return null. In that case the warning below is returned instead of a JSON
        // view.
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
        // All four flags passed to Loads are true.
        AdvObjects? xObjects = ObjectHandler.Loads(User, RunOption, Application.ApplicationProgram, true, true, true, true);

        // Objects are attached only when both values exist. If only the JSON exists, the export
        // still goes on with just the application record.
        if (xObjects.IsNotNull() && xJson.IsNotNull())
        {
            // The key is added with an empty value and then typed as an array before its items are
            // filled.
            JsonItem ObjectsItem = xJson.Add("Objects", "");
            ObjectsItem.Type    = DataType.Array;

            // If this conversion returns null, the export stops and ObjectsMessage's note is shown
            // as a warning.
            Json? xJsonObjects = xObjects.ToJson(User, RunOption, out ActionMessage ObjectsMessage);

            if (xJsonObjects.IsNotNull())
            {
                ObjectsItem.Items = xJsonObjects.ToArray();
            }
            else
                return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Unknown, "ExportProgramMenu", ObjectsMessage.Note.ToString(), "");
        }

        if (xJson.IsNotNull())
        {
            // The date text comes from AdvDate with the Persian calendar and the given pattern. Exports
            // that produce the same text on one day use the same name, and the file written later
            // lands on the earlier one's path.
            string xfile = "Application" + AdvDate.ToString(User, RunOption, CalendarType.Persian, DateTime.Now, "yyyy-MM-dd") + ".json";
            // Backup folder that, joined with the dated name, forms the file path and the link
            // returned below.
            string xpath = "/Files/Backup/";

            // The JSON text is wrapped in an ActionResult and written to the folder plus the dated
            // name.
            AdvResult SaveResult = Application.Files.SaveFile(User, RunOption, new ActionResult(xJson!.ToString()), xpath + xfile, true, false, true, false);

            // The answer is a link to the written file's path, not the JSON itself.
            return PortalPage.ShowLink(User, RunOption, xpath + xfile, Titles.Business, ManageApplicationExport.BaseUrl, ManageApplicationExport.BaseUrl, BaseDetail);
        }

        // Reached only when the application record produced no JSON.
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Unknown, "ExportProgramMenu", User.Message(Messages.ErrorFindObject), "");
    }
}

/// <summary>
/// Handles list-wizard requests for one web form object. With no ObjectId it sends the user to
/// quick object creation. A non-numeric ObjectId ends in a logged developer error. Otherwise the
/// action resolved from the request goes to the matching DesignWebObject method, or the ListWizard
/// designer page is shown.
/// </summary>
internal static class ObjectListWizard
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail)
    {
        // No object is chosen yet, so a Detail form object is set up through the quick-create
        // route, with this wizard's list URL passed as ReturnURL.
        if (BaseDetail["ObjectId"] == null)
        {
            using (var QInfo = new Parameters())
            {
                QInfo.Add("ObjectPlatform", "0");
                QInfo.Add("ObjectType", "Form");
                QInfo.Add("ObjectStructure", "Detail");
                QInfo.Add("ReturnURL", "/admin/studio/web/list/");

                return Application.Run(User, RunOption, "/admin/object/quick/", QInfo);
            }
        }

        // ObjectId is turned into a string and parsed, so "12" gives 12, while "abc" stops here
        // with an error result.
        if (!Int32.TryParse(BaseDetail["ObjectId"].ToString(), out int ObjectId))
            return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.DeveloperException, "FormWizard", "Cannot set ObjectId", "");

        // The action name is resolved from the request parameters against the list URL. Each known
        // action gets the parsed ObjectId, and only delete also receives StudioType.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), "/admin/studio/web/list/"))
        {
            case "objectitems":
                return DesignWebObject.AddComponent(User, RunOption, BaseDetail, ObjectId);
            case "objectitemproperties":
                return DesignWebObject.Properties(User, RunOption, BaseDetail, ObjectId);
            case "fieldlist":
                return DesignWebObject.Fields(User, RunOption, BaseDetail, ObjectId);
            case "save":
                return DesignWebObject.Save(User, RunOption, BaseDetail, ObjectId);
            case "delete":
                return DesignWebObject.Delete(User, RunOption, StudioType, BaseDetail, ObjectId);
            case "refresh":
                return DesignWebObject.RefreshList(User, RunOption, BaseDetail, ObjectId);
            default:
                // Any other action, including none, shows the designer: the HTML template is
                // opened, and then its short codes are compiled against the request parameters.
                ActionResult Designer = Application.Files.OpenFile(User, RunOption, Application.DefaultPluginUrl + "/SmartStudio/Files/Pages/web/ListWizard.htm", ActionCache.Full, out ActionMessage Message);
                Designer = ShortCodes.Compile(User, RunOption, Designer, null, BaseDetail.GetList());

                // PageLinks holds a single Back button to the object list filtered to lists, and
                // it is disposed only after ShowPage returns.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.WebPageLinks))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.WebButton, HtmlButtonType.Button);
                    Item.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=list");
                    Item.Title = new AdvObjectPart(User.Title(Titles.BackTag));
                    Item.Image = User.CreateIcon(RunOption, "/object/back.png");

                    return UltraPage.ShowPage(User, RunOption, "/admin/studio/wizard/", "ListWizard", Designer, "Studio", "", "", PageLinks, BaseDetail);
                }
        }
    }
}

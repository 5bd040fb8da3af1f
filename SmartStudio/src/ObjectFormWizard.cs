/*
 * Routes a form-designer request to a handler chosen by an action string built from the user, run
 * option, parameter list and the form base URL. Each named action returns its handler's result
 * directly. Any other value draws the studio page and wraps it in a full page with a Back button
 * to the form object list.
 */
using System;

internal static class ObjectFormWizard
{
    private static string BaseUrl = "/admin/studio/web/form/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId)
    {
        ActionResult Result;
        // The action string is resolved relative to BaseUrl, so the same parameters can select a
        // different case under another route.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "objectitems": Result = DesignWebObject.AddComponent(User, RunOption, BaseDetail, ObjectId); break;
            case "objectitemproperties": Result = DesignWebObject.Properties(User, RunOption, BaseDetail, ObjectId); break;
            case "objectitemlist": Result = DesignWebObject.Toolbox(User, RunOption, BaseDetail); break;
            case "save": Result = DesignWebObject.Save(User, RunOption, BaseDetail, ObjectId); break;
            // Delete is the only handler here that also receives StudioType.
            case "delete": Result = DesignWebObject.Delete(User, RunOption, StudioType, BaseDetail, ObjectId); break;
            case "refresh": Result = DesignWebObject.Refresh(User, RunOption, BaseDetail, ObjectId); break;
            // Unrecognized or empty action strings land here and get the full wizard page instead
            // of a partial result.
            default:
                Result = StudioPage.Draw(User, RunOption, BaseDetail, ObjectId);
                using (AdvObjectItem Link = new AdvObjectItem("PageLinks", ComponentType.Block))
                {
                    Link.Items = new AdvObjectItems();
                    AdvObjectItem ObjectItem = Link.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    ObjectItem.Action = User.CreateUrl(RunOption, "/admin/studio/web/objectlist/?ObjectTypeName=form");
                    ObjectItem.Title = new AdvObjectPart(User.Title(Titles.Back));
                    ObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
                    // ShowPage runs inside the using block so Link is still undisposed while the
                    // page is built.
                    return UltraPage.ShowPage(User, RunOption, "/admin/studio/wizard/", "EnterWizard", Result, "Studio", "", "", Link, BaseDetail);
                }
        }
        // Only the named cases reach this line, because the default branch has already returned.
        return Result;
    }
}

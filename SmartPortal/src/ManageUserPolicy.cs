/*
 * Serves the per-user program policy page under /admin/user/policy/. Draw picks a program, either
 * the user's current one or one named by a ProgramId parameter, and requires an integer UserId
 * before routing to show, search, save-all, save-row, delete or clear. The grid built by
 * SearchPolicy lists the program's permissions with the user's CanUse flag merged in. Its checkbox
 * names, row button URLs and save targets are exactly what SavePolicy, SaveRowPolicy and Delete
 * read back. Mutating actions reply with JavaScript notices, and Draw wraps only the show path and
 * the invalid-UserId note in a full page with a link bar.
 */
using Microsoft.AspNetCore.Http.Features;
using SmartFramework;
using System;

public static class ManageUserPolicy {
    /// <summary>
    /// Root path for every generated link and for keyword resolution in Draw.
    /// </summary>
    private static string BaseUrl = "/admin/user/policy/";
    public static ActionResult Draw(AdvUser User,
                                    RunOption RunOption,
                                    Parameters BaseDetail) {
        // select program
        ProgramInfo SelectProgram = User.Program(RunOption);
        int progid;
        if (!BaseDetail.IsNullOrEmpty("ProgramId") && 
            int.TryParse(BaseDetail["ProgramId"].ToString(),out progid )) {
            SelectProgram = User.Program(RunOption,progid);
        }
        // int.TryParse sets UserId to 0 on failure, so an invalid id still reaches the link bar
        // and page title as 0.
        int UserId = 0;
        ActionResult Result = new ActionResult(ResultType.Ok);
        // get user id
        if (!BaseDetail.IsNullOrEmpty("UserId") &&
            int.TryParse(BaseDetail["UserId"].ToString(), out UserId)) {
            // Keyword routing happens only with a valid UserId; every returned handler bypasses
            // the page wrapping built below.
            string c = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
            switch (c) {
                case "search":
                    return SearchPolicy(User,
                                      RunOption,
                                      BaseDetail,
                                      SelectProgram,
                                      UserId);
                case "delete":
                    return Delete(User,
                                  RunOption,
                                  BaseDetail,
                                  SelectProgram,
                                  UserId);
                case "save":
                    return SavePolicy(User,
                                    RunOption,
                                    BaseDetail,
                                    SelectProgram,
                                    UserId);
                case "saverow":
                    return SaveRowPolicy(User,
                                       RunOption,
                                       BaseDetail,
                                      SelectProgram,
                                      UserId);
                case "clear":
                    return Clear(User,
                                  RunOption,
                                  BaseDetail,
                                  SelectProgram,
                                  UserId);

                // Any unknown keyword falls through to the empty case and shows the policy page;
                // ShowPolicy's result becomes the body of the page built below.
                default:
                case "": Result = ShowPolicy(User,
                                      RunOption,
                                      BaseDetail,
                                      SelectProgram,
                                      UserId); break;
            }
        } else {
            // Without a valid UserId the body is a NotValidData note, but the page and link bar
            // are still built around it.
            Result = UltraPage.ShowNote(User,
                                    RunOption,
                                    ResultType.NotValid,
                                    Titles.Saving,
                                    Messages.NotValidData,
                                    Suggestions.CheckForm);
        }
        // button links
        using (AdvObjectItem lnkback = new AdvObjectItem("PageLinks",
                                    ComponentType.Links)) {
            // The link bar holds Back and Clear, and is passed to ShowPage separately from the
            // body.
            lnkback.Items = new AdvObjectItems();
            AdvObjectItem itemBack1 = lnkback.Items.Add("Back",
                                ComponentType.Button,
                                HtmlButtonType.Button);
            // Enter Option
            if (string.Equals(BaseDetail.Get("_Source"), 
                    "detail",
                    StringComparison.OrdinalIgnoreCase)) {
                itemBack1.Action = User.CreateUrl(RunOption, 
                    BaseUrl, 
                    "/detail/?UserId="+UserId.ToString());
            } else {
                itemBack1.Action = User.CreateUrl(RunOption,
                                "/admin/program/advance/" + SelectProgram.ProgramName +"/");
            }
            itemBack1.Title = new AdvObjectPart(User.Title(Titles.Back));
            itemBack1.Image = User.CreateIcon(RunOption, "/object/back.png");
            AdvObjectItem itemClear = lnkback.Items.Add("clear",
                                                        ComponentType.Button,
                                                        HtmlButtonType.Button);
            itemClear.Title = new AdvObjectPart(User.Title(Titles.Delete));
            // With UserId 5 and program 3, the Clear button targets BaseUrl with
            // /Clear/?UserId=5&ProgramId=3.
            itemClear.Action = User.CreateUrl(RunOption,
                                BaseUrl,
                                "/Clear/?UserId=" +UserId.ToString()
                                +"&ProgramId="+SelectProgram.ProgramId.ToString());
            itemClear.Class.Append(PlatformClass.Primary);
            itemClear.Class.Append("sp-btn-clear");
            // Clear is submitted, and its notice lands in divMessage instead of replacing the
            // page.
            itemClear.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Submit);
            itemClear.AddAttribute(ItemAttribute.Target, "divMessage");
            // The title joins the UserPolicy caption with the name UserHandler finds for UserId.
            string BaseTitle = User.Title(Titles.UserPolicy) + " " +
                            UserHandler.GetName(User, RunOption, UserId);
            // The page URL carries the UserId, so reloading it stays on the same user.
            return UltraPage.ShowPage(User,
                            RunOption,
                            UltraUrl.Combine(BaseUrl,"/?UserId="+UserId.ToString()),
                            BaseTitle,
                            Result,
                            "",
                            "",
                            "",
                            lnkback,
                            BaseDetail);
        }
    }
    /// <summary>
    /// Builds the show page: a form with a program selector and a Search button that fetches
    /// /search/ into the Result item. Below it sits a Lazy Result item, already filled with
    /// SearchPolicy output for the selected program.
    /// </summary>
    private static ActionResult ShowPolicy(AdvUser User,
                                        RunOption RunOption,
                                        Parameters BaseDetail,
                                        ProgramInfo SelectProgram,
                                        int UserId) {
        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Content)) {
            Item.Items = new AdvObjectItems();
            AdvObjectItem itemForm = Item.Items.Add("Form",
                                                     ComponentType.Form);
            itemForm.Items = new AdvObjectItems();
            itemForm.Action = User.CreateUrl(RunOption, BaseUrl);
            itemForm.Class.Append(PlatformClass.New);
            AdvObjectItem itemProgramId = itemForm.Items.Add("ProgramId",
                                        ComponentType.Select);
            itemProgramId.Title = new AdvObjectPart(User.Title(Titles.PrgName));
            // The selector lists all of the user's programs with no preset choice and all
            // visibility.
            itemProgramId.Data = User.Programs(RunOption)
                .ToData(User, RunOption, ProgramChoice.None, ProgramVisible.All);
            AdvObjectItem itemSearch = itemForm.Items.Add("Search",
                                                    ComponentType.Button);
            itemSearch.Title = new AdvObjectPart(User.Title(Titles.Search));
            itemSearch.Action = new ActionResult("/search/");
            itemSearch.AddAttribute(ItemAttribute.UltraType, Ultra_Type.GetData);
            itemSearch.AddAttribute(ItemAttribute.Target, "Result");
            AdvObjectItem itemResult = Item.Items.Add("Result",
                                                    ComponentType.Content,
                                                    HtmlDivisionType.Lazy);
            itemResult.Value = SearchPolicy(User, RunOption, BaseDetail, SelectProgram,UserId);
            return ElementCompiler.Compile(User,
                                RunOption,
                                Item,
                                RunOption.DrawOption,
                                BaseDetail.GetList());
        }
    }
    private static ActionResult SearchPolicy(AdvUser User,
                                            RunOption RunOption,
                                            Parameters BaseDetail,
                                            ProgramInfo SelectProgram,
                                            int UserId) {
        // Merges the user's stored policy into the program's permission rows and renders them as
        // an editable grid. UserPolicyHandler.Load runs once per permission row, and each returned
        // row adds a CanUse value, so a permission with no stored policy gets no CanUse field.
        // With no permissions at all, a NoDataFound note replaces the grid. Permissions is
        // disposed only after Compile has rendered the grid bound to it.
        using (AdvData Permissions = SelectProgram.Permissions.ToData(User, RunOption,"")) {
            if (Permissions.Count > 0) {
                foreach (AdvDataRow row in Permissions) {
                    AdvData upermit = UserPolicyHandler.Load(User,
                                        RunOption,
                                        UserId,
                                        row["ProgramPermissionId"].ToString());
                    foreach (AdvDataRow urow in upermit) {
                        row.Add("CanUse", urow["CanUse"].ToString());
                    }
                }
                using (AdvObjectItem ItemPage = new AdvObjectItem("Page", ComponentType.Content)) {
                    ItemPage.Items = new AdvObjectItems();
                    AdvObjectItem ItemForm = ItemPage.Items.Add("Form",
                                                             ComponentType.Form);
                    ItemForm.Items = new AdvObjectItems();
                    ItemForm.Action = User.CreateUrl(RunOption, BaseUrl);
                    ItemForm.Class.Append(PlatformClass.New);
                    // programid
                    AdvObjectItem itemProgramId = ItemForm.Items.Add("ProgramId",
                                                                ComponentType.Cookie);
                    itemProgramId.Value = new ActionResult(SelectProgram.ProgramId.ToString());
                    // data
                    AdvObjectItem itemDivision = ItemForm.Items.Add("Grid",
                                                             ComponentType.Grid);
                    itemDivision.Items = new AdvObjectItems();
                    itemDivision.Data = Permissions;
                    // Grid input mode lets each row's checkbox post under its own name.
                    itemDivision.ItemMode = InputMode.Grid;
                    AdvObjectItem itemNo = itemDivision.Items.Add("Row",
                                                        ComponentType.Label);
                    itemNo.Title = new AdvObjectPart(User.Title(Titles.No));
                    itemNo.Value = new ActionResult("[inc(_Index)]");
                    itemNo.ItemWidth = 35;
                    //Item
                    AdvObjectItem itemItem = itemDivision.Items.Add("Item", ComponentType.Button,
                                                                    HtmlButtonType.Button);
                    itemItem.Title = new AdvObjectPart(User.Title(Titles.Item));
                    itemItem.ItemWidth = 35;
                    itemItem.Action = User.CreateUrl(RunOption,
                                    "/admin/Policy/Item/?ProgramId=[ProgramId]" +
                                            "&ProgramPermissionId=[ProgramPermissionId]");
                    // The Item button opens the policy item page for the row in a pop-up window.
                    itemItem.AddAttribute(ItemAttribute.UltraType, Ultra_Type.PopWindow.ToString());

                    // ProgramPermissionName
                    AdvObjectItem itemProgramPermissionName = itemDivision.Items.Add("PermissionName",
                                                                    ComponentType.Label);
                    itemProgramPermissionName.Title = new AdvObjectPart(User.Title(Titles.Name));
                    itemProgramPermissionName.ItemWidth = 150;
                    // ProgramPermissionTitle
                    AdvObjectItem itemProgramPermissionTitle = itemDivision.Items.Add("PermissionTitle",
                                                                            ComponentType.Label);
                    itemProgramPermissionTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
                    itemProgramPermissionTitle.ItemWidth = 250;
                    // CanUse
                    AdvObjectItem itemCanUse = itemDivision.Items.Add("_[ProgramPermissionId]", ComponentType.CheckBox);
                    itemCanUse.FieldName = "CanUse";
                    itemCanUse.Title = new AdvObjectPart(User.Title(Titles.UserPolicy));
                    itemCanUse.ItemWidth = 35;
                    itemCanUse.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Submit);
                    // The checkbox is drawn as a toggle and submits on change.
                    itemCanUse.AddAttribute(ItemAttribute.PictureType, HtmlCheckBoxType.Toogle.ToString());
                    itemCanUse.ItemMode = InputMode.Grid;
                    // save
                    AdvObjectItem itemSave = itemDivision.Items.Add("Save", ComponentType.Button,
                                                                    HtmlButtonType.Submit);
                    itemSave.Title = new AdvObjectPart(User.Title(Titles.Save));
                    itemSave.Image = new AdvObjectImage(User.GetIcon(RunOption,"/object/save.png"));
                    // The per-row save URL fixes UserId now and leaves ProgramId and
                    // ProgramPermissionId as row tokens; the reply goes to that row's divSave_
                    // division.
                    itemSave.Action = User.CreateUrl(RunOption, BaseUrl,
                                    "/saveRow/?UserId="+UserId.ToString()+"&ProgramId=[ProgramId]&ProgramPermissionId=[ProgramPermissionId]");
                    itemSave.AddAttribute(ItemAttribute.Target, "divSave_[ProgramPermissionId]");
                    itemSave.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Submit);
                    itemSave.ItemWidth = 35;
                    // delete
                    AdvObjectItem itemDelete = itemDivision.Items.Add("Delete", ComponentType.Button,
                                                                    HtmlButtonType.Submit);
                    itemDelete.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    itemDelete.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/delete.png"));
                    // The Delete action is a relative URL, while the row save action is built with
                    // CreateUrl.
                    itemDelete.Action = new ActionResult("/Delete/?UserId=" +UserId.ToString()
                                                +"&ProgramId=[ProgramId]&ProgramPermissionId=[ProgramPermissionId]");
                    itemDelete.AddAttribute(ItemAttribute.Target, "divSave_[ProgramPermissionId]");
                    itemDelete.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Submit);
                    itemDelete.ItemWidth = 35;
                    // A hidden (sp-none) division per row, named to match the Target of that row's
                    // Save and Delete buttons.
                    AdvObjectItem itemButtonDivision = itemDivision.Items.Add("divSave_[ProgramPermissionId]", ComponentType.Division);
                    itemButtonDivision.Class.Append("sp-none");
                    // save button links
                    AdvObjectItem itemButtonSave = ItemForm.Items.Add("Buttons", ComponentType.ButtonGroup);
                    itemButtonSave.Items = new AdvObjectItems();
                    AdvObjectItem itemButtonSubmit = itemButtonSave.Items.Add("Save", ComponentType.Button,
                                                                    HtmlButtonType.Submit);
                    itemButtonSubmit.Title = new AdvObjectPart(User.Title(Titles.SaveAll));
                    // Save All posts the whole form to /save/ with the UserId, and SavePolicy then
                    // writes every permission at once.
                    itemButtonSubmit.Action = new ActionResult("/save/?UserId=" + UserId.ToString() + "&ProgramId=[ProgramId]");
                    itemButtonSubmit.Class.Append(PlatformClass.Primary);
                    itemButtonSubmit.Class.Append(PlatformClass.FloatRight);
                    itemButtonSubmit.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Submit);
                    itemButtonSubmit.AddAttribute(ItemAttribute.Target, "divMessage");
                    // message division
                    AdvObjectItem itemMessage = ItemForm.Items.Add("Message", ComponentType.Content);
                    return ElementCompiler.Compile(User,
                                    RunOption,
                                    ItemPage,
                                    RunOption.DrawOption,
                                    BaseDetail.GetList());
                }
            } else {
                // No permissions for the program: a NoDataFound note titled Permission.
                return UltraPage.ShowNote(User, RunOption,
                                    ResultType.NoDataFound, User.Title(Titles.Permission),
                                    User.Message(Messages.NoPolicy), "", "", "");
            }
        }
    }
    /// <summary>
    /// Writes one UserPolicy per permission of the selected program. If row id 15 arrives with a
    /// posted _15, CanUse is set from Code.CheckBoolean of that text; without _15 the item is saved
    /// with CanUse as constructed. Rows whose id is null or not an int are skipped, and the reply
    /// is the same Saved/OK notice whatever each SqlResult held.
    /// </summary>
    private static ActionResult SavePolicy(AdvUser User,
                                            RunOption RunOption,
                                            Parameters BaseDetail,
                                            ProgramInfo SelectProgram,
                                            int UserId) {

        using (AdvData Permissions = SelectProgram.Permissions.ToData(User,RunOption,"")) {
            foreach (AdvDataRow row in Permissions) {
                int ProgramPermissionId;
                if (row["ProgramPermissionId"] != null &&
                    int.TryParse(row["ProgramPermissionId"].ToString(), out ProgramPermissionId)) {
                    // Each UserPolicy is disposed right after its own save.
                    using (UserPolicy item = new UserPolicy(UserId, ProgramPermissionId,false)) {
                        if (BaseDetail["_" + row["ProgramPermissionId"].ToString()] != null) {
                            item.CanUse = Code.CheckBoolean(BaseDetail["_"+
                                row["ProgramPermissionId"].ToString()].ToString());
                        }
                        SqlResult Result = UserPolicyHandler.Save(User,
                                                            RunOption,
                                                            item);
                    }
                }
            }
            return JavaScript.ShowNotice(User,
                                        LogType.Management,
                                        Titles.Saved,
                                        Messages.OK);
        }
    }
    /// <summary>
    /// Saves one permission taken from the ProgramPermissionId parameter, reading the checkbox
    /// under _ plus that id. A missing parameter is logged as a Warning with the request serialized
    /// by SaveToJson and answered NotValid. A present but non-integer value saves nothing and still
    /// answers Saved/OK. selectProgram is not read here.
    /// </summary>
    private static ActionResult SaveRowPolicy(AdvUser User,
                                              RunOption RunOption,
                                              Parameters BaseDetail,
                                              ProgramInfo selectProgram,
                                              int UserId) {
        
        if (BaseDetail["ProgramPermissionId"] != null) {
            int ProgramPermissionId;
            if (BaseDetail["ProgramPermissionId"] != null &&
                int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out ProgramPermissionId)) {
                using (UserPolicy item = new UserPolicy(UserId, ProgramPermissionId, false)) {
                    if (BaseDetail["_" + BaseDetail["ProgramPermissionId"].ToString()] != null) {
                        item.CanUse = Code.CheckBoolean(BaseDetail["_" +
                            BaseDetail["ProgramPermissionId"].ToString()].ToString());
                    }
                    SqlResult Result = UserPolicyHandler.Save(User,
                                                        RunOption,
                                                        item);
                }
            }
            return JavaScript.ShowNotice(User,
                                        LogType.Management,
                                        Titles.Saved,
                                        Messages.OK);
        } else {
            // The log entry stores the whole request through SaveToJson next to the NotValid
            // result.
            Application.Savelog(User, RunOption, LogType.Warning,
                                    ResultType.NotValid,
                                    Titles.Permission, Messages.NotValidData,
                                    RunOption.SaveToJson(User, BaseDetail));
            return JavaScript.ShowNotice(User, LogType.Error,
                        Titles.Saving, Messages.NotValid);
        }

    }
    /// <summary>
    /// Deletes one user policy row after checking the Delete role. A denied call is logged as
    /// NotPermittedPage and answered with an error page instead of a notice. A missing id is logged
    /// and answered NotValid, and a non-integer id deletes nothing but still reports Saved/OK.
    /// </summary>
    private static ActionResult Delete(AdvUser User,
                                        RunOption RunOption,
                                        Parameters BaseDetail,
                                        ProgramInfo selectProgram,
                                        int UserId) {
        // permission
        if (!RunOption.CheckAccess(User,
            AccessRole.Delete)) {
            Application.Savelog(User, RunOption, LogType.Warning,
                                        ResultType.NotPermittedPage,
                                        Titles.Saving, Messages.NotPermitted,
                                        User.Message(Messages.NotPermitted));
            return UltraPage.ShowError(User, RunOption, Messages.NotPermitted,
                                User.Message(Messages.NotPermitted),
                                Suggestions.CheckPermission);
        }
        if (BaseDetail["ProgramPermissionId"] != null) {
            int ProgramPermissionId;
            if (BaseDetail["ProgramPermissionId"] != null &&
                int.TryParse(BaseDetail["ProgramPermissionId"].ToString(), out ProgramPermissionId)) {
                // Removes the row keyed by the UserId from Draw and the parsed permission id.
                SqlResult result = UserPolicyHandler.Delete(User, RunOption,
                                                            UserId,
                                                            ProgramPermissionId);
            }
            return JavaScript.ShowNotice(User,
                                        LogType.Management,
                                        Titles.Saved,
                                        Messages.OK);
        } else {
            Application.Savelog(User, RunOption, LogType.Warning,
                                    ResultType.NotValid,
                                    Titles.Permission, Messages.NotValidData,
                                    RunOption.SaveToJson(User, BaseDetail));
            return JavaScript.ShowNotice(User, LogType.Error,
                        Titles.Saving, Messages.NotValid);
        }
    }
    /// <summary>
    /// Removes all of the user's policies for a program, behind the same Delete role check. It
    /// tests only that ProgramId is present; the id actually used is SelectProgram.ProgramId from
    /// Draw. A ProgramId that did not parse therefore clears the user's current program, and a
    /// missing ProgramId is logged and answered NotValid.
    /// </summary>
    private static ActionResult Clear(AdvUser User,
                                        RunOption RunOption,
                                        Parameters BaseDetail,
                                        ProgramInfo SelectProgram,
                                        int UserId) {
        // permission
        if (!RunOption.CheckAccess(User,
            AccessRole.Delete)) {
            Application.Savelog(User, RunOption, LogType.Warning,
                                        ResultType.NotPermittedPage,
                                        Titles.Saving, Messages.NotPermitted,
                                        User.Message(Messages.NotPermitted));
            return UltraPage.ShowError(User, RunOption, Messages.NotPermitted,
                                User.Message(Messages.NotPermitted),
                                Suggestions.CheckPermission);
        }
        if (BaseDetail["ProgramId"] != null) {
            SqlResult result = UserPolicyHandler.Clear(User, RunOption,
                                                        SelectProgram.ProgramId, UserId);
            return JavaScript.ShowNotice(User,
                                        LogType.Management,
                                        Titles.Saved,
                                        Messages.OK);
        } else {
            Application.Savelog(User, RunOption, LogType.Warning,
                                    ResultType.NotValid,
                                    Titles.Permission, Messages.NotValidData,
                                    RunOption.SaveToJson(User, BaseDetail));
            return JavaScript.ShowNotice(User, LogType.Error,
                        Titles.Saving, Messages.NotValid);
        }
    }
}

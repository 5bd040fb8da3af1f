/*
 * Provides the security admin area of the platform. Initial registers the ManageSecurity action
 * under the base URL and adds the security setting pages, and ManageSecurity then routes each
 * request by its action segment to a page builder. The builders cover a scan that flags objects
 * whose table names contain a quote, a recursive search of the site folders for server script
 * files, and a list of restricted IP addresses. That list's form, grid, save, edit, soft delete
 * and refresh actions all sit under /admin/security/restrict/. Database work goes through
 * User.Business(RunOption).Query(), and each page is built as an AdvObjectItem tree that is handed
 * to ElementCompiler or UltraPage.ShowPage.
 */
using System; 
using System.Collections.Generic; 
using System.Data; 
using System.Linq; 
using System.Text;
using SmartPlatform.Business.Client; namespace SmartPlatform { public static class Security { private static string BaseUrl = "/admin/security/";

        /// <summary>
        /// Registers the security area as a protected, high-security admin action served at
        /// BaseUrl, with ManageSecurity as its handler, so every request below BaseUrl enters
        /// there.
        /// </summary>
        public static void Initial()
{ ActionItem item;item = Application.Add("Platform.ManageSecurity"
, "ManageSecurity", ManageSecurity,                                   new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform, ActionType.Tools },
                              SecurityType.High, ThemesType.AdminThemes, BaseUrl, "security.png");
item.ActTitle = new AdvObjectPart("language.ManageSecurity");
// The setting pages are registered from here, so they exist only after Initial has run.
item.ActionCategory = ActionCategory.Control; InitialSecuritySetting();
            } public static ActionResult ManageSecurity(AdvUser User, RunOption RunOption, DetailList BaseDetail)
{ switch (Code.GetActionType(User, RunOption, BaseDetail, BaseUrl))
{ case "analyze": return Analyze(User, RunOption, BaseDetail);case "checkhacker": return CheckHacker(User, RunOption, BaseDetail);
// Each action segment after BaseUrl maps to one handler, and an unknown segment returns the
// not-found message. An empty segment (the bare BaseUrl) falls to the case below, which builds the
// menu page.
case "option": return OptionSecurity(User, RunOption, BaseDetail);case "restrict": return ManageRestrict(User, RunOption, BaseDetail);default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
             // Menu page: three link icons and a back button, each leading to another URL of the
             // admin area.
             case "":
                using (AdvObjectItem Page = new AdvObjectItem("Panel", ComponentType.Division))
                    {
                        Page.Items = new AdvObjectItems();
                        Page.Title = new AdvObjectPart(User.Title(Titles.Security));

                        AdvObjectItem divButtons = Page.Items.Add("Buttons", ComponentType.Buttons);
                        // Only right-to-left languages get the extra sp-rtl class on the button
                        // bar.
                        if (User.Language.IsRightToLeft) { divButtons.Class.Append("sp-rtl"); }
                        divButtons.Items = new AdvObjectItems();

                        // One variable is reused for all three links. The names given to Add match
                        // the case labels of the switch above, and each URL leads back into that
                        // switch.
                        AdvObjectItem linkAnalyze = divButtons.Items.Add("analyze", SystemElementType.LinkIcon);
                        linkAnalyze.Title = new AdvObjectPart(User.Title(Titles.Analyze));
                        linkAnalyze.Action = User.CreateUrl(RunOption, "/admin/security/analyze/");

                        linkAnalyze = divButtons.Items.Add("checkhacker", SystemElementType.LinkIcon);
                        linkAnalyze.Title = new AdvObjectPart(User.Title(Titles.CheckHacker));
                        linkAnalyze.Action = User.CreateUrl(RunOption, "/admin/security/checkhacker/");

                        linkAnalyze = divButtons.Items.Add("restrict", SystemElementType.LinkIcon);
                        linkAnalyze.Title = new AdvObjectPart(User.Title(Titles.Restrict));
                        linkAnalyze.Action = User.CreateUrl(RunOption, "/admin/security/restrict/");

                        using (AdvObjectItem toolLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            toolLinks.Items = new AdvObjectItems();

                            // Back from the security menu returns to the main admin page at
                            // /admin/.
                            AdvObjectItem btnBack = toolLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            btnBack.Action = User.CreateUrl(RunOption, "/admin/");
                            btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                            btnBack.Image = new AdvObjectImage("Back.png");

                            // The compiled button bar becomes the page body.
                            // "/admin/security/option/" is passed to ShowPage alongside the
                            // toolbar and reaches OptionSecurity through the option case.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.ManageSecurity), ElementCompiler.Compile(User, RunOption, divButtons, RunOption.DrawOption, BaseDetail), "ManageSecurity", "/admin/security/option/", "", toolLinks, BaseDetail);
                        }
                    }
            }
            }
        /// <summary>
        /// Reads every non-deleted row of Objects and writes one line per object. A table name
        /// containing a single quote marks the object "Not Secure" with a link to its edit page,
        /// and any other name is listed as "Secure". For example, TableName "a'b" for object Orders
        /// yields a link labelled Orders followed by "-&gt;Not Secure".
        /// </summary>
        public static ActionResult Analyze(AdvUser User, RunOption RunOption, DetailList BaseDetail)
            {
                ActionResult Result = new ActionResult(ResultType.Success);
                using (SqlOption Sql = new SqlOption())
                {
                    using (AdvData Ds = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, "Select TableName,ObjectName from Objects where Deleted=0"))
                    {
                        while (Ds.Read())
                        {
                            string SQLTableName = Ds["TableName"].ToString();
                            if (SQLTableName.Contains("'"))
                            {
                                Result.Append("<a href='/admin/object/edit/?ObjectName=" + Ds["ObjectName"]?.ToString() + "'>" + Ds["ObjectName"].ToString() + "</a>->Not Secure <br/>");
                            }
                            else
                            {
                                Result.Append(Ds["ObjectName"].ToString() + "->Secure <br/>");
                            }

                        }
                    }
                }

                // The result is returned as raw HTML lines without being wrapped by ShowPage.
                return Result;
                            }

        /// <summary>
        /// Lists server script files found from the site root by GetRunFile and shows them under a
        /// "File Check" heading, with a back button to /admin/application/.
        /// </summary>
        public static ActionResult CheckHacker(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // The scan starts at "/", so it covers the whole folder tree that MapPath resolves for
            // "~/".
            ActionResult result = new ActionResult("<div>File Check</div>" + GetRunFile(User, RunOption, "/"));

            using (AdvObjectItem toolLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                toolLinks.Items = new AdvObjectItems();

                AdvObjectItem btnBack = toolLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                btnBack.Action = User.CreateUrl(RunOption, "/admin/application/");
                btnBack.Title = new AdvObjectPart(User.Title(Titles.Back));
                btnBack.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, "/admin/security/checkhacker/", User.Title(Titles.CheckHacker), result, "", "CheckHacker", "", toolLinks, BaseDetail);
            }
                            }

        /// <summary>
        /// Walks the folder mapped from "~" + BaseDir depth first, appending every subfolder's
        /// results before the files of the current folder. Returns one string of relative paths,
        /// each followed by "|". Only files whose lower-cased extension is .aspx, .asp, .php or
        /// .jsp are listed, so "A.PHP" matches while "x.aspx.cs" (extension .cs) does not.
        /// </summary>
        public static string GetRunFile(AdvUser User, RunOption RunOption, string BaseDir)
        {
            // The ActionResult serves only as a string accumulator, and its ToString is the return
            // value.
            ActionResult rs = new ActionResult(ResultType.Success);

            System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(User.Program(RunOption).Files.MapPath(User, "~" + BaseDir));
            System.IO.DirectoryInfo[] subDirs = dir.GetDirectories();
            foreach (System.IO.DirectoryInfo subDir in subDirs)
            {
                // Child paths are joined with "/". Starting from "/", a file a.php in folder x is
                // therefore reported as "//x/a.php|".
                rs.Append(GetRunFile(User, RunOption, BaseDir + "/" + subDir.Name));
            }

            string[] fileExtensions = new string[] { ".aspx", ".asp", ".php", ".jsp" };

            // TopDirectoryOnly keeps each folder's files from being listed twice, because the
            // recursion above already visits every subfolder.
            System.IO.FileInfo[] files = dir.GetFiles("*.*", System.IO.SearchOption.TopDirectoryOnly)
                .Where(s => fileExtensions.Contains(s.Extension.ToLower())).ToArray();

            foreach (System.IO.FileInfo file in files)
            {
                rs.Append(BaseDir + "/" + file.Name + "|");
            }

            return rs.ToString();
        }

        /// <summary>
        /// Compiles a Division with no items, so the option action renders an empty page element.
        /// </summary>
        public static ActionResult OptionSecurity(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
            }
        }

        /// <summary>
        /// Second-level router for the restrict list. It reads the segment after
        /// /admin/security/restrict/ and sends show, insert, edit, delete, save and refresh to the
        /// handlers in the region below.
        /// </summary>
        public static ActionResult ManageRestrict(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            switch (Code.GetActionType(User, RunOption, BaseDetail, "/admin/security/restrict/"))
            {
                case "show": return Search(User, RunOption, BaseDetail);
                case "insert": return Insert(User, RunOption, BaseDetail);
                case "edit": return Edit(User, RunOption, BaseDetail);
                case "delete": return Delete(User, RunOption, BaseDetail);
                case "save": return Save(User, RunOption, BaseDetail);
                case "refresh": return Refresh(User, RunOption, BaseDetail);
                // With no recognised action, the page combines the entry form from Insert and the
                // grid from Search, each set as the value of its own division. The toolbar here
                // offers Refresh instead of a back link.
                default:
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                    {
                        Page.Items = new AdvObjectItems();

                        AdvObjectItem divForm = Page.Items.Add("form", ComponentType.Division);
                        divForm.Value = Insert(User, RunOption, BaseDetail);

                        AdvObjectItem divList = Page.Items.Add("List", ComponentType.Division);
                        divList.Value = Search(User, RunOption, BaseDetail);

                        using (AdvObjectItem toolLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            toolLinks.Items = new AdvObjectItems();

                            AdvObjectItem btnBack = toolLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            btnBack.Action = User.CreateUrl(RunOption, "/admin/security/restrict/refresh/");
                            btnBack.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                            btnBack.Image = new AdvObjectImage("Refresh.png");

                            return UltraPage.ShowPage(User, RunOption, "/admin/security/restrict/", User.Title(Titles.ManageRestrict), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail), "Restrict", "", "", toolLinks, BaseDetail);
                        }
                    }
            }
        }
        #region Restrict
        /// <summary>
        /// Builds the grid of restricted addresses from every Restricts row with Deleted = 0. Its
        /// columns are a row counter, the address, and Delete and Edit buttons whose URLs carry the
        /// record id as a [RestrictId] token. The result is returned compiled, ready to be embedded
        /// by ManageRestrict or returned alone for the show action.
        /// </summary>
        public static ActionResult Search(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
            {
                Grid.Items = new AdvObjectItems();

                AdvObjectItem colGridRow = Grid.Items.Add("Row", ComponentType.Label);
                colGridRow.Title = new AdvObjectPart(User.Title(Titles.Row));
                colGridRow.Value = new ActionResult("[inc(_Index)]");
                colGridRow.Width = 35;

                colGridRow = Grid.Items.Add("RestrictIPAddress", ComponentType.Label);
                colGridRow.Title = new AdvObjectPart(User.Title(Titles.IpAddress));
                colGridRow.Width = 100;

                colGridRow = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                colGridRow.Width = 35;
                colGridRow.Action = User.CreateUrl(RunOption, "/admin/security/restrict/delete/?RestrictId=[RestrictId]");
                colGridRow.Title = new AdvObjectPart(User.Title(Titles.Delete));
                colGridRow.Image = new AdvObjectImage("Delete.png");
                // The Run type attribute is set on both row buttons, as on the form's Save button.
                colGridRow.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                colGridRow = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                colGridRow.Width = 35;
                colGridRow.Action = User.CreateUrl(RunOption, "/admin/security/restrict/edit/?RestrictId=[RestrictId]");
                colGridRow.Title = new AdvObjectPart(User.Title(Titles.Edit));
                colGridRow.Image = new AdvObjectImage("Edit.png");
                // Edit is gated by the CanEdit access role through SetAccess.
                colGridRow.SetAccess(User, RunOption, AccessRole.CanEdit);
                colGridRow.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                using (SqlOption Sql = new SqlOption())
                {
                    using (AdvData Ds = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, "Select * from Restricts where (Deleted = 0)"))
                    {
                        // The page size comes from Application.MaxRowCount and applies to the
                        // whole list of non-deleted rows.
                        Grid.AddAttribute(ItemAttribute.PagingCount, Application.MaxRowCount);
                        Grid.Data = Ds;

                        // Compiling happens inside the using blocks because Grid.Data holds the
                        // open reader, which is disposed when those blocks close.
                        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Validates, checks for duplicates, then inserts or updates one Restricts row. The outcome
        /// is returned as a notice script, and on success a ShowRestrict('divRestrict') call is
        /// appended.
        /// </summary>
        static ActionResult Save(AdvUser User, RunOption RunOption,
                   DetailList BaseDetail)
        {
            using (DetailList fdInput = new DetailList())
            {
                // An empty or whitespace-only address stops the save with a warning before any
                // query runs.
                if (BaseDetail["RestrictIPAddress"].ToString().Trim() == "")
                { return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorEmptyData), ""); }

                StringBuilder strWhere = new StringBuilder("and(RestrictIPAddress=" + Code.Quote(BaseDetail["RestrictIPAddress"].ToString().Trim().ToLower(), "'") + ")");

                // When editing an existing record, its own id is excluded, so saving an unchanged
                // address is not reported as a duplicate. An id of "-1", or one that does not
                // parse as long, adds no exclusion.
                if (!BaseDetail.IsNullOrEmpty("RestrictId") && BaseDetail["RestrictId"].ToString() != "-1"
                    && long.TryParse(BaseDetail["RestrictId"].ToString(), out long restrictId))
                {
                    strWhere.Append("and(RestrictId<>" + restrictId + ")");
                }

                using (SqlOption Sql = new SqlOption())
                {
                    using (AdvData Ds = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, "Select top 1 * from Restricts where (Deleted=0)" + strWhere))
                    {
                        // Any matching non-deleted row returns the ErrorExistProgram warning, and
                        // nothing is written.
                        if (!Ds.Empty())
                        {
                            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorExistProgram), "");
                        }
                    }
                }

                // The stored address is the input as sent, without the trim and lower-casing used
                // for the duplicate check.
                fdInput.Add("RestrictIPAddress", BaseDetail["RestrictIPAddress"].ToString());
                // Saved rows get Deleted = false, so they pass the Deleted = 0 filters in Search
                // and in the duplicate check.
                fdInput.Add("Deleted", "false", FieldType.Boolean);

                using (SqlOption Sql = new SqlOption())
                {
                    SqlResult resAdd;
                    // A non-empty RestrictId selects ProUpdate keyed on that id. Otherwise
                    // ProInsert adds a new row with RestrictId as its key column.
                    if (!BaseDetail.IsNullOrEmpty("RestrictId"))
                    {
                        fdInput.Add("RestrictId", BaseDetail["RestrictId"].ToString(), FieldType.AutoInc);
                        resAdd = User.Business(RunOption).Query().ProUpdate(User, RunOption, Sql, "Restricts", fdInput, "RestrictId");
                    }
                    else
                    {
                        resAdd = User.Business(RunOption).Query().ProInsert(User, RunOption, Sql, "Restricts", fdInput, "RestrictId");
                    }

                    if (resAdd.ResultType == ResultType.Success)
                    {
                        // The success notice is followed by the same ShowRestrict('divRestrict')
                        // script that Delete returns after removing a row.
                        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "").Append
                                (JavaScript.ShowScript("ShowRestrict('divRestrict');"));
                    }
                    else
                    {
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                    }
                }
            }
        }

        /// <summary>
        /// Builds the entry form used for both new and edited records: a hidden RestrictId, an
        /// address text box, a Save button and a New button. It is compiled with BaseDetail, so
        /// submitted values can be shown again.
        /// </summary>
        public static ActionResult Insert(AdvUser User, RunOption RunOption,
                DetailList BaseDetail)
        {
            using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
                Form.Items = new AdvObjectItems();

                Form.Action = User.CreateUrl(RunOption, "/admin/security/restrict/");

                AdvObjectItem colSubService = Form.Items.Add("RestrictId", ComponentType.Hidden);
                // Both fields take their value from BaseDetail only when it is present, so on a
                // fresh request they stay empty. The hidden RestrictId is what lets Save tell an
                // update from an insert.
                if (BaseDetail["RestrictId"] != null)
                { colSubService.Value = new ActionResult(BaseDetail["RestrictId"].ToString()); }

                AdvObjectItem colSubService1 = Form.Items.Add("RestrictIPAddress", ComponentType.TextBox);
                if (BaseDetail["RestrictIPAddress"] != null)
                { colSubService1.Value = new ActionResult(BaseDetail["RestrictIPAddress"].ToString()); }
                colSubService1.Title = new AdvObjectPart(User.Title(Titles.IpAddress));

                AdvObjectItem divButtons = Form.Items.Add("Buttons", ComponentType.Buttons);
                divButtons.Items = new AdvObjectItems();

                AdvObjectItem btnSave = divButtons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                btnSave.Title = new AdvObjectPart(User.Title(Titles.Save));
                // Save carries the relative action "/save/", while the form itself posts to
                // /admin/security/restrict/, where ManageRestrict has a save case.
                btnSave.Action = new ActionResult("/save/");
                btnSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                // New requests the insert action again, which returns the form without a
                // RestrictId value.
                AdvObjectItem btnInsert = divButtons.Items.Add("New", ComponentType.Button, HtmlButtonType.Ultra);
                btnInsert.Title = new AdvObjectPart(User.Title(Titles.Insert));
                btnInsert.Action = User.CreateUrl(RunOption, "/admin/security/restrict/insert/");
                btnInsert.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra.ToString());

                return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
            }
        }

        /// <summary>
        /// Loads one Restricts row by numeric id and returns a SetDetail script that fills
        /// RestrictId and RestrictIPAddress, the same names as the Insert form fields. A missing or
        /// non-numeric id, or no matching row, returns the ErrorFindItem notice.
        /// </summary>
        static ActionResult Edit(AdvUser User, RunOption RunOption,
             DetailList BaseDetail)
        {
            // The id is parsed to long first, and the parsed number, not the raw text, is placed
            // in the query.
            if (!long.TryParse(BaseDetail["RestrictId"].DetailValue?.ToString(), out long restrictId))
            { return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Edit), User.Message(Messages.ErrorFindItem), ""); }

            using (SqlOption Sql = new SqlOption())
            {
                using (AdvData Ds = User.Business(RunOption).Query().ExecSQL(User, RunOption, Sql, "Select top 1 * from Restricts where RestrictId=" + restrictId))
                {
                    if (Ds.Read())
                    {
                        using (DetailList fdInput = new DetailList())
                        {
                            fdInput.Add("RestrictId", Ds["RestrictId"].ToString());
                            fdInput.Add("RestrictIPAddress", Ds["RestrictIPAddress"].ToString());
                            return JavaScript.SetDetail(fdInput);
                        }
                    }
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Edit), User.Message(Messages.ErrorFindItem), "");
                }
            }
        }

        /// <summary>
        /// Two-step delete. The first call asks for confirmation, and the confirmed call marks the
        /// row deleted and triggers the list script. An empty Confirm value returns the UserCancel
        /// message instead.
        /// </summary>
        static ActionResult Delete(AdvUser User, RunOption RunOption,
        DetailList BaseDetail)
        {
            if (BaseDetail["Confirm"] != null)
            {
                if (BaseDetail["Confirm"].ToString() != "")
                {
                    using (SqlOption Sql = new SqlOption())
                    {
                        if (long.TryParse(BaseDetail["RestrictId"].ToString(), out long restrictId))
                        {
                            // Deletion is soft: the row stays with Deleted = 1, which the Search
                            // and Save queries filter out. A non-numeric id skips the update.
                            User.Business(RunOption).Query().RunSQL(User, RunOption, Sql, "Update Restricts Set Deleted = 1 " +
                                            " where RestrictId=" + restrictId);
                        }
                    }
                    // The success message is joined with the ShowRestrict('divRestrict') script,
                    // as after a successful Save.
                    return new ActionResult(User.Message(Messages.SuccessDelete) + JavaScript.ShowScript("ShowRestrict('divRestrict');")?.ToString());
                }
                else
                { return new ActionResult(User.Message(Messages.UserCancel)); }
            }
            else
            {
                // Without Confirm, a confirm dialog is returned whose URL repeats this action with
                // Confirm=True and the same RestrictId.
                return JavaScript.ShowConfirm("/admin/security/restrict/Delete/?Confirm=True&RestrictId=" + BaseDetail["RestrictId"].ToString());
            }
        }
        /// <summary>
        /// Calls InitialRestricts on the business layer and reports its boolean result as a success
        /// notice or as an ErrorInLoad error notice.
        /// </summary>
        static ActionResult Refresh(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            if (User.Business(RunOption).InitialRestricts(User, RunOption))
            {
                return JavaScript.ShowNotice(LogType.Success, User.Message(Messages.Succussed), User.Message(Messages.Succussed), "");
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInLoad), "");
            }
        }
        #endregion
        /// <summary>
        /// Registers four application setting pages in the Security category: Captcha, Protection,
        /// Access and Advanced. Each item is keyed by the setting name given to Add and has a title
        /// and an input kind. The notes show example values for the matching HTTP header or policy.
        /// </summary>
        public static void InitialSecuritySetting()
        {
            SettingPage setCaptcha = Application.SettingPages.Add(SettingType.Application, ActionCategory.Security, "Security", "Captcha", "Captcha");

            SettingPageItem itmSet = setCaptcha.Add("AppCaptchaPattern", Titles.CaptchaPattern, ComponentType.Select);
            // The captcha pattern select offers a single choice, Normal.
            itmSet.AddData("Normal", "Normal");
            // The ColCount of "6" is set on each captcha item only. The other pages add notes
            // instead.
            itmSet.AddAttribute(ItemAttribute.ColCount, "6");

            // The captcha type select lists four types: Normal, reCaptcha, MathCaptcha and
            // PuzzleCaptcha.
            itmSet = setCaptcha.Add("AppCaptchaType", Titles.CaptchaType, ComponentType.Select);
            itmSet.AddData("Normal", "Normal");
            itmSet.AddData("reCaptcha", "reCaptcha");
            itmSet.AddData("MathCaptcha", "MathCaptcha");
            itmSet.AddData("PuzzleCaptcha", "PuzzleCaptcha");
            itmSet.AddAttribute(ItemAttribute.ColCount, "6");

            itmSet = setCaptcha.Add("AppCaptchaLength", Titles.CaptchaLength, ComponentType.TextBox);
            itmSet.AddAttribute(ItemAttribute.ColCount, "6");

            itmSet = setCaptcha.Add("AppCaptchaSecretKey", Titles.CaptchaSecretKey, ComponentType.TextBox);
            itmSet.AddAttribute(ItemAttribute.ColCount, "6");

            SettingPage setProtection = Application.SettingPages.Add(SettingType.Application, ActionCategory.Security, "Security", "Protection", "Protection");

            // Protection items pair each security response header with a sample of its value as a
            // note. The two CheckBox items switch a header on, while the text boxes hold the value
            // itself.
            itmSet = setProtection.Add("AppHttpTagXSSProtection", Titles.XSSProtectionHttpTag, ComponentType.TextBox);
            itmSet.AddNote("X-XSS-Protection: 1; mode=block");

            itmSet = setProtection.Add("AppHttpTagXFrame", Titles.XFrameHttpTag, ComponentType.TextBox);
            itmSet.AddNote("X-Frame-Options: DENY | X-Frame-Options: SAMEORIGIN");

            itmSet = setProtection.Add("AppHttpTagXContent", Titles.XContentHttpTag, ComponentType.CheckBox);
            itmSet.AddNote("X-Content-Type-Options: nosniff");

            itmSet = setProtection.Add("AppHttpTagContentSecurity", Titles.ContentSecurityHttpTag, ComponentType.CheckBox);
            itmSet.AddNote("Enable Content-Security-Policy");

            itmSet = setProtection.Add("AppHttpTagContentSecurityPolicy", Titles.ContentSecurityPolicy, ComponentType.TextBox);
            itmSet.AddNote("default-src https: data: 'unsafe-inline' 'unsafe-eval'");

            SettingPage setAccess = Application.SettingPages.Add(SettingType.Application, ActionCategory.Security, "Security", "Access", "Access");

            // The three Access items hold Access-Control-Allow values for origin, headers and
            // methods, each noted as defaulting to a space.
            itmSet = setAccess.Add("AppAccessControlAllowOrigin", Titles.AccessControlAllowOrigin, ComponentType.TextBox);
            itmSet.AddNote("Default space");

            itmSet = setAccess.Add("AppAccessControlAllowHeaders", Titles.AccessControlAllowHeaders, ComponentType.TextBox);
            itmSet.AddNote("Default space");

            itmSet = setAccess.Add("AppAccessControlAllowMethods", Titles.AccessControlAllowMethods, ComponentType.TextBox);
            itmSet.AddNote("Default space");

            SettingPage setAdvanced = Application.SettingPages.Add(SettingType.Application, ActionCategory.Security, "Security", "Advanced", "Advanced");

            // The sample max-age of 31536000 seconds equals 365 × 86400, one year.
            itmSet = setAdvanced.Add("AppStrictTransportSecurity", Titles.StrictTransportSecurity, ComponentType.TextBox);
            itmSet.AddNote("max-age=31536000; includeSubDomains");

            itmSet = setAdvanced.Add("AppReferrerPolicy", Titles.ReferrerPolicy, ComponentType.TextBox);
            itmSet.AddNote("no-referrer-when-downgrade");

            // The Permissions-Policy sample lists battery, camera, geolocation and microphone,
            // each with an empty allow list.
            itmSet = setAdvanced.Add("AppPermissionsPolicy", Titles.PermissionsPolicy, ComponentType.TextBox);
            itmSet.AddNote("battery=(), camera=(), geolocation=(), microphone=()");

        }
    } }

/// <summary>
/// Admin screens for default site settings, kept per business and per language, all returned as an
/// ActionResult. Draw reads the requested action and sends it to the show, insert, edit, delete or
/// save handler; any other action draws the settings list. InsertDefault and EditDefault both
/// render the shared FormSettings form, and ShowDefault wraps EditDefault in one tab per language.
/// The form's Save button posts to SaveDefault, which builds a BusinessDefault from the posted
/// fields and stores it through BusinessDefaultControl. Every method builds its links from the
/// static BaseUrl field, which is set once from Application.DefaultAdminUrl when the class is first
/// used.
/// </summary>
internal static class BusinessDefaultManage {
    /// <summary>
	/// تصمیم گیرنده نمایش پنل تنظیمات مربوط به سیستم کسب و کار
	/// </summary>
	/// <param name="User">اطلاعات کاربر</param>
	/// <param name="RunOption">عملیات مقداردهی</param>
	/// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
	/// <param name="BusinessId">شماره یونیک کسب و کار</param>
	/// <returns>نتیجه اجرای عملکرد</returns>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
		// GetActionType works out the action from the user, the run options, the request details
		// and BaseUrl. The switch compares against exact lower-case strings, so any value that
		// differs, even only in letter case, ends up on the default list page.
		String T = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
		switch (T) {
			case "show":
				return ShowDefault(User, RunOption, BaseDetail, BusinessId);
			case "insert":
				return InsertDefault(User, RunOption, BaseDetail, BusinessId);
			case "edit":
				return EditDefault(User, RunOption, BaseDetail, BusinessId);
			case "delete":
				return DeleteDefault(User, RunOption, BaseDetail, BusinessId);
			case "save":
				return SaveDefault(User, RunOption, BaseDetail, BusinessId);
			default:
            // Default branch: a toolbar with Back and Insert buttons wraps the DefaultList grid.
            // The using block disposes the toolbar only after ShowPage has returned, so the page
            // is built while L is still live.
            using (AdvObjectItem L = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
                L.Items = new AdvObjectItems();
                AdvObjectItem I = L.Items.Add("Back", ComponentType.Button);
                // BusinessId 0 is the value FormSettings labels _GLOBAL_, and it sends Back to the
                // settings root. Any other id, for example 5, sends Back to
                // /admin/business/setting/list/.
                if (BusinessId == 0) {
                    I.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
                }
                else {
                    I.Action = User.CreateUrl(RunOption, "/admin/business/setting/list/");
                }
                I.Title = new AdvObjectPart(User.Title(Titles.Back));
                I.Image = new AdvObjectImage("Back.png");
                I = L.Items.Add("insert", ComponentType.Button);
                // The insert link carries the current business in its query string. For BusinessId
                // 5 the target is BaseUrl combined with "/insert/?BusinessId=5".
                I.Action = User.CreateUrl(RunOption, BaseUrl, "/insert/?BusinessId=" + BusinessId);
                I.Title = new AdvObjectPart(User.Title(Titles.Insert));
                I.Image = new AdvObjectImage("insert.png");
                // SetAccess ties this button to the user's CanInsert right, so users without that
                // role do not get a working Insert action.
                I.SetAccess(User, RunOption, AccessRole.CanInsert);
                // DefaultList is compiled first and handed to ShowPage as the page body, with the
                // localized Setting title. The three empty strings fill ShowPage's string slots
                // that this page leaves blank.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), DefaultList(User, RunOption, BaseDetail, BusinessId), "", "", "", L, BaseDetail);
            }
        }
	}

    /// <summary>
    /// نمایش لیست تنظیمات سیستم
    /// </summary>
    /// <param name="User">اطلاعات کاربر</param>
    /// <param name="RunOption">عملیات مقداردهی</param>
    /// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
    /// <param name="BusinessId">شماره یونیک کسب و کار</param>
    /// <returns>نتیجه اجرای عملکرد</returns>
	public static ActionResult DefaultList(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
        // SqlOption and Grid are both disposed when the method returns, after
        // ElementCompiler.Compile has produced the result.
        using (SqlOption SqlOption = new SqlOption()) {
            using (AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid)) {
                Grid.Items = new AdvObjectItems();
                // Only rows whose Deleted column is 0 appear in the grid. Each item added below is
                // named after a column of this result, such as LanguageId, BusinessId or
                // DefaultName.
                Grid.Data = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * From BusinessDefaults where (Deleted=0)");
                AdvObjectItem I = Grid.Items.Add("Row", ComponentType.Label);
                I.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The Row column takes a template expression as its value instead of a data
                // column, and it is kept narrow at width 35.
                I.Value = new ActionResult("[inc(_Index)]");
                I.ItemWidth = 35;
                // A SelectLabel shows a lookup title in place of the stored value. Here the row's
                // LanguageId is matched against the Id field of the language data, and the Name
                // field of the match is displayed.
                I = Grid.Items.Add("LanguageId", ComponentType.SelectLabel);
                I.Title = new AdvObjectPart(User.Title(Titles.Language));
                I.Data = Application.Languages.ToData(User, RunOption, "");
                I.AddAttribute(ItemAttribute.Title, "Name");
                I.AddAttribute(ItemAttribute.Value, "Id");
                I.ItemWidth = 50;
                // The business lookup works the same way: the row's BusinessId is matched against
                // BusinessId in the business data, and BusinessName is displayed.
                I = Grid.Items.Add("BusinessId", ComponentType.SelectLabel);
                I.Title = new AdvObjectPart(User.Title(Titles.Business));
                I.Data = Application.Businesses.ToData(User, RunOption);
                I.AddAttribute(ItemAttribute.Title, "BusinessName");
                I.AddAttribute(ItemAttribute.Value, "BusinessId");
                I.ItemWidth = 50;
                I = Grid.Items.Add("LanguageActive", ComponentType.CheckBox);
                I.Title = new AdvObjectPart(User.Title(Titles.ActiveSite));
                I.ItemWidth = 50;
                I = Grid.Items.Add("DefaultName", ComponentType.Label);
                I.Title = new AdvObjectPart(User.Title(Titles.SiteName));
                I.ItemIsCompiled = false;
                I.ItemWidth = 150;
                I = Grid.Items.Add("DefaultTitle", ComponentType.Label);
                I.Title = new AdvObjectPart(User.Title(Titles.SiteTitle));
                I.ItemIsCompiled = false;
                I.ItemWidth = 150;
                // DefaultProgram has lookup data with ProgramName as title and ProgramId as value.
                // ToData is called here with both flags false, while FormSettings calls it with
                // true, false.
                I = Grid.Items.Add("DefaultProgram", ComponentType.Label);
                I.Title = new AdvObjectPart(User.Title(Titles.Program));
                I.Data = Application.Programs.ToData(User, RunOption, false, false);
                I.AddAttribute(ItemAttribute.Title, "ProgramName");
                I.AddAttribute(ItemAttribute.Value, "ProgramId");
                I.ItemWidth = 150;
                I = Grid.Items.Add("DefaultPage", ComponentType.Label);
                I.Title = new AdvObjectPart(User.Title(Titles.SiteDefault));
                I.ItemIsCompiled = false;
                I.ItemWidth = 150;
                // The [BusinessId] and [BusinessDefaultId] placeholders in the URL are filled from
                // each row. EditDefault therefore receives a BusinessDefaultId and loads that
                // exact record instead of looking one up by language.
                I = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.Ultra);
                I.Title = new AdvObjectPart(User.Title(Titles.Edit));
                I.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessId=[BusinessId]&BusinessDefaultId=[BusinessDefaultId]");
                I.ItemWidth = 30;
                I.SetAccess(User, RunOption, AccessRole.CanEdit);
                // The Delete button uses the same per-row placeholders and is gated by CanDelete,
                // just as Edit is gated by CanEdit.
                I = Grid.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Ultra);
                I.Title = new AdvObjectPart(User.Title(Titles.Delete));
                I.Action = User.CreateUrl(RunOption, BaseUrl, "/Delete/?BusinessId=[BusinessId]&BusinessDefaultId=[BusinessDefaultId]");
                I.ItemWidth = 30;
                I.SetAccess(User, RunOption, AccessRole.CanDelete);
                // The grid is rendered with the caller's DrawOption and BaseDetail, so the same
                // list can be embedded both by Draw and by ShowSettings.
                return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption, BaseDetail);
            }
        }
    }

    /// <summary>
    /// نمایش تنظیمات سیستم
    /// </summary>
    /// <param name="User">اطلاعات کاربر</param>
    /// <param name="RunOption">عملیات مقداردهی</param>
    /// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
    /// <param name="BusinessId">شماره یونیک کسب و کار</param>
    /// <returns>نتیجه اجرای عملکرد</returns>
    public static ActionResult ShowSettings(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
        // This variant lists the same settings with a different frame. Back returns to the
        // advanced business settings page for this businessId.
        using (AdvObjectItem L = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
            L.Items = new AdvObjectItems();
            AdvObjectItem I = L.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            I.Action = User.CreateUrl(RunOption, "/admin/business/setting/advance/?businessId=" + BusinessId);
            I.Title = new AdvObjectPart(User.Title(Titles.Back));
            I.Image = new AdvObjectImage("Back.png");
            // The page URL is BaseUrl combined with the businessId query, for example BaseUrl plus
            // "/?businessId=5". The body is the same DefaultList grid, titled ManageContent.
            return UltraPage.ShowPage(User, RunOption, UltraUrl.Combine(BaseUrl, "/?businessId=" + BusinessId),  User.Title(Titles.ManageContent), DefaultList(User, RunOption, BaseDetail, BusinessId), "", "", "", L, BaseDetail);
        }
    }

    /// <summary>
    /// نمایش پنل تنظیمات سیسم
    /// </summary>
    /// <param name="User">اطلاعات کاربر</param>
    /// <param name="RunOption">عملیات مقداردهی</param>
    /// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
    /// <param name="BusinessId">شماره یونیک کسب و کار</param>
    /// <returns>نتیجه اجرای عملکرد</returns>
    public static ActionResult ShowDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
        // One tab is built for each language in Application.Languages. Only the selected
        // language's tab gets a form as its content; every other tab holds just a link that
        // reloads this page with its own language name.
        using (AdvObjectItem Tab = new AdvObjectItem("TabList", ComponentType.TabList)) {
            Tab.Items = new AdvObjectItems();
            String Lang = User.Language.Name;
            // The selected language starts as the user's own language. A non-empty Language entry
            // in the request replaces it, and that entry is also what the tab links below send.
            if (!BaseDetail.IsNullOrEmpty("Language"))
                Lang = BaseDetail["Language"].ToString();
            foreach (Language L in Application.Languages) {
                AdvObjectItem I = Tab.Items.Add(L.Name, ComponentType.Tab);
                I.Title = new AdvObjectPart(L.DisplayName);
                I.Image = new AdvObjectImage(Application.DefaultThemesUrl + "base/langs/" + L.Name + ".png");
                // The tab link passes the language by name. EditDefault then resolves that name
                // through Application.Languages when the request has no BusinessDefaultId.
                I.Action = User.CreateUrl(RunOption, "/admin/business/setting/default/show/?BusinessId=" + BusinessId + "&language=" + L.Name);
                // Both sides are lower-cased, so the match ignores case. With Lang "EN" and a
                // language named "en", the en tab receives the EditDefault output.
                if (L.Name.ToLower() == Lang.ToLower())
                    I.Value = BusinessDefaultManage.EditDefault(User, RunOption, BaseDetail, BusinessId);
                I.ItemIsCompiled = false;
            }
            return ElementCompiler.Compile(User, RunOption, Tab, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// نمایش فرم تنظیمات سیستم
    /// </summary>
    /// <param name="User">اطلاعات کاربر</param>
    /// <param name="RunOption">عملیات مقداردهی</param>
    /// <param name="Default">مجموعه تنظیمات سیستم</param>
    /// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
    /// <returns>نتیجه اجرای عملکرد</returns>
	public static ActionResult FormSettings(AdvUser User, RunOption RunOption, BusinessDefault Default, DetailList BaseDetail) {
        // The form posts to the default-settings admin URL, and each item name below becomes a
        // posted key. SaveDefault reads "Language" by this name and builds the BusinessDefault
        // from the rest of the posted fields.
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form)) {
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(Application.DefaultAdminUrl + "business/setting/default/");
            // The business select adds an empty option with value 0 titled _GLOBAL_. Because that
            // option carries a real value, the required check can still be met by choosing it.
            AdvObjectItem I = Form.Items.Add("BusinessId", ComponentType.Select);
            I.Value = new ActionResult(Default.BusinessId.ToString());
            I.Title = new AdvObjectPart(User.Title(Titles.Business));
            I.Data = Application.Businesses.ToData(User, RunOption);
            I.AddAttribute(ItemAttribute.Title, "BusinessName");
            I.AddAttribute(ItemAttribute.Value, "BusinessId");
            I.AddAttribute(ItemAttribute.EmptyOption, true);
            I.AddAttribute(ItemAttribute.EmptyValue, 0);
            I.AddAttribute(ItemAttribute.EmptyTitle, "_GLOBAL_");
            I.ItemIsRequired = true;
            // Unlike the grid, this select uses the language Name as its value. SaveDefault relies
            // on that, because it looks up Application.Languages with the posted string.
            I = Form.Items.Add("Language", ComponentType.Select);
            // The selection is preset only when the record has a language. Without one, the select
            // starts with no language chosen.
            if(Default.Language != null)
                I.Value = new ActionResult(Default.Language.Name);
            I.Title = new AdvObjectPart(User.Title(Titles.Language));
            I.Data = Application.Languages.ToData(User, RunOption, "");
            I.AddAttribute(ItemAttribute.Title, "Name");
            I.AddAttribute(ItemAttribute.Value, "Name");
            I.ItemIsRequired = true;
            // The active flag is shown as a full-width switch-style checkbox, and its value is the
            // string form of Default.Active.
            I = Form.Items.Add("LanguageActive", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.ActiveSite));
            I.Value = new ActionResult(Default.Active.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 12);
            I.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Switch.ToString());
            I = Form.Items.Add("DefaultName", ComponentType.TextBox);
            I.Title = new AdvObjectPart(User.Title(Titles.SiteName));
            I.Value = new ActionResult(Default.Name);
            I.AddAttribute(ItemAttribute.ColCount, 12);
            I = Form.Items.Add("DefaultTitle", ComponentType.TextBox);
            I.Title = new AdvObjectPart(User.Title(Titles.SiteTitle));
            I.Value = new ActionResult(Default.Title);
            I.AddAttribute(ItemAttribute.ColCount, 12);
            I.ItemIsCompiled = false;
            I.Note = new AdvObjectPart();
            I.Note.Items = new AdvObjectItems();
            // The title field's note holds two labels: a help text and a Wizard label. The
            // Wizard's Ultra attribute carries a set(...) call whose first argument is the field
            // name DefaultTitle. The description and keywords notes repeat this pattern with their
            // own field names, so renaming a field also means changing its script argument.
            AdvObjectItem II = I.Note.Items.Add("Label", ComponentType.Label);
            II.Value = new ActionResult(User.Title(Titles.SiteTitleNote));
            II = I.Note.Items.Add("Label", ComponentType.Label);
            II.Value = new ActionResult(User.Title(Titles.Wizard));
            II.AddAttribute(ItemAttribute.Ultra, "set('DefaultTitle','[Title]');");
            I = Form.Items.Add("DefaultProgram", ComponentType.Select);
            I.Title = new AdvObjectPart(User.Title(Titles.Program));
            // The program list comes from the current user's business, User.Business(RunOption),
            // not from Default.BusinessId. Its preset value is the record's DefaultProgram number
            // turned into a string.
            I.Data = User.Business(RunOption).Programs.ToData(User, RunOption, true, false);
            I.Value = new ActionResult(Default.DefaultProgram.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("DefaultPage", ComponentType.TextBox);
            I.Title = new AdvObjectPart(User.Title(Titles.SiteDefault));
            I.Value = new ActionResult(Default.DefaultPage);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I.ItemIsCompiled = false;
            I = Form.Items.Add("DefaultDescription", ComponentType.TextArea);
            I.Title = new AdvObjectPart(User.Title(Titles.MetaDescription));
            I.Value = new ActionResult(Default.Description);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            // The sp-hn-2 class is added to the description and keywords text areas, and sp-html
            // to the statistics and themes fields, alongside their column counts.
            I.Class.Append("sp-hn-2");
            I.ItemIsCompiled = false;
            I.Note = new AdvObjectPart();
            I.Note.Items = new AdvObjectItems();
            II = I.Note.Items.Add("Label", ComponentType.Label);
            II.Value = new ActionResult(User.Title(Titles.MetaDescriptionNote));
            II = I.Note.Items.Add("Label", ComponentType.Label);
            II.Value = new ActionResult(User.Title(Titles.Wizard));
            II.AddAttribute(ItemAttribute.Ultra, "set('DefaultDescription','[Description]');");
            I = Form.Items.Add("DefaultKeywords", ComponentType.TextArea);
            I.Title = new AdvObjectPart(User.Title(Titles.MetaKeywords));
            I.Value = new ActionResult(Default.Keywords);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I.Class.Append("sp-hn-2");
            I.ItemIsCompiled = false;
            I.Note = new AdvObjectPart();
            I.Note.Items = new AdvObjectItems();
            II = I.Note.Items.Add("Label", ComponentType.Label);
            II.Value = new ActionResult(User.Title(Titles.MetaKeywordNote));
            II = I.Note.Items.Add("Label", ComponentType.Label);
            II.Value = new ActionResult(User.Title(Titles.Wizard));
            II.AddAttribute(ItemAttribute.Ultra, "set('DefaultKeywords','[Keywords]');");
            I = Form.Items.Add("DefaultRobots", ComponentType.Select);
            I.Title = new AdvObjectPart(User.Title(Titles.MetaRobat));
            I.Value = new ActionResult(Default.Robots);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            // Robots has four fixed choices that pair INDEX/NOINDEX with FOLLOW/NOFOLLOW. The
            // record's Robots string preselects one of them.
            I.Data = UltraData.Create(User, RunOption, "INDEX,FOLLOW", "NOINDEX,NOFOLLOW", "NOINDEX,FOLLOW", "INDEX,NOFOLLOW");
            I = Form.Items.Add("DefaultGenerator", ComponentType.TextBox);
            I.Title = new AdvObjectPart(User.Title(Titles.MetaRobat));
            I.Value = new ActionResult(Default.Generator);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I.ItemIsCompiled = false;
            I = Form.Items.Add("DefaultStatistics", ComponentType.TextArea);
            I.Title = new AdvObjectPart(User.Title(Titles.DefaultStatistics));
            I.Value = new ActionResult(Default.Statistics);
            I.AddAttribute(ItemAttribute.ColCount, 12);
            I.Class.Append("sp-hn-2 sp-html");
            I.ItemIsCompiled = false;
            I = Form.Items.Add("DefaultThemes", ComponentType.Select);
            I.Title = new AdvObjectPart(User.Title(Titles.DefaultThemes));
            I.Value = new ActionResult(Default.DefaultThemes);
            I.Class.Append("sp-html");
            // The themes list gets an empty option, so a record can be saved with no default theme
            // picked.
            I.Data = AdvThemes.ToData(User, RunOption, true);
            I.AddAttribute(ItemAttribute.EmptyOption, true);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("DefaultEditor", ComponentType.Select);
            I.Title = new AdvObjectPart(User.Title(Titles.SiteEditor));
            I.Value = new ActionResult(Default.Editor);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            // The editor choices are a key-to-title list: the keys none, nic, ckeditor and
            // tiny_mce are the stored values, and the titles are localized. The DetailList is
            // turned into select data before its using block disposes it.
            using (DetailList Editor = new DetailList()) {
                Editor.Add("none", User.Title(Titles.NoneEditor));
                Editor.Add("nic", User.Title(Titles.NicEditor));
                Editor.Add("ckeditor", User.Title(Titles.CkEditor));
                Editor.Add("tiny_mce", User.Title(Titles.MceEditor));
                I.Data = UltraData.Create(User, RunOption, Editor);
            }
            I = Form.Items.Add("DefaultAccess", ComponentType.Select);
            I.Title = new AdvObjectPart(User.Title(Titles.SiteAccess));
            I.Value = new ActionResult(Default.Access);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            // Access is stored as the code "1", "2" or "3". Unlike the other lists, its titles are
            // fixed English words and are not localized.
            using (DetailList Access = new DetailList()) {
                Access.Add("1", "Public");
                Access.Add("2", "Registered");
                Access.Add("3", "Special");
                I.Data = UltraData.Create(User, RunOption, Access);
            }
            I = Form.Items.Add("DefaultStatus", ComponentType.Select);
            I.Title = new AdvObjectPart(User.Title(Titles.SiteStatus));
            I.Value = new ActionResult(Default.Status);
            I.AddAttribute(ItemAttribute.ColCount, 6);
            // The status keys None, Design, Develop, Update and Disable are the values stored in
            // Default.Status. The key None carries the NormalStatus title.
            using (DetailList Access = new DetailList()) {
                Access.Add("None", User.Title(Titles.NormalStatus));
                Access.Add("Design", User.Title(Titles.DesignStatus));
                Access.Add("Develop", User.Title(Titles.DevelopStatus));
                Access.Add("Update", User.Title(Titles.UpdateStatus));
                Access.Add("Disable", User.Title(Titles.DisableStatus));
                I.Data = UltraData.Create(User, RunOption, Access);
            }
            // Each tag flag below is a half-width checkbox whose value is the string form of the
            // matching property on Default.
            I = Form.Items.Add("IsViewPortTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsViewPortTag));
            I.Value = new ActionResult(Default.IsViewPortTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsCompatibleEdge", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsCompatibleEdge));
            I.Value = new ActionResult(Default.IsCompatibleEdge.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsBaseTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsBaseTag));
            I.Value = new ActionResult(Default.IsBaseTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsCanonicalTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsCanonicalTag));
            I.Value = new ActionResult(Default.IsCanonicalTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsShortLinkTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsShortLinkTag));
            I.Value = new ActionResult(Default.IsShortLinkTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsKeywordTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsKeywordTag));
            I.Value = new ActionResult(Default.IsKeywordTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsLanguageTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsLanguageTag));
            I.Value = new ActionResult(Default.IsLanguageTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsRssTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsRssTag));
            I.Value = new ActionResult(Default.IsRssTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsCompatibleHTML5", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsCompatibleHTML5));
            I.Value = new ActionResult(Default.IsCompatibleHTML5.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsSearchTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsSearchTag));
            I.Value = new ActionResult(Default.IsSearchTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsOpenGraphTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsOpenGraphTag));
            I.Value = new ActionResult(Default.IsOpenGraphTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            I = Form.Items.Add("IsTwitterTag", ComponentType.CheckBox);
            I.Title = new AdvObjectPart(User.Title(Titles.IsTwitterTag));
            I.Value = new ActionResult(Default.IsTwitterTag.ToString());
            I.AddAttribute(ItemAttribute.ColCount, 6);
            // The Save button sends to "/save/", which Draw routes to SaveDefault. With Ultra_Type
            // Run and Ultra_Target divMessageSave, the notice that SaveDefault returns is placed
            // in the division added right after it.
            I = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            I.Title = new AdvObjectPart(User.Title(Titles.Save));
            I.Action = new ActionResult("/save/");
            I.Class.Append("sp-btn-save");
            I.AddAttribute(ItemAttribute.Ultra_Target, "divMessageSave");
            I.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            I.AddAttribute(ItemAttribute.ColCount, 12);
            // This empty division is the target for the save result, so its name has to stay equal
            // to the Ultra_Target value above.
            I = Form.Items.Add("divMessageSave", ComponentType.Division);
            I.AddAttribute(ItemAttribute.ColCount, 12);
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail);
        }
    }

    /// <summary>
    /// درج تنظیمات جدید
    /// </summary>
    /// <param name="User">اطلاعات کاربر</param>
    /// <param name="RunOption">عملیات مقداردهی</param>
    /// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
    /// <param name="BusinessId">شماره یونیک کسب و کار</param>
    /// <returns>نتیجه اجرای عملکرد</returns>
	public static ActionResult InsertDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
        // The insert page uses the same Back rule as Draw: the settings root for BusinessId 0, the
        // list page otherwise.
        using (AdvObjectItem L = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
            L.Items = new AdvObjectItems();
            AdvObjectItem I = L.Items.Add("Back", ComponentType.Button);
            if (BusinessId == 0) {
                I.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
            }
            else {
                I.Action = User.CreateUrl(RunOption, "/admin/business/setting/list/");
            }
            I.Title = new AdvObjectPart(User.Title(Titles.Back));
            I.Image = new AdvObjectImage("Back.png");
            // A new BusinessDefault built from the application language's LCID gives the form its
            // starting values. The parameter BusinessId is not passed into this record.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), FormSettings(User, RunOption, new BusinessDefault(Application.Language.LCID), BaseDetail), "", "", "", L, BaseDetail);
        }
     }

    /// <summary>
    /// ویرایش تنظیمات
    /// </summary>
    /// <param name="User">اطلاعات کاربر</param>
    /// <param name="RunOption">عملیات مقداردهی</param>
    /// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
    /// <param name="BusinessId">شماره یونیک کسب و کار</param>
    /// <returns>نتیجه اجرای عملکرد</returns>
	public static ActionResult EditDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
		//اول باید آیا از طریق شماره جدول ایدی ویرایش یا از طریق کد زبان است 
		BusinessDefault Default = null;
        // A present BusinessDefaultId chooses loading by record id. A value that does not parse as
        // an int, such as "abc", leaves Default null, and the method then shows the
        // ErrorFindSetting note.
        if (!BaseDetail.IsNullOrEmpty("BusinessDefaultId")) {
            int Id;
            if (int.TryParse(BaseDetail["BusinessDefaultId"].ToString(), out Id))
                Default = BusinessDefaultControl.Load(User, RunOption, BusinessId, Id);
        }
        else {
			// Without a record id, the language comes from the request's Language entry, or from
			// Application.Language when that entry is null. The record is then looked up for this
			// business and that language's LCID.
			Language Language = Application.Language;
            if (BaseDetail["Language"] != null)
                Language = Application.Languages[BaseDetail["Language"].ToString()];
			// If no language was resolved, Default stays null and the error note below is shown
			// instead of a form.
			if (Language != null)
				Default = BusinessDefaultControl.Get(User, RunOption, BusinessId, Language.LCID);
			// A language with no stored record still opens a form, prefilled from a fresh
			// BusinessDefault for that LCID, so a first save for a language can start from edit.
			if(Default == null && Language != null)
				Default = new BusinessDefault(Language.LCID);
		}
		// The edit page uses the same toolbar and Back rule as Draw and InsertDefault, and the
		// form is filled from the loaded or newly built record.
		if (Default != null) {
            using (AdvObjectItem L = new AdvObjectItem("PageLinks", ComponentType.Toolbar)) {
                L.Items = new AdvObjectItems();
                AdvObjectItem I = L.Items.Add("Back", ComponentType.Button);
                if (BusinessId == 0) {
                    I.Action = User.CreateUrl(RunOption, "/admin/business/setting/");
                }
                else {
                    I.Action = User.CreateUrl(RunOption, "/admin/business/setting/list/");
                }
                I.Title = new AdvObjectPart(User.Title(Titles.Back));
                I.Image = new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Setting), FormSettings(User, RunOption, Default, BaseDetail), "", "", "", L, BaseDetail);
            }
        }
		else
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Setting), User.Message(Messages.ErrorFindSetting), "", "", "");
    }

    /// <summary>
    /// حذف تنظیمات
    /// </summary>
    /// <param name="User">اطلاعات کاربر</param>
    /// <param name="RunOption">عملیات مقداردهی</param>
    /// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
    /// <param name="BusinessId">شماره یونیک کسب و کار</param>
    /// <returns>نتیجه اجرای عملکرد</returns>
    public static ActionResult DeleteDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
		return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Setting), User.Message(Messages.ErrorFindSetting), "", "", "");
    }

    /// <summary>
    /// ذخیره تنظیمات
    /// </summary>
    /// <param name="User">اطلاعات کاربر</param>
    /// <param name="RunOption">عملیات مقداردهی</param>
    /// <param name="BaseDetail">مجموعه متغییر های عملکردی</param>
    /// <param name="BusinessId">شماره یونیک کسب و کار</param>
    /// <returns>نتیجه اجرای عملکرد</returns>
    public static ActionResult SaveDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail, int BusinessId) {
        // SaveDefault checks three things in turn. A null Language entry gives a warning, a name
        // that does not resolve gives ErrorFindLanguage, and a failed save gives ErrorInSave with
        // the SQL result message attached. An empty-string Language still passes this first check
        // and goes on to the lookup.
        if (BaseDetail["Language"] != null) {
            Language L = Application.Languages[BaseDetail["Language"].ToString()];
            if (L != null) {
                // The whole posted BaseDetail becomes the BusinessDefault. The business and the
                // language LCID are passed separately, and the BusinessId here is the method
                // parameter, not the posted BusinessId field.
                SqlResult Result = BusinessDefaultControl.Save(User, RunOption, BusinessId, L.LCID, new BusinessDefault(BaseDetail));
                if (Result.ResultType == ResultType.Success) {
                    // After a successful save with a non-zero BusinessId, InitialDefault is called
                    // on that business. With BusinessId 0 no business is reinitialized. In both
                    // cases the success notice gets the PleaseRestart message appended.
                    if (BusinessId != 0)
                        User.Business(RunOption, BusinessId).InitialDefault(User, RunOption);
                    return JavaScript.ShowNotice(User, LogType.Success, Titles.Result, Messages.SuccessSave).Append(User.Message(Messages.PleaseRestart));
                }
                else
                    return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorInSave, Result.ResultMessage);
            }
            else
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Error, Messages.ErrorFindLanguage);
        }
        else
            return JavaScript.ShowNotice(User, LogType.Warning, Titles.Error, Messages.ErrorSelectLanguage);
    }

    #region Variable
    /// <summary>
    /// آدرس فایل
    /// </summary>
    static String BaseUrl = Application.DefaultAdminUrl + "business/setting/default/";
    #endregion
}

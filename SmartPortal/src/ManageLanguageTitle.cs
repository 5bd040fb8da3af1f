/*
 * Provides the admin page for editing the display text of every Titles enum entry per configured
 * language. Draw sends search and save requests to SearchTitle and SaveTitle; otherwise it builds
 * a search-type keyword form, a divData division pre-filled by SearchTitle, and a Back link, and
 * compiles them straight into ShowPage. SearchTitle turns the enum into an in-memory table of
 * matching names with one column per language, and binds it to an edit form set inside a "sp-c-6"
 * division. SaveTitle writes the non-empty posted values through LanguageHandler.Save.
 */
using System;
using System.Text;
using SmartPortal.Model;

internal static class ManageLanguageTitle {
    /// <summary>
    /// A fixed path, not built from Application.DefaultAdminUrl. It serves as the action-detection
    /// base, the form actions, and the page path.
    /// </summary>
    private static String BaseUrl = "/admin/language/Title/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        String ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        // A search or save request returns only its fragment or notice; anything else draws the
        // page below.
        switch (ActionType) {
            case "search":
                return ManageLanguageTitle.SearchTitle(User, RunOption, BaseDetail);
            case "save":
                return ManageLanguageTitle.SaveTitle(User, RunOption, BaseDetail);
        }

        using (AdvObjectItem SubMain = new AdvObjectItem("TitleLanguage", ComponentType.Division, HtmlDivisionType.Normal)) {
            SubMain.Items = new AdvObjectItems();

            // The form is of the Search type and carries UltraAction "/search/" as well as the
            // Ajax button's own "/search/" action.
            AdvObjectItem ObjForm = SubMain.Items.Add("SearchForm", ComponentType.Form, HtmlFormType.Search);
            ObjForm.Items = new AdvObjectItems();
            ObjForm.Action = User.CreateUrl(RunOption, BaseUrl);
            ObjForm.Class.Append(PlatformClass.C0);
            ObjForm.AddAttribute(ItemAttribute.UltraAction, "/search/");

            AdvObjectItem ObjTextSearch = ObjForm.Items.Add("Text", ComponentType.Text);
            ObjTextSearch.Title = User.Title(Titles.SearchKeyword);

            AdvObjectItem ObjBtnSearch = ObjForm.Items.Add("BtnSearch", ComponentType.HyperLink, HtmlButtonType.Ajax);
            ObjBtnSearch.Action = new ActionResult("/search/");
            ObjBtnSearch.Title = User.Title(Titles.Search);
            ObjBtnSearch.Class.Append(PlatformClass.C4);
            ObjBtnSearch.Class.Append(PlatformClass.C12);
            ObjBtnSearch.AddAttribute(ItemAttribute.Target, "divData");
            // The button's Ajax reply is placed in the divData division added next.
            ObjBtnSearch.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Ajax);

            AdvObjectItem ObjDivData = SubMain.Items.Add("divData", ComponentType.Division);
            // Fills divData on first load with a full search using the current parameters; with no
            // keyword, every Titles entry is listed.
            ObjDivData.Value = new ActionResult(ManageLanguageTitle.SearchTitle(User, RunOption, BaseDetail).ToString());

            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links)) {
                Links.Items = new AdvObjectItems();
                AdvObjectItem ObjBack = Links.Items.Add("Back", ComponentType.HyperLink, HtmlButtonType.Normal);
                ObjBack.Action = User.CreateUrl(RunOption, "/admin/Language/");
                ObjBack.Title = User.Title(Titles.Back);
                ObjBack.Image = User.CreateIcon(RunOption, "/object/back.png");

                // SubMain is compiled inline inside both using blocks, so it and Links are still
                // alive when ShowPage runs.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.TitleLanguageTitle), ElementCompiler.Compile(User, RunOption, SubMain, RunOption.DrawOption, null, BaseDetail.GetList()), "", "Title", "", Links, BaseDetail);

            }
        }
    }

    /// <summary>
    /// Builds and compiles the edit form for Titles entries matching the optional Text parameter;
    /// Draw embeds the result and also returns it alone for a search request.
    /// </summary>
    public static ActionResult SearchTitle(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using (AdvData Data = new AdvData()) {
            String Text = "";
            // A missing or empty Text parameter both leave the keyword empty, which keeps every
            // row.
            if (!BaseDetail.IsNullOrEmpty("Text")) {
                Text = BaseDetail["Text"].ToString();
            }
            foreach (Object Item in Enum.GetValues(typeof(Titles))) {
                bool ok = string.IsNullOrEmpty(Text);
                AdvDataRow row = new AdvDataRow();
                row.Add("Name", Item.ToString());

                if (!ok) {
                    // Case-insensitive name test: Text "BACK" keeps the Back entry because "Back"
                    // contains it under OrdinalIgnoreCase.
                    ok = Item.ToString().Contains(Text, StringComparison.OrdinalIgnoreCase);
                }
                // Each language always contributes its column. Its text is tested only while the
                // row has not yet matched, so any one matching translation keeps the row.
                foreach (Language Lan in Application.Languages) {
                    row.Add(Lan.LanguageName, Lan.GetString(Item.ToString()));

                    if (!ok) {
                        ok = Lan.GetString(Item.ToString()).Contains(Text, StringComparison.OrdinalIgnoreCase);
                    }
                }
                if (ok) {
                    Data.Table.Add(row);
                }
            }
            // Marks the in-memory table as a successful result, since no query produced it.
            Data.SqlResult.ResultType = ResultType.Success;

            using (AdvObjectItem BranchInfo = new AdvObjectItem("TitleLanguage", ComponentType.Division)) {
                BranchInfo.Items = new AdvObjectItems();

                AdvObjectItem ObjSec = BranchInfo.Items.Add("Section", ComponentType.Section, HtmlSectionType.Normal);
                ObjSec.Data = Data;
                ObjSec.Items = new AdvObjectItems();
                ObjSec.Class.Append("sp-r");

                // AddByDivision places the edit form inside a division with class "sp-c-6", and
                // the section itself has class "sp-r".
                AdvObjectItem ObjForm = ObjSec.Items.AddByDivision("EnterForm", ComponentType.Form, "sp-c-6");
                ObjForm.Action = User.CreateUrl(RunOption, BaseUrl);
                ObjForm.Items = new AdvObjectItems();
                ObjForm.Class.Append(PlatformClass.C0);
                ObjForm.AddAttribute(ItemAttribute.DataSize, "sp-c-12");

                AdvObjectItem ObjName = ObjForm.Items.Add("Label", ComponentType.Label);
                ObjName.Value = new ActionResult("[Name]");
                ObjName.Title = User.Title(Titles.Name);

                // The hidden Name field returns the enum name that SaveTitle uses as the key.
                AdvObjectItem ObjNameVal = ObjForm.Items.Add("Name", ComponentType.Hidden);
                ObjNameVal.Value = new ActionResult("[Name]");
                ObjNameVal.Title = User.Title(Titles.Name);

                foreach (Language Lan in Application.Languages) {
                    AdvObjectItem ObjLan = ObjForm.Items.Add(Lan.LanguageName, ComponentType.Text);
                    ObjLan.Value = new ActionResult("[" + Lan.LanguageName + "]");
                    ObjLan.Title = User.Language.GetString(Lan.LanguageName);
                    // Each language field accepts at most 200 characters.
                    ObjLan.ItemMaxLength = 200;
                }

                // The save button posts "/Save/" by Ajax.
                AdvObjectItem ObjBtnSave = ObjForm.Items.Add("Save", ComponentType.HyperLink, HtmlButtonType.Ajax);
                ObjBtnSave.Action = new ActionResult("/Save/");
                ObjBtnSave.Title = User.Title(Titles.Save);
                ObjBtnSave.Class.Append(PlatformClass.C4);
                ObjBtnSave.Class.Append(PlatformClass.C8);
                ObjBtnSave.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Ajax);

                return ElementCompiler.Compile(User, RunOption, BranchInfo, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Saves the posted texts for one Titles entry language by language, then turns the result into
    /// a notice.
    /// </summary>
    public static ActionResult SaveTitle(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        String Name = BaseDetail["Name"].ToString();
        AdvResult Result = new AdvResult(ResultType.Success);

        foreach (Language Lan in Application.Languages) {
            // Empty fields leave that language's stored text untouched. After the first failure,
            // no further languages are saved, and that failure's Result is reported.
            if (Result.ResultType == ResultType.Success && !BaseDetail.IsNullOrEmpty(Lan.LanguageName)) {
                Result = LanguageHandler.Save(User, RunOption, Lan, Name, BaseDetail[Lan.LanguageName].ToString(), true);
            }
        }
        if (Result.ResultType == ResultType.Success) {
            return JavaScript.ShowNotice(User, LogType.ActionUpdate, Titles.Language, Messages.SaveSuccess);
        }
        else {
            // Only admin-group users are shown Result.Note with the failure.
            if (User.IsAdminGroup) {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Save, Messages.SaveFailed, Result.Note, "");
            }
            else {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Save, Messages.SaveFailed, "", "");
            }
        }
    }
}

/*
 * Serves the admin page for editing Suggestions enum texts in every configured language, in the
 * same shape as the message editor. Draw either returns a search fragment or save notice directly,
 * or assembles a keyword form, a divData division filled by SearchSuggestion on first load, and a
 * Back link. SearchSuggestion builds an in-memory table of matching enum names with one column per
 * language and binds it to an edit form. SaveSuggestion then reads that form's hidden Name and
 * per-language fields and saves each non-empty one through LanguageHandler.Save.
 */
using System;
using System.Text;
using SmartPortal.Model;

internal static class ManageLanguageSuggestion {
    /// <summary>
    /// Used here as the action-detection base, the action of both forms, and the page path given to
    /// ShowPage; it is built once from Application.DefaultAdminUrl.
    /// </summary>
    private static String BaseUrl = Application.DefaultAdminUrl + "language/Suggestion/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        String ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageLanguageSuggestion.BaseUrl);

        // Only "search" and "save" bypass page rendering; every other action type draws the full
        // page below.
        switch (ActionType) {
            case "search":
                return ManageLanguageSuggestion.SearchSuggestion(User, RunOption, BaseDetail);
            case "save":
                return ManageLanguageSuggestion.SaveSuggestion(User, RunOption, BaseDetail);
        }

        ActionResult ActionResult = new ActionResult(ResultType.Success);
        using (AdvObjectItem SubMain = new AdvObjectItem("SuggestionLanguage", ComponentType.Division)) {
            SubMain.Items = new AdvObjectItems();

            AdvObjectItem ObjForm = SubMain.Items.Add("SearchForm", ComponentType.Form);
            // The search form posts back to this page's own base URL.
            ObjForm.Action = User.CreateUrl(RunOption, ManageLanguageSuggestion.BaseUrl);
            ObjForm.Items = new AdvObjectItems();
            ObjForm.Class.Append(PlatformClass.C0);

            AdvObjectItem ObjTextSearch = ObjForm.Items.Add("Text", ComponentType.Text);
            ObjTextSearch.ItemMaxLength = 100;
            ObjTextSearch.Title = User.Title(Titles.SearchKeyword);

            // Sends the keyword by Ajax to "/search/" and puts the returned fragment into divData,
            // leaving the rest of the page unchanged.
            AdvObjectItem ObjBtnSearch = ObjForm.Items.Add("BtnSearch", ComponentType.HyperLink, HtmlButtonType.Ajax);
            ObjBtnSearch.Action = new ActionResult("/search/");
            ObjBtnSearch.Title = User.Title(Titles.Search);
            ObjBtnSearch.Class.Append(PlatformClass.C4);
            ObjBtnSearch.Class.Append(PlatformClass.C12);
            ObjBtnSearch.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Ajax);
            ObjBtnSearch.AddAttribute(ItemAttribute.Target, "divData");

            AdvObjectItem ObjDivData = SubMain.Items.Add("divData", ComponentType.Division);
            ObjDivData.Class.Append("sp-d-division");
            // Runs the same search the Ajax button would, so the initial page is already
            // populated. With no keyword, every Suggestions value appears.
            ObjDivData.Value = new ActionResult(ManageLanguageSuggestion.SearchSuggestion(User, RunOption, BaseDetail).ToString());

            ActionResult.Append(ElementCompiler.Compile(User, RunOption, SubMain, RunOption.DrawOption, null, BaseDetail.GetList()));
        }

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links)) {
            Links.Items = new AdvObjectItems();
            AdvObjectItem ObjBack = Links.Items.Add("Back", ComponentType.HyperLink, HtmlButtonType.Normal);
            ObjBack.Action = User.CreateUrl(RunOption, "/admin/Language/");
            ObjBack.Title = User.Title(Titles.Back);
            ObjBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            // BaseUrl doubles as the page path here, so the frame and the forms point at the same
            // address.
            return UltraPage.ShowPage(User, RunOption, ManageLanguageSuggestion.BaseUrl, User.Title(Titles.SuggestionLanguageTitle), ActionResult, "", "Suggestion", "", Links, BaseDetail);
        }
    }

    /// <summary>
    /// Produces the compiled edit fragment for Suggestions values that match the optional Text
    /// parameter. A null Text parameter leaves the keyword empty, which keeps every row.
    /// </summary>
    public static ActionResult SearchSuggestion(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using (AdvData Data = new AdvData()) {
            String Text = "";
            if (BaseDetail["Text"] != null) {
                Text = BaseDetail["Text"].ToString();
            }
            // Every enum value gets a row built, but only rows that pass the keyword test are
            // added to the table.
            foreach (Object Item in Enum.GetValues(typeof(Suggestions))) {
                bool ok = string.IsNullOrEmpty(Text);
                AdvDataRow row = new AdvDataRow();
                row.Add("Name", Item.ToString());

                if (!ok) {
                    // Matching is a case-insensitive substring test on the enum name first, then
                    // on each language's text. The row is kept as soon as either one contains the
                    // keyword.
                    ok = Item.ToString().Contains(Text, StringComparison.OrdinalIgnoreCase);
                }
                foreach (Language Lan in Application.Languages) {
                    // The column is added for every language regardless of the match, so every
                    // kept row carries all translations.
                    row.Add(Lan.LanguageName, Lan.GetString(Item.ToString()));

                    if (!ok) {
                        ok = Lan.GetString(Item.ToString()).Contains(Text, StringComparison.OrdinalIgnoreCase);
                    }
                }
                if (ok) {
                    Data.Table.Add(row);
                }
            }
            // Flags the table as a successful result, since it was filled in code rather than by a
            // query.
            Data.SqlResult.ResultType = ResultType.Success;


            using (AdvObjectItem BranchInfo = new AdvObjectItem("SuggestionLanguage", ComponentType.Division, HtmlDivisionType.Normal)) {
                BranchInfo.Items = new AdvObjectItems();

                AdvObjectItem ObjSec = BranchInfo.Items.Add("Section", ComponentType.Section);
                // Binds the filtered rows to the section; the bracketed values in the form name
                // the row columns "Name" and each LanguageName.
                ObjSec.Data = Data;
                ObjSec.Items = new AdvObjectItems();
                ObjSec.Class.Append("sp-d-section");

                AdvObjectItem ObjForm = ObjSec.Items.Add("EnterForm", ComponentType.Form, HtmlFormType.Normal);
                ObjForm.Action = User.CreateUrl(RunOption, ManageLanguageSuggestion.BaseUrl);
                ObjForm.Items = new AdvObjectItems();
                ObjForm.Class.Append("sp-r");
                ObjForm.AddAttribute(ItemAttribute.DataSize, "sp-c-12");

                AdvObjectItem ObjName = ObjForm.Items.Add("Label", ComponentType.Label);
                ObjName.Value = new ActionResult("[Name]");
                ObjName.Title = User.Title(Titles.Name);

                // The hidden field returns the enum name, which SaveSuggestion reads as the key to
                // save under.
                AdvObjectItem ObjNameVal = ObjForm.Items.Add("Name", ComponentType.Hidden);
                ObjNameVal.Value = new ActionResult("[Name]");
                ObjNameVal.Title = User.Title(Titles.Name);

                // One text field per language, named by LanguageName so that SaveSuggestion can
                // find its value by the same key.
                foreach (Language Lan in Application.Languages) {
                    AdvObjectItem ObjLan = ObjForm.Items.Add(Lan.LanguageName, ComponentType.Text);
                    ObjLan.Value = new ActionResult("[" + Lan.LanguageName + "]");
                    ObjLan.Title = User.Language.GetString(Lan.LanguageName);
                    // Each language field is marked required.
                    ObjLan.ItemIsRequired = true;
                }

                // The save button posts "/Save/" by Ajax and places the resulting notice in the
                // divSave division added below it.
                AdvObjectItem ObjBtnSave = ObjForm.Items.Add("btnSave", ComponentType.HyperLink, HtmlButtonType.Ajax);
                ObjBtnSave.Action = new ActionResult("/Save/");
                ObjBtnSave.Title = User.Title(Titles.Save);
                ObjBtnSave.Class.Append(PlatformClass.C4);
                ObjBtnSave.Class.Append(PlatformClass.C8);
                ObjBtnSave.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Ajax);
                ObjBtnSave.AddAttribute(ItemAttribute.Target, "divSave");

                AdvObjectItem ObjDiv = ObjForm.Items.Add("divSave", ComponentType.Division);
                return ElementCompiler.Compile(User, RunOption, BranchInfo, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Saves each posted language text for the entry named by the hidden Name field, then reports
    /// the outcome as a JavaScript notice.
    /// </summary>
    public static ActionResult SaveSuggestion(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        String Name = BaseDetail["Name"].ToString();
        AdvResult Result = new AdvResult(ResultType.Success);
        foreach (Language Lan in Application.Languages) {
            // Empty language fields are skipped and keep their stored text. Once a save fails, the
            // Success check stops later languages from being written, and Result keeps that
            // failure.
            if (Result.ResultType == ResultType.Success && !BaseDetail.IsNullOrEmpty(Lan.LanguageName)) {
                Result = LanguageHandler.Save(User, RunOption, Lan, Name, BaseDetail[Lan.LanguageName].ToString(), true);
            }
        }
        if (Result.ResultType == ResultType.Success) {
            return JavaScript.ShowNotice(User, LogType.ActionUpdate, Titles.Language, Messages.SaveSuccess);
        }
        else {
            // The failure detail in Result.Note is shown to admin-group users only.
            if (User.IsAdminGroup) {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Save, Messages.SaveFailed, Result.Note, "");
            }
            else {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Save, Messages.SaveFailed, "", "");
            }
        }
    }
}

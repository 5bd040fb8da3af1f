/*
 * Renders the admin page for editing the text of every Messages enum entry in each configured
 * language. Draw handles three cases: it passes a search request to SearchMessage, passes a save
 * request to SaveMessage, or otherwise builds the whole page, which has a keyword form, a divData
 * division pre-filled with SearchMessage's output, and a Back link. SearchMessage turns the enum
 * into an in-memory table with one row per entry and one column per language, then binds it to an
 * edit form. That form's hidden Name field and per-language text fields are the keys SaveMessage
 * reads when it writes each non-empty value through LanguageHandler.Save.
 */
using System;
using System.Text;
using SmartPortal.Model;

internal static class ManageLanguageMessage {
    /// <summary>
    /// Passed to Code.GetActionType together with the request parameters so it can tell which
    /// sub-action the request names; it is built once from Application.DefaultAdminUrl.
    /// </summary>
    private static String BaseUrl = Application.DefaultAdminUrl + "language/message/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        String ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

        // A search or save request returns only its fragment or notice, without the page frame.
        // Any other action type falls through and renders the full page.
        switch (ActionType) {
            case "search":
                return ManageLanguageMessage.SearchMessage(User, RunOption, BaseDetail);
            case "save":
                return ManageLanguageMessage.SaveMessage(User, RunOption, BaseDetail);
        }

        ActionResult ActionResult = new ActionResult(ResultType.Success);
        using (AdvObjectItem SubMain = new AdvObjectItem("MessageLanguage", ComponentType.Division)) {
            SubMain.Items = new AdvObjectItems();

            AdvObjectItem ObjForm = SubMain.Items.Add("SearchForm", ComponentType.Form);
            ObjForm.Action = User.CreateUrl(RunOption, "/admin/language/message/");
            ObjForm.Items = new AdvObjectItems();
            ObjForm.Class.Append(PlatformClass.C0);

            AdvObjectItem ObjTextSearch = ObjForm.Items.Add("Text", ComponentType.Text);
            ObjTextSearch.Title = User.Title(Titles.SearchKeyword);
            ObjTextSearch.ItemMaxLength = 100;

            // The Ajax button posts to "/search/" and targets divData, so a search replaces only
            // the result list and not the whole page.
            AdvObjectItem ObjBtnSearch = ObjForm.Items.Add("BtnSearch", ComponentType.HyperLink, HtmlButtonType.Ajax);
            ObjBtnSearch.Action = new ActionResult("/search/");
            ObjBtnSearch.Title = User.Title(Titles.Search);
            ObjBtnSearch.Class.Append(PlatformClass.C4);
            ObjBtnSearch.Class.Append(PlatformClass.C12);
            ObjBtnSearch.AddAttribute(ItemAttribute.Target, "divData");
            ObjBtnSearch.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Ajax);

            AdvObjectItem ObjDivData = SubMain.Items.Add("divData", ComponentType.Division);
            ObjDivData.Class.Append("sp-d-division");
            // Calls SearchMessage with the same parameters so the first load already shows
            // results. With no Text parameter, every enum entry is listed.
            ObjDivData.Value = new ActionResult(ManageLanguageMessage.SearchMessage(User, RunOption, BaseDetail).ToString());

            // The tree is compiled while still inside the using block, before SubMain is disposed.
            ActionResult.Append(ElementCompiler.Compile(User, RunOption, SubMain, RunOption.DrawOption, null, BaseDetail.GetList()));
        }

        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Links)) {
            Links.Items = new AdvObjectItems();
            AdvObjectItem ObjBack = Links.Items.Add("Back", ComponentType.HyperLink, HtmlButtonType.Normal);
            ObjBack.Action = User.CreateUrl(RunOption, "/admin/Language/");
            ObjBack.Title = User.Title(Titles.Back);
            ObjBack.Image = User.CreateIcon(RunOption, "/object/back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/Language/Message/", User.Title(Titles.MessageLanguageTitle), ActionResult, "", "Message", "", Links, BaseDetail);
        }
    }

    /// <summary>
    /// Filters the Messages enum by the optional Text parameter and compiles an edit form bound to
    /// the matching rows. Draw embeds this output on a full page and returns it alone for a search
    /// request.
    /// </summary>
    public static ActionResult SearchMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        using (AdvData Data = new AdvData()) {
            String Text = "";
            if (BaseDetail["Text"] != null) {
                Text = BaseDetail["Text"].ToString();
            }
            foreach (Object Item in Enum.GetValues(typeof(Messages))) {
                // An empty or missing keyword keeps every row.
                bool ok = string.IsNullOrEmpty(Text);
                AdvDataRow row = new AdvDataRow();
                row.Add("Name", Item.ToString());

                // The enum name is tested first, as a case-insensitive substring. For example,
                // Text "fail" keeps SaveFailed because "SaveFailed" contains "fail" under
                // OrdinalIgnoreCase.
                if (!ok) {
                    ok = Item.ToString().Contains(Text, StringComparison.OrdinalIgnoreCase);
                }
                // Every language adds a column named after its LanguageName, even when the row
                // already matches. The text test runs only while ok is false, so one matching
                // language is enough to keep the row.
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
            // Marks the hand-built table as a successful result, since it did not come from a
            // query.
            Data.SqlResult.ResultType = ResultType.Success;

            using (AdvObjectItem BranchInfo = new AdvObjectItem("MessageLanguage", ComponentType.Division, HtmlDivisionType.Normal)) {
                BranchInfo.Items = new AdvObjectItems();

                AdvObjectItem ObjSec = BranchInfo.Items.Add("Section", ComponentType.Section, HtmlSectionType.Normal);
                // The section carries the filtered table. The bracketed values below, "[Name]" and
                // "[" + LanguageName + "]", name its row columns.
                ObjSec.Data = Data;
                ObjSec.Items = new AdvObjectItems();

                AdvObjectItem ObjForm = ObjSec.Items.Add("EnterForm", ComponentType.Form, HtmlFormType.Normal);
                ObjForm.Action = User.CreateUrl(RunOption, "/admin/language/message/");
                ObjForm.Items = new AdvObjectItems();
                ObjForm.AddAttribute(ItemAttribute.DataSize, "sp-c-12");

                AdvObjectItem ObjName = ObjForm.Items.Add("Label", ComponentType.Label);
                ObjName.Value = new ActionResult("[Name]");
                ObjName.Title = User.Title(Titles.Name);

                // The hidden Name field posts the enum name back, and SaveMessage uses it as the
                // entry to update.
                AdvObjectItem ObjNameVal = ObjForm.Items.Add("Name", ComponentType.Hidden);
                ObjNameVal.Value = new ActionResult("[Name]");
                ObjNameVal.Title = User.Title(Titles.Name);

                // Each text field is named by the language name, which is the same key SaveMessage
                // checks for each language.
                foreach (Language Lan in Application.Languages) {
                    AdvObjectItem ObjLan = ObjForm.Items.Add(Lan.LanguageName, ComponentType.Text);
                    ObjLan.Value = new ActionResult("[" + Lan.LanguageName + "]");
                    ObjLan.Title = User.Language.GetString(Lan.LanguageName);
                }

                // Posts "/Save/" by Ajax and shows the reply, a notice from SaveMessage, in
                // divSave.
                AdvObjectItem ObjBtnSave = ObjForm.Items.Add("btnSave", ComponentType.HyperLink, HtmlButtonType.Ajax);
                ObjBtnSave.Action = new ActionResult("/Save/");
                ObjBtnSave.Title = User.Title(Titles.Save);
                ObjBtnSave.Class.Append(PlatformClass.C4);
                ObjBtnSave.Class.Append(PlatformClass.C8);
                ObjBtnSave.AddAttribute(ItemAttribute.UltraType, Ultra_Type.Ajax);
                ObjBtnSave.AddAttribute(ItemAttribute.Target, "divSave");

                AdvObjectItem ObjDiv = ObjForm.Items.Add("divSave", ComponentType.Division, HtmlDivisionType.Normal);
                return ElementCompiler.Compile(User, RunOption, BranchInfo, RunOption.DrawOption, null, BaseDetail.GetList());
            }
        }
    }

    /// <summary>
    /// Writes the posted texts for one entry, one language at a time, then turns the outcome into a
    /// notice.
    /// </summary>
    public static ActionResult SaveMessage(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        String Name = BaseDetail["Name"].ToString();
        AdvResult Result = new AdvResult(ResultType.Success);
        foreach (Language Lan in Application.Languages) {
            // Blank fields are skipped, so that language keeps its stored text. After a failed
            // save, Result is no longer Success: the remaining languages are not written, and that
            // failure is the one reported.
            if (Result.ResultType == ResultType.Success && !BaseDetail.IsNullOrEmpty(Lan.LanguageName)) {
                Result = LanguageHandler.Save(User, RunOption, Lan, Name, BaseDetail[Lan.LanguageName].ToString(), true);
            }
        }
        if (Result.ResultType == ResultType.Success) {
            return JavaScript.ShowNotice(User, LogType.ActionUpdate, Titles.Language, Messages.SaveSuccess);
        }
        else {
            // Only admin-group users see Result.Note alongside the failure message; other users
            // get the generic message only.
            if (User.IsAdminGroup) {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Save, Messages.SaveFailed, Result.Note, "");
            }
            else {
                return JavaScript.ShowNotice(User, LogType.Error, Titles.Save, Messages.SaveFailed, "", "");
            }
        }
    }
}

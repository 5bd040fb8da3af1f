/*
 * Provides the admin page for editing, language by language, the text of each member of the
 * Suggestions enum, and answers its search and save requests. Show picks a branch from the action
 * string: search goes to SearchSuggestion, save goes to SaveSuggestion, and anything else builds
 * the full page whose divData area is filled by a first call to SearchSuggestion. The forms from
 * SearchSuggestion post a hidden Name plus one field per language, and SaveSuggestion walks the
 * same language list to read those fields back.
 */
using System;
using System.Data;




internal static class ManageSuggestion
{
    public static ActionResult Show(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, Application.DefaultAdminUrl + "language/Suggestion/");
        // Any action string other than "search" or "save" leads to the full page below.
        switch (ActionType)
        {
            case "search":
                return SearchSuggestion(User, RunOption, BaseDetail);
            case "save":
                return SaveSuggestion(User, RunOption, BaseDetail);
        }

        ActionResult Result = new ActionResult(ResultType.Success);
        // The tree is compiled before this using block ends, since BaseObject is disposed on
        // leaving it.
        using (AdvObjectItem BaseObject = new AdvObjectItem("SuggestionLanguage", ComponentType.Division))
        {
            BaseObject.Items = new AdvObjectItems();
            AdvObjectItem SearchForm = BaseObject.Items.Add("SearchForm", ComponentType.Form);
            SearchForm.Action = User.CreateUrl(RunOption, "/admin/language/Suggestion/");
            SearchForm.Items = new AdvObjectItems();
            AdvObjectItem TxtSuggestionCode = SearchForm.Items.Add("Text", ComponentType.TextBox);
            TxtSuggestionCode.ItemMaxLength = 100;
            TxtSuggestionCode.Title = new AdvObjectPart(User.Title(Titles.Text));
            AdvObjectItem BtnSearch = SearchForm.Items.Add("BtnSearch", ComponentType.Button, HtmlButtonType.Form);
            BtnSearch.Action = new ActionResult("/search/");
            BtnSearch.Title = new AdvObjectPart(User.Title(Titles.Search));
            BtnSearch.Class.Append("sp-btn-search");
            BtnSearch.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            // "divData" must match the name of the division created on the next line; that shared
            // name ties the button to the area that receives search output.
            BtnSearch.AddAttribute(ItemAttribute.Ultra_Target, "divData");
            AdvObjectItem Result2 = BaseObject.Items.Add("divData", ComponentType.Division);
            Result2.Class.Append("sp-d-division");
            // The initial results come from SearchSuggestion on the same request details, so an
            // empty Text shows all suggestions; its rendered output is kept as a string value.
            Result2.Value = new ActionResult(SearchSuggestion(User, RunOption, BaseDetail).ToString());
            Result.Append(ElementCompiler.Compile(User, RunOption, BaseObject, RunOption.DrawOption, null, BaseDetail));
        }

        // The Back button points at the language admin root; the toolbar is passed to ShowPage
        // beside the page body.
        using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLink.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Back.Action = User.CreateUrl(RunOption, "/admin/Language/");
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/Language/suggestion/", User.Title(Titles.Suggestion), Result, "", "Suggestion", "", PageLink, BaseDetail);
        }
    }

    /// <summary>
    /// Keeps the Suggestions members that match the Text value and renders an edit form for each,
    /// using an AdvData table whose rows hold Name and one column per configured language.
    /// </summary>
    public static ActionResult SearchSuggestion(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvData Result = new AdvData())
        {
            string Text = "";
            if (BaseDetail["Text"] != null) { Text = BaseDetail["Text"].ToString(); }

            //Add Suggestion
            foreach (object SuggestionName in Enum.GetValues(typeof(Suggestions)))
            {
                // With Text missing or empty, Res is true from the start, so every member is
                // listed without any matching.
                bool Res = string.IsNullOrEmpty(Text);
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Name", SuggestionName.ToString());
                if (!Res)
                {
                    // The enum name is tested first with a case-insensitive Contains; for example
                    // Text "ab" matches a name "Tab" as well as "About".
                    Res = SuggestionName.ToString().Contains(Text, StringComparison.OrdinalIgnoreCase);
                }
                foreach (Language Lang in Application.Languages)
                {
                    // Every language value is added as a column even after a match, so each kept
                    // row carries all translations for the form.
                    Row.Add(Lang.Name, Lang.GetString(SuggestionName.ToString()));
                    if (!Res)
                    {
                        // Languages are only tested while no earlier test has matched.
                        Res = Lang.GetString(SuggestionName.ToString()).Contains(Text, StringComparison.OrdinalIgnoreCase);
                    }

                }
                // Unmatched rows are built and then dropped here.
                if (Res) { Result.Table.Add(Row); }
            }
            // Set by hand because the table is built in memory from the enum, not returned by a
            // query.
            Result.SqlResult.ResultType = ResultType.Success;

            using (AdvObjectItem BaseObject = new AdvObjectItem("SuggestionLanguage", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                BaseObject.Items = new AdvObjectItems();
                AdvObjectItem Section = BaseObject.Items.Add("Section", ComponentType.Section);
                Section.Data = Result;
                Section.Items = new AdvObjectItems();
                Section.Class.Append("sp-d-section");
                AdvObjectItem EnterForm = Section.Items.Add("EnterForm", ComponentType.Form, HtmlFormType.Form);
                EnterForm.Action = User.CreateUrl(RunOption, "/admin/language/Suggestion/");
                EnterForm.Items = new AdvObjectItems();
                EnterForm.Class.Append("sp-r");
                EnterForm.AddAttribute(ItemAttribute.ClassContainer, "sp-c-12");
                AdvObjectItem LabelSuggestionID = EnterForm.Items.Add("Label", ComponentType.Label);
                // "[Name]" and the bracketed language names below are the column names of the rows
                // in Section's data.
                LabelSuggestionID.Value = new ActionResult("[Name]");
                LabelSuggestionID.Title = new AdvObjectPart(User.Title(Titles.Name));

                // The hidden Name field carries the enum member name that SaveSuggestion reads as
                // its key.
                AdvObjectItem HidSuggestionID = EnterForm.Items.Add("Name", ComponentType.Hidden);
                HidSuggestionID.Value = new ActionResult("[Name]");
                HidSuggestionID.Title = new AdvObjectPart(User.Title(Titles.Name));

                foreach (Language Lang in Application.Languages)
                {
                    // The box name is the language name, the same key SaveSuggestion passes to
                    // BaseDetail.
                    AdvObjectItem TxtSuggestionLang = EnterForm.Items.Add(Lang.Name, ComponentType.TextBox);
                    TxtSuggestionLang.Value = new ActionResult("[" + Lang.Name + "]");
                    TxtSuggestionLang.Title = new AdvObjectPart(User.Language.GetString(Lang.Name));
                    // Every language box is marked required here, while SaveSuggestion on its own
                    // still skips any field that arrives empty.
                    TxtSuggestionLang.ItemIsRequired = true;
                }

                AdvObjectItem BtnSave = EnterForm.Items.Add("btnSave", ComponentType.Button, HtmlButtonType.Form);
                BtnSave.Action = new ActionResult("/Save/");
                BtnSave.Title = new AdvObjectPart(User.Title(Titles.Save));
                BtnSave.Class.Append("sp-btn-save");
                BtnSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                // The save notice is sent to the divSave division added on the next line.
                BtnSave.AddAttribute(ItemAttribute.Ultra_Target, "divSave");
                AdvObjectItem LabelSave = EnterForm.Items.Add("divSave", ComponentType.Division);
            
                
                return ElementCompiler.Compile(User, RunOption, BaseObject, RunOption.DrawOption, null, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Saves the submitted translations of one suggestion through LanguageControl.Save, one
    /// language at a time, and answers with a JavaScript notice of success or failure.
    /// </summary>
    public static ActionResult SaveSuggestion(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string SuggestionName = BaseDetail["Name"].ToString();

        AdvResult Result = new AdvResult(ResultType.Success);
        foreach (Language Lang in Application.Languages)
        {
            // Once one Save fails, later languages are skipped, and earlier successful saves are
            // not reversed by this method. Empty fields are skipped too, so a request with every
            // field empty still ends in the success notice.
            if ((Result.ResultType == ResultType.Success) && (!BaseDetail.IsNullOrEmpty(Lang.Name)))
            {
                Result = LanguageControl.Save(User, RunOption, Lang, SuggestionName, BaseDetail[Lang.Name].ToString(), true);
            }
        }

        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }

        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
    }
}

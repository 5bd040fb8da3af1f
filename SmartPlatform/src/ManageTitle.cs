/*
 * Serves the admin page for translating each member of the Titles enum, with the same search and
 * save round trip. Show routes the action string to SearchTitle or SaveTitle, or else builds the
 * full page, placing a first SearchTitle rendering in the divData division. Each form from
 * SearchTitle posts a hidden Name and one text box per language, which SaveTitle reads back by the
 * same names before calling LanguageControl.Save for each filled field.
 */
using System;
using System.Data;


internal static class ManageTitle
{
    public static ActionResult Show(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, Application.DefaultAdminUrl + "language/title/");

        // Only "search" and "save" return early; every other action builds the page.
        switch (ActionType)
        {
            case "search":
                return SearchTitle(User, RunOption, BaseDetail);
            case "save":
                return SaveTitle(User, RunOption, BaseDetail);
        }
        using (AdvObjectItem BaseObject = new AdvObjectItem("TitleLanguage", ComponentType.Division, HtmlDivisionType.NoContainer))
        {
            BaseObject.Items = new AdvObjectItems();
            AdvObjectItem SearchForm = BaseObject.Items.Add("SearchForm", ComponentType.Form,HtmlFormType.NoContainer);

            SearchForm.Action = User.CreateUrl(RunOption, "/admin/language/Title/");

            // The form itself carries the same "/search/" action string as the search button.
            SearchForm.AddAttribute(ItemAttribute.Ultra_Submit, "/search/");

            SearchForm.Items = new AdvObjectItems();

            AdvObjectItem TxtTitleCode = SearchForm.Items.Add("Text", ComponentType.TextBox);

            TxtTitleCode.Title = new AdvObjectPart(User.Title(Titles.Text));

            AdvObjectItem BtnSearch = SearchForm.Items.Add("BtnSearch", ComponentType.Button, HtmlButtonType.Form);

            BtnSearch.Action = new ActionResult("/search/");
            BtnSearch.Title = new AdvObjectPart(User.Title(Titles.Search));
            BtnSearch.Class.Append("sp-btn-search");
            // The target must match the name of the divData division added two lines below.
            BtnSearch.AddAttribute(ItemAttribute.Ultra_Target, "divData");
            BtnSearch.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            AdvObjectItem Result2 = BaseObject.Items.Add("divData", ComponentType.Division);
            // The first rendering of divData is SearchTitle run on this request, so a blank Text
            // lists all titles; the result is stored as a string.
            Result2.Value = new ActionResult(SearchTitle(User, RunOption, BaseDetail).ToString());
            using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLink.Items = new AdvObjectItems();
                AdvObjectItem Back = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Back.Action = User.CreateUrl(RunOption, "/admin/Language/");
                Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                Back.Image = new AdvObjectImage("Back.png");
                // Compile runs inside both using blocks, before BaseObject and PageLink are
                // disposed, and its output is the body given to ShowPage.
                return UltraPage.ShowPage(User, RunOption, "/admin/Language/Title/", User.Title(Titles.Title), ElementCompiler.Compile(User, RunOption, BaseObject, RunOption.DrawOption, null, BaseDetail), "", "Title", "", PageLink, BaseDetail);
            }
        }
    }

    public static ActionResult SearchTitle(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvData Result = new AdvData())
        {

            string Text = "";
            // IsNullOrEmpty treats a missing and an empty Text the same, leaving Text as "" so
            // every title is listed.
            if (!BaseDetail.IsNullOrEmpty("Text")) { Text = BaseDetail["Text"].ToString(); }
            //قرار دادن عنوانها در جدول
            foreach (object TitleName in Enum.GetValues(typeof(Titles)))
            {
                // Res starts true for an empty filter, which keeps the row without running any
                // comparison.
                bool Res = string.IsNullOrEmpty(Text);
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Name", TitleName.ToString());
                if (!Res)
                {
                    // A case-insensitive substring test on the enum name comes first; for example
                    // Text "back" keeps Back by name.
                    Res = TitleName.ToString().Contains(Text, StringComparison.OrdinalIgnoreCase);
                }
                foreach (Language Lang in Application.Languages)
                {
                    // Each language's string becomes a column regardless of matching; it is only
                    // compared while nothing has matched yet.
                    Row.Add(Lang.Name, Lang.GetString(TitleName.ToString()));
                    if (!Res)
                    {
                        Res = Lang.GetString(TitleName.ToString()).Contains(Text, StringComparison.OrdinalIgnoreCase);
                    }

                }
                // Only rows with a hit in the name or in some language reach the table.
                if (Res) { Result.Table.Add(Row); }
            }
            Result.SqlResult.ResultType = ResultType.Success;

            using (AdvObjectItem BaseObject = new AdvObjectItem("TitleLanguage", ComponentType.Division))
            {
                BaseObject.Items = new AdvObjectItems();
                AdvObjectItem Section = BaseObject.Items.Add("Section", ComponentType.Section);
                Section.Data = Result;
                Section.Items = new AdvObjectItems();
                Section.Class.Append("sp-r");
                // AddByDivision adds the form with the "sp-c-6" class string passed to it.
                AdvObjectItem EnterForm = Section.Items.AddByDivision("EnterForm", ComponentType.Form, "sp-c-6");
                EnterForm.Action = User.CreateUrl(RunOption, "/admin/language/title/");
                EnterForm.Items = new AdvObjectItems();
                EnterForm.Class.Append("sp-r");
                EnterForm.AddAttribute(ItemAttribute.ClassContainer, "sp-c-12");
                AdvObjectItem LabelTitleID = EnterForm.Items.Add("Label", ComponentType.Label);
                // The bracketed names are the row columns built above: Name and each language
                // name.
                LabelTitleID.Value = new ActionResult("[Name]");
                LabelTitleID.Title = new AdvObjectPart(User.Title(Titles.Name));

                // Hidden Name is the key SaveTitle reads to know which title to update.
                AdvObjectItem HidTitleID = EnterForm.Items.Add("Name", ComponentType.Hidden);
                HidTitleID.Value = new ActionResult("[Name]");
                HidTitleID.Title = new AdvObjectPart(User.Title(Titles.Name));

                foreach (Language Lang in Application.Languages)
                {
                    // Naming each box after its language lets SaveTitle find the value by
                    // BaseDetail[Lang.Name].
                    AdvObjectItem TxtTitleLang = EnterForm.Items.Add(Lang.Name, ComponentType.TextBox);
                    TxtTitleLang.Value = new ActionResult("[" + Lang.Name + "]");
                    TxtTitleLang.Title = new AdvObjectPart(User.Language.GetString(Lang.Name));
                    // Each translation box accepts at most 200 characters.
                    TxtTitleLang.ItemMaxLength = 200;
                }

                AdvObjectItem BtnSave = EnterForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                BtnSave.Action = new ActionResult("/Save/");
                BtnSave.Title = new AdvObjectPart(User.Title(Titles.Save));
                BtnSave.Class.Append("sp-btn-save");
                BtnSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);


                return ElementCompiler.Compile(User, RunOption, BaseObject, RunOption.DrawOption, null, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Stores each non-empty submitted translation of the title given by Name through
    /// LanguageControl.Save, then returns a JavaScript notice.
    /// </summary>
    public static ActionResult SaveTitle(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string TitleName = BaseDetail["Name"].ToString();

        AdvResult Result = new AdvResult(ResultType.Success);
        foreach (Language Lang in Application.Languages)
        {
            // The first failed Save blocks further calls, but earlier languages stay as saved.
            // With every field empty, nothing is saved and the success notice is returned anyway.
            if ((Result.ResultType == ResultType.Success) && (!BaseDetail.IsNullOrEmpty(Lang.Name)))
            {
                Result = LanguageControl.Save(User, RunOption, Lang, TitleName, BaseDetail[Lang.Name].ToString(), true);
            }
        }

        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }

        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
    }
}

/*
 * Turns requests under the language wizard URL into pages for finding, picking and entering
 * translated words. Draw picks a page builder from the action type. Show builds the search form
 * and needs a "Result" parameter, which the form posts back so that Search can read it again.
 * Search builds a grid from SearchData, which looks through every loaded language. Insert and Edit
 * build a form with one textarea per language. Every page is an AdvObjectItem tree that is passed
 * to ElementCompiler.Compile together with the request's parameter list.
 */
using System;
using System.Collections.Generic;

public static class DesignLanguage
{
    /// <summary>
    /// Root path for Code.GetActionType and User.CreateUrl; the form, insert and edit URLs are all
    /// built from it, so changing it moves every page of this wizard together.
    /// </summary>
    private const string BaseUrl = "/admin/studio/design/wizard/language/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The action name is read from the request parameters relative to BaseUrl. An empty name
        // and any name not listed below both fall through to Show, so an unknown action never
        // produces an error here.
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);
        switch (ActionType)
        {
            case "":
                return Show(User, RunOption, BaseDetail);
            case "search":
                return Search(User, RunOption, BaseDetail);
            case "insert":
                return Insert(User, RunOption, BaseDetail);
            case "edit":
                return Edit(User, RunOption, BaseDetail);
            case "save":
                return Save(User, RunOption, BaseDetail);
            default:
                return Show(User, RunOption, BaseDetail);
        }
    }

    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Result names the field that a chosen word is later written to, and Search reads the same
        // parameter, so the value must survive the round trip through the form.
        string Result = BaseDetail.Get("Result");
        if (string.IsNullOrEmpty(Result))
        {
            // Without Result there is no field to fill, so an error page with a NoContent result
            // and the note "Result" replaces the form; the message object is disposed once
            // ShowError has built the result.
            using (ActionMessage ErrorResult = new ActionMessage(ResultType.NoContent))
            {
                ErrorResult.Message = Messages.ParameterNotCatch;
                ErrorResult.Note = "Result";
                return UltraPage.ShowError(User, RunOption, ErrorResult);
            }
        }

        using (AdvObjectItem Body = new AdvObjectItem("Page", ComponentType.Division))
        {
            Body.Items = new AdvObjectItems();
            AdvObjectItem Form = Body.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            // Result is echoed into an input inside the form so that submitting the search posts
            // it back.
            AdvObjectItem ResultObject = Form.Items.Add("Result", ComponentType.HtmlInput);
            ResultObject.Value = new ActionResult(Result);

            // The text field, the search button and the insert button share the LanguageSearch
            // container, and their column spans add up to 8 + 2 + 2 = 12 for one row; the text
            // field and the search button both carry the "/search/" action.
            AdvObjectItem SearchText = Form.Items.Add("Text", ComponentType.HtmlSearch);
            SearchText.Action = new ActionResult("/search/");
            SearchText.Title = new AdvObjectPart(User.Title(Titles.Search));
            SearchText.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Control);
            SearchText.AddAttribute(ItemAttribute.HtmlContainer, "LanguageSearch");
            SearchText.AddAttribute(ItemAttribute.HtmlColSpan, 8);

            AdvObjectItem SearchButton = Form.Items.Add("Search", ComponentType.HtmlButton, HtmlButtonType.Submit);
            SearchButton.Title = new AdvObjectPart(User.Title(Titles.Enter));
            SearchButton.Action = new ActionResult("/search/");
            SearchButton.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Control);
            SearchButton.AddAttribute(ItemAttribute.HtmlContainer, "LanguageSearch");
            SearchButton.AddAttribute(ItemAttribute.HtmlColSpan, 2);

            AdvObjectItem InsertButton = Form.Items.Add("Insert", ComponentType.HtmlButton, HtmlButtonType.Submit);
            InsertButton.Title = new AdvObjectPart(User.Title(Titles.Insert));
            // Unlike the "/search/" action, this is a full URL under BaseUrl built by CreateUrl,
            // so the insert form is requested as its own wizard page.
            InsertButton.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
            InsertButton.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Control);
            InsertButton.AddAttribute(ItemAttribute.HtmlContainer, "LanguageSearch");
            InsertButton.AddAttribute(ItemAttribute.HtmlColSpan, 2);

            // This empty division comes after the form, and its name is the HtmlContainer value
            // given to the three controls above.
            AdvObjectItem LanguageSearch = Body.Items.Add("LanguageSearch", ComponentType.Division, HtmlDivisionType.Container);
            LanguageSearch.Items = new AdvObjectItems();

            // The tree is compiled with the request's parameter list, and the using block disposes
            // Body after Compile has returned its result.
            return ElementCompiler.Compile(User, RunOption, Body, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Returns null for null or empty Text. Otherwise it returns an AdvData whose SqlResult is
    /// Success or, if anything throws, Break with the exception message; rows added before a
    /// failure stay in the table.
    /// </summary>
    public static AdvData SearchData(AdvUser User, RunOption RunOption, string Text)
    {
        if (!string.IsNullOrEmpty(Text))
        {
            AdvData DataObject = new AdvData();
            try
            {
                // Keys double as values here; the dictionary only keeps each word once, even when
                // several languages hold it or when both its key and its translation match.
                Dictionary<string, string> Words = new Dictionary<string, string>();
                foreach (Language LanguageObject in Application.Languages)
                {
                    foreach (string WordOriginal in LanguageObject.Words)
                    {
                        // string.Contains is case-sensitive: with Text "Sav", the key "Save"
                        // matches and the key "save" does not.
                        if (WordOriginal.Contains(Text))
                        {
                            if (!Words.ContainsKey(WordOriginal))
                                Words.Add(WordOriginal, WordOriginal);
                        }
                        // A word also matches through its translation in this language, and the
                        // null check keeps ToString from being called on a missing translation.
                        if (LanguageObject.Words[WordOriginal] != null && LanguageObject.Words[WordOriginal].ToString().Contains(Text))
                        {
                            if (!Words.ContainsKey(WordOriginal))
                                Words.Add(WordOriginal, WordOriginal);
                        }
                    }
                }

                // The second pass builds one row per matched word, with a Word column and one
                // "Trans" + LanguageName column per language; Search uses the same names for its
                // grid columns.
                foreach (string Word in Words.Keys)
                {
                    AdvDataRow DataRow = new AdvDataRow();
                    DataRow.Add("Word", Word);
                    foreach (Language LanguageObject in Application.Languages)
                    {
                        // A word found in one language may be missing from another, and then the
                        // word itself fills that column, so every row has a value for every
                        // language. Example: "Save" found only in language A gives Word=Save,
                        // TransA=A's translation and TransB=Save.
                        if (LanguageObject.Words.ContainsKey(Word))
                            DataRow.Add("Trans" + LanguageObject.LanguageName, LanguageObject.Words[Word]);
                        else
                            DataRow.Add("Trans" + LanguageObject.LanguageName, Word);
                    }
                    DataObject.Table.Add(DataRow);
                }
                DataObject.SqlResult = new SqlResult(ResultType.Success, "");
            }
            catch (Exception ex)
            {
                DataObject.SqlResult = new SqlResult(ResultType.Break, ex.Message);
            }
            return DataObject;
        }
        return null;
    }

    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Result is read again so that each row's set action targets the same field that Show was
        // opened for.
        string Result = BaseDetail.Get("Result");
        using (AdvObjectItem Body = new AdvObjectItem("Page", ComponentType.Division))
        {
            Body.Items = new AdvObjectItems();

            // This list grid gets its rows from SearchData with the posted Text; for empty Text
            // its data is null.
            AdvObjectItem Grid = Body.Items.Add("Gird", ComponentType.Grid, HtmlGridType.List);
            Grid.Items = new AdvObjectItems();
            Grid.Data = SearchData(User, RunOption, BaseDetail.Get("Text"));
            // The row template is drawn at the top. A click on a row runs a set action built from
            // Result and "language.[Word]" and then closes the dialog, the same pair that the
            // Select button carries.
            AdvObjectItem GridRow = Grid.Items.Add("GridRow", ComponentType.ClientGridData);
            GridRow.ItemLocation = DrawPosition.Top;
            GridRow.Items = new AdvObjectItems();
            GridRow.Ultra = ElementUltra.CreateSet(Result, "language.[Word]", "");
            GridRow.AddAttribute(ItemAttribute.HtmlClickCloseDialog, ElementUltra.CloseDialog("-1").ToString());

            AdvObjectItem NumberRow = GridRow.Items.Add("Row", ComponentType.ClientData);
            NumberRow.Title = new AdvObjectPart(User.Title(Titles.Number));

            AdvObjectItem Word = GridRow.Items.Add("Word", ComponentType.ClientData);
            Word.Title = new AdvObjectPart(User.Title(Titles.Word));

            // There is one column per loaded language, headed by the language's title and named
            // "Trans" + LanguageName to match the keys that SearchData writes.
            foreach (Language LanguageObject in Application.Languages)
            {
                AdvObjectItem VisibleType = GridRow.Items.Add("Trans" + LanguageObject.LanguageName, ComponentType.ClientData);
                VisibleType.Title = new AdvObjectPart(LanguageObject.LanguageTitle);
            }

            AdvObjectItem Edit = GridRow.Items.Add("Edit", ComponentType.HtmlButton, HtmlButtonType.Client);
            Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
            // The "[Word]" token matches the row's Word data column, and the edit page goes into
            // the LanguageSearch container.
            Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/Edit/?Word=[Word]");
            Edit.Class.Append(PlatformClass.Cell);
            Edit.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Control);
            Edit.AddAttribute(ItemAttribute.HtmlContainer, "LanguageSearch");

            // Select repeats the row click behaviour as an explicit button on the same row.
            AdvObjectItem Select = GridRow.Items.Add("Select", ComponentType.HtmlButton, HtmlButtonType.Client);
            Select.Title = new AdvObjectPart(User.Title(Titles.Select));
            Select.Class.Append(PlatformClass.Cell);
            Select.Ultra = ElementUltra.CreateSet(Result, "language.[Word]", "");
            Select.AddAttribute(ItemAttribute.HtmlClickCloseDialog, ElementUltra.CloseDialog("-1").ToString());

            return ElementCompiler.Compile(User, RunOption, Body, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds the new-word form: a Word field plus one textarea per language, named "Trans" +
    /// LanguageName like the search columns.
    /// </summary>
    public static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Body = new AdvObjectItem("Page", ComponentType.Division))
        {
            Body.Items = new AdvObjectItems();
            AdvObjectItem Form = Body.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem Word = Form.Items.Add("Word", ComponentType.ClientData);
            Word.Title = new AdvObjectPart(User.Title(Titles.Word));

            foreach (Language LanguageObject in Application.Languages)
            {
                AdvObjectItem Trans = Form.Items.Add("Trans" + LanguageObject.LanguageName, ComponentType.HtmlTextarea);
                Trans.Title = new AdvObjectPart(LanguageObject.LanguageTitle);
            }

            // Save posts to "/save/", and its HtmlContainer names the Result division that is
            // added last in the form.
            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/save/");
            Save.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Primary);
            Save.AddAttribute(ItemAttribute.HtmlContainer, "Result");

            AdvObjectItem Result = Form.Items.Add("Result", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, Body, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Builds the same form as Insert, field for field, and is reached through the edit action.
    /// </summary>
    public static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem Body = new AdvObjectItem("Page", ComponentType.Division))
        {
            Body.Items = new AdvObjectItems();
            AdvObjectItem Form = Body.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem Word = Form.Items.Add("Word", ComponentType.ClientData);
            Word.Title = new AdvObjectPart(User.Title(Titles.Word));

            foreach (Language LanguageObject in Application.Languages)
            {
                AdvObjectItem Trans = Form.Items.Add("Trans" + LanguageObject.LanguageName, ComponentType.HtmlTextarea);
                Trans.Title = new AdvObjectPart(LanguageObject.LanguageTitle);
            }

            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/save/");
            Save.AddAttribute(ItemAttribute.HtmlFont, Ultra_Type.Primary);
            Save.AddAttribute(ItemAttribute.HtmlContainer, "Result");

            AdvObjectItem Result = Form.Items.Add("Result", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, Body, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    public static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return new ActionResult("error");
    }
}

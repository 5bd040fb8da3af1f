/*
 * Builds the admin screen for editing the per-language text of every member of the Messages enum,
 * and serves its search and save requests. Show reads the requested action and hands off to
 * SearchMessage or SaveMessage, or draws the full page with a first SearchMessage rendering
 * already placed in the divData area. SearchMessage emits one edit form per matching message, and
 * the field names it uses are the keys SaveMessage reads back, so the form layout and the save
 * loop must change together.
 */
using System;
using System.Data;
using System.Xml.XPath;


internal static class ManageMessage
{
    public static ActionResult Show(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string ActionType = Code.GetActionType(User, RunOption, BaseDetail, Application.DefaultAdminUrl + "language/message/");
        // Only "search" and "save" divert here; any other action string falls through and the
        // whole page is built.
        switch (ActionType)
        {
            case "search":
                return SearchMessage(User, RunOption, BaseDetail);
            case "save":
                return SaveMessage(User, RunOption, BaseDetail);
        }

        ActionResult Result = new ActionResult(ResultType.Success);
        // Compile runs inside this using block because BaseObject is disposed when the block ends.
        using (AdvObjectItem BaseObject = new AdvObjectItem("MessageLanguage", ComponentType.Division))
        {
            BaseObject.Items = new AdvObjectItems();
            AdvObjectItem SearchForm = BaseObject.Items.Add("SearchForm", ComponentType.Form);
            SearchForm.Action = User.CreateUrl(RunOption, "/admin/language/message/");
            SearchForm.Items = new AdvObjectItems();
            AdvObjectItem TxtMessageCode = SearchForm.Items.Add("Text", ComponentType.TextBox);
            TxtMessageCode.Title = new AdvObjectPart(User.Title(Titles.Text));
            TxtMessageCode.ItemMaxLength = 100;
            AdvObjectItem BtnSearch = SearchForm.Items.Add("BtnSearch", ComponentType.Button, HtmlButtonType.Form);
            BtnSearch.Action = new ActionResult("/search/");
            BtnSearch.Title = new AdvObjectPart(User.Title(Titles.Search));
            BtnSearch.Class.Append("sp-btn-search");

            AdvObjectItem Result2 = BaseObject.Items.Add("divData", ComponentType.Division);
            Result2.Class.Append("sp-d-division");
            // The target string must equal the name of the divData division added below, which is
            // what links the search button to the results area.
            BtnSearch.AddAttribute(ItemAttribute.Ultra_Target, "divData");
            BtnSearch.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            // divData is prefilled by running SearchMessage on the current request details, so
            // with no Text value the first load lists every message; the rendered output is stored
            // as a string.
            Result2.Value = new ActionResult(SearchMessage(User, RunOption, BaseDetail).ToString());
            Result.Append(ElementCompiler.Compile(User, RunOption, BaseObject, RunOption.DrawOption, null, BaseDetail));
        }

        // A toolbar with a single Back button to the language admin root, handed to ShowPage
        // together with the compiled body.
        using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
            PageLink.Items = new AdvObjectItems();
            AdvObjectItem Back = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
            Back.Action = User.CreateUrl(RunOption, "/admin/Language/");
            Back.Title = new AdvObjectPart(User.Title(Titles.Back));
            Back.Image = new AdvObjectImage("Back.png");

            return UltraPage.ShowPage(User, RunOption, "/admin/Language/Message/", User.Title(Titles.Message), Result, "", "Message", "", PageLink, BaseDetail);
        }
    }

    /// <summary>
    /// Filters the Messages enum by the Text value and renders the survivors as edit forms bound to
    /// an AdvData table, one row per kept member, holding a Name column plus one column per
    /// configured language.
    /// </summary>
    public static ActionResult SearchMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        using (AdvData Result = new AdvData())
        {
            string Text = "";
            if (BaseDetail["Text"] != null) { Text = BaseDetail["Text"].ToString(); }

            //Add Message
            foreach (object MessageName in Enum.GetValues(typeof(Messages)))
            {
                // A missing or empty Text starts Res as true, so every member is kept and no
                // matching is done.
                bool Res = string.IsNullOrEmpty(Text);
                AdvDataRow Row = new AdvDataRow();
                Row.Add("Name", MessageName.ToString());
                if (!Res)
                {
                    // Matching is a case-insensitive substring test, first on the enum name and
                    // then on each language's string until one hits; for example Text "save" keeps
                    // SuccessSave on its name alone.
                    Res = MessageName.ToString().Contains(Text, StringComparison.OrdinalIgnoreCase);
                }
                // Language columns are still added after a match so kept rows are complete; only
                // the Contains checks stop once Res is true.
                foreach (Language Lang in Application.Languages)
                {
                    Row.Add(Lang.Name, Lang.GetString(MessageName.ToString()));
                    if (!Res)
                    {
                        Res = Lang.GetString(MessageName.ToString()).Contains(Text, StringComparison.OrdinalIgnoreCase);
                    }

                }
                // A row that failed every check is built but never added.
                if (Res) { Result.Table.Add(Row); }
            }
            // Success is set by hand because the table is filled from the enum in memory rather
            // than by a query.
            Result.SqlResult.ResultType = ResultType.Success;

            using (AdvObjectItem BaseObject = new AdvObjectItem("MessageLanguage", ComponentType.Division, HtmlDivisionType.NoContainer))
            {
                BaseObject.Items = new AdvObjectItems();
                AdvObjectItem Section = BaseObject.Items.Add("Section", ComponentType.Section, HtmlSectionType.NoTag);
                Section.Data = Result;
                Section.Items = new AdvObjectItems();
                AdvObjectItem EnterForm = Section.Items.Add("EnterForm", ComponentType.Form, HtmlFormType.Form);
                EnterForm.Action = User.CreateUrl(RunOption, "/admin/language/message/");
                EnterForm.Items = new AdvObjectItems();
                EnterForm.AddAttribute(ItemAttribute.ClassContainer, "sp-c-12");
                AdvObjectItem LabelMessageID = EnterForm.Items.Add("Label", ComponentType.Label);
                // The bracketed tokens are the column names added to each row of the data given to
                // Section.
                LabelMessageID.Value = new ActionResult("[Name]");
                LabelMessageID.Title = new AdvObjectPart(User.Title(Titles.Name));

                // This hidden field is named Name, the key SaveMessage reads to learn which
                // message is being edited.
                AdvObjectItem HidMessageID = EnterForm.Items.Add("Name", ComponentType.Hidden);
                HidMessageID.Value = new ActionResult("[Name]");
                HidMessageID.Title = new AdvObjectPart(User.Title(Titles.Name));

                foreach (Language Lang in Application.Languages)
                {
                    // Each text box is named after its language, which is the BaseDetail key
                    // SaveMessage reads for that language.
                    AdvObjectItem TxtMessageLang = EnterForm.Items.Add(Lang.Name, ComponentType.TextBox);
                    TxtMessageLang.Value = new ActionResult("[" + Lang.Name + "]");
                    TxtMessageLang.Title = new AdvObjectPart(User.Language.GetString(Lang.Name));
                }

                AdvObjectItem BtnSave = EnterForm.Items.Add("btnSave", ComponentType.Button, HtmlButtonType.Form);
                BtnSave.Action = new ActionResult("/Save/");
                BtnSave.Title = new AdvObjectPart(User.Title(Titles.Save));
                BtnSave.Class.Append("sp-btn-save");
                BtnSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
                // The save result is aimed at the divSave division added as the last item of the
                // same form.
                BtnSave.AddAttribute(ItemAttribute.Ultra_Target, "divSave");
                AdvObjectItem LabelSave = EnterForm.Items.Add("divSave", ComponentType.Division , HtmlDivisionType.NoContainer);
                
                return ElementCompiler.Compile(User, RunOption, BaseObject, RunOption.DrawOption, null, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Writes the submitted text for the message given by Name into every language whose field is
    /// filled, through LanguageControl.Save, and returns a success or error notice as JavaScript.
    /// </summary>
    public static ActionResult SaveMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        string MessageName = BaseDetail["Name"].ToString();

        AdvResult Result = new AdvResult(ResultType.Success);
        foreach (Language Lang in Application.Languages)
        {
            // After the first failed Save this check blocks further calls, and languages saved
            // earlier are not undone here. If every field is empty, no Save runs, Result stays
            // Success and the success notice is still shown.
            if ((Result.ResultType == ResultType.Success) && (!BaseDetail.IsNullOrEmpty(Lang.Name)))
            {
                Result = LanguageControl.Save(User, RunOption, Lang, MessageName, BaseDetail[Lang.Name].ToString(), true);
            }
        }

        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave));
        }

        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave));
    }
}

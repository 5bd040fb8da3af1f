/// <summary>
/// Serves the admin screens for object rules under BaseUrl. Draw reads the action from the request
/// path and sends it to a list, form, save, wizard, edit, delete or export handler, and every
/// handler gets the same User, RunOption and request parameters. ProgramId comes from the user's
/// current program unless the request carries an integer ProgramId. The actions that need one rule
/// are reached only when ObjectRuleId parses. Page handlers build AdvObjectItem trees (link bar,
/// form, grid) and pass them to ElementCompiler or UltraPage.ShowPage, while data-changing handlers
/// call ObjectRuleHandler and answer with JavaScript notices.
/// </summary>
static class ProgramObjectRule
{
    /// <summary>
    /// BaseUrl is given to Code.GetActionType for routing and also prefixes the generated links,
    /// form actions and redirects. It is public static and not readonly, so assigning it changes
    /// routing and links for every later request.
    /// </summary>
    public static string BaseUrl = "/admin/studio/setting/rules/";


    /// <summary>
    /// Handles every request under BaseUrl. Actions that need no rule id are matched first, and
    /// only if none of them matches is ObjectRuleId parsed for the id-based actions.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int ObjectRuleId = 0;
        // Starts from the user's current program; a request value such as ProgramId=12 replaces
        // it, while ProgramId=abc fails TryParse and the current program's id stays.
        int ProgramId = User.Program(RunOption).ProgramId;
        int ID; if (BaseDetail.IsNullOrEmpty("ProgramId") == false && int.TryParse(BaseDetail["ProgramId"].ToString(), out ID)) ProgramId = ID;
        // An empty action, meaning the bare BaseUrl, opens the full page. The other cases are
        // compared with lowercase literals, so "show" returns only the grid fragment and "insert"
        // returns the form page.
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "": return Show(User, RunOption, BaseDetail, ProgramId);
            case "show": return ShowObjectRules(User, RunOption, BaseDetail, ProgramId);
            case "insert": return InsertObjectRules(User, RunOption, BaseDetail, ProgramId);
            case "save": return SaveObjectRules(User, RunOption, BaseDetail, ProgramId);
            case "wizard": return WizardRule(User, RunOption, BaseDetail);
        }
        // Reached only when the first switch had no match. For example, an edit request with
        // ObjectRuleId=x fails TryParse and ends at the error note below, not in EditObjectRules.
        if (BaseDetail.IsNullOrEmpty("ObjectRuleId") == false && int.TryParse(BaseDetail["ObjectRuleId"].ToString(), out ObjectRuleId))
        {
            // The action type is computed again here with the same arguments as the first switch.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "edit": return EditObjectRules(User, RunOption, BaseDetail, ProgramId, ObjectRuleId);
                case "delete": return DeleteObjectRules(User, RunOption, BaseDetail, ProgramId, ObjectRuleId);
                case "export": return Export(User, RunOption, BaseDetail, ObjectRuleId);
                case "script": return Script(User, RunOption, BaseDetail, ObjectRuleId);
                // An unrecognised action with a valid id returns a bare message, not the full page
                // note used below.
                default: return new ActionResult(User.Message(Messages.NotFound));
            }
        }
        // Shown when the action is not a no-id action and ObjectRuleId is missing or not an
        // integer.
        return UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Rules, Messages.NotFound, new Enum[] { Suggestions.SystemIssue });
    }
    /// <summary>
    /// Builds the landing page: a link bar with Back, Wizard and Insert buttons, and the rule grid
    /// from ShowObjectRules as the page body.
    /// </summary>
    static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        using (AdvObjectItem Item = new AdvObjectItem("PageLinks"))
        {
            Item.Items = new AdvObjectItems();

            // The same variable is reused for each button, and every Add call appends a new item
            // to Item.Items, so the buttons keep this order.
            AdvObjectItem WizardItem = Item.Items.Add("Back", ComponentType.HtmlButton);
            WizardItem.Action = User.CreateUrl(RunOption, "/admin/object/");
            WizardItem.Title = new AdvObjectPart(User.Title(Titles.Back));
            WizardItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));

            WizardItem = Item.Items.Add("Wizard", ComponentType.HtmlButton);
            WizardItem.Title = new AdvObjectPart(User.Language.GetString("Wizard"));
            WizardItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Wizard/");
            WizardItem.Image = User.CreateIcon(RunOption, "/object/Wizard.png");

            WizardItem = Item.Items.Add("Insert", ComponentType.HtmlButton);
            WizardItem.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/");
            WizardItem.Title = new AdvObjectPart(User.Title(Titles.New));
            WizardItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Insert.png"));
            // Only the Insert button gets the Button update type; Back and Wizard keep the
            // defaults of AdvObjectItem.
            WizardItem.AddAttribute(ItemAttribute.UpdateType, Ultra_Type.Button);

            // The grid is compiled first and passed in as an ActionResult, so the page wraps
            // finished grid output together with the link bar.
            return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageRules", ShowObjectRules(User, RunOption, BaseDetail, ProgramId), "rule.png", "", "", Item, BaseDetail);
        }
    }
    /// <summary>
    /// Loads the existing rules into a map from lowercased RuleName to ObjectRuleId, then saves the
    /// four standard permission rules one by one. An ObjectRuleId is put on the rule only when the
    /// lookup yields an integer.
    /// </summary>
    static ActionResult WizardRule(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvData Data = ObjectRuleHandler.Loads(User, RunOption))
        {
            using (Parameters Rules = new Parameters())
            {
                // If the load fails, an error notice is returned before anything is saved.
                if (Data.SqlResult.ResultType != ResultType.Success)
                    return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Code.Message(Data.SqlResult.ResultType)));
                while (Data.Read()) Rules.Add(Data["RuleName"].ToString().ToLower(), Data["ObjectRuleId"].ToString());

                // The four names are saved in this order, and each one is also used as the rule's
                // title.
                string[] Names = { "CanView", "CanInsert", "CanEdit", "CanDelete" };

                foreach (var Name in Names)
                {
                    using (AdvObjectRule ObjectRule = new AdvObjectRule())
                    {
                        int ID;
                        if (Name != null && int.TryParse(Rules[Name]?.ToString(), out ID)) ObjectRule.ObjectRuleId = ID;
                        // ProgramId 0 and ObjectId -1 are fixed for every wizard rule and do not
                        // depend on the ProgramId that Draw resolved.
                        ObjectRule.ProgramId = 0;
                        ObjectRule.ObjectId = -1;
                        ObjectRule.RuleType = AdvObjectRuleType.Int;
                        ObjectRule.RuleName = Name;
                        ObjectRule.RuleTitle = Name;
                        ObjectRule.RuleCode = Code.GetGuid(0);

                        SqlResult Result = ObjectRuleHandler.SaveObjectRule(User, RunOption, ObjectRule);

                        // Returns at the first failed save; the rules saved earlier in the loop
                        // stay saved, and the later ones are not tried.
                        if (Result.ResultType != ResultType.Success) return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Code.Message(Result.ResultType)));
                    }
                }
                // The success notice is followed by a script that opens BaseUrl + "/rules/".
                return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Saved), User.Message(Messages.Saved)).Append(JavaScript.ShowPage(BaseUrl + "/rules/"));
            }
        }
    }


    /// <summary>
    /// Builds the insert and edit form. Each field is filled from BaseDetail when that key has a
    /// value, so InsertObjectRules gets request values and EditObjectRules gets the stored row. The
    /// form posts to BaseUrl, and the Save button's response is rendered into the divMessage tag.
    /// </summary>
    static ActionResult FormObjectRule(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Tag))
        {
            Item.Items = new AdvObjectItems();
            AdvObjectItem FormItem = Item.Items.Add("Form", ComponentType.Form);
            FormItem.Items = new AdvObjectItems();
            FormItem.Action = new ActionResult(BaseUrl);
            FormItem.Class.Append(PlatformClass.Border);
            // The hidden ObjectRuleId stays empty when inserting and carries the row's id when
            // editing, and it is posted to SaveObjectRules with the other fields.
            AdvObjectItem Sel = FormItem.Items.Add("ObjectRuleId", ComponentType.HiddenBox);
            if (!BaseDetail.IsNullOrEmpty("ObjectRuleId")) Sel.Value = new ActionResult(BaseDetail["ObjectRuleId"].ToString());
            // ProgramId travels as a hidden field so that Draw resolves the same program again
            // after the post.
            AdvObjectItem PrivilegeProgramId = FormItem.Items.Add("ProgramId", ComponentType.HiddenBox);
            PrivilegeProgramId.Value = new ActionResult(ProgramId.ToString());
            AdvObjectItem RuleName = FormItem.Items.Add("RuleName", ComponentType.TextBox);
            RuleName.Title = new AdvObjectPart(User.Title(Titles.Name));
            RuleName.ItemIsRequired = true;
            if (!BaseDetail.IsNullOrEmpty("RuleName")) RuleName.Value = new ActionResult(BaseDetail["RuleName"].ToString());
            RuleName.ItemIsCompiled = false;
            RuleName.Class.Append("sp-html");
            RuleName.AddAttribute(ItemAttribute.DesignDefaultValue, "English");
            AdvObjectItem RuleTitle = FormItem.Items.Add("RuleTitle", ComponentType.TextBox);
            RuleTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            RuleTitle.ItemIsRequired = true;
            if (!BaseDetail.IsNullOrEmpty("RuleTitle")) RuleTitle.Value = new ActionResult(BaseDetail["RuleTitle"].ToString());
            RuleTitle.ItemIsCompiled = false;
            RuleTitle.Items = new AdvObjectItems();

            // The Lang button opens the language wizard with Result=RuleTitle, naming RuleTitle as
            // the box for its result.
            AdvObjectItem LanguageItem = RuleTitle.Items.Add("SelectLanguage", ComponentType.HtmlButton);
            LanguageItem.Title = new AdvObjectPart("Lang");
            LanguageItem.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=RuleTitle");
            LanguageItem.AddAttribute(ItemAttribute.UpdateType, Ultra_Type.Button);
            LanguageItem.AddAttribute(ItemAttribute.ImageWidth, 0.8);
            LanguageItem.AddAttribute(ItemAttribute.ImageHeight, 0.8);

            AdvObjectItem RuleCode = FormItem.Items.Add("RuleCode", ComponentType.TextBox);
            RuleCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            RuleCode.ItemIsRequired = true;
            if (!BaseDetail.IsNullOrEmpty("RuleCode")) RuleCode.Value = new ActionResult(BaseDetail["RuleCode"].ToString());
            RuleCode.Items = new AdvObjectItems();

            // The "..." button calls /platform/guid/ with result=RuleCode, and its TargetId points
            // its Figure update at the RuleCode box.
            AdvObjectItem CodeGenItem = RuleCode.Items.Add("CodeGen", ComponentType.HtmlButton);
            CodeGenItem.Title = new AdvObjectPart("...");
            CodeGenItem.Action = new ActionResult("/platform/guid/?result=RuleCode");
            CodeGenItem.AddAttribute(ItemAttribute.UpdateType, Ultra_Type.Figure);
            CodeGenItem.AddAttribute(ItemAttribute.TargetId, "RuleCode");


            AdvObjectItem RuleValue = FormItem.Items.Add("RuleValue", ComponentType.TextBox);
            RuleValue.Title = new AdvObjectPart(User.Title(Titles.Name));
            RuleValue.ItemIsRequired = true;
            if (!BaseDetail.IsNullOrEmpty("RuleValue")) RuleValue.Value = new ActionResult(BaseDetail["RuleValue"].ToString());
            RuleValue.ItemIsCompiled = false;

            AdvObjectItem RuleNote = FormItem.Items.Add("RuleNote", ComponentType.TextBox);
            RuleNote.Title = new AdvObjectPart(User.Title(Titles.Name));
            RuleNote.ItemIsRequired = true;
            if (!BaseDetail.IsNullOrEmpty("RuleNote")) RuleNote.Value = new ActionResult(BaseDetail["RuleNote"].ToString());
            RuleNote.ItemIsCompiled = false;

            // Submitting with the "/Save/" action reaches Draw's save case, and the TargetId sends
            // the reply notice into the divMessage tag added below.
            AdvObjectItem SaveButton = FormItem.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
            SaveButton.Title = new AdvObjectPart(User.Title(Titles.Save));
            SaveButton.Action = new ActionResult("/Save/");
            SaveButton.Class.Append(PlatformClass.FullWidth);
            SaveButton.Class.Append("sp-btn-save");
            SaveButton.AddAttribute(ItemAttribute.UpdateType, Ultra_Type.Figure);
            SaveButton.AddAttribute(ItemAttribute.TargetId, "divMessage");

            AdvObjectItem MessageBox = FormItem.Items.Add("divMessage", ComponentType.Tag);
            // Compiles the whole Page tree with the request parameters as the compile context.
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
    /// <summary>
    /// Returns only the compiled grid of rule rows, with no page frame, so both the "show" action
    /// and Show use it.
    /// </summary>
    static ActionResult ShowObjectRules(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        // ProgramId is an int, so only its digits go into the SQL text. For example, ProgramId 7
        // with no ObjectId gives "and(ObjectId=0)and(ProgramId=7)and(ProgramId=7)".
        string Where = "and(ObjectId=0)and(ProgramId=" + ProgramId.ToString() + ")";

        // Any ObjectId other than "0" adds an ObjectId=-1 clause; a missing ObjectId or "0"
        // repeats the ProgramId clause.
        if (BaseDetail["ObjectId"] != null && BaseDetail["ObjectId"].ToString() != "0")
            Where += "and(ObjectId=-1)";
        else Where += "and(ProgramId=" + ProgramId.ToString() + ")";

        using (SqlOption SqlParameter = new SqlOption())
        {
            // Rows with Deleted other than 0 are filtered out. The reader stays open while the
            // grid compiles and is disposed after Compile returns.
            using (AdvData Data = Application.Query.ExecSQL(User, RunOption, SqlParameter, "Select * from ObjectRules where (Deleted=0)" + Where))
            {
                using (AdvObjectItem GridItem = new AdvObjectItem("Grid", ComponentType.Grid))
                {
                    // Caps the rendered rows at Application.MaxRowCount.
                    GridItem.AddAttribute(ItemAttribute.MaxRow, Application.MaxRowCount);
                    GridItem.Items = new AdvObjectItems();
                    GridItem.Data = Data;

                    //Grid Columns
                    AdvObjectItem ColumnItem = GridItem.Items.Add("Row", ComponentType.Column);
                    ColumnItem.Title = new AdvObjectPart(User.Title(Titles.Row));
                    // The row number column uses a template expression as its value instead of a
                    // data column name.
                    ColumnItem.Value = new ActionResult("[inc(_Index)]");
                    ColumnItem.ItemWidth = new decimal(35);

                    ColumnItem = GridItem.Items.Add("RuleName", ComponentType.Column);
                    ColumnItem.Title = new AdvObjectPart(User.Language.GetString("Name"));
                    ColumnItem.ItemWidth = new decimal(150);
                    ColumnItem.ItemIsCompiled = false;

                    ColumnItem = GridItem.Items.Add("RuleTitle", ComponentType.Column);
                    ColumnItem.Title = new AdvObjectPart(User.Language.GetString("Title"));
                    ColumnItem.ItemWidth = new decimal(150);
                    ColumnItem.ItemIsCompiled = false;

                    ColumnItem = GridItem.Items.Add("RuleCode", ComponentType.Column);
                    ColumnItem.Title = new AdvObjectPart(User.Title(Titles.Code));
                    ColumnItem.ItemWidth = new decimal(150);

                    ColumnItem = GridItem.Items.Add("RuleNote", ComponentType.Column);
                    ColumnItem.Title = new AdvObjectPart(User.Language.GetString("Note"));
                    ColumnItem.ItemWidth = new decimal(300);
                    ColumnItem.ItemIsCompiled = false;

                    // In the Delete and Edit URLs, [ObjectRuleId] is filled per row with that
                    // row's id, giving links that Draw's second switch can route.
                    ColumnItem = GridItem.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Button);
                    ColumnItem.ItemWidth = new decimal(50);
                    ColumnItem.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectRuleId=[ObjectRuleId]");
                    ColumnItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    ColumnItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
                    ColumnItem.AddAttribute(ItemAttribute.UpdateType, Ultra_Type.Button);
                    ColumnItem.AddAttribute(ItemAttribute.ImageWidth, 0.6);
                    ColumnItem.AddAttribute(ItemAttribute.ImageHeight, 0.6);

                    ColumnItem = GridItem.Items.Add("Edit", ComponentType.HtmlButton, HtmlButtonType.Button);
                    ColumnItem.ItemWidth = new decimal(50);
                    ColumnItem.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectRuleId=[ObjectRuleId]");
                    ColumnItem.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                    ColumnItem.Image = User.CreateIcon(RunOption, "/object/Edit.png");
                    ColumnItem.AddAttribute(ItemAttribute.UpdateType, Ultra_Type.Button);
                    return ElementCompiler.Compile(User, RunOption, GridItem, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
    }
    /// <summary>
    /// Builds an AdvObjectRule straight from all posted parameters and saves it. On success it
    /// reloads the list for the same program, for example BaseUrl + "/?ProgramId=7".
    /// </summary>
    static ActionResult SaveObjectRules(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    {
        SqlResult Result = ObjectRuleHandler.SaveObjectRule(User, RunOption, new AdvObjectRule(BaseDetail.GetList()));
        if (Result.ResultType == ResultType.Success)
        {
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Saved), User.Message(Messages.Saved)).Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/?ProgramId=" + ProgramId)));
        }
        else
        {
            // On failure the result type is turned into a message for an error notice, and the
            // page does not navigate.
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Code.Message(Result.ResultType)));

        }
    }

    /// <summary>
    /// Shows the empty form, or the form filled from request values, inside a page whose only link
    /// goes back to BaseUrl.
    /// </summary>
    static ActionResult InsertObjectRules(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
    { // Back
        using (AdvObjectItem Item = new AdvObjectItem("PageLinks"))
        {
            Item.Items = new AdvObjectItems();

            AdvObjectItem BackButton = Item.Items.Add("Back", ComponentType.HtmlButton);
            BackButton.Action = new ActionResult(BaseUrl);
            BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
            BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");
            return
                UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageRule", FormObjectRule(User, RunOption, BaseDetail, ProgramId), "Rule.png", "", "", Item, BaseDetail);
        }
    }
    /// <summary>
    /// Loads one rule by id. When a row is found, its columns become the Parameters for
    /// FormObjectRule, so every field and the hidden ObjectRuleId are filled in.
    /// </summary>
    static ActionResult EditObjectRules(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectRuleId)
    {
        using (AdvData Data = ObjectRuleHandler.Load(User, RunOption, ObjectRuleId))
        {
            // When no row is found, the error note takes the place of the form, and the link bar
            // and page frame are still drawn around it.
            ActionResult Action = Data.Read() ?
                FormObjectRule(User, RunOption, new Parameters(Data.RowToDetail()), ProgramId) : UltraPage.ShowNote(User, RunOption, ResultType.Error, Titles.Error, Messages.NoItemToShow, new Enum[] { Suggestions.SystemIssue });
            using (AdvObjectItem Item = new AdvObjectItem("PageLinks"))
            {
                Item.Items = new AdvObjectItems();
                AdvObjectItem BackButton = Item.Items.Add("Back", ComponentType.HtmlButton);
                BackButton.Action = new ActionResult(BaseUrl);
                BackButton.Title = new AdvObjectPart(User.Title(Titles.Back));
                BackButton.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, "ManageRule", Action, "Rule.png", "", "", Item, BaseDetail);
            }
        }
    }


    /// <summary>
    /// Works in two steps. A request without Confirm returns a small form whose hidden fields
    /// (Confirm=True, ProgramId, ObjectRuleId) post back to the delete action. A request that
    /// carries Confirm either deletes the rule or reports that the delete was cancelled.
    /// </summary>
    static ActionResult DeleteObjectRules(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId, int ObjectRuleId)
    {
        if (BaseDetail["Confirm"] != null)
        {
            // The delete runs only when Code.CheckBoolean accepts the Confirm value; any other
            // value gives the cancel message.
            if (Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
            {
                SqlResult Result = ObjectRuleHandler.Delete(User, RunOption, ObjectRuleId);

                if (Result.ResultType == ResultType.Success)
                    return new ActionResult(User.Message(Messages.Deleted) + JavaScript.ShowScript("ShowRules();")?.ToString());
                else return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Code.Message(Result.ResultType)));
            }
            else return new ActionResult(User.Message(Messages.DeleteCanceled));
        }
        else
        {
            using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Tag))
            {
                Item.Items = new AdvObjectItems();

                AdvObjectItem FormItem = Item.Items.Add("From", ComponentType.Form);
                FormItem.Items = new AdvObjectItems();
                FormItem.Action = new ActionResult(BaseUrl);

                AdvObjectItem ConfirmItem = FormItem.Items.Add("Confirm", ComponentType.HiddenBox);
                ConfirmItem.Value = new ActionResult("True");

                AdvObjectItem ProgramItem = FormItem.Items.Add("ProgramId", ComponentType.HiddenBox);
                ProgramItem.Value = new ActionResult(ProgramId.ToString());

                AdvObjectItem ObjectRuleItem = FormItem.Items.Add("ObjectRuleId", ComponentType.HiddenBox);
                ObjectRuleItem.Value = new ActionResult(ObjectRuleId.ToString());

                AdvObjectItem DeleteItem = FormItem.Items.Add("Delete", ComponentType.HtmlButton, HtmlButtonType.Submit);
                DeleteItem.Title = new AdvObjectPart(User.Title(Titles.Delete));
                DeleteItem.Action = new ActionResult("/Delete/");
                DeleteItem.AddAttribute(ItemAttribute.UpdateType, Ultra_Type.Figure);
                // The reply to the Delete submit is rendered into the Message tag added below.
                DeleteItem.AddAttribute(ItemAttribute.TargetId, "Message");

                AdvObjectItem MessageBox = FormItem.Items.Add("Message", ComponentType.Tag);
                // Compiles with an empty JsonObject, so request parameters do not take part in
                // rendering this confirmation form.
                return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, new JsonObject());
            }
        }
    }

    /// <summary>
    /// Opens one rule and writes it as the only object in a "Rules" list. The items for that object
    /// come from ObjectRuleHandler.SaveToJson, and the text is shown through BaseStudio.ShowJson
    /// with BaseUrl as both of its URLs.
    /// </summary>
    static ActionResult Export(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectRuleId)
    {
        using (AdvObjectRule ObjectRule = ObjectRuleHandler.Open(User, RunOption, ObjectRuleId))
        {
            using (Json Json = new Json())
            {
                JsonItem Rules = Json.Add("Rules");
                Rules.Type = DataType.List;
                Rules.Items = new JsonArray();

                // The list entry is added with an empty name and then set to the Object type.
                JsonItem Rule = Rules.Items.Add("");
                Rule.Type = DataType.Object;
                Rule.Items = ObjectRuleHandler.SaveToJson(User, RunOption, ObjectRule, out ActionMessage Result).ToArray();

                if (Json != null)
                    return BaseStudio.ShowJson(User, RunOption, Json.ToString(), Titles.Export, BaseUrl, BaseUrl, BaseDetail.GetList());
                else return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.None, "ExportPermission", "Can not Find Object");
            }
        }
    }
    /// <summary>
    /// Draw routes the "script" action here only after ObjectRuleId has parsed; the response body
    /// is an empty ActionResult.
    /// </summary>
    static ActionResult Script(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectRuleId)
    {
        return new ActionResult("");
    }
}

/*
 * Administers the word list of a single language file. WordLanguage checks the Language parameter,
 * then dispatches on the sub-action to edit, save, search, status, insert or delete; with no
 * sub-action it builds a search page. Words are stored in a per-language .ini file whose path
 * LanguageDetail builds. Save and delete load that whole file into a JsonList, change one key,
 * write the whole file back, and on success reinitialise the in-memory Language so lookups show
 * the change. The insert and edit forms share InsertWord, and the Word field validates itself
 * against StatusWord, which checks for duplicates only in insert mode.
 */
using System.IO;
namespace Smart.WebPlus;

internal static class ManageLanguageWord {
    public static ActionResult WordLanguage(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
        ActionResult Result;

        // The request is rejected both when Language is missing and when it is not a bare file
        // name, because the value is later joined straight into the .ini path.
        if (BaseDetail.IsNullOrEmpty("Language") || !IsLanguageFileName(BaseDetail["Language"].ToString())) {
            Application.Savelog(User, RunOption, LogType.Warning, ResultType.BadRequest, Titles.Languages, Messages.MissingParameters, RunOption.SaveToJson(User, BaseDetail));
            // JSON callers receive a JSON error object, and all other callers get the themed error
            // page. In the JSON branch ThemesType is set to None so the body is sent without the
            // admin theme, and Result falls through to the final return.
            if (string.Equals(RunOption.Page.Context.Request.ContentType, "application/json", StringComparison.OrdinalIgnoreCase)) {
                using JsonList Error = new JsonArray();
                RunOption.ThemesType = ThemesType.None;
                Error.Add("Message", User.Message(Messages.MissingParameters));
                Error.Add("status", "error");
                Result = new ActionResult(DetailCompiler.SaveToJson(Error));
            } else {
                return UltraPage.ShowError(User, RunOption, Messages.MissingParameters, "", Suggestions.ExternalLogin);
            }
        } else {
            // The name was validated above, so all handlers below can join it into file paths and
            // URLs.
            string LanguageName = BaseDetail["Language"].ToString();
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
                case "edit": {
                        return EditWord(User, RunOption, BaseDetail, LanguageName);
                    }
                case "save": {
                        return SaveWord(User, RunOption, BaseDetail, LanguageName);
                    }
                case "search": {
                        return SearchWord(User, RunOption, BaseDetail, LanguageName);
                    }
                case "status": {
                        return StatusWord(User, RunOption, BaseDetail, LanguageName);
                    }
                case "insert": {
                        return InsertWord(User, RunOption, BaseDetail, LanguageName, "insert");
                    }
                case "delete": {
                        return DeleteWord(User, RunOption, BaseDetail, LanguageName);
                    }
                // With no sub-action, a page is built with a search form, the first result list,
                // and Back, Insert and Import buttons.
                default: {
                        using AdvObjectItem Page = new("Page", ComponentType.Page) {
                            Items = []
                        };

                        AdvObjectItem Form = Page.Items.Add("Form", ComponentType.Form);
                        Form.Items = new AdvObjectItems();
                        Form.Action = User.CreateUrl(RunOption, BaseUrl);
                        Form.Class.Append(PlatformClass.UltraSaveUnique);

                        AdvObjectItem Language = Form.Items.Add("Language", ComponentType.Hidden);
                        Language.Value = new ActionResult(LanguageName);
                        Language.ItemIsRequired = true;

                        // Both the search box and the Apply button post to "/search/" and put the
                        // response into the "divResult" element added below. That element is
                        // filled by SearchWord, so a search refreshes only the list.
                        AdvObjectItem SearchInput = Form.Items.Add("Text", ComponentType.HtmlSearchBox);
                        SearchInput.Title = User.Title(Titles.Search);
                        SearchInput.Action = new ActionResult("/search/");
                        SearchInput.AddAttribute(ItemAttribute.HtmlSearchBoxType, HtmlSearchBoxType.Action);
                        SearchInput.AddAttribute(ItemAttribute.PostType, Ultra_Type.Medium);
                        SearchInput.AddAttribute(ItemAttribute.DataElement, "divResult");
                        SearchInput.AddAttribute(ItemAttribute.AutoCompleteLenght, 8);

                        AdvObjectItem SearchButton = Form.Items.Add("SearchButton", ComponentType.Button);
                        SearchButton.Title = User.Title(Titles.Apply);
                        SearchButton.Action = new ActionResult("/search/");
                        SearchButton.Class.Append(PlatformClass.IconCenter);
                        SearchButton.Class.Append(PlatformClass.boxed);
                        SearchButton.AddAttribute(ItemAttribute.HtmlSearchBoxType, HtmlSearchBoxType.Action);
                        SearchButton.AddAttribute(ItemAttribute.PostType, Ultra_Type.Medium);
                        SearchButton.AddAttribute(ItemAttribute.DataElement, "divResult");
                        SearchButton.AddAttribute(ItemAttribute.AutoCompleteLenght, 4);

                        string SelectWord = "";
                        if (BaseDetail["SelectWord"] != null) {
                            SelectWord = BaseDetail["SelectWord"].ToString().ToLower();
                        }

                        AdvObjectItem Board = Page.Items.Add("divResult", ComponentType.Page);
                        // Draws the first list using whatever Text the request already carries, so
                        // the page opens with results in place.
                        Board.Value = SearchWord(User, RunOption, BaseDetail, LanguageName);

                        using AdvObjectItem Points = new("PageLinks", ComponentType.ClickPanel) {
                            Items = []
                        };

                        AdvObjectItem PointsItem = Points.Items.Add("Back", ComponentType.Button, HtmlButtonType.Action);
                        PointsItem.Action = User.CreateUrl(RunOption, "/admin/Language/");
                        PointsItem.Title = User.Title(Titles.Main);
                        PointsItem.Image = User.CreateIcon(RunOption, "/object/back.png");

                        PointsItem = Points.Items.Add("insert", ComponentType.Button, HtmlButtonType.Action);
                        PointsItem.Action = User.CreateUrl(RunOption, "/admin/Language/words/insert/?Language=" + LanguageName);
                        PointsItem.Title = User.Title(Titles.Insert);
                        PointsItem.Image = User.CreateIcon(RunOption, "/object/Insert.png");
                        PointsItem.AddAttribute(ItemAttribute.PostType, Ultra_Type.Large);
                        PointsItem.AddAttribute(ItemAttribute.Opacity, "0.8");
                        PointsItem.AddAttribute(ItemAttribute.HoverOpacity, "0.6");

                        PointsItem = Points.Items.Add("import", ComponentType.Button, HtmlButtonType.Action);
                        PointsItem.Action = User.CreateUrl(RunOption, "/admin/Language/words/import/?Language=" + LanguageName);
                        PointsItem.Title = User.Title(Titles.Import);
                        PointsItem.Image = User.CreateIcon(RunOption, "/object/import.png");
                        PointsItem.AddAttribute(ItemAttribute.PostType, Ultra_Type.Large);
                        PointsItem.AddAttribute(ItemAttribute.Opacity, "0.8");
                        PointsItem.AddAttribute(ItemAttribute.HoverOpacity, "0.6");

                        // The form page is compiled first and passed as content to ShowPage,
                        // together with the Points button strip.
                        Result = UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Edit), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail.GetList()), "Language", "", "", Points, BaseDetail);
                        break;
                    }
            }
        }
        return Result;
    }

    /// <summary>
    /// Renders the words that match Text as cards. Each card shows [Word] and [Translate] from the
    /// rows of LanguageHandler.ToData, and each card has Edit and Delete menu items that carry the
    /// language name and the word back to this class's routes. When Text is missing or empty,
    /// ToData receives an empty search string.
    /// </summary>
    private static ActionResult SearchWord(AdvUser User, RunOption RunOption, Parameters BaseDetail, string LanguageName) {
        using AdvObjectItem DesignItem = new("Page", ComponentType.Page) {
            Items = []
        };

        AdvObjectItem DesignSection = DesignItem.Items.Add("Section", ComponentType.BootstrapSection);
        string strSearch = "";
        if (!BaseDetail.IsNullOrEmpty("Text")) {
            strSearch = BaseDetail["Text"].ToString();
        }

        DesignSection.Items = new AdvObjectItems();
        DesignSection.Data = LanguageHandler.ToData(User, RunOption, LanguageName, strSearch);
        DesignSection.AddAttribute(ItemAttribute.HtmlSectionType, HtmlSectionType.TableList.ToString());

        AdvObjectItem sectionitemtemp = DesignSection.Items.AddByDivision("Card", ComponentType.BootstrapCard, "sp-c-2");
        sectionitemtemp.Title = "[Word]";
        sectionitemtemp.Value = new ActionResult("[Translate]");

        sectionitemtemp.Items = new AdvObjectItems();
        AdvObjectItem ItemMenu = sectionitemtemp.Items.Add("Menu", ComponentType.MenuContainer, HtmlMenuType.Points3Vertical);
        ItemMenu.Items = new AdvObjectItems();
        AdvObjectItem tempItem = ItemMenu.Items.Add("Edit", ComponentType.MenuItem);
        // The Edit link opens EditWord, which pre-fills the translation, as a large post.
        tempItem.AddAttribute(ItemAttribute.Url, "/admin/language/Words/edit/?Language=" + LanguageName + "&Word=[Word]");
        tempItem.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
        tempItem.Title = User.Title(Titles.Edit);
        tempItem.AddAttribute(ItemAttribute.IconType, "sp-link-icon");
        tempItem.AddAttribute(ItemAttribute.PostType, Ultra_Type.Large.ToString());
        tempItem.AddAttribute(ItemAttribute.Opacity, "0.6");
        tempItem.AddAttribute(ItemAttribute.HoverOpacity, "0.6");

        tempItem = ItemMenu.Items.Add("Delete", ComponentType.MenuItem);
        tempItem.AddAttribute(ItemAttribute.Url, "/admin/language/Words/delete/?Language=" + LanguageName + "&Word=[Word]");
        tempItem.Image = User.CreateIcon(RunOption, "/object/Delete.png");
        tempItem.AddAttribute(ItemAttribute.IconType, "sp-link-icon");
        tempItem.Title = User.Title(Titles.Delete);
        tempItem.AddAttribute(ItemAttribute.PostType, Ultra_Type.Medium);

        AdvObjectItem Points = DesignItem.Items.Add("NoSection", ComponentType.NoSection);
        Points.Items = [];
        AdvObjectItem NoData = Points.Items.Add("EmptyPage", SystemElementType.NoData);
        NoData.Title = User.Title(Titles.Languages);
        NoData.Value = new ActionResult(User.Message(Messages.SearchEmpty));

        return ElementCompiler.Compile(User, RunOption, DesignSection, RunOption.DrawOption, BaseDetail.GetList());
    }

    private static ActionResult StatusWord(AdvUser User, RunOption RunOption, Parameters BaseDetail, string LanguageName) {
        using JsonList Status = new JsonArray();

        // Duplicates matter only when a new word is being added. In edit mode the word already
        // exists by definition, so the status is always ok.
        if (String.Equals(BaseDetail.Get("formMode"), "insert", StringComparison.OrdinalIgnoreCase)) {
            JsonList LanguageWork = LanguageDetail(User, RunOption, LanguageName, out _);

            try {
                // IsNullOrEmpty is true when the key is absent or has no value. For example,
                // entering a word that is already in the file gives status "error" with
                // ValueExists.
                if (LanguageWork.IsNullOrEmpty(BaseDetail.Get("Word"))) {
                    Status.Add("status", "ok");
                    Status.Add("message", "");
                } else {
                    Status.Add("status", "error");
                    Status.Add("message", User.Message(Messages.ValueExists));
                }
            }
            finally {
                // LanguageWork is released in finally, and null-safely, because LanguageDetail
                // returns whatever the file parser produced.
                LanguageWork?.Dispose();
            }
        } else {
            Status.Add("status", "ok");
            Status.Add("message", "");
        }
        return new ActionResult(DetailCompiler.SaveToJson(Status));
    }

    /// <summary>
    /// Builds the single form used for both insert and edit. FormMode travels as a hidden field so
    /// that StatusWord and SaveWord can tell the two modes apart. Word and Translate are pre-filled
    /// from BaseDetail when present.
    /// </summary>
    private static ActionResult InsertWord(AdvUser User, RunOption RunOption, Parameters BaseDetail, string LanguageName, string FormMode) {
        using AdvObjectItem FormItem = new("form", ComponentType.Form) {
            Items = []
        };

        FormItem.Action = User.CreateUrl(RunOption, BaseUrl);
        FormItem.Class.Append(PlatformClass.UltraSaveUnique);

        AdvObjectItem FormItemObj = FormItem.Items.Add("FormMode", ComponentType.Hidden);
        FormItemObj.Value = new ActionResult(FormMode);
        FormItemObj.ItemIsRequired = true;

        FormItemObj = FormItem.Items.Add("Language", ComponentType.Hidden);
        FormItemObj.Value = new ActionResult(LanguageName);
        FormItemObj.ItemIsRequired = true;

        FormItemObj = FormItem.Items.Add("Word", ComponentType.TextBox);
        FormItemObj.Title = User.Title(Titles.Word);
        FormItemObj.ItemIsRequired = true;

        if (BaseDetail["Word"] != null) {
            FormItemObj.Value = new ActionResult(BaseDetail["Word"].ToString());
        }

        // Adds live validation of the Word field against the status route, sending Language and
        // FormMode along with it. The result is shown in the WordStatus element added next.
        FormItemObj.Ultra = ElementUltra.CreateValidate("WordStatus", BaseUrl + "/status/", "Language|FormMode");

        FormItemObj.Items = new AdvObjectItems();
        AdvObjectItem ValidateStatus = FormItemObj.Items.Add("WordStatus", ComponentType.Page);
        ValidateStatus.Class.Append("sp-c-2");

        FormItemObj = FormItem.Items.Add("Translate", ComponentType.TextBox);
        FormItemObj.Title = User.Title(Titles.Description);
        FormItemObj.ItemIsRequired = true;

        if (BaseDetail["Translate"] != null) {
            FormItemObj.Value = new ActionResult(BaseDetail["Translate"].ToString());
        }

        // Posts the form to "/save/", which WordLanguage routes to SaveWord, and shows the
        // returned notice in divSaveWord.
        FormItemObj = FormItem.Items.Add("save", ComponentType.Button, HtmlButtonType.ImageInputAction);
        FormItemObj.Title = User.Title(Titles.Save);
        FormItemObj.Action = new ActionResult("/save/");
        FormItemObj.Class.Append(PlatformClass.IconCenter);
        FormItemObj.Class.Append(PlatformClass.HrizCenter);
        FormItemObj.AddAttribute(ItemAttribute.DataElement, "divSaveWord");
        FormItemObj.AddAttribute(ItemAttribute.PostType, Ultra_Type.Medium);

        AdvObjectItem Section = FormItem.Items.Add("divSaveWord", ComponentType.Page);
        Section.AddAttribute(ItemAttribute.HtmlDivisionType, HtmlDivisionType.BoxBorder.ToString());

        return ElementCompiler.Compile(User, RunOption, FormItem, RunOption.DrawOption, BaseDetail.GetList());
    }

    /// <summary>
    /// Reads the current translation from the loaded Language rather than from the file, and stores
    /// it as Translate so that InsertWord pre-fills it. Passing "edit" makes both the status check
    /// and the save skip the duplicate test.
    /// </summary>
    private static ActionResult EditWord(AdvUser User, RunOption RunOption, Parameters BaseDetail, string LanguageName) {
        string Name = BaseDetail["Word"].ToString();

        BaseDetail.AddReplace("Translate", Application.Languages[LanguageName].GetString(Name), FieldType.Text);
        return InsertWord(User, RunOption, BaseDetail, LanguageName, "edit");
    }

    /// <summary>
    /// Builds the .ini path and parses the file into a JsonList. The path is returned through
    /// LanguageAddress so that SaveWord writes to the same file it read.
    /// </summary>
    private static JsonList LanguageDetail(AdvUser User, RunOption RunOption, string LanguageName, out string LanguageAddress) {
        string LanguageDirectory = "";
        if (!String.IsNullOrEmpty(Application.Option.LanguageDirectory)) {
            LanguageDirectory = Application.Option.LanguageDirectory;
        }
        LanguageAddress = Application.DefaultPlatformUrl + "/Language/" + LanguageName + ".ini";
        if (!String.IsNullOrEmpty(LanguageDirectory)) {
            // LanguageDirectory is joined with no separator, so it has to carry its own trailing
            // slash. For example, "Lang/" with the name "fa" gives DefaultPlatformUrl +
            // "/Lang/fa.ini".
            LanguageAddress = Application.DefaultPlatformUrl + "/" + LanguageDirectory + LanguageName + ".ini";
        }
        return DetailCompiler.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, LanguageAddress));
    }

    /// <summary>
    /// Uses the same path rules as LanguageDetail, removes the Word key from the parsed file, and
    /// writes the file back.
    /// </summary>
    private static ActionResult DeleteWord(AdvUser User, RunOption RunOption, Parameters BaseDetail, string LanguageName) {
        string LanguageDirectory = "";

        if (!String.IsNullOrEmpty(Application.Option.LanguageDirectory)) {
            LanguageDirectory = Application.Option.LanguageDirectory;
        }

        string LanguageAddress = Application.DefaultPlatformUrl + "/Language/" + LanguageName + ".ini";
        if (!String.IsNullOrEmpty(LanguageDirectory)) {
            LanguageAddress = Application.DefaultPlatformUrl + "/" + LanguageDirectory + LanguageName + ".ini";
        }

        using JsonList LanguageWork = DetailCompiler.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, LanguageAddress));
        if (LanguageWork is not null) {
            LanguageWork.Remove(BaseDetail["Word"].ToString());
            ActionResult SaveWord = DetailCompiler.SaveToText(User, RunOption, LanguageWork);
            AdvResult WriteFile = Platform.PlatformFiles.WriteText(User, RunOption, LanguageAddress, SaveWord.ToString());
            // The in-memory language is reloaded only after a successful write, so it never holds
            // words that are not in the file.
            if (WriteFile.ResultType == ResultType.Ok) {
                Language InitialLanguage = Application.Languages[LanguageName];
                if (InitialLanguage is not null) {
                    ApplicationInitial.InitialLanguage(User, RunOption, InitialLanguage);
                }
                return JavaScript.ShowNotice(User, LogType.Update, Titles.Instructions, Messages.RegisterDelete);
            } else {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Words), User.Message(Messages.SaveFail));
            }
        } else {
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Words), User.Message(Messages.SaveFail));
        }
    }

    /// <summary>
    /// In insert mode, a word that already exists is refused with a RecordExists notice. Otherwise
    /// the word is updated when present and added when absent. For example, editing "Save" replaces
    /// only its value.
    /// </summary>
    private static ActionResult SaveWord(AdvUser User, RunOption RunOption, Parameters BaseDetail, string LanguageName) {
        using JsonList LanguageWork = LanguageDetail(User, RunOption, LanguageName, out string LanguageAddress);
        if (String.Equals(BaseDetail.Get("formMode"), "insert", StringComparison.OrdinalIgnoreCase)) {
            if (!LanguageWork.IsNullOrEmpty(BaseDetail.Get("Word"))) {
                return new ActionResult(User.Message(Messages.SaveFail))
                    .Append(JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Words), User.Message(Messages.RecordExists)));
            }
        }

        if (LanguageWork[BaseDetail["Word"].ToString()] is not null) {
            LanguageWork[BaseDetail["Word"].ToString()].Value = BaseDetail["Translate"].ToString();
        } else {
            LanguageWork.Add(BaseDetail["Word"].ToString(), BaseDetail["Translate"].ToString());
        }

        using ActionResult SaveWord = DetailCompiler.SaveToText(User, RunOption, LanguageWork);
        AdvResult WriteFile = Platform.PlatformFiles.WriteText(User, RunOption, LanguageAddress, SaveWord.ToString());
        if (WriteFile.ResultType == ResultType.Ok) {
            Language InitialLanguage = Application.Languages[LanguageName];
            if (InitialLanguage is not null) {
                ApplicationInitial.InitialLanguage(User, RunOption, InitialLanguage);
            }
            return JavaScript.ShowNotice(User, LogType.Update, Titles.Instructions, Messages.RegisterSave);
        } else {
            // Only members of the admin group see the write failure's Note.
            if (User.IsAdminGroup) {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Words, Messages.SaveFail, WriteFile.Note);
            } else {
                return JavaScript.ShowNotice(User, LogType.Warning, Titles.Words, Messages.SaveFail);
            }
        }
    }

    /// <summary>
    /// Accepts only a bare file name: it must be non-empty, contain no backslash and no characters
    /// invalid in a file name, and be unchanged by Path.GetFileName. So "en" passes, while "../en"
    /// and "sub\en" fail. The backslash is tested separately because some platforms allow it in
    /// file names.
    /// </summary>
    private static bool IsLanguageFileName(string Name) {
        return !String.IsNullOrEmpty(Name)
            && Name.IndexOf('\\') < 0
            && Name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
            && String.Equals(Path.GetFileName(Name), Name, StringComparison.Ordinal);
    }

    /// <summary>
    /// Prefix for the sub-action routes and the target that the forms post to.
    /// </summary>
    private static string BaseUrl = "/admin/language/Words/";
}

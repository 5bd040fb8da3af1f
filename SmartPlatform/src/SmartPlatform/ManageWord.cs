/*
 * Runs the admin pages that list, search, add, edit and delete the word/translation pairs of one
 * language. WordLanguage checks the Language parameter and then routes by action type. With no
 * action matched, it builds the search page. Insert and edit share one form, and its Word field is
 * checked live through the status action. SaveWord and DeleteWord load the whole language .ini
 * file, change one key and write the full text back. Search and the edit prefill read
 * Application.Languages instead of the file. The form and validator URLs all start from BaseUrl.
 */
namespace SmartPlatform;

internal static class ManageWord {

    /// <summary>
    /// GetActionType uses this as the base route to find the action. It is also the post target of
    /// the forms, and the status validator URL is built from it.
    /// </summary>
    private static string BaseUrl = "/admin/language/Words/";
    /// <summary>
    /// برنامه کلمات
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="RunOption">گزینه های اجرا</param>
    /// <param name="BaseDetail">مقدار</param>
    /// <returns>پاسخ</returns>
    public static ActionResult WordLanguage(AdvUser User, RunOption RunOption, DetailList BaseDetail) {

        #region [- read parameter -]

        // The language name is later joined into a file path as "<name>.ini". It must therefore be
        // non-empty and a single file name, or the request ends here.
        if (BaseDetail.IsNullOrEmpty("Language") || !IsLanguageFileName(BaseDetail["Language"].ToString()!)) {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.NotValid, Titles.Language, Messages.ErrorNotEnoughParam, RunOption.SaveToJson(User, BaseDetail));
            // Only a JSON request gets the JSON error, sent without theme and with status "error".
            // Other requests get the themed error page.
            if (string.Equals(RunOption.Page.Context.Request.ContentType, "application/json", StringComparison.OrdinalIgnoreCase)) {
                using DetailList resultJson = new();
                RunOption.ThemesType = ThemesType.NoneThemes;
                resultJson.Add(nameof(AdvResult.Message), User.Message(Messages.ErrorNotEnoughParam));
                resultJson.Add("status", "error");
                return new ActionResult(DetailCompiler.SaveToJson(resultJson, DetailType.Object, '"'));
            } else
                return UltraPage.ShowError(User, RunOption, Messages.ErrorNotEnoughParam, "");
        }
        string LanguageName = BaseDetail["Language"].ToString()!;
        // When the action is null or matches no case, control falls through and the full search
        // page is built.
        string actionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        if (actionType != null) {
            switch (actionType) {
                case nameof(Cmd.edit):
                    return EditWord(User, RunOption, BaseDetail, LanguageName);
                case nameof(Cmd.save):
                    return SaveWord(User, RunOption, BaseDetail, LanguageName);
                case nameof(Cmd.search):
                    return SearchWord(User, RunOption, BaseDetail, LanguageName);
                case nameof(Cmd.status):
                    return StatusWord(User, RunOption, BaseDetail, LanguageName);
                case nameof(Cmd.insert):
                    return InsertWord(User, RunOption, BaseDetail, LanguageName, "insert");
                case nameof(Cmd.delete):
                    return DeleteWord(User, RunOption, BaseDetail, LanguageName);
            }
        }

        #endregion

        #region [- Form Elements -]

        using AdvObjectItem Page = new("Page", ComponentType.Division);
        Page.Items = new AdvObjectItems();

        #region [- Hidden -]
        //{ Form
        AdvObjectItem formWord = Page.Items.Add("Form", ComponentType.Form)!;
        formWord.Items = new AdvObjectItems();
        // The hidden Language field travels with every search post, so the search action knows
        // which language to filter.
        formWord.Action = new ActionResult(BaseUrl);

        //{FormMode
        AdvObjectItem ItemLanguage = formWord.Items.Add("Language", ComponentType.Hidden)!;
        ItemLanguage.Value = new ActionResult(LanguageName);
        ItemLanguage.ItemIsRequired = true;
        AdvObjectItem ItemWord = formWord.Items.Add("Text", ComponentType.SearchBox)!;
        ItemWord.Title = new AdvObjectPart(User.Title(Titles.Text));
        ItemWord.Action = new ActionResult("/search/");
        ItemWord.AddAttribute(ItemAttribute.Type, HtmlSearchBoxType.Form);
        ItemWord.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        ItemWord.AddAttribute(ItemAttribute.Ultra_Target, "divResult");
        ItemWord.AddAttribute(ItemAttribute.ColCount, 8);
        AdvObjectItem ItemSave = formWord.Items.Add("SearchButton", ComponentType.Button)!;
        ItemSave.Title = new AdvObjectPart(User.Title(Titles.Search));
        ItemSave.Action = new ActionResult("/search/");
        ItemSave.Class.Append("sp-btn-search");
        ItemSave.AddAttribute(ItemAttribute.Type, HtmlSearchBoxType.Form);
        ItemSave.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        ItemSave.AddAttribute(ItemAttribute.Ultra_Target, "divResult");
        ItemSave.AddAttribute(ItemAttribute.ColCount, 4);

        AdvObjectItem ItemResult = Page.Items.Add("divResult", ComponentType.Division)!;
        // The first results are built by calling SearchWord directly. A Text value already in the
        // request therefore filters the page on first load.
        ItemResult.Value = SearchWord(User, RunOption, BaseDetail, LanguageName);
        #endregion
        #region [- PageLinks -]
        using AdvObjectItem PageLinks = new("PageLinks", ComponentType.Toolbar);
        PageLinks.Items = new AdvObjectItems();
        AdvObjectItem ItemBack = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra)!;
        ItemBack.Action = User.CreateUrl(RunOption, "/admin/Language/");
        ItemBack.Title = new AdvObjectPart(User.Title(Titles.Back));
        ItemBack.Image = new AdvObjectImage("Back.png");

        ItemBack = PageLinks.Items.Add("insert", ComponentType.Button, HtmlButtonType.Ultra)!;
        // Insert and import open as dialogs with width 0.8 and height 0.6. The language goes in
        // the query string because the first check needs it.
        ItemBack.Action = User.CreateUrl(RunOption, "/admin/Language/words/insert/?Language=" + LanguageName);
        ItemBack.Title = new AdvObjectPart(User.Title(Titles.Insert));
        ItemBack.Image = new AdvObjectImage("insert.png");
        ItemBack.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        ItemBack.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
        ItemBack.AddAttribute(ItemAttribute.Ultra_Height, "0.6");

        ItemBack = PageLinks.Items.Add("import", ComponentType.Button, HtmlButtonType.Ultra)!;
        ItemBack.Action = User.CreateUrl(RunOption, "/admin/Language/words/import/?Language=" + LanguageName);
        ItemBack.Title = new AdvObjectPart(User.Title(Titles.Import));
        ItemBack.Image = new AdvObjectImage("import.png");
        ItemBack.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
        ItemBack.AddAttribute(ItemAttribute.Ultra_Width, "0.8");
        ItemBack.AddAttribute(ItemAttribute.Ultra_Height, "0.6");
        #endregion

        // The toolbar built above is passed apart from the page body, under the Edit title.
        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Edit), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail), "Language", "", "", PageLinks, BaseDetail);

        #endregion

    }
    /// <summary>
    /// جست و جوی کلمات
    /// </summary>
    /// <returns>برنامه تولیدی</returns>
    private static ActionResult SearchWord(AdvUser User, RunOption RunOption, DetailList BaseDetail, string LanguageName) {
        using AdvObjectItem Page = new("Page", ComponentType.Division);
        Page.Items = new AdvObjectItems();

        #region [- Programs -]
        AdvObjectItem Programs = Page.Items.Add("Section", ComponentType.Section)!;
        string searchText = "";
        if (!BaseDetail.IsNullOrEmpty("Text"))
            searchText = BaseDetail["Text"].ToString()!;
        Programs.Items = new AdvObjectItems();
        // Rows come from the in-memory language object, filtered by searchText. When no Text was
        // posted, "" is passed.
        Programs.Data = Application.Languages[LanguageName].ToData(User, RunOption, searchText);
        Programs.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());

        // The title and value stay as bracketed tokens here. The edit and delete URLs below use
        // the same [Word] token.
        AdvObjectItem First = Programs.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2")!;
        First.Title = new AdvObjectPart("[Word]");
        First.Value = new ActionResult("[Translate]");
        First.Items = new AdvObjectItems();
        //{Menu
        AdvObjectItem MenuBar = First.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.HoverMenu)!;
        MenuBar.Items = new AdvObjectItems();
        AdvObjectItem Item = MenuBar.Items.Add("Edit", ComponentType.Icon)!;
        // Edit opens the insert/edit form in a dialog. Delete runs at once with no dialog, and
        // both carry Language and Word in the query.
        Item.AddAttribute(ItemAttribute.Ultra_Action, "/admin/language/Words/edit/?Language=" + LanguageName + "&Word=[Word]");
        Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Edit.png"));
        Item.Title = new AdvObjectPart(User.Title(Titles.Edit));
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
        Item.AddAttribute(ItemAttribute.Ultra_Width, "0.6");
        Item.AddAttribute(ItemAttribute.Ultra_Height, "0.6");
        Item = MenuBar.Items.Add("Delete", ComponentType.Icon)!;
        Item.AddAttribute(ItemAttribute.Ultra_Action, "/admin/language/Words/delete/?Language=" + LanguageName + "&Word=[Word]");
        Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
        Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        #endregion

        #region [- NoSection -]
        AdvObjectItem NoSection = Page.Items.Add("NoSection", ComponentType.NoSection)!;
        NoSection.Items = new AdvObjectItems();
        AdvObjectItem EmptyRecord = NoSection.Items.Add("EmptyPage", SystemElementType.EmptyState)!;
        EmptyRecord.Title = new AdvObjectPart(User.Title(Titles.Language));
        EmptyRecord.Value = new ActionResult(User.Message(Messages.ErrorNotFindData));

        #endregion

        return ElementCompiler.Compile(User, RunOption, Programs, RunOption.DrawOption, BaseDetail);
    }
    /// <summary>
    /// وضیت کلمه
    /// </summary>
    /// <returns>بولی - وجود کلمه</returns>
    private static ActionResult StatusWord(AdvUser User, RunOption RunOption, DetailList BaseDetail, string LanguageName) {
        using DetailList result = new();
        // Only insert mode checks whether the word exists. Edit always answers ok, so a word that
        // already exists can still be edited.
        if (string.Equals(BaseDetail.Get("formMode"), "insert", StringComparison.OrdinalIgnoreCase)) {
            // Existence is checked against the .ini file just read, not against
            // Application.Languages. The out address is not needed here.
            using var LanguageRow = LanguageDetail(User, RunOption, LanguageName, out string LanguageAddress);
            // "ok" is sent when the row list reports the word as null or empty. Otherwise "error"
            // is sent with the ErrorExist message.
            if (LanguageRow.IsNullOrEmpty(BaseDetail.Get("Word"))) {
                result.Add("status", "ok");
                result.Add("message", "");
            } else {
                result.Add("status", "error");
                result.Add("message", User.Message(Messages.ErrorExist));
            }
        } else {
            result.Add("status", "ok");
            result.Add("message", "");
        }
        return new ActionResult(DetailCompiler.SaveToJson(result, DetailType.Object, '"'));
    }
    /// <summary>
    /// فرم درج یا ویرایش کلمه
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="BaseDetail">مشخصات لازم برای اجرا</param>
    /// <param name="LanguageName">زبان</param>
    /// <returns>رشته ای</returns>
    private static ActionResult InsertWord(AdvUser User, RunOption RunOption, DetailList BaseDetail, string LanguageName, string FormMode) {

        #region [- Form Elements -]
        using AdvObjectItem Page = new("form", ComponentType.Form);
        Page.Items = new AdvObjectItems();
        Page.Action = new ActionResult(BaseUrl);

        #region [- Hidden -]
        AdvObjectItem ItemFormMode = Page.Items.Add("FormMode", ComponentType.Hidden)!;
        // FormMode is "insert" or "edit". StatusWord and SaveWord compare it to "insert" without
        // regard to case to decide whether a duplicate is allowed.
        ItemFormMode.Value = new ActionResult(FormMode);
        ItemFormMode.ItemIsRequired = true;

        AdvObjectItem Language = Page.Items.Add("Language", ComponentType.Hidden)!;
        Language.Value = new ActionResult(LanguageName);
        Language.ItemIsRequired = true;
        #endregion
        #region [- Word -]
        AdvObjectItem ItemWord = Page.Items.Add("Word", ComponentType.TextBox)!;
        ItemWord.Title = new AdvObjectPart(User.Title(Titles.Word));
        ItemWord.ItemIsRequired = true;
        if (BaseDetail["Word"] != null) {
            ItemWord.Value = new ActionResult(BaseDetail["Word"].ToString()!);
        }
        // The validator posts to the status action. It names Language and FormMode as fields that
        // go along with the check, and StatusWord needs both to pick the file and the mode.
        ItemWord.Ultra = ElementUltra.CreateValidate("WordStatus", BaseUrl + "/status/", "Language|FormMode");
        ItemWord.Items = new AdvObjectItems();
        AdvObjectItem WordStatus = ItemWord.Items.Add("WordStatus", ComponentType.Division)!;
        WordStatus.Class.Append("sp-c-2");
        #endregion
        #region [- Translate -]
        AdvObjectItem ItemTranslate = Page.Items.Add("Translate", ComponentType.TextBox)!;
        ItemTranslate.Title = new AdvObjectPart(User.Title(Titles.Translate));
        ItemTranslate.ItemIsRequired = true;
        if (BaseDetail["Translate"] != null) {
            ItemTranslate.Value = new ActionResult(BaseDetail["Translate"].ToString()!);
        }
        #endregion

        #region [- Save -]
        AdvObjectItem ItemInsert = Page.Items.Add("save", ComponentType.Button, HtmlButtonType.Form)!;
        ItemInsert.Title = new AdvObjectPart(User.Title(Titles.Save));
        ItemInsert.Action = new ActionResult("/save/");
        ItemInsert.Class.Append("sp-btn-save");
        // The reply of the save action is put into divSaveWord, the container added just after.
        ItemInsert.AddAttribute(ItemAttribute.Ultra_Target, "divSaveWord");
        ItemInsert.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
        AdvObjectItem divSaveWord = Page.Items.Add("divSaveWord", ComponentType.Division)!;
        divSaveWord.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
        #endregion

        #endregion

        return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
    }
    /// <summary>
    /// ویرایش کلمه
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="BaseDetail">مشخصات لازم برای اجرا</param>
    /// <param name="LanguageName">زبان</param>
    /// <returns>رشته ای</returns>
    private static ActionResult EditWord(AdvUser User, RunOption RunOption, DetailList BaseDetail, string LanguageName) {
        string word = BaseDetail["Word"].ToString()!;
        // The current translation comes from the in-memory language. AddReplace overwrites any
        // posted Translate, so the form shows the stored value. A missing Word key makes the
        // ToString call throw.
        BaseDetail.AddReplace("Translate", Application.Languages[LanguageName].GetString(word)!, FieldType.nvarchar);
        return InsertWord(User, RunOption, BaseDetail, LanguageName, "edit");
    }

    /// <summary>
    /// For example, "fa" passes. "..", "", "a/b" and "a\b" fail. A name with a character that the
    /// running OS forbids in file names fails too.
    /// </summary>
    private static bool IsLanguageFileName(string name) =>
        name.Length > 0 && name != "." && name != ".."
        && name.IndexOfAny(['/', '\\']) < 0
        && name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;

    /// <summary>
    /// Builds the file address and loads it into a new list, which the caller owns and disposes.
    /// With no AppLanguageDirectory set, the path is DefaultPlatformUrl + "/Language/fa.ini". With
    /// "Lang/" set, it becomes DefaultPlatformUrl + "/lang/fa.ini". The setting is lower-cased and
    /// joined straight to the name, so it has to end with a separator.
    /// </summary>
    private static DetailList LanguageDetail(AdvUser User, RunOption RunOption, string LanguageName, out string LanguageAddress) {
        string languageDirectory = "";
        if (Application.Settings["AppLanguageDirectory"] != null) {
            languageDirectory = Application.Settings["AppLanguageDirectory"]!.ToString()!.ToLower();
        }

        DetailList LanguageDetail = new();
        LanguageAddress = Application.DefaultPlatformUrl + "/Language/" + LanguageName + ".ini";
        if (!string.IsNullOrEmpty(languageDirectory)) {
            LanguageAddress = Application.DefaultPlatformUrl + "/" + languageDirectory + LanguageName + ".ini";
        }
        LanguageDetail.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, LanguageAddress));
        return LanguageDetail;
    }

    /// <summary>
    /// حذف کلمه
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="BaseDetail">مشخصات لازم برای اجرا</param>
    /// <param name="LanguageName">زبان</param>
    /// <returns>پاسخ</returns>
    private static ActionResult DeleteWord(AdvUser User, RunOption RunOption, DetailList BaseDetail, string LanguageName) {

        string languageDirectory = "";
        if (Application.Settings["AppLanguageDirectory"] != null) {
            languageDirectory = Application.Settings["AppLanguageDirectory"]!.ToString()!.ToLower();
        }

        using DetailList LanguageDetail = new();
        // Builds the same address as LanguageDetail, including the lower-cased directory setting.
        string LanguageAddress = Application.DefaultPlatformUrl + "/Language/" + LanguageName + ".ini";
        if (!string.IsNullOrEmpty(languageDirectory)) {
            LanguageAddress = Application.DefaultPlatformUrl + "/" + languageDirectory + LanguageName + ".ini";
        }
        LanguageDetail.LoadFromText(User, RunOption, Platform.PlatformFiles.ReadText(User, RunOption, LanguageAddress));

        // Word must be present in the request, since its value is used as the key to remove.
        LanguageDetail.Remove(BaseDetail["Word"].ToString()!);
        // The full list is written back to the same address. The notice reports success with the
        // SuccessSave message and failure with ErrorInSave.
        ActionResult DictionaryJson = LanguageDetail.SaveToText(User, RunOption);
        AdvResult Write = Platform.PlatformFiles.WriteText(User, RunOption, LanguageAddress, DictionaryJson.ToString());
        if (Write.ResultType == ResultType.Success) {
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
        } else
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
    }
    /// <summary>
    /// ذخیره کلمه
    /// </summary>
    /// <param name="User">کاربر</param>
    /// <param name="BaseDetail">مشخصات لازم برای اجرا</param>
    /// <param name="LanguageName">زبان</param>
    /// <returns>رشته ای</returns>
    private static ActionResult SaveWord(AdvUser User, RunOption RunOption, DetailList BaseDetail, string LanguageName) {
        using var LanguageRow = LanguageDetail(User, RunOption, LanguageName, out string LanguageAddress);
        // The file is read once and serves both the duplicate check and the update. In insert mode
        // a word that already has an entry is refused with ErrorExistData, and nothing is written.
        if (string.Equals(BaseDetail.Get("formMode"), "insert", StringComparison.OrdinalIgnoreCase) && !LanguageRow.IsNullOrEmpty(BaseDetail.Get("Word"))) {
            return new ActionResult(User.Message(Messages.ErrorInSave))
                .Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorExistData), ""));
        }

        // An existing key has its value replaced in place, so its position stays the same. A new
        // word is added. Word and Translate must both be present in the request.
        if (LanguageRow[BaseDetail["Word"].ToString()!] != null) {
            LanguageRow[BaseDetail["Word"].ToString()!].DetailValue = BaseDetail["Translate"].ToString()!;
        } else {
            LanguageRow.Add(BaseDetail["Word"].ToString()!, BaseDetail["Translate"].ToString());
        }
        ActionResult DictionaryJson = LanguageRow.SaveToText(User, RunOption);
        // All keys are written back together, so the file then holds the loaded entries plus this
        // one change.
        AdvResult Write = Platform.PlatformFiles.WriteText(User, RunOption, LanguageAddress, DictionaryJson.ToString());

        if (Write.ResultType == ResultType.Success) {
            // The message text and the notice script are returned together, and the form puts both
            // into divSaveWord.
            return new ActionResult(User.Message(Messages.SuccessSave))
                .Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), ""));
        } else
            return new ActionResult(User.Message(Messages.ErrorInSave))
                .Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), ""));
    }

}

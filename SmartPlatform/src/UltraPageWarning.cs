/// <summary>
/// Renders an ActionMessage as a warning rather than an error, in frame, full HTML, page, section
/// or text/JSON form. The frame, page and section forms all compile a WarningPage element with the
/// WarningFrame layout. ShowHtml wraps ShowPage's output in an HTML page titled from the message.
/// ShowFrame also rewrites the request's page header and passes a Parameters list through
/// compilation into UltraPage.ShowPage.
/// </summary>
internal static class UltraPageWarning
{
    /// <summary>
    /// Show a warning in iframe.
    /// </summary>
    /// <param name="Message">Parameter</param>
    internal static ActionResult ShowFrame(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        using (Parameters Parameters = new Parameters())
        {
            using (AdvObjectItem Item = new AdvObjectItem("PageWarning", SystemElementType.WarningPage, HtmlWarningPageType.WarningFrame))
            {
                Item.Title = new AdvObjectPart(User.Title(Message.Title));
                // Here the suggestions result becomes the value itself, so the message text is not
                // shown. The note goes into Note rather than Footer.
                Item.Value = UltraPage.CreateSuggestion(User, RunOption, Message.Suggestions);
                if (Message.Note != null)
                {
                    Item.Note = new AdvObjectPart(Message.Note.ToString());
                }

                Item.ItemIsCompiled = false;

                RunOption.Page.Header.Url = Message.Page_Url;
                RunOption.Page.Header.SetTitle(User.Title(Message.Title));
                // Unlike the error page, the header image is overwritten even when Page_Image is
                // empty, and Append is cleared.
                RunOption.Page.Header.Image = Message.Page_Image;
                RunOption.Page.Header.Setting = "";
                RunOption.Page.Header.Append = "";
                RunOption.Page.Header.Alert = "";
                RunOption.Links = Message.Page_Link as AdvObjectItem;

                // The same Parameters instance supplies the compile list and is then handed to
                // ShowPage. The enclosing using keeps it alive until ShowPage returns.
                return UltraPage.ShowPage(User, RunOption, ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, Parameters.GetList()), Parameters);
            }
        }
    }

    /// <summary>
    /// Show a warning in html format.
    /// </summary>
    /// <param name="Message">Parameter</param>
    internal static ActionResult ShowHtml(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        // When the localized title is empty, the log title is used instead.
        string Title = User.Title(Message.Title);

        if (string.IsNullOrEmpty(Title))
            Title = Message.LogTitle;

        return UltraPage.ShowHtml(User, RunOption, Title, ShowPage(User, RunOption, Message));
    }

    internal static ActionResult ShowPage(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        using (AdvObjectItem Item = new AdvObjectItem("WarningPage", SystemElementType.WarningPage, HtmlWarningPageType.WarningFrame))
        {
            Item.Title = new AdvObjectPart(User.Title(Message.Title));
            Item.Value = new ActionResult(User.Message(Message.Message));

            if (Message.Suggestions != null)
            {
                Item.Note = new AdvObjectPart(UltraPage.CreateSuggestion(User, RunOption, Message.Suggestions).ToString());
            }

            if (Message.Note != null)
            {
                Item.Footer = new AdvObjectPart(Message.Note.ToString());
            }

            Item.ItemIsCompiled = false;

            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, new JsonObject());
        }
    }
    /// <summary>
    /// Show a warning as a section.
    /// </summary>
    /// <param name="Message">Parameter</param>
    internal static ActionResult ShowSection(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        // Builds exactly what ShowPage builds; only the entry point differs.
        using (AdvObjectItem Item = new AdvObjectItem("WarningPage", SystemElementType.WarningPage, HtmlWarningPageType.WarningFrame))
        {
            Item.Title = new AdvObjectPart(User.Title(Message.Title));
            Item.Value = new ActionResult(User.Message(Message.Message));

            if (Message.Suggestions != null)
            {
                Item.Note = new AdvObjectPart(UltraPage.CreateSuggestion(User, RunOption, Message.Suggestions).ToString());
            }

            if (Message.Note != null)
            {
                Item.Footer = new AdvObjectPart(Message.Note.ToString());
            }

            Item.ItemIsCompiled = false;

            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, new JsonObject());
        }
    }

    /// <summary>
    /// Show a warning in text or json format.
    /// </summary>
    /// <param name="Message">Parameter</param>
    internal static ActionResult ShowText(AdvUser User, RunOption RunOption, ActionMessage Message)
    {
        // JSON carries the unlocalized message key and the note. Unlike the error variant, neither
        // branch sets a result type on the ActionResult.
        if (RunOption.OutputType == OutputType.Json)
        {
            using (JsonObject JsonObject = new JsonObject())
            {
                JsonObject.Add("message", Message.Message);
                JsonObject.Add("Text", Message.Note);

                return new ActionResult(JsonObject.ToString());
            }
        }
        else
        {
            return new ActionResult(User.Message(Message.Message));
        }
    }
}

using System;
using System.Globalization;
using System.Text;
using System.Web;

/// <summary>
/// Script answers for the portal's client: each method returns an ActionResult holding one
/// &lt;script type='text/javascript'&gt; block that calls the client function of the same name,
/// e.g. ShowPage('/admin/message/','divMain'); CloseDialog(-1);. The results are appended to
/// the text of a response, so several can be chained with Append.
/// </summary>
public static class JavaScript
{
    /// <summary>
    /// Id of the page's main section, where ShowPage draws when no other target is given.
    /// </summary>
    public const string SectionMain = "divMain";

    private const string ScriptStart = "<script type='text/javascript'>";
    private const string ScriptEnd = "</script>";

    /// <summary>
    /// Text as a quoted JavaScript string; quotes, backslashes, line breaks and &lt; &gt; are
    /// escaped so the text cannot end the string or the script block.
    /// </summary>
    public static string Quote(string Text)
    {
        return "'" + HttpUtility.JavaScriptStringEncode(Text ?? string.Empty) + "'";
    }

    /// <summary>
    /// A number is written bare, anything else quoted.
    /// </summary>
    private static string Argument(string Text)
    {
        if (!string.IsNullOrEmpty(Text) && double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
            return Text.Trim();

        return Quote(Text);
    }

    private static string Call(string Function, params string[] Arguments)
    {
        return Function + "(" + string.Join(",", Arguments) + ");";
    }

    /// <summary>
    /// Script in a script block; null or empty script gives an empty result.
    /// </summary>
    public static ActionResult ShowScript(string Script)
    {
        if (string.IsNullOrEmpty(Script))
            return new ActionResult(ResultType.Success);

        return new ActionResult(ScriptStart + Script + ScriptEnd);
    }

    /// <summary>
    /// A notice box of the kind of logType (its name in lower case, e.g. 'error', 'success').
    /// </summary>
    public static ActionResult ShowNotice(LogType logType, string title, string message, string detail = "")
    {
        return ShowScript(Call("ShowNotice", Quote(logType.ToString().ToLowerInvariant()), Quote(title), Quote(message), Quote(detail)));
    }

    /// <summary>
    /// Title and message in the user's language; Note, when given, is added to the detail.
    /// </summary>
    public static ActionResult ShowNotice(AdvUser User, LogType LogType, Titles Title, Messages Message, string Detail = "", string Note = "")
    {
        return ShowNotice(User, LogType, Title, User.Message(Message), Detail, Note);
    }

    public static ActionResult ShowNotice(AdvUser User, LogType LogType, Titles Title, string Message, string Detail = "", string Note = "")
    {
        return ShowNotice(LogType, User.Title(Title), Message, JoinDetail(Detail, Note));
    }

    /// <summary>
    /// The message of an operation's result: its standard message in the user's language, with
    /// the result's note as the detail.
    /// </summary>
    public static ActionResult ShowNotice(AdvUser User, RunOption RunOption, LogType LogType, Titles Title, AdvResult Result)
    {
        if (Result == null)
            return ShowNotice(LogType, User.Title(Title), string.Empty, string.Empty);

        using (ActionMessage Message = new ActionMessage(Result))
            return ShowNotice(User, RunOption, LogType, Title, Message);
    }

    public static ActionResult ShowNotice(AdvUser User, RunOption RunOption, LogType LogType, Titles Title, ActionMessage Result)
    {
        if (Result == null)
            return ShowNotice(LogType, User.Title(Title), string.Empty, string.Empty);

        string Message = Result.Message != null ? User.Message(Result.Message) : string.Empty;
        string Detail = Result.Note ?? string.Empty;
        if (string.IsNullOrEmpty(Message))
        {
            Message = Detail;
            Detail = string.Empty;
        }
        return ShowNotice(LogType, User.Title(Title), Message, Detail);
    }

    public static ActionResult ShowNotice(AdvUser User, RunOption RunOption, LogType LogType, Titles Title, object Result)
    {
        switch (Result)
        {
            case AdvResult Advanced:
                return ShowNotice(User, RunOption, LogType, Title, Advanced);
            case ActionMessage Message:
                return ShowNotice(User, RunOption, LogType, Title, Message);
        }
        return ShowNotice(LogType, User.Title(Title), Result?.ToString() ?? string.Empty, string.Empty);
    }

    private static string JoinDetail(string Detail, string Note)
    {
        if (string.IsNullOrEmpty(Note))
            return Detail ?? string.Empty;
        if (string.IsNullOrEmpty(Detail))
            return Note;
        return Detail + "\n" + Note;
    }

    /// <summary>
    /// Loads Url into the element Target; an empty target lets the client use its current section.
    /// </summary>
    public static ActionResult ShowPage(string Url, string Target = "")
    {
        return ShowScript(Call("ShowPage", Quote(Url), Quote(Target)));
    }

    /// <summary>
    /// Runs Url and puts its answer into Target (scripts in it are run).
    /// </summary>
    public static ActionResult ShowRun(string Url, string Target = "")
    {
        return ShowScript(Call("ShowRun", Quote(Url), Quote(Target)));
    }

    /// <summary>
    /// The address held in a result's text.
    /// </summary>
    public static ActionResult ShowRun(ActionResult Url, string Target = "")
    {
        return ShowRun(Url?.ToString(), Target);
    }

    /// <summary>
    /// Opens Url in a dialog; Width and Height are numbers (fractions of the window or pixels).
    /// </summary>
    public static ActionResult ShowDialog(string Url, string Title = "", string Width = "", string Height = "")
    {
        return ShowScript(Call("ShowDialog", Quote(Url), Quote(Title), Argument(Width), Argument(Height)));
    }

    /// <summary>
    /// Opens Url, a message page, in a dialog titled by the kind of message.
    /// </summary>
    public static ActionResult ShowMessage(AdvUser User, LogType LogType, string Url, string Width = "", string Height = "")
    {
        return ShowDialog(Url, LogType.ToString(), Width, Height);
    }

    /// <summary>
    /// Asks the user to confirm, then runs Url.
    /// </summary>
    public static ActionResult ShowConfirm(string Url)
    {
        return ShowScript(Call("ShowConfirm", Quote(Url)));
    }

    /// <summary>
    /// Closes a dialog: a level number ("-1" the top one) is passed bare, a name such as "all" or
    /// a dialog id quoted, and nothing for the current dialog.
    /// </summary>
    public static ActionResult CloseDialog(string Level = "")
    {
        if (string.IsNullOrEmpty(Level))
            return ShowScript(Call("CloseDialog"));

        return ShowScript(Call("CloseDialog", Argument(Level)));
    }

    /// <summary>
    /// Sends the browser to Url, after Delay milliseconds when Delay is above 0.
    /// </summary>
    public static ActionResult ShowRedirect(AdvUser User, RunOption RunOption, string Url, int Delay = 0)
    {
        string Go = "window.location.href=" + Quote(Url) + ";";
        if (Delay > 0)
            return ShowScript("setTimeout(function(){" + Go + "}," + Delay.ToString(CultureInfo.InvariantCulture) + ");");

        return ShowScript(Go);
    }

    public static ActionResult Reload()
    {
        return ShowScript("window.location.reload();");
    }

    /// <summary>
    /// Sets the value of the element named Name.
    /// </summary>
    public static ActionResult SetValue(string Name, object Value)
    {
        return ShowScript(Call("SetValue", Quote(Name), Quote(Value?.ToString())));
    }

    /// <summary>
    /// One SetValue per item: each name gets its value.
    /// </summary>
    public static ActionResult SetDetail(DetailList Detail)
    {
        StringBuilder Script = new StringBuilder();
        if (Detail != null)
        {
            foreach (DetailItem Item in Detail)
                if (Item != null && !string.IsNullOrEmpty(Item.DetailName))
                    Script.Append(Call("SetValue", Quote(Item.DetailName), Quote(Item.ToString())));
        }
        return ShowScript(Script.ToString());
    }

    public static ActionResult SetDetail(JsonList Detail)
    {
        StringBuilder Script = new StringBuilder();
        if (Detail != null)
        {
            foreach (JsonItem Item in Detail)
                if (Item != null && !string.IsNullOrEmpty(Item.Name))
                    Script.Append(Call("SetValue", Quote(Item.Name), Quote(Item.ToString())));
        }
        return ShowScript(Script.ToString());
    }

    /// <summary>
    /// An href that does nothing.
    /// </summary>
    public static string Void()
    {
        return "javascript:void(0);";
    }
}

/*
 * Serves HTTP requests that arrive on raw TCP clients, and offers a simple ping check.
 * AdvHttp.HandleClient reads one request and parses it through the AdvHttpBase helpers, then
 * answers static files straight from disk. For other requests it sets cookies and the session,
 * dispatches to the web service, Application.Run or the URL-to-action lookup in Compile, wraps the
 * output in themes and sends it back. Each call builds its own AdvUser and RunOption scopes; the
 * Requests log and the Hook callback are the state that calls on one AdvHttp instance share.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;

public class AdvHttp : AdvHttpBase
{
    /// <summary>
    /// Called after a page response has been sent, with the request parameters plus a Result entry
    /// that holds the response body.
    /// </summary>
    public BaseOnRun Hook;
    /// <summary>
    /// Raw text of each handled request, except requests for the log view.
    /// </summary>
    public AdvStackLog Requests = new ();
    public AdvHttp(BaseOnRun Hook)
	{
        this.Hook = Hook;
    }

    public AdvHttp()
    {
    }

    /// <summary>
    /// Obj must be a TcpClient. Handles exactly one request on that client, and an exception at any
    /// stage is logged through Application.Savelog along with the URL seen so far.
    /// </summary>
    public async void HandleClient(object Obj)
    {
        using (AdvUser User = new())
        {
            using (RunOption RunOption = new("Error", ActType.Manager))
            {
                using (RunOption.Page = new(null))
                {
                    String Url = "";
                    StringBuilder data = new();
                    try
                    {

                        TcpClient Client = (TcpClient)Obj;
                        data = new StringBuilder();
                        Byte[] bytes = new Byte[40480];
                        int ByteLength;
                        // Keeps reading until a read returns fewer bytes than the 40480-byte
                        // buffer; each chunk is decoded as UTF-8 on its own and appended to data.
                        do
                        {
                            ByteLength = await Client.GetStream().ReadAsync(bytes, 0, bytes.Length);
                            data.Append(System.Text.Encoding.UTF8.GetString(bytes, 0, ByteLength));
                        } while (ByteLength == bytes.Length);

                        // Requests for the log view stay out of Requests, so viewing the log does
                        // not add the view request to it.
                        if (!data.ToString().Contains("?act=showlogs", StringComparison.OrdinalIgnoreCase))
                        {
                            this.Requests.Append(LogType.DEBUG, "Request", data.ToString());
                        }

                        using (Parameters Detail = new Parameters(Parser(User, RunOption, Client, data.ToString())))
                        {
                            if (Detail != null)
                            {
                                using (RunOption RequestOption = new(RunOption, 0, "Request", ActType.Manager, Detail.GetList()))
                                {
                                    // OPTIONS, HEAD and CONNECT, taken from the parsed
                                    // _RequestType entry, get an empty 403 response and no further
                                    // processing.
                                    if (Detail["_RequestType"] != null && 
                                        (String.Equals(Detail["_RequestType"].ToString(), "OPTIONS", StringComparison.OrdinalIgnoreCase) ||
                                         String.Equals(Detail["_RequestType"].ToString(), "HEAD", StringComparison.OrdinalIgnoreCase) ||
                                         String.Equals(Detail["_RequestType"].ToString(), "CONNECT", StringComparison.OrdinalIgnoreCase)
                                       )
                                    )
                                    {
                                        String Page = this.CreateHttp(User, RunOption, "", "", RunOption.Page.Cookies,403);
                                        SendData(Client, RequestOption.Page, Page, "", "");
                                        return;
                                    }
                                }

                                if (Detail["_Url"] != null)
                                {
                                    // Lowercasing gives the prefix checks and file mapping below a
                                    // single spelling, so /Files/A.PNG is handled as /files/a.png.
                                    Url = Detail["_Url"].ToString().ToLower();
                                }

                                // URLs under the theme, javascript, file and plugin prefixes are
                                // served straight from disk and return before cookies, session or
                                // actions run. The path is mapped through the user's program when
                                // there is one, and through the application otherwise.
                                if (Url.StartsWith(Application.DefaultThemesUrl) || Url.StartsWith("/javascript/") || Url.StartsWith(Application.DefaultFilesUrl) || Url.StartsWith(Application.DefaultPluginUrl))
                                {
                                    ActionResult R = new (ResultType.OK);

                                    if (User.Program(RunOption) != null)
                                    {
                                        String UserFile = User.Program(RunOption).Files.MapPath(User, Url);
                                        // HasParentSegment is checked before the file exists test,
                                        // so a URL with a ".." segment gets the 404 reply even
                                        // when the mapped file exists.
                                        if (!HasParentSegment(Url) && File.Exists(UserFile))
                                        {
                                            String result = this.CreateHttp(User, RunOption, UserFile, "", RunOption.Page.Cookies);
                                            SendData(Client, RunOption.Page, result, UserFile, "");
                                            return;
                                        }
                                        else
                                        {
                                            R.Append(Application.ShowProlog(User, RunOption, LogType.WARN, ResultType.Failed, Titles.OpenFile, Messages.ErrorFindFile, User.Message(Messages.ErrorFindFile) + ":" + UserFile));
                                            String mess = User.Message(Messages.ErrorFindFile);
                                            String result = this.CreateHttp(User, RunOption, "", mess, RunOption.Page.Cookies,404);
                                            SendData(Client, RunOption.Page, result, "", mess);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        String SysFile = Application.Files.MapPath(User, Url);
                                        if (!HasParentSegment(Url) && File.Exists(SysFile))
                                        {
                                            String result = this.CreateHttp(User, RunOption, SysFile, "", RunOption.Page.Cookies);
                                            SendData(Client, RunOption.Page, result, SysFile, "");
                                            return;
                                        }
                                        else
                                        {
                                            R.Append(Application.ShowProlog(User, RunOption, LogType.WARN, ResultType.Failed, Titles.OpenFile, Messages.ErrorFindFile, User.Message(Messages.ErrorFindItem) + ":" + SysFile));
                                            String mess = User.Message(Messages.ErrorFindFile);
                                            String result = this.CreateHttp(User, RunOption, "", mess, RunOption.Page.Cookies, 404);
                                            SendData(Client, RunOption.Page, result, "", mess);
                                            return;
                                        }
                                    }
                                }

                                // Cookies are parsed only for non-static requests and are carried
                                // on RunOption.Page into every response built below.
                                RunOption.Page.Cookies =  ParserCookie(User, RunOption, Detail.GetList());
                                if (RunOption.Page.Cookies["UserKey"] == null)
                                {
                                    // A visitor without a UserKey cookie gets a new upper-case
                                    // hyphenated GUID as the key plus NewKey=true.
                                    RunOption.Page.Cookies.Add("NewKey", "true");
                                    RunOption.Page.Cookies.Add("UserKey", Guid.NewGuid().ToString().ToUpper());
                                }

                                // With no act parameter the request runs the DefaultPage action.
                                String ActName = "DefaultPage";
                                if (Detail["act"] != null)
                                {
                                    ActName = Detail["act"].ToString();
                                }

                                int ProgramId = Code.UserProgram;
                                if(User.Program(RunOption) != null)
                                {
                                    ProgramId = User.Program(RunOption).ProgramId;
                                }

                                using (RunOption UserOption = new (RunOption, ProgramId, ActName, ActType.Manager, Detail.GetList()))
                                {
                                    ActionResult ar = new (ResultType.OK);
                                    // UserKey is stored in the user settings before GetSession
                                    // decides whether this page path may run.
                                    User.AddSettings("UserKey", RunOption.Page.Cookies["UserKey"].ToString());
                                    if (UserHandler.GetSession(User, RunOption, RunOption.Page.Path(RunOption), out ActionMessage Message))
                                    {
                                        RunOption.BasePath = Url;
                                        
                                        // Web service URLs skip OnBrowse, themes and OnComplete,
                                        // and their response is sent as JSON.
                                        if (Application.WebService && Url.StartsWith(Application.DefaultServiceUrl))
                                        {
                                            RunOption.Page.ContentType = "application/json";
                                            ar.Append(Application.OnWebService(User, RunOption, Detail));
                                        }
                                        else
                                        {
                                            // OnBrowse output comes before the page's own content;
                                            // OnComplete output is added after the theme wrapper.
                                            if (RunOption.ActType == ActType.Manager && Application.OnBrowse != null)
                                            {
                                                ar.Append(Application.OnBrowse(User, RunOption, Detail));
                                            }

                                            // The root URL runs ActName directly; a failure is
                                            // added to the page as an HTML comment with the action
                                            // name and message HTML-encoded.
                                            if (String.IsNullOrEmpty(Url) || Url == "/")
                                            {
                                                try
                                                {
                                                    ar.Append(Application.Run(User, RunOption, ActName, Detail));
                                                }
                                                catch(Exception E)
                                                {
                                                    ar.Append("<!-- Act =" + WebUtility.HtmlEncode(ActName) + " Error:" + WebUtility.HtmlEncode(E.Message) + "-->");
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // Any other URL is resolved to an action by Compile;
                                                    // a failure is logged with its stack trace and adds
                                                    // nothing to ar.
                                                    ar.Append(Compile(User, RunOption, Detail, Url));
                                                }
                                                catch(Exception E)
                                                {
                                                    Application.ApplicationLog.Append(LogType.ERR, "", "Error Compile:" + E.Message + "StackTrace:" + E.StackTrace);
                                                }
                                            }
                                           
                                            // The theme wrapper is applied only to Manager
                                            // requests outside the Admin theme when the page asks
                                            // for themes. For any theme type except UserThemes,
                                            // ActPath is the theme URL with the DefaultThemesUrl
                                            // prefix removed; for UserThemes it stays empty. The
                                            // result that ThemesCompiler returns replaces ar.
                                            if (RunOption.ActType == ActType.Manager && RunOption.ThemesType != ThemesType.Admin && RunOption.Page.ShowThemes)
                                            {
                                                string ActPath = "";
                                                if (RunOption.ThemesType != ThemesType.UserThemes)
                                                {
                                                    ActPath = User.Themes(RunOption, RunOption.ThemesType).Replace(Application.DefaultThemesUrl, string.Empty);
                                                }
                                                ar = ThemesCompiler.Themes(User, RunOption, Detail.GetList(), ActPath, ar, "");
                                            }

                                            if (RunOption.ActType == ActType.Manager && Application.OnComplete != null)
                                            {
                                                ar.Append(Application.OnComplete(User, RunOption, Detail));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A refused session produces a Denied note that carries
                                        // the session message in place of the page content.
                                        ar.Append(UltraPage.ShowNote(User, RunOption, ResultType.Denied, User.Title(Titles.Run), Message.Note.ToString()));
                                    }
                                    try
                                    {
                                        // The session is saved before the response is sent, and
                                        // Hook runs only after SendData has returned.
                                        UserHandler.SetSession(User, RunOption, Url);
                                        String Page = this.CreateHttp(User, RunOption, "", ar.ToString(), RunOption.Page.Cookies);
                                        SendData(Client, RunOption.Page, Page, "", ar.ToString());
                                        if (Hook != null)
                                        {
                                            Detail.Add("Result", ar.ToString());
                                            Hook(User, RunOption, Detail.GetList());
                                        }
                                    }
                                    catch (Exception E)
                                    {
                                        Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "Error Start:" + E.Message, "Url:" + Url + "<br/> StackTrace:" + E.StackTrace);
                                    }
                                }
                            }
                            // Reached only on the dynamic path, because the 403 and static-file
                            // branches return earlier.
                            Client.Close();
                        }
                    }
                    catch (Exception E)
                    {
                        Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "Error Start:" + E.Message, "Url:" + Url + "<br/> StackTrace:" + E.StackTrace);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Splits on both '/' and '\' and flags a segment made only of dots and spaces that holds at
    /// least two dots. In /files/../x the segment ".." trims to nothing and matches, while "..b"
    /// trims to "b" and does not.
    /// </summary>
    private static Boolean HasParentSegment(String Url)
    {
        foreach (String Segment in Url.Split('/', '\\'))
        {
            if (Segment.Contains("..") && Segment.Trim(' ', '.').Length == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns null instead of throwing when the base parser fails, after logging the error.
    /// </summary>
    public JsonList Parser(AdvUser User, RunOption RunOption, TcpClient Client, String data)
    {
        try
        {
            return base.Parser(Client, data);
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorInCompilePage), E.Message);
            return null;
        }
    }

    /// <summary>
    /// Returns null instead of throwing when cookie parsing fails, after logging the error.
    /// </summary>
    public JsonList ParserCookie(AdvUser User, RunOption RunOption, JsonList Data)
    {
        try
        {
            return base.ParserCookie(Data);
        }
        catch(Exception E)
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", "ErrorCookie", E.Message);
            return null;
        }
    }

    /// <summary>
    /// Uses the user's number format for the page, and the status defaults to 200.
    /// </summary>
    public String CreateHttp(UserBase User, BaseOption RunOption, String FileName, String Html, JsonList Cookie,Int32 PageStatus = 200)
    {
        return this.CreateHttp(RunOption.Page, User.NumberFormat(RunOption), FileName, Html, Cookie, PageStatus);
    }

    /// <summary>
    /// Maps a URL path to an action and runs it. The exact admin URL maps to the login action. A
    /// longer admin path is first tried as a full URL. Then every user URL maps to the user action,
    /// overriding any admin match. Any other path falls back to CheckUrl.
    /// </summary>
    ActionResult Compile(AdvUser User, RunOption RunOption, Parameters Detail, String Path)
    {
        int ProgramId = Code.UserProgram;
        if (User.Program(RunOption) != null)
        {
            ProgramId = User.Program(RunOption).ProgramId;
        }

        ActionItem Item = null;

        if (String.Equals(Path, Application.DefaultAdminUrl, StringComparison.OrdinalIgnoreCase) || Path.StartsWith(Application.DefaultAdminUrl, StringComparison.OrdinalIgnoreCase))
        {
            if (!String.Equals(Path, Application.DefaultAdminUrl, StringComparison.OrdinalIgnoreCase))
            {
                Item = Application.Actions.CheckUrl(ProgramId, Path);
                // With an admin prefix of /admin, the path /admin/users/edit is searched for '/'
                // from index 8, which finds index 12, so GetUrl tries /admin/users/.
                if (Item == null && Path.IndexOf("/", Application.DefaultAdminUrl.Length + 2) != -1)
                    Item = Application.Actions.GetUrl(ProgramId, Path.Substring(0, Path.IndexOf("/", Application.DefaultAdminUrl.Length + 2) + 1));

            }
            else
            {
                Item = Application.Actions[ProgramId, "login"];
            }
        }

        if (Path.StartsWith(Application.DefaultUserUrl, StringComparison.OrdinalIgnoreCase) || Path.StartsWith(Application.DefaultUserUrl, StringComparison.OrdinalIgnoreCase))
        {
            Item = Application.Actions[ProgramId, "user"];
        }

        if (Item == null)
        {
            Item = Application.Actions.CheckUrl(ProgramId, Path);
        }

        if (Item != null)
        {
            return Application.Run(User, RunOption, Item.ActName, Detail);
        }
        else
        {
            // An unmatched path is logged, and the returned result carries the not-found message
            // as its content.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, User.Title(Titles.Platform), User.Message(Messages.ErrorNotFindAction), Path);
            return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
    }

    /// <summary>
    /// Only marks the instance disposed before the base call; Requests and Hook are left as they
    /// are.
    /// </summary>
    protected override void Dispose(Boolean disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }
        base.Dispose(true);
    }
}

public class Network
{
    /// <summary>
    /// Returns true only when the reply status is Success. A PingException gives false, and any
    /// other exception reaches the caller after the Ping object is disposed.
    /// </summary>
    public Boolean Ping(String nameOrAddress)
    {
        Boolean pingable = false;
        Ping pinger = null;

        try
        {
            pinger = new Ping();
            PingReply reply = pinger.Send(nameOrAddress);
            pingable = reply.Status == IPStatus.Success;
        }
        catch (PingException)
        {
            // Discard PingExceptions and return false;
        }
        finally
        {
            if (pinger != null)
            {
                pinger.Dispose();
            }
        }
        return pingable;
    }
}

// Stand-in for the OAuth sign-in services (google, yahoo) that the log-in page's provider links lead
// to, written from the program's calls (AuthorizationGoogle, AuthorizationYahoo): an HTTP server with
// the three addresses of the authorization-code flow, for the one client id and secret it is started with.
// - /auth (the settings OAuthGoogleAuthUrl, OAuthYahooAuthUrl): the browser comes with client_id,
//   redirect_uri, response_type=code and scope; a page asks for the e-mail, given name and family name
//   of the person signing in, then sends the browser to redirect_uri with a new code (and state if given).
// - /token (OAuthGoogleTokenUrl, OAuthYahooTokenUrl): a form post of client_id, client_secret,
//   redirect_uri, grant_type=authorization_code and code; a code is taken once, and gives
//   {"access_token", "token_type": "Bearer", "expires_in"} only when all of them match, else 400 {"error"}.
// - /userinfo (OAuthGoogleInfoUrl, OAuthYahooInfoUrl): for "Authorization: Bearer <token>" the person's
//   {"email", "given_name", "family_name", "name", "picture"}, else 401. The picture (/picture/...) is
//   an SVG with the initials.
// It signs nobody in anywhere else; the people are those given on its page, kept while it runs.
//
// It listens on 127.0.0.2 (a loopback address too): the program's web call refuses the names
// 127.0.0.1 and localhost, and other addresses of this machine unless a setting (here
// OAuth<Provider>TokenUrl, InfoUrl) names them (AntiSsrf).
// Start: dotnet run --project stubs/OAuthProvider -- --port 5123 --client-id portal-client --client-secret portal-secret
// and set OAuthGoogleAuthUrl to http://127.0.0.2:5123/auth (TokenUrl .../token, InfoUrl .../userinfo).
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Web;

namespace OAuthProviderStandIn
{
    public sealed class OAuthProvider : IDisposable
    {
        private sealed class Person
        {
            public string Email, GivenName, FamilyName, RedirectUri;
            public DateTime Expires;
        }

        private readonly HttpListener Listener = new HttpListener();
        private readonly string ClientId, ClientSecret, Root;
        private readonly ConcurrentDictionary<string, Person> Codes = new ConcurrentDictionary<string, Person>();
        private readonly ConcurrentDictionary<string, Person> Tokens = new ConcurrentDictionary<string, Person>();

        /// <summary>The addresses to put in the settings OAuth&lt;Provider&gt;AuthUrl, TokenUrl and InfoUrl.</summary>
        public string AuthUrl => Root + "auth";
        public string TokenUrl => Root + "token";
        public string InfoUrl => Root + "userinfo";

        public static void Main(string[] Args)
        {
            int Port = 5123;
            string Host = "127.0.0.2", ClientId = "portal-client", ClientSecret = "portal-secret";
            for (int i = 0; i + 1 < Args.Length; i += 2)
            {
                if (Args[i] == "--port")
                    Port = int.Parse(Args[i + 1], CultureInfo.InvariantCulture);
                else if (Args[i] == "--host")
                    Host = Args[i + 1];
                else if (Args[i] == "--client-id")
                    ClientId = Args[i + 1];
                else if (Args[i] == "--client-secret")
                    ClientSecret = Args[i + 1];
            }
            using (OAuthProvider Provider = Start(Host, Port, ClientId, ClientSecret))
            {
                Console.WriteLine("OAuth provider stand-in on " + Provider.Root + " for client " + ClientId + " (auth " + Provider.AuthUrl + ", token " + Provider.TokenUrl + ", user info " + Provider.InfoUrl + ")");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public static OAuthProvider Start(string Host, int Port, string ClientId, string ClientSecret)
        {
            return new OAuthProvider(Host, Port, ClientId, ClientSecret);
        }

        private OAuthProvider(string Host, int Port, string ClientId, string ClientSecret)
        {
            this.ClientId = ClientId;
            this.ClientSecret = ClientSecret;
            Root = "http://" + Host + ":" + Port + "/";
            Listener.Prefixes.Add(Root);
            Listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            Listener.Close();
        }

        private async Task Serve()
        {
            while (Listener.IsListening)
            {
                HttpListenerContext Context;
                try
                {
                    Context = await Listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Answer(Context));
            }
        }

        private void Answer(HttpListenerContext Context)
        {
            HttpListenerRequest Request = Context.Request;
            string Path = Request.Url.AbsolutePath.TrimEnd('/');
            var Form = Request.HttpMethod == "POST" ? HttpUtility.ParseQueryString(new StreamReader(Request.InputStream, Encoding.UTF8).ReadToEnd()) : HttpUtility.ParseQueryString(Request.Url.Query);
            if (Path == "/auth")
                Authorize(Context, Form);
            else if (Path == "/token" && Request.HttpMethod == "POST")
                GiveToken(Context, Form);
            else if (Path == "/userinfo")
                GiveUser(Context, Request.Headers["Authorization"] ?? "");
            else if (Path.StartsWith("/picture/"))
                Reply(Context, 200, "image/svg+xml", "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"96\" height=\"96\"><rect width=\"96\" height=\"96\" fill=\"#4a7bd0\"/><text x=\"48\" y=\"60\" font-size=\"36\" text-anchor=\"middle\" fill=\"#fff\">"
                    + WebUtility.HtmlEncode(Uri.UnescapeDataString(Path.Substring(9))) + "</text></svg>");
            else
                Reply(Context, 404, "text/plain", "not found");
        }

        /// <summary>
        /// The sign-in page (GET), and its answer (POST): a new code for the person, sent to redirect_uri.
        /// </summary>
        private void Authorize(HttpListenerContext Context, System.Collections.Specialized.NameValueCollection Form)
        {
            string RedirectUri = Form["redirect_uri"] ?? "", State = Form["state"];
            if (Form["client_id"] != ClientId || Form["response_type"] != "code" || !Uri.IsWellFormedUriString(RedirectUri, UriKind.Absolute))
            {
                Reply(Context, 400, "text/html; charset=utf-8", Page("<p>Error 400: invalid_request. The client <b>" + WebUtility.HtmlEncode(Form["client_id"]) + "</b> is not known, or response_type is not code, or redirect_uri is missing.</p>"));
                return;
            }
            string Email = (Form["email"] ?? "").Trim();
            if (Context.Request.HttpMethod != "POST" || !Email.Contains('@'))
            {
                StringBuilder Fields = new StringBuilder();
                foreach (string Name in new[] { "client_id", "redirect_uri", "response_type", "scope", "state" })
                    if (Form[Name] != null)
                        Fields.Append("<input type=\"hidden\" name=\"" + Name + "\" value=\"" + WebUtility.HtmlEncode(Form[Name]) + "\">");
                Reply(Context, 200, "text/html; charset=utf-8", Page("<form method=\"post\" action=\"/auth\">" + Fields
                    + "<p>Sign in to continue to <b>" + WebUtility.HtmlEncode(new Uri(RedirectUri).Authority) + "</b></p>"
                    + "<p><label>E-mail <input type=\"email\" name=\"email\" id=\"email\" required value=\"" + WebUtility.HtmlEncode(Email) + "\"></label></p>"
                    + "<p><label>Given name <input name=\"given_name\" id=\"given_name\"></label></p>"
                    + "<p><label>Family name <input name=\"family_name\" id=\"family_name\"></label></p>"
                    + "<p><button type=\"submit\" id=\"allow\">Continue</button></p></form>"));
                return;
            }
            string Code = NewKey();
            Codes[Code] = new Person { Email = Email, GivenName = (Form["given_name"] ?? "").Trim(), FamilyName = (Form["family_name"] ?? "").Trim(), RedirectUri = RedirectUri, Expires = DateTime.UtcNow.AddMinutes(10) };
            string Location = RedirectUri + (RedirectUri.Contains('?') ? "&" : "?") + "code=" + Uri.EscapeDataString(Code) + (State == null ? "" : "&state=" + Uri.EscapeDataString(State));
            Context.Response.Redirect(Location);
            Reply(Context, 302, "text/plain", Location);
        }

        /// <summary>
        /// The code's exchange: once, and only for this client, its secret and the code's redirect_uri.
        /// </summary>
        private void GiveToken(HttpListenerContext Context, System.Collections.Specialized.NameValueCollection Form)
        {
            if (Form["client_id"] != ClientId || Form["client_secret"] != ClientSecret)
                Reply(Context, 401, "application/json", new JsonObject { ["error"] = "invalid_client" }.ToJsonString());
            else if (Form["grant_type"] != "authorization_code")
                Reply(Context, 400, "application/json", new JsonObject { ["error"] = "unsupported_grant_type" }.ToJsonString());
            else if (Form["code"] == null || !Codes.TryRemove(Form["code"], out Person Person) || Person.Expires < DateTime.UtcNow || Person.RedirectUri != Form["redirect_uri"])
                Reply(Context, 400, "application/json", new JsonObject { ["error"] = "invalid_grant" }.ToJsonString());
            else
            {
                string Token = NewKey();
                Tokens[Token] = new Person { Email = Person.Email, GivenName = Person.GivenName, FamilyName = Person.FamilyName, Expires = DateTime.UtcNow.AddHours(1) };
                Reply(Context, 200, "application/json", new JsonObject { ["access_token"] = Token, ["token_type"] = "Bearer", ["expires_in"] = 3600, ["scope"] = "email profile" }.ToJsonString());
            }
        }

        private void GiveUser(HttpListenerContext Context, string Authorization)
        {
            if (!Authorization.StartsWith("Bearer ") || !Tokens.TryGetValue(Authorization.Substring(7), out Person Person) || Person.Expires < DateTime.UtcNow)
            {
                Context.Response.AddHeader("WWW-Authenticate", "Bearer error=\"invalid_token\"");
                Reply(Context, 401, "application/json", new JsonObject { ["error"] = "invalid_token" }.ToJsonString());
                return;
            }
            string Initials = (Person.GivenName.Length > 0 ? Person.GivenName.Substring(0, 1) : "") + (Person.FamilyName.Length > 0 ? Person.FamilyName.Substring(0, 1) : "");
            Reply(Context, 200, "application/json", new JsonObject
            {
                ["email"] = Person.Email,
                ["email_verified"] = true,
                ["name"] = (Person.GivenName + " " + Person.FamilyName).Trim(),
                ["given_name"] = Person.GivenName,
                ["family_name"] = Person.FamilyName,
                ["picture"] = Root + "picture/" + Uri.EscapeDataString(Initials.Length > 0 ? Initials : Person.Email.Substring(0, 1))
            }.ToJsonString());
        }

        private static string NewKey()
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();
        }

        private static string Page(string Body)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>Sign in (OAuth stand-in)</title></head><body style=\"font-family:sans-serif;max-width:28em;margin:3em auto\"><h2>Sign in (OAuth stand-in)</h2>" + Body + "</body></html>";
        }

        private static void Reply(HttpListenerContext Context, int Status, string ContentType, string Text)
        {
            byte[] Bytes = Encoding.UTF8.GetBytes(Text);
            Context.Response.StatusCode = Status;
            Context.Response.ContentType = ContentType;
            Context.Response.OutputStream.Write(Bytes, 0, Bytes.Length);
            Context.Response.Close();
        }
    }
}

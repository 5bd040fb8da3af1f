/*
 * Implements an OAuth 2.0 authorization-code sign-in against one external provider by overriding
 * the AuthorizationProvider members. The steps run in a fixed order. GetRequestURL builds the
 * browser redirect that yields a code. GetAccessToken exchanges that code and the client
 * credentials at the token endpoint. GetUserInfo then sends the token as a bearer header to the
 * profile endpoint and maps the reply into a UserInfo. The three endpoint strings set in the
 * constructor are the only state these methods share.
 */
using System;

/// <summary>
/// 認証を行います。
/// </summary>
public class AuthorizationFacebook : AuthorizationProvider
{
    /// <summary>
    /// Facebookの認証を行います。
    /// </summary>
    public AuthorizationFacebook()
    {
        // The three endpoint fields set here are read by the methods below: authorization, token
        // exchange and profile lookup.
        Name = "Facebook";
        Icon = "/images/Facebook.png";
        _authURL = "https://accounts.facebook.com/o/oauth2/v2/auth";
        _tokenURL = "https://oauth2.facebookapis.com/token";
        _InfoURL = "https://www.facebookapis.com/oauth2/v2/userinfo";
    }

    /// <summary>
    /// URLを入力します。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Base"></param>
    /// <param name="Code"></param>
    /// <param name="Message"></param>
    /// <returns></returns>
    public override string GetAccessToken(AdvUser User, RunOption RunOption, BaseAuthorization Base, string Code, out ActionMessage Message)
    {
        // The redirect_uri sent here must match the one put in the authorization URL, because
        // OAuth 2.0 servers refuse a code exchange whose redirect value differs.
        QueryParams QueryParams = new QueryParams();
        QueryParams.Add("client_id", Base.ClientId);
        QueryParams.Add("client_secret", Base.ClientSecret);
        QueryParams.Add("redirect_uri", Base.RedirectURL);
        QueryParams.Add("grant_type", "authorization_code");
        QueryParams.Add("code", Code);
        using (AdvWeb Web = new AdvWeb())
        {
            // The parameters are encoded with an empty prefix, unlike the "?" prefix GetRequestURL
            // uses for its query string, and the call waits up to 120 seconds.
            WebResult Result = Web.Load(User, RunOption, new Uri(_tokenURL), UltraUrl.Create(QueryParams, ""), TimeSpan.FromSeconds(120), new JsonObject());
            if (Result.ResultType != ResultType.Success)
            {
                // On a failed request the result's message goes back to the caller, and null
                // signals that no token was obtained.
                Message = new ActionMessage(Result);
                return null;
            }
            else
            {
                // If parsing fails, Message holds the parser's report and null is returned. A
                // reply without access_token also yields null, so callers must treat null as
                // failure in both cases.
                Json BaseObject = JsonParser.ParserJson(Result.Content.ToString(), User.NumberFormat(RunOption), out Message);
                if (BaseObject == null)
                {
                    return null;
                }
                return BaseObject["access_token"]?.ToString();
            }

        }
    }

    /// <summary>
    /// URLを取得します。
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public override string GetRequestURL(BaseAuthorization Base)
    {
        QueryParams QueryParams = new QueryParams();
        QueryParams.Add("client_id", Base.ClientId);
        QueryParams.Add("redirect_uri", Base.RedirectURL);
        // response_type=code asks for an authorization code that the callback later passes to
        // GetAccessToken. The scope requests email and profile, the claims GetUserInfo reads.
        QueryParams.Add("response_type", "code");
        QueryParams.Add("scope", "email profile");
        return _authURL + UltraUrl.Create(QueryParams, "?");
    }

    /// <summary>
    /// アカウント情報を取得します。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="AccessToken"></param>
    /// <param name="Message"></param>
    /// <returns></returns>
    public override UserInfo GetUserInfo(AdvUser User, RunOption RunOption, string AccessToken, out ActionMessage Message)
    {
        using (AdvWeb Web = new AdvWeb())
        {
            Web.Header.Add("Authorization", "Bearer " + AccessToken);
            WebResult Result = Web.Load(User, RunOption, new Uri(_InfoURL), "", TimeSpan.FromSeconds(120), new JsonObject());
            if (Result.ResultType != ResultType.Success)
            {
                Message = new ActionMessage(Result);
                return null;
            }
            else
            {
                // This success message is only a default, because the parser's out parameter on
                // the next line overwrites it.
                Message = new ActionMessage(ResultType.Success, Messages.Success);
                using (Json BaseObject = JsonParser.ParserJson(Result.Content.ToString(), User.NumberFormat(RunOption), out Message))
                {
                    // An unparsable or empty profile returns null rather than an empty UserInfo.
                    if (BaseObject == null || BaseObject.Count == 0)
                    {
                        return null;
                    }
                    if (BaseObject != null && BaseObject != null)
                    {
                        UserInfo BaseDetail = new UserInfo();
                        // Each claim is copied only when present, so a missing one leaves the
                        // matching UserInfo property at its default.
                        if (BaseObject["email"] != null)
                        {
                            BaseDetail.UserEmail = BaseObject["email"].ToString();
                        }
                        if (BaseObject["given_name"] != null)
                        {
                            BaseDetail.FirstName = BaseObject["given_name"].ToString();
                        }
                        if (BaseObject["family_name"] != null)
                        {
                            BaseDetail.LastName = BaseObject["family_name"].ToString();
                        }
                        if (BaseObject["picture"] != null)
                        {
                            BaseDetail.UserImage = BaseObject["picture"].ToString();
                        }
                        return BaseDetail;
                    }
                    return null;
                }
            }
        }
    }
}

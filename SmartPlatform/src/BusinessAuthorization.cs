using Microsoft.IdentityModel.Tokens;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;

/// <summary>
/// 業者認證
/// </summary>
public class BusinessAuthorization : BaseAuthorization
{
    /// <summary>
    /// Ids are kept out of JSON output and are set from the database side.
    /// </summary>
    [JsonIgnore]
    public int BusinessAuthorizationId { get; set; }

    [JsonIgnore]
    public int BusinessId { get; set; }

    [JsonIgnore]
    public int AuthorizationParentId { get; set; }

    /// <summary>
    /// 認證提供者
    /// </summary>
    public string AuthorizationProvider { get; set; }

    /// <summary>
    /// 端點識別碼
    /// </summary>
    public string AuthorizationClientID { get { return ClientId; } set { ClientId = value; } }

    /// <summary>
    /// 安全性憑證
    /// </summary>
    public string AuthorizationClientSecret { get { return ClientSecret; } set { ClientSecret = value; } }

    /// <summary>
    /// 重新導向網址
    /// </summary>
    public string AuthorizationRedirectURL { get { return RedirectURL; } set { RedirectURL = value; } }

    /// <summary>
    /// 認證提供者實作
    /// </summary>
    public AuthorizationProvider Provider { get; set; }

    /// <summary>
    /// 初始業者認證
    /// </summary>
    public BusinessAuthorization()
    {
    }

    public BusinessAuthorization(JsonList Base) : base()
    {
        if (Base != null)
        {
            Load(Base);
        }
    }

    /// <summary>
    /// Requires Provider to be set, which BusinessAuthorizations.Add does. A standalone instance
    /// with no provider throws here.
    /// </summary>
    public string GetRequestURL()
    {
        return Provider.GetRequestURL(this);
    }

    public UserInfo GetUserInfo(AdvUser User, RunOption RunOption, JsonList BaseDetail, out ActionMessage message)
    {
        // The sign-in flow needs a non-empty "Code". Without it an Alert naming the missing "Code"
        // column is returned.
        if (!BaseDetail.IsNullOrEmpty("Code"))
        {
            // The code counts only with the state that this session's sign-in link carried
            // (BusinessAuthorizations.ToData); a code from another browser's sign-in is refused.
            if (BaseDetail.IsNullOrEmpty("state") || BaseDetail.Get("state") != RunOption.Page.Context.Session.GetString("OAuthState"))
            {
                message = new ActionMessage(ResultType.Alert, Messages.ErrorNotEqualKey, "state");
                return null;
            }
            // The code is exchanged for an access token first. An empty token ends the flow with
            // null, and the message comes from the provider.
            string AccessToken = Provider.GetAccessToken(User, RunOption, this, BaseDetail.Get("Code"), out message);
            if (!string.IsNullOrEmpty(AccessToken))
            {
                UserInfo UserInfo = Provider.GetUserInfo(User, RunOption, AccessToken, out message);
                if (UserInfo != null)
                {
                    // Users from an outside provider are named by their email (as a mobile
                    // registration is by its number), placed under the configured parent and
                    // marked active with a confirmed email.
                    UserInfo.UserName = UserInfo.UserEmail;
                    UserInfo.ParentId = AuthorizationParentId;
                    UserInfo.UserActive = true;
                    UserInfo.UserConfirmEmail = true;
                }
                return UserInfo;
            }
            return null;
        }
        message = new ActionMessage(ResultType.Alert, Messages.ErrorEnoughColumn, "Code");
        return null;
    }
}

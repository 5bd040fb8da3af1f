/*
 * Carries out the authorization-code sign-in for Yahoo. GetRequestURL gives the browser address,
 * GetAccessToken trades the returned code for a token, and GetUserInfo reads the profile with that
 * token. Each method looks up its own setting when called, so a changed setting takes effect on
 * the next call without rebuilding the provider. Each web call runs in a fresh AdvWeb that is
 * disposed before return.
 */
using System;
/// <summary>
/// Registered under "yahoo" in Authorizations.Initial. Its endpoints are replaced by the settings
/// OAuthYahooAuthUrl, OAuthYahooTokenUrl and OAuthYahooInfoUrl.
/// </summary>
internal class AuthorizationYahoo : AuthorizationProvider
{
	public AuthorizationYahoo()
	{
		Name = "yahoo";
		Icon = "/images/yahoo.png";
		_authURL = "https://api.login.yahoo.com/oauth2/request_auth";
		_tokenURL = "https://api.login.yahoo.com/oauth2/get_token";
		_InfoURL = "https://api.login.yahoo.com/openid/v1/userinfo";
	}

	public override string GetAccessToken(AdvUser User, RunOption RunOption, BaseAuthorization Base, string Code, out ActionMessage Message)
	{
		QueryParams Query = new QueryParams();
		Query.Add("client_id", Base.ClientId);
		Query.Add("client_secret", Base.ClientSecret);
		Query.Add("redirect_uri", Base.RedirectURL);
		Query.Add("grant_type", "authorization_code");
		Query.Add("code", Code);
		using (AdvWeb web = new AdvWeb())
		{
			// The token setting is read on every call. The code and secret go as request content,
			// and a failed load within the 120-second timeout returns null with Message from the
			// result.
			WebResult result = web.Load(User, RunOption, new Uri(Setting("OAuthYahooTokenUrl", _tokenURL)), UltraUrl.Create(Query, ""), TimeSpan.FromSeconds(120), new JsonObject());
			if (result.ResultType != ResultType.Success)
			{
				Message = new ActionMessage(result);
				return null;
			}
			Json Rows = JsonParser.ParserJson(result.Content.ToString(), User.NumberFormat(RunOption), out Message);
			if (Rows == null)
				return null;
			// A parsed reply without access_token returns null, with Message as the parser set it.
			return Rows["access_token"]?.ToString();
		}
	}

	public override string GetRequestURL(BaseAuthorization Base)
	{
		QueryParams Query = new QueryParams();
		Query.Add("client_id", Base.ClientId);
		Query.Add("redirect_uri", Base.RedirectURL);
		Query.Add("response_type", "code");
		Query.Add("scope", "email profile");
		// For example, with the setting empty the result is the constructor's request_auth address
		// followed by "?" and the four query pairs.
		return Setting("OAuthYahooAuthUrl", _authURL) + UltraUrl.Create(Query, "?");
	}

	public override UserInfo GetUserInfo(AdvUser User, RunOption RunOption, string AccessToken, out ActionMessage Message)
	{
		using (AdvWeb web = new AdvWeb())
		{
			web.Header.Add("Authorization", "Bearer " + AccessToken);
			WebResult result = web.Load(User, RunOption, new Uri(Setting("OAuthYahooInfoUrl", _InfoURL)), "", TimeSpan.FromSeconds(120), new JsonObject());
			if (result.ResultType != ResultType.Success)
			{
				Message = new ActionMessage(result);
				return null;
			}
			// Replaced by the parser's out Message on the next line.
			Message = new ActionMessage(ResultType.Success, Messages.Success);
			using (Json Rows = JsonParser.ParserJson(result.Content.ToString(), User.NumberFormat(RunOption), out Message))
			{
				// A null or empty parse result ends here, so no UserInfo is returned.
				if (Rows == null || Rows.Count == 0)
					return null;
				
				if (Rows != null && Rows != null)
				{
					UserInfo Info = new UserInfo();
					// Missing keys leave the matching UserInfo properties at their defaults.
					if (Rows["email"] != null)
						Info.UserEmail = Rows["email"].ToString();
					if (Rows["given_name"] != null)
						Info.FirstName = Rows["given_name"].ToString();
					if (Rows["family_name"] != null)
						Info.LastName = Rows["family_name"].ToString();
					if (Rows["picture"] != null)
						Info.UserImage = Rows["picture"].ToString();
					return Info;
				}
			}
		}
			return null;
	}
}

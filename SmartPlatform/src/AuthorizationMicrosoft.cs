/*
 * Runs the authorization-code sign-in under the name "microsoft", but its constructor sets the
 * Yahoo icon and the Yahoo sign-in, token and userinfo endpoints. These methods read the addresses
 * straight from the fields, so no setting can replace them. The caller uses GetRequestURL, then
 * GetAccessToken with the returned code, then GetUserInfo with the token. Each network call opens
 * its own AdvWeb and disposes it before returning.
 */
using System;

public class AuthorizationMicrosoft : AuthorizationProvider
{
	public AuthorizationMicrosoft()
	{
		Name = "microsoft";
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
			// The code and client secret go as request content to the fixed token address, with a
			// 120-second timeout. A failed load returns null and sets Message from the result.
			WebResult result = web.Load(User, RunOption, new Uri(_tokenURL), UltraUrl.Create(Query, ""), TimeSpan.FromSeconds(120), new JsonObject());
			if (result.ResultType != ResultType.Success)
			{
				Message = new ActionMessage(result);
				return null;
			}
			Json Rows = JsonParser.ParserJson(result.Content.ToString(), User.NumberFormat(RunOption), out Message);
			if (Rows == null)
				return null;
			// A null return here can come with a Message that does not report an error, when the
			// JSON lacks access_token.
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
		// The query is appended with a "?" prefix, giving the sign-in address plus client_id,
		// redirect_uri, response_type=code and scope=email profile.
		return _authURL + UltraUrl.Create(Query, "?");
	}

	public override UserInfo GetUserInfo(AdvUser User, RunOption RunOption, string AccessToken, out ActionMessage Message)
	{
		using (AdvWeb web = new AdvWeb())
		{
			web.Header.Add("Authorization", "Bearer " + AccessToken);
			WebResult result = web.Load(User, RunOption, new Uri(_InfoURL), "", TimeSpan.FromSeconds(120), new JsonObject());
			if (result.ResultType != ResultType.Success)
			{
				Message = new ActionMessage(result);
				return null;
			}
			// The parser's out Message replaces this value on the next line.
			Message = new ActionMessage(ResultType.Success, Messages.Success);
			using (Json Rows = JsonParser.ParserJson(result.Content.ToString(), User.NumberFormat(RunOption), out Message))
			{
				// Both a parse failure and an empty object end here with no UserInfo.
				if (Rows == null || Rows.Count == 0)
					return null;
				;
				if (Rows != null && Rows != null)
				{
					UserInfo Info = new UserInfo();
					// Each property is set only when the reply has its key.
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

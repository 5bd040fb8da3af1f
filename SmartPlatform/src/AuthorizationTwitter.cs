/*
 * Runs the authorization-code sign-in under the name "Twitter", against the endpoints on the
 * api.login.Twitter.com host set in the constructor. The addresses come straight from the fields,
 * with no setting lookup. The caller first sends the user to GetRequestURL, then exchanges the
 * returned code in GetAccessToken, then passes that token to GetUserInfo. Each network call uses
 * its own AdvWeb, disposed before returning.
 */
using System;

public class AuthorizationTwitter : AuthorizationProvider
{
	public AuthorizationTwitter()
	{
		Name = "Twitter";
		Icon = "/images/Twitter.png";
		_authURL = "https://api.login.Twitter.com/oauth2/request_auth";
		_tokenURL = "https://api.login.Twitter.com/oauth2/get_token";
		_InfoURL = "https://api.login.Twitter.com/openid/v1/userinfo";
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
			// The grant parameters are sent as the request content to the token address, waiting
			// at most 120 seconds. A non-success result becomes a null token, with Message built
			// from it.
			WebResult result = web.Load(User, RunOption, new Uri(_tokenURL), UltraUrl.Create(Query, ""), TimeSpan.FromSeconds(120), new JsonObject());
			if (result.ResultType != ResultType.Success)
			{
				Message = new ActionMessage(result);
				return null;
			}
			Json Rows = JsonParser.ParserJson(result.Content.ToString(), User.NumberFormat(RunOption), out Message);
			if (Rows == null)
				return null;
			// A reply missing access_token gives null while Message keeps the parser's value.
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
		// A "?" prefix joins the query to the sign-in address, so the browser receives client_id,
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
			// This Message is overwritten by the parser's out argument just below.
			Message = new ActionMessage(ResultType.Success, Messages.Success);
			using (Json Rows = JsonParser.ParserJson(result.Content.ToString(), User.NumberFormat(RunOption), out Message))
			{
				// A parse failure or an empty object returns null instead of a partly filled
				// UserInfo.
				if (Rows == null || Rows.Count == 0)
					return null;
				;
				if (Rows != null && Rows != null)
				{
					UserInfo Info = new UserInfo();
					// The email, given_name, family_name and picture keys are each copied only
					// when present.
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

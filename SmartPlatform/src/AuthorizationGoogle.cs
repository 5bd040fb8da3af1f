/*
 * Implements the three authorization-code steps for Google. GetRequestURL builds the browser
 * sign-in address, GetAccessToken posts the returned code with the client secret to the token
 * endpoint, and GetUserInfo sends that token as a Bearer header to read the email, names and
 * picture. The methods share no state, so the caller carries the code and then the token from one
 * call to the next.
 */
using System;

/// <summary>
/// Builds the authorization-code sign-in flow against the Google endpoints set in the constructor,
/// each replaced by its setting (OAuthGoogleAuthUrl, OAuthGoogleTokenUrl, OAuthGoogleInfoUrl).
/// Each call opens its own AdvWeb and disposes it before returning.
/// </summary>
public class AuthorizationGoogle : AuthorizationProvider
{
	public AuthorizationGoogle()
	{
		Name = "google";
		Icon = "/images/google.png";
		_authURL = "https://accounts.google.com/o/oauth2/v2/auth";
		_tokenURL = "https://oauth2.googleapis.com/token";
		_InfoURL = "https://www.googleapis.com/oauth2/v2/userinfo";
	}

	public override string GetRequestURL(BaseAuthorization Base)
	{
		QueryParams Query = new QueryParams();
		Query.Add("client_id", Base.ClientId);
		Query.Add("redirect_uri", Base.RedirectURL);
		Query.Add("response_type", "code");
		Query.Add("scope", "email profile");
		// The "?" prefix makes the result the sign-in address followed by
		// ?client_id=…&redirect_uri=…&response_type=code&scope=email profile.
		return Setting("OAuthGoogleAuthUrl", _authURL) + UltraUrl.Create(Query, "?");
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
			// The query built above goes as the request content rather than in the URL. The call
			// waits up to 120 seconds, and any non-success result returns a null token with
			// Message built from that result.
			WebResult result = web.Load(User, RunOption, new Uri(Setting("OAuthGoogleTokenUrl", _tokenURL)), UltraUrl.Create(Query, ""), TimeSpan.FromSeconds(120), new JsonObject());
			if (result.ResultType != ResultType.Success)
			{
				Message = new ActionMessage(result);
				return null;
			}
			Json Rows = JsonParser.ParserJson(result.Content.ToString(), User.NumberFormat(RunOption), out Message);
			if (Rows == null)
				return null;
			// A reply without access_token still returns null, with Message left as the parser set
			// it.
			return Rows["access_token"]?.ToString();
		}
	}

	public override UserInfo GetUserInfo(AdvUser User, RunOption RunOption, string AccessToken, out ActionMessage Message)
	{
		using (AdvWeb web = new AdvWeb())
		{
			web.Header.Add("Authorization", "Bearer " + AccessToken);
			WebResult result = web.Load(User, RunOption, new Uri(Setting("OAuthGoogleInfoUrl", _InfoURL)), "", TimeSpan.FromSeconds(120), new JsonObject());
			if (result.ResultType != ResultType.Success)
			{
				Message = new ActionMessage(result);
				return null;
			}
			// The parser's out Message on the next line overwrites this value, so the parser
			// decides what the caller finally sees.
			Message = new ActionMessage(ResultType.Success, Messages.Success);
			using (Json Rows = JsonParser.ParserJson(result.Content.ToString(), User.NumberFormat(RunOption), out Message))
			{
				// An empty JSON object also returns null, with Message as the parser left it.
				if (Rows == null || Rows.Count == 0)
					return null;
				;
				if (Rows != null && Rows != null)
				{
					UserInfo Info = new UserInfo();
					// Each field is copied only when the key is present; a missing key leaves that
					// UserInfo property at its default.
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

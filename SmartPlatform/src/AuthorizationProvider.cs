using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base for one outside sign-in service. Subclasses set Name, Icon and the three endpoint URLs in
/// their constructor; a setting named for each address (Setting) replaces it.
/// </summary>
public abstract class AuthorizationProvider
{
	protected string _authURL;
	protected string _tokenURL;
	protected string _InfoURL;
	protected AuthorizationProvider()
	{
		// This is a base class.  It shouldn't do anything.
	}

	/// <summary>
	/// The address in the setting SettingName (e.g. OAuthGoogleTokenUrl), read from the database
	/// settings first, then from appSettings.json; without it Address, the provider's own.
	/// </summary>
	protected static string Setting(string SettingName, string Address)
	{
		string Value = Application.GetSetting(SettingName);
		return Value != "" ? Value : Address;
	}

	public abstract string GetRequestURL(BaseAuthorization Base);

	/// <summary>
	/// Implementations return null on failure and describe it in Message.
	/// </summary>
	public abstract string GetAccessToken(AdvUser User, RunOption RunOption, BaseAuthorization Base, string Code, out ActionMessage Message);

	public abstract UserInfo GetUserInfo(AdvUser User, RunOption RunOption, string AccessToken, out ActionMessage Message);

	public string Name { get; set; }

	public string Icon { get; set;    }
}

/// <summary>
/// Process-wide registry of providers keyed by name. The dictionary has no locking, so Add is meant
/// for startup.
/// </summary>
public static class Authorizations
{
	private static Dictionary<string, AuthorizationProvider> Items = new Dictionary<string, AuthorizationProvider>();

	public static void Initial()
	{
		Add("google", new AuthorizationGoogle());
		Add("yahoo", new AuthorizationYahoo());

	}

	/// <summary>
	/// A duplicate key is ignored, so the first registration wins.
	/// </summary>
	public static void Add(string Prodiver, AuthorizationProvider Action)
	{
		if (!Items.ContainsKey(Prodiver))
		{
			Items.Add(Prodiver, Action);
		}
	}

	/// <summary>
	/// Returns null for an unknown name instead of throwing.
	/// </summary>
	public static AuthorizationProvider Get(string Prodiver)
	{
		if (Items.ContainsKey(Prodiver))
			return Items[Prodiver];
		return null;
	}

	/// <summary>
	/// Lists providers sorted by Name for display. A failure is logged and reported through
	/// SqlResult rather than thrown.
	/// </summary>
	public static AdvData ToData(AdvUser User, RunOption RunOption)
	{
		var Data = new AdvData();
		try
		{
			foreach (var item in Items.Values.ToList().OrderBy(i => i.Name).ToList())
			{
				var rec = new AdvDataRow();
				rec.Add("Name", item.Name);
				rec.Add("Icon", User.GetIcon(RunOption, item.Icon));
				Data.Table.Add(rec);
			}
			Data.SqlResult.ResultType = ResultType.Success;
		}
		catch (Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.None, "", Application.Message(Messages.ErrorConvertData), ex.Message);
			Data.SqlResult = new SqlResult(ResultType.ErrorOnExecuteScript, -1, ex.Message);
		}
		return Data;
	}

}

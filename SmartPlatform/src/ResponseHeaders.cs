/*
 * Collects the HTTP response headers to add and to remove in two shared static collections, built
 * from application settings. Initial first copies each non-empty setting into its static property.
 * It then turns those properties into entries in HeadersToAdd and finally queues Server,
 * X-Powered-By and X-Aspnet-Version in HeadersToRemove. AddHeader and AddRemove are public, so
 * other code can add to either collection before or after Initial, and AddHeader replaces an
 * existing value.
 */
using System;
using System.Text;
using System.Net.Security;
using System.Net.Sockets;
using System.Linq;
using System.Collections.Generic;
using System.Web;
using System.Net.Http;
using System.Security.Principal;
using System.Text.Encodings.Web;
using System.Xml.Serialization;
using Microsoft.Win32.SafeHandles;
using Microsoft.Data.SqlClient;
using System.Data.Odbc;
using System.Management;
using Microsoft.IdentityModel.Tokens;

public static class ResponseHeaders
{
	public static string X_XSS_Protection { get; set; }

	public static string X_Frame_Options { get; set; }

	public static bool? X_Content_Type_Options { get; set; }

	public static bool? Is_Content_Security_Policy { get; set; }

	public static string Content_Security_Policy { get; set; }

	public static string Access_Control_Allow_Origin { get; set; }

	public static string Access_Control_Allow_Headers { get; set; }

	public static string Access_Control_Allow_Methods { get; set; }

	public static string Access_Control_Allow_Credentials { get; set; }

	public static string Strict_Transport_Security { get; set; }

	public static string referrer_policy { get; set; }

	public static string Permissions_policy { get; set; }

	/// <summary>
	/// Keys compare case-insensitively, so "X-Frame-Options" and "x-frame-options" are the same
	/// entry and the later AddHeader value wins.
	/// </summary>
	public static Dictionary<string, string> HeadersToAdd { set; get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Contains uses the default string comparison, which is case-sensitive, so AddRemove("server")
	/// would add a second entry beside "Server".
	/// </summary>
	public static List<string> HeadersToRemove { set; get; } = new List<string>();

	public static void Initial()
	{
		// A property is only overwritten when its setting has a value; with an empty setting it
		// keeps whatever it held before, including a value set by other code or by an earlier
		// call.
		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppHttpTagXSSProtection))
		{
			X_XSS_Protection = Application.Settings.Get(SettingBase.AppHttpTagXSSProtection).ToString();
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppHttpTagXFrame))
		{
			X_Frame_Options = Application.Settings.Get(SettingBase.AppHttpTagXFrame).ToString();
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppHttpTagXContent))
		{
			// These two settings are read as booleans through Code.CheckBoolean; only a true
			// result later adds a header, and false or unset both add nothing.
			X_Content_Type_Options = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppHttpTagXContent).ToString());
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppHttpTagContentSecurity))
		{
			Is_Content_Security_Policy = Code.CheckBoolean(Application.Settings.Get(SettingBase.AppHttpTagContentSecurity).ToString());
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppHttpTagContentSecurityPolicy))
		{
			Content_Security_Policy = Application.Settings.Get(SettingBase.AppHttpTagContentSecurityPolicy).ToString();
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppAccessControlAllowOrigin))
		{
			Access_Control_Allow_Origin = Application.Settings.Get(SettingBase.AppAccessControlAllowOrigin).ToString();
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppAccessControlAllowHeaders))
		{
			Access_Control_Allow_Headers = Application.Settings.Get(SettingBase.AppAccessControlAllowHeaders).ToString();
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppAccessControlAllowMethods))
		{
			Access_Control_Allow_Methods = Application.Settings.Get(SettingBase.AppAccessControlAllowMethods).ToString();
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppStrictTransportSecurity))
		{
			Strict_Transport_Security = Application.Settings.Get(SettingBase.AppStrictTransportSecurity).ToString();
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppReferrerPolicy))
		{
			referrer_policy = Application.Settings.Get(SettingBase.AppReferrerPolicy).ToString();
		}

		if (!Application.Settings.IsNullOrEmpty(SettingBase.AppPermissionsPolicy))
		{
			Permissions_policy = Application.Settings.Get(SettingBase.AppPermissionsPolicy).ToString();
		}

		// Headers are only added for non-empty values, so an unset setting adds no entry at all
		// rather than an empty one.
		if (!string.IsNullOrEmpty(X_XSS_Protection))
		{
			AddHeader("X-XSS-Protection", X_XSS_Protection);
		}

		if (!string.IsNullOrEmpty(X_Frame_Options))
		{
			AddHeader("X-Frame-Options", X_Frame_Options);
		}

		if (X_Content_Type_Options == true)
		{
			// The setting only switches this header on; its value is always the fixed token
			// nosniff.
			AddHeader("X-Content-Type-Options", "nosniff");
		}

		// Vary is always added: Accept-Encoding when response compression is on, and User-Agent
		// otherwise.
		if (Application.ResponseCompress)
		{
			AddHeader("Vary", "Accept-Encoding");
		}
		else
		{
			AddHeader("Vary", "User-Agent");
		}

		// A configured policy text takes precedence; without one, the fallback default-src lists
		// https: when SecurityProtocol is High and http: otherwise. If Is_Content_Security_Policy
		// is not true, no policy header is added even when Content_Security_Policy is set.
		if (Is_Content_Security_Policy == true)
		{
			if (!string.IsNullOrEmpty(Content_Security_Policy))
			{
				AddHeader("Content-Security-Policy", Content_Security_Policy);
			}
			else
			{
				if (Application.SecurityProtocol == SecurityProtocol.High)
				{
					AddHeader("Content-Security-Policy", "default-src https: data: 'unsafe-inline' 'unsafe-eval'");
				}
				else
				{
					AddHeader("Content-Security-Policy", "default-src http: data: 'unsafe-inline' 'unsafe-eval'");
				}
			}
		}

		if (!string.IsNullOrEmpty(Access_Control_Allow_Origin))
		{
			AddHeader("Access-Control-Allow-Origin", Access_Control_Allow_Origin);
		}

		if (!string.IsNullOrEmpty(Access_Control_Allow_Headers))
		{
			AddHeader("Access-Control-Allow-Headers", Access_Control_Allow_Headers);
		}

		if (!string.IsNullOrEmpty(Access_Control_Allow_Methods))
		{
			AddHeader("Access-Control-Allow-Methods", Access_Control_Allow_Methods);
		}

		if (!string.IsNullOrEmpty(Strict_Transport_Security))
		{
			AddHeader("Strict-Transport-Security", Strict_Transport_Security);
		}

		if (!string.IsNullOrEmpty(referrer_policy))
		{
			// These two header names are written in lower case; since HeadersToAdd ignores case, a
			// later AddHeader with the mixed-case name updates the same entry.
			AddHeader("referrer-policy", referrer_policy);
		}

		if (!string.IsNullOrEmpty(Permissions_policy))
		{
			AddHeader("permissions-policy", Permissions_policy);
		}

		// Removals are deduplicated, so calling Initial again does not grow HeadersToRemove.
		AddRemove("Server");
		AddRemove("X-Powered-By");
		AddRemove("X-Aspnet-Version");
	}

	public static void AddHeader(string Key, string Value)
	{
		if (!HeadersToAdd.ContainsKey(Key))
		{
			HeadersToAdd.Add(Key, Value);
		}
		else
		{
			HeadersToAdd[Key] = Value;
		}
	}

	public static void AddRemove(string Item)
	{
		if (!HeadersToRemove.Contains(Item))
		{
			HeadersToRemove.Add(Item);
		}
	}
}

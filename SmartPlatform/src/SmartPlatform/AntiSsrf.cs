using System;
using System.Net;
using System.Net.Sockets;

namespace SmartPlatform
{
    public static class AntiSsrf
    {
        /// <summary>
        /// Checks the scheme first, then the host, and returns as soon as one fails, with the
        /// message "Anti SSRF".
        /// </summary>
        public static Boolean Check(Uri URL, out ActionMessage Message)
        {
            if (!(URL.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase) ||
                  URL.Scheme.Equals("http", StringComparison.OrdinalIgnoreCase)))
            {
                Message = new ActionMessage(ResultType.PermissionError
                                    , Messages.Error
                                    , "Anti SSRF"
                                    , null);
                return false;
            }
            // The two literal hosts are refused even if a setting points at them, while other
            // internal hosts can still pass through IsSetting. IsSetting runs only after
            // IsInternal has found an internal address.
            if (URL.Host.Equals("127.0.0.1", StringComparison.OrdinalIgnoreCase) ||
                  URL.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                  (IsInternal(URL) && !IsSetting(URL)))
            {
                Message = new ActionMessage(ResultType.PermissionError
                                   , Messages.Error
                                   , "Anti SSRF"
                                   , null);
                return false;
            }
            Message = null;
            return true;
        }

        /// <summary>
        /// True when the host is, or its name resolves to, an address of this machine (127/8, ::1,
        /// 0/8), of a private network (10/8, 172.16/12, 192.168/16, fc00::/7) or a link-local one
        /// (169.254/16, fe80::/10). A name that does not resolve is left to the request, which
        /// fails on it.
        /// </summary>
        private static Boolean IsInternal(Uri URL)
        {
            IPAddress[] Addresses;
            try
            {
                Addresses = Dns.GetHostAddresses(URL.DnsSafeHost);
            }
            catch (Exception)
            {
                return false;
            }
            foreach (IPAddress Item in Addresses)
            {
                IPAddress Address = Item.IsIPv4MappedToIPv6 ? Item.MapToIPv4() : Item;
                Byte[] Bytes = Address.GetAddressBytes();
                // The 172 test keeps the top four bits of the second byte: 172.31 gives 31 & 0xF0
                // = 16 and counts as internal, while 172.32 gives 32 and does not. One internal
                // address among all those resolved is enough.
                if (IPAddress.IsLoopback(Address) || Address.IsIPv6LinkLocal || Address.IsIPv6SiteLocal || Address.IsIPv6UniqueLocal || Address.Equals(IPAddress.IPv6Any) ||
                    (Address.AddressFamily == AddressFamily.InterNetwork &&
                     (Bytes[0] == 0 || Bytes[0] == 10 || (Bytes[0] == 172 && (Bytes[1] & 0xF0) == 16) || (Bytes[0] == 192 && Bytes[1] == 168) || (Bytes[0] == 169 && Bytes[1] == 254))))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a setting (the database's or appSettings.json) holds an address with the same
        /// scheme, host and port, such as SmsZenmerioUrl or WebSiteApp: a service the administrator
        /// set may live on such an address.
        /// </summary>
        private static Boolean IsSetting(Uri URL)
        {
            // Database settings are searched before appSettings.json, and a null collection is
            // skipped.
            foreach (ApplicationSettings Settings in new[] { Application.Settings, Application.AppSettings })
            {
                if (Settings == null)
                {
                    continue;
                }
                foreach (ApplicationSetting Setting in Settings)
                {
                    if (Uri.TryCreate(Setting.SettingValue, UriKind.Absolute, out Uri Address) &&
                        Uri.Compare(URL, Address, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// URL keeps the parsed Uri even when the checks refuse it, and is null when parsing fails.
        /// </summary>
        public static Boolean Check(String UriString, out Uri URL, out ActionMessage Message)
        {
            try
            {
                if (Uri.TryCreate(UriString, UriKind.Absolute, out URL))
                {
                    return Check(URL, out Message);
                }
                else
                {
                    // A relative or malformed string ends here with the message "Url not Valid".
                    Message = new ActionMessage(ResultType.PermissionError
                       , Messages.Error
                       , "Url not Valid"
                       , null);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown while checking is reported as a PermissionError carrying
                // the exception's message, and URL is set to null.
                Message = new ActionMessage(ResultType.PermissionError
                   , Messages.Error
                   , ex.Message
                   , null);
                URL = null;
                return false;
            }
        }
    }
}

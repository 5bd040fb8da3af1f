using System;

namespace SmartPlatform
{
    public static class AntiSsrf
    {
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
            // Only these two exact host strings are compared; no other form of a host is resolved
            // or inspected.
            if (URL.Host.Equals("127.0.0.1", StringComparison.OrdinalIgnoreCase) ||
                  URL.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase))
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

        public static Boolean Check(String UriString, out Uri URL, out ActionMessage Message)
        {
            try
            {
                // Only absolute URIs are accepted; relative or malformed strings give the "Url not
                // Valid" message.
                if (Uri.TryCreate(UriString, UriKind.Absolute, out URL))
                {
                    return Check(URL, out Message);
                }
                else
                {
                    Message = new ActionMessage(ResultType.PermissionError
                       , Messages.Error
                       , "Url not Valid"
                       , null);
                    return false;
                }
            }
            catch (Exception ex)
            {
                Message = new ActionMessage(ResultType.PermissionError
                   , Messages.Error
                   , ex.Message
                   , null);
                // URL is reset so that both out parameters are assigned on the exception path.
                URL = null;
                return false;
            }
        }
    }
}

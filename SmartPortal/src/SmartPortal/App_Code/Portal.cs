/*
 * Sets process-wide application defaults at startup according to a PortalType. Initial picks one
 * of two setup methods; each writes to the shared Application and PlatformDefault state and
 * returns true. The SmartPortal setup sets the application code and a single watermark. The other
 * setup sets the same application code plus site addresses, lock and support checks, a platform
 * code and a PublicKey app setting.
 */
namespace SmartPortal.App_Code
{
    public class PortalDefault
    {
        public static bool Initial(PortalType PortalType)
        {
            // Only PortalType.SmartPortal takes the first branch; every other enum value goes to
            // the second setup.
            if (PortalType == PortalType.SmartPortal)
            {
                return SmartPortal();
            }
            return Zenmerio();
        }

        public static bool SmartPortal()
        {
            Application.ApplicationInfo.ApplicationCode = "6FB0308F-76DA-42E7-BB21-5F57A4B71B64";

            // A new collection replaces any earlier one, so calling this twice still leaves
            // exactly one watermark.
            Application.WaterMarks = new ApplicationWaterMarks();
            var WaterMark = new ApplicationWaterMark("Smartportal");
            WaterMark.Value = new AdvObjectPart("maker-site.example");
            Application.WaterMarks.Add(WaterMark);

            return true;
        }

        public static bool Zenmerio()
        {
            Application.ApplicationInfo.ApplicationCode = "6FB0308F-76DA-42E7-BB21-5F57A4B71B64";

            PlatformDefault.WebSite = "https://www.vendor-site.example/";
            PlatformDefault.WebSiteApp = "https://apps.vendor-site.example/";
            PlatformDefault.WebSiteSupport = "https://support.vendor-site.example";

            PlatformDefault.CheckLock = true;
            PlatformDefault.CheckSupport = true;

            global::Platform.PlatformCode = "a7bb3b17-93e6-444a-a9ec-5bf61c17a00e";

            Application.AppSettings.AddReplace("PublicKey", "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEA/I/2binrl+dPv1S4Uvum8EJRvKjTWmZCP9GhbbQflV2Zq7MyTRLTit2VMyALTlUPx8mX8ZkbR4b7kOAYUip6DIgcgS4wTJPQNbKxzKRjVh8nd4FsfCi94VcPrcaqiZlUKOdmSg216o5QZKkWXYnRcc64yWCCDlV/dMrz9jCLCXIpPrX7qImHk7FV5/8FjonPfvjXy7XLwgEZKbwq4i/wILB5XdETP0H8KUlCskbPFjJRgl5aAALUXFUJ/d2VzlyxlPaDg5OKiUEEuEURFFdEdHVZx1aqgR+KaKIjaVyQIJJdI5pJtR/tYkUehSiLLl0ZYN006wJ3y5H9YGW+934TbQIDAQAB");
            return true;
        }
    }

    public enum PortalType
    {
        SmartPortal = 0,
        Zenmerio = 1,
        ZenmerioNoLock = 2
    }
}

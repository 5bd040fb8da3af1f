// The maker's site stand-in, its licence check and support sign-in (see MakerSite.cs).
// Licence: the business and platform Register pages GET //services/apps/?RegKey=<key> and show a 2xx
// JSON body as it is; this stand-in grants no licence, so it refuses every key.
// Support sign-in: UserHandler.LoginSupport posts {BusinessGuid, Username, Password: MD5 upper hex}
// to //Services/Support/Login/ and reads the member "result": MessageType 1 signs in the local user of
// that name, anything else shows result.Message. The users are MakerSite.json's SupportUsers.
using System.Text.Json.Nodes;

namespace MakerSiteStandIn
{
    public sealed partial class MakerSite
    {
        partial void AddSupport()
        {
            Route("/services/apps/", Licence);
            Route("/Services/Support/Login/", SupportLogin);
        }

        private JsonNode Licence(SiteRequest Request)
        {
            return new JsonObject
            {
                ["Status"] = "Refused",
                ["RegKey"] = Request.Query["RegKey"] ?? "",
                ["Message"] = "Not registered: this stand-in for the maker site grants no licence."
            };
        }

        private JsonNode SupportLogin(SiteRequest Request)
        {
            string UserName = (string)Request.Body?["Username"] ?? "", Password = (string)Request.Body?["Password"] ?? "";
            bool Match = false;
            foreach (JsonNode SupportUser in Data["SupportUsers"]?.AsArray() ?? new JsonArray())
                if (string.Equals((string)SupportUser["UserName"], UserName, StringComparison.OrdinalIgnoreCase)
                    && string.Equals((string)SupportUser["Password"], Password, StringComparison.Ordinal))
                    Match = true;
            return new JsonObject
            {
                ["result"] = new JsonObject
                {
                    ["MessageType"] = Match ? "1" : "0",
                    ["Message"] = Match ? "Support user signed in" : "Support sign-in refused: unknown support user or wrong password."
                }
            };
        }
    }
}

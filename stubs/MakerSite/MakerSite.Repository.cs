// The maker's site stand-in: the repository pages' calls for the business, the platform, the
// application and the plugins (/Services/Repository/...), answered from MakerSite.json's
// "Business", "Platform", "Application" and "Plugins". The program sends the codes it matches to
// its own: the business is answered for the BusinessGuid sent, the platform and the application
// only for their own codes, a plugin by its name. Hashes (ModelHash, ObjectHash) are the MD5 of the
// answered model's or object's JSON, as the program hashes its own.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace MakerSiteStandIn
{
    public sealed partial class MakerSite
    {
        partial void AddRepository()
        {
            // A value of the body: an object's member, or (the program's JsonArray bodies are bare
            // arrays of values) the value at its place.
            string Value(SiteRequest Request, string Name, int Index)
            {
                JsonNode Node = Request.Body is JsonArray List ? (Index < List.Count ? List[Index] : null) : Request.Body?[Name];
                return Node?.ToString() ?? "";
            }
            // The platform or the application of the data file, when the code sent is its own.
            JsonObject Own(string Key, string CodeName, string Code) =>
                string.Equals(Data[Key]?[CodeName]?.ToString(), Code, StringComparison.OrdinalIgnoreCase) ? Data[Key].AsObject() : null;
            // A record's fields without its lists.
            JsonObject Fields(JsonObject Record)
            {
                JsonObject Answer = new JsonObject();
                foreach (var Field in Record)
                    if (Field.Value is not JsonArray && Field.Value is not JsonObject)
                        Answer[Field.Key] = Field.Value?.DeepClone();
                return Answer;
            }
            JsonObject Model(JsonNode Item)
            {
                JsonObject Answer = Item.DeepClone().AsObject();
                Answer["ModelHash"] = Hash(Item);
                return Answer;
            }

            Route("/Services/Repository/Business/", Request =>
            {
                JsonObject Business = Data["Business"].DeepClone().AsObject();
                Business["BusinessCode"] = Value(Request, "BusinessGuid", 0);
                return InResult(Business);
            });
            Route("/Services/Repository/Business/platform/", Request =>
            {
                JsonObject Platform = Own("Platform", "PlatformCode", Value(Request, "PlatformCode", 1));
                if (Platform == null)
                    return InResult(new JsonObject { ["Status"] = "Error", ["Message"] = "No platform " + Value(Request, "PlatformCode", 1) });
                JsonObject Answer = Fields(Platform);
                Answer["Status"] = "OK";
                return InResult(Answer);
            });
            Route("/Services/Repository/platform/detail/", Request =>
            {
                JsonObject Platform = Own("Platform", "PlatformCode", Value(Request, "PlatformCode", 0));
                return Platform == null ? null : InResult(Fields(Platform));
            });
            Route("/Services/Repository/platform/file/list/", Request =>
            {
                JsonObject Platform = Own("Platform", "PlatformCode", Value(Request, "PlatformCode", 0));
                if (Platform == null)
                    return null;
                string Type = Value(Request, "FileType", 2);
                return InResult(new JsonObject { ["Files"] = new JsonArray(Platform["Files"].AsArray().Where(File => File["FileType"]?.ToString() == Type).Select(File => File.DeepClone()).ToArray()) });
            });
            Route("/Services/Repository/platform/Plugin/", Request => InResult(new JsonObject { ["Items"] = Data["Plugins"].DeepClone() }));
            Route("/Services/Repository/platform/plugin/detail/", Request =>
            {
                JsonNode Plugin = Data["Plugins"].AsArray().FirstOrDefault(Item => string.Equals(Item["PluginName"]?.ToString(), Value(Request, "PluginName", 4), StringComparison.OrdinalIgnoreCase));
                if (Plugin == null)
                    return null;
                return InResult(new JsonObject { ["PluginCode"] = Value(Request, "PluginCode", 3), ["PluginName"] = Plugin["PluginName"]?.DeepClone(), ["PluginVersion"] = Plugin["PluginVersion"]?.DeepClone() });
            });

            Route("/Services/Repository/Business/Application/", Request =>
            {
                JsonObject Answer = Fields(Data["Application"].AsObject());
                Answer["Status"] = "OK";
                return InResult(Answer);
            });
            Route("/Services/Repository/Application/release/", Request =>
            {
                JsonObject Application = Own("Application", "ApplicationCode", Value(Request, "ApplicationCode", 0));
                if (Application == null)
                    return null;
                // The release: the application's fields and its sections (Settings, Parameters, ...).
                JsonObject Release = Application["Release"].DeepClone().AsObject();
                Release["Application"] = Fields(Application);
                return InResult(new JsonObject { ["Status"] = "ok", ["ReleaseJson"] = Release });
            });
            Route("/Services/Repository/Application/database/list/", Request =>
            {
                JsonObject Application = Own("Application", "ApplicationCode", Value(Request, "ApplicationCode", 0));
                if (Application == null)
                    return null;
                return InResult(new JsonObject { ["Items"] = new JsonArray(Application["Models"].AsArray().Select(Model).ToArray()) });
            });
            Route("/Services/Repository/Application/database/detail/", Request =>
            {
                JsonObject Application = Own("Application", "ApplicationCode", Value(Request, "ApplicationCode", 0));
                JsonNode Found = Application?["Models"].AsArray().FirstOrDefault(Item =>
                    string.Equals(Item["ModelSchema"]?.ToString(), Value(Request, "ModelSchema", 2), StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(Item["ModelName"]?.ToString(), Value(Request, "ModelName", 3), StringComparison.OrdinalIgnoreCase));
                if (Found == null)
                    return InResult(new JsonObject { ["Message"] = "No model " + Value(Request, "ModelSchema", 2) + "." + Value(Request, "ModelName", 3) });
                JsonObject Answer = Model(Found);
                Answer["Message"] = "Ok";
                return InResult(Answer);
            });
            Route("/Services/Repository/Application/Object/list/", Request =>
            {
                JsonObject Application = Own("Application", "ApplicationCode", Value(Request, "ApplicationCode", 0));
                if (Application == null)
                    return null;
                JsonArray Objects = Application["Objects"].AsArray();
                int.TryParse(Value(Request, "PagingCount", 2), out int Count);
                int.TryParse(Value(Request, "PageIndex", 3), out int Page);
                var Items = Objects.Skip(Count * Page).Take(Count > 0 ? Count : Objects.Count).Select(Item => new JsonObject
                {
                    ["ObjectCode"] = Item["Object"]["ObjectCode"]?.DeepClone(),
                    ["ObjectName"] = Item["Object"]["ObjectName"]?.DeepClone(),
                    ["ObjectHash"] = Hash(Item)
                });
                return InResult(new JsonObject { ["ObjectCount"] = Objects.Count, ["Items"] = new JsonArray(Items.ToArray()) });
            });
            Route("/Services/Repository/Application/Object/detail/", Request =>
            {
                JsonObject Application = Own("Application", "ApplicationCode", Value(Request, "ApplicationCode", 0));
                JsonNode Found = Application?["Objects"].AsArray().FirstOrDefault(Item => string.Equals(Item["Object"]["ObjectCode"]?.ToString(), Value(Request, "ObjectCode", 2), StringComparison.OrdinalIgnoreCase));
                return Found == null ? null : InResult(new JsonObject { ["ObjectJson"] = Found.DeepClone() });
            });
        }

        /// <summary>
        /// The MD5 (upper hex) of a model's or object's JSON, as the program hashes its own.
        /// </summary>
        private static string Hash(JsonNode Node)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Node?.ToJsonString() ?? "")));
        }
    }
}

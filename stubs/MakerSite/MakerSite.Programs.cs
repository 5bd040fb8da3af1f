// The maker's site stand-in: the repository's program and task calls (the program list, a
// program's detail, releases, database models, objects and content; the update tasks), answered
// from the data file's "Programs" and "Tasks". A program is found by the ProgramCode the program
// sends (its local program's code); the program list call sends only the BusinessGuid, so it lists
// the data file's programs, whose codes are the local programs' codes (platform/install.json).
using System.Text.Json.Nodes;

namespace MakerSiteStandIn
{
    public sealed partial class MakerSite
    {
        partial void AddPrograms()
        {
            // R/Business/Programs/ ["BusinessGuid"]: Status "OK" and Programs[].
            Route("/Services/Repository/Business/Programs/", Request => InResult(new JsonObject
            {
                ["Status"] = "OK",
                ["Programs"] = new JsonArray(ProgramsData().Select(Program => (JsonNode)ProgramFields(Program, "ProgramCode", "ProgramName", "ProgramTitle", "ProgramIcon", "ProgramVersion")).ToArray())
            }));
            // R/Program/detail/: the program and its release (RepositoryProgram.Get reads
            // ReleaseJson.Program, RepositoryProgram.GetProgram reads Program).
            Route("/Services/Repository/Program/detail/", Request => AnswerFound(FindProgram(Request), Program => new JsonObject
            {
                ["Program"] = ProgramDetails(Program),
                ["ReleaseJson"] = new JsonObject { ["Program"] = ProgramDetails(Program) }
            }));
            // //Services/Repository//Business/Program/Releases/ and /Release/ (the latest).
            Route("/Services/Repository/Business/Program/Releases/", Request => AnswerFound(FindProgram(Request), Program => new JsonObject
            {
                ["Status"] = "ok",
                ["Releases"] = Program["Releases"]?.DeepClone()
            }));
            Route("/Services/Repository/Business/Program/Release/", Request => AnswerFound(FindProgram(Request), Program =>
            {
                JsonObject Release = ProgramList(Program, "Releases").LastOrDefault()?.DeepClone().AsObject() ?? new JsonObject();
                Release["Status"] = "ok";
                return Release;
            }));
            // Database models: the list (Result.Items) and one model by schema and name (Message "Ok").
            Route("/Services/Repository/Program/database/list/", Request => AnswerFound(FindProgram(Request), Program => new JsonObject
            {
                ["Items"] = Program["Models"]?.DeepClone()
            }));
            Route("/Services/Repository/Program/database/detail/", Request => AnswerFound(FindProgram(Request), Program =>
            {
                JsonObject Model = ProgramList(Program, "Models").FirstOrDefault(Item => SameCode(Item["ModelSchema"], Request.Body?["ModelSchema"]) && SameCode(Item["ModelName"], Request.Body?["ModelName"]))?.DeepClone().AsObject();
                if (Model == null)
                    return null;
                Model["Message"] = "Ok";
                return Model;
            }));
            // Objects: a page of the list (ObjectCount, Items[] code, name and hash) and one
            // object's JSON by code (ObjectJson).
            Route("/Services/Repository/Program/object/list/", Request => AnswerFound(FindProgram(Request), Program => new JsonObject
            {
                ["ObjectCount"] = ProgramList(Program, "Objects").Count,
                ["Items"] = new JsonArray(PageOf(ProgramList(Program, "Objects"), Request).Select(Item => (JsonNode)new JsonObject
                {
                    ["ObjectCode"] = Item["ObjectCode"]?.DeepClone(),
                    ["ObjectName"] = Item["ObjectName"]?.DeepClone(),
                    // The hash of the object as the site holds it (MD5 of its JSON).
                    ["ObjectHash"] = Hash(Item["ObjectJson"])
                }).ToArray())
            }));
            Route("/Services/Repository/Program/object/detail/", Request => AnswerFound(FindProgram(Request), Program =>
            {
                JsonNode Object = ProgramList(Program, "Objects").FirstOrDefault(Item => SameCode(Item["ObjectCode"], Request.Body?["ObjectCode"]));
                return Object == null ? null : new JsonObject { ["ObjectJson"] = Object["ObjectJson"].DeepClone() };
            }));
            // Content: a page of the list (Result.Items).
            Route("/Services/Repository/Program/content/list/", Request => AnswerFound(FindProgram(Request), Program => new JsonObject
            {
                ["Items"] = new JsonArray(PageOf(ProgramList(Program, "Contents"), Request).Select(Item => Item.DeepClone()).ToArray())
            }));
            // R/check/: the tasks (Result.Items); R/task/: one task by TaskCode, with its TaskValue.
            Route("/Services/Repository/check/", Request => InResult(new JsonObject
            {
                ["Items"] = new JsonArray(TasksData().Select(Task => (JsonNode)ProgramFields(Task, "TaskCode", "TaskName", "TaskTitle", "TaskType", "TaskProgram", "TaskOption", "TaskAction", "TaskUrl")).ToArray())
            }));
            Route("/Services/Repository/task/", Request => AnswerFound(TasksData().FirstOrDefault(Task => SameCode(Task["TaskCode"], Request.Body?["TaskCode"])), Task =>
            {
                JsonObject Copy = Task.DeepClone().AsObject();
                // A task's value is text (SQL, an object's JSON): JSON in the data file is sent as its text.
                if (Copy["TaskValue"] is JsonObject || Copy["TaskValue"] is JsonArray)
                    Copy["TaskValue"] = Copy["TaskValue"].ToJsonString();
                return Copy;
            }));
        }

        private IEnumerable<JsonObject> ProgramsData()
        {
            return (Data["Programs"] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        private IEnumerable<JsonObject> TasksData()
        {
            return (Data["Tasks"] as JsonArray ?? new JsonArray()).OfType<JsonObject>();
        }

        /// <summary>
        /// The data file's program of the ProgramCode the program sends, or null.
        /// </summary>
        private JsonObject FindProgram(SiteRequest Request)
        {
            return ProgramsData().FirstOrDefault(Program => SameCode(Program["ProgramCode"], Request.Body?["ProgramCode"]));
        }

        private static List<JsonNode> ProgramList(JsonObject Program, string Name)
        {
            return (Program[Name] as JsonArray ?? new JsonArray()).ToList();
        }

        /// <summary>
        /// The program's own fields, without its lists.
        /// </summary>
        private static JsonObject ProgramDetails(JsonObject Program)
        {
            return new JsonObject(Program.Where(Field => Field.Value is not JsonArray).Select(Field => KeyValuePair.Create(Field.Key, Field.Value?.DeepClone())));
        }

        private static JsonObject ProgramFields(JsonNode Item, params string[] Names)
        {
            return new JsonObject(Names.Select(Name => KeyValuePair.Create(Name, Item[Name]?.DeepClone())));
        }

        /// <summary>
        /// One page of a list, by the request's PagingCount and PageIndex (from 0).
        /// </summary>
        private static IEnumerable<JsonNode> PageOf(List<JsonNode> Items, SiteRequest Request)
        {
            int.TryParse(Request.Body?["PagingCount"]?.ToString(), out int Count);
            int.TryParse(Request.Body?["PageIndex"]?.ToString(), out int Index);
            return Count <= 0 ? Items : Items.Skip(Index * Count).Take(Count);
        }

        private static bool SameCode(JsonNode Left, JsonNode Right)
        {
            return Left != null && Right != null && string.Equals(Left.ToString(), Right.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        private static JsonNode InResult(JsonNode Value)
        {
            return new JsonObject { ["Result"] = Value };
        }

        /// <summary>
        /// The answer made from what was found; nothing found (an unknown code) is the site's "Not found".
        /// </summary>
        private static JsonNode AnswerFound(JsonObject Found, Func<JsonObject, JsonNode> Make)
        {
            JsonNode Value = Found == null ? null : Make(Found);
            return Value == null ? null : InResult(Value);
        }
    }
}

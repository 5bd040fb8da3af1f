/*
 * Serves admin-only lookup lists as JSON: dictionary words that match a keyword, objects that
 * match a keyword, and the detail items of one object. Each endpoint first gets the user, page and
 * run option from OpenUser, which runs the same request and page initialisation as ordinary pages,
 * and disposes all three when done. Only a signed-in user in the admin group gets a list, and
 * anyone else gets the access-denied message. Every list entry is built by Entry, so the client
 * always receives objects with text, title and value.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using System.Text.Json;


namespace SmartPlatform.Controllers.Apis
{
    [ApiController]
    [Route("api/[controller]")]
    public class ApiFieldTextController : Controller
    {
        /// <summary>
        /// The request's user, with its session read as every page reads it.
        /// </summary>
        private AdvUser OpenUser(out AdvPage Page, out RunOption RunOption)
        {
            // The caller owns the returned user, page and run option and must dispose them; only
            // the parameters and message created here are disposed on return.
            AdvUser User = new();
            Page = new(HttpContext);
            RunOption = new(Page, "ApiFieldText", ActType.None);
            // Status starts at Initial and passes by reference through request initialisation and
            // then page initialisation, in that order because the page step takes the parameters
            // the request step returns.
            Status Status = Status.Initial;
            using Parameters BaseDetail = Application.Request_Initial(User, RunOption, ref Status);
            using ActionMessage Message = Application.Page_Initial(User, RunOption, Page.Path(RunOption).ToLower(), BaseDetail, ref Status);
            return User;
        }

        /// <summary>
        /// One entry of a list answer: the shown text, the name and the value.
        /// </summary>
        private static object Entry(string Text, string Name, string Value)
        {
            // Slashes in the text become " > ", so an id "a/b" named "Box" shows as "a > b(Box)",
            // while title and value keep the raw name and id.
            return new { text = Text, title = Name, value = Value };
        }

        [Route("dictionarys")]
        public async System.Threading.Tasks.Task dictionarys(string keyword = "", string filter = "")
        {
            AdvUser User = OpenUser(out AdvPage Page, out RunOption RunOption);
            using (Page) using (RunOption) using (User)
            {
                if (User.CheckLogin(RunOption) && User.IsAdminGroup)
                {
                    List<object> List = new();
                    keyword ??= string.Empty;
                    if (User.Language?.Words != null)
                    {
                        // Up to 20 matching words are listed.
                        foreach (string DictionaryId in User.Language.Words)
                        {
                            if (List.Count >= 20)
                                break;
                            string DictionaryName = User.Language.GetString(DictionaryId);
                            // A numeric keyword such as "12" matches only ids that contain it,
                            // case-sensitively, and any other keyword matches the translated name
                            // or the id, ignoring case. An empty keyword fails the parse and
                            // matches every word, so the first 20 are returned.
                            if (ulong.TryParse(keyword, out ulong Value))
                            {
                                if ((DictionaryId.Contains(keyword)))
                                {
                                    List.Add(Entry((DictionaryId + "(" + DictionaryName + ")").Replace("/", " > "), DictionaryName, DictionaryId));
                                }
                                continue;
                            }

                            if (DictionaryName.ToUpper().Contains(keyword.ToUpper()) || DictionaryId.Contains(keyword, StringComparison.OrdinalIgnoreCase))
                            {
                                List.Add(Entry((DictionaryId + "(" + DictionaryName + ")").Replace("/", " > "), DictionaryName, DictionaryId));
                            }
                        }
                    }
                    await Response.WriteAsync(JsonSerializer.Serialize(List));
                    return;
                }

                // Reached when the user is not signed in or is not in the admin group.
                await Response.WriteAsync(User.Message(Messages.AccessDenied));
            }
        }

        [Route("objects")]
        public async System.Threading.Tasks.Task Objects(string keyword = "", string filter = "")
        {
            AdvUser User = OpenUser(out AdvPage Page, out RunOption RunOption);
            using (Page) using (RunOption) using (User)
            {
                if (User.CheckLogin(RunOption) && User.IsAdminGroup)
                {
                    List<object> List = new();
                    using (AdvData Data = ObjectHandler.Search(User, RunOption, keyword))
                    {
                        // A null search result gives an empty list, and reading stops after 20
                        // rows even if more matched.
                        while (Data != null && List.Count < 20 && Data.Read())
                        {
                            string ObjectId = Data["ObjectId"]?.ToString() ?? string.Empty;
                            // Without a language the stored name is shown as it is; otherwise it
                            // is translated.
                            string ObjectName = User.Language == null ? Data["ObjectName"]?.ToString() : User.Language.GetString(Data["ObjectName"]?.ToString());
                            List.Add(Entry((ObjectId + "(" + ObjectName + ")").Replace("/", " > "), ObjectName, ObjectId));
                        }
                    }
                    await Response.WriteAsync(JsonSerializer.Serialize(List));
                    return;
                }

                await Response.WriteAsync(User.Message(Messages.AccessDenied));
            }
        }

        [Route("items")]
        public async System.Threading.Tasks.Task Items(int Id)
        {
            AdvUser User = OpenUser(out AdvPage Page, out RunOption RunOption);
            using (Page) using (RunOption) using (User)
            {
                if (User.CheckLogin(RunOption) && User.IsAdminGroup)
                {
                    List<object> List = new();
                    using (AdvData Data = ObjectItemHandler.Loads(User, RunOption, Id))
                    {
                        // Unlike the other lists this one has no row limit, and rows with an empty
                        // detail name are skipped.
                        while (Data != null && Data.Read())
                        {
                            string ItemName = Data["DetailName"]?.ToString();
                            if (!string.IsNullOrEmpty(ItemName))
                            {
                                string ItemId = Data["ObjectDetailId"]?.ToString() ?? string.Empty;
                                string Title = User.Language == null ? ItemName : User.Language.GetString(ItemName);
                                List.Add(Entry((ItemId + "(" + Title + ")").Replace("/", " > "), Title, ItemId));
                            }
                        }
                    }
                    await Response.WriteAsync(JsonSerializer.Serialize(List));
                    return;
                }

                await Response.WriteAsync(User.Message(Messages.AccessDenied));
            }
        }
    }
}

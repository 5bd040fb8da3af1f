using System;
using System.Collections.Generic;
using System.Data.Common;

using Microsoft.AspNetCore.Mvc;


namespace SmartPlatform.Controllers.Apis
{
    [ApiController]
    [Route("api/[controller]")]
    public class ApiFieldTextController : Controller
    {
        [Route("dictionarys")]
        public void dictionarys(string keyword = "", string filter = "")
        {
            AdvUser User = new(this);
            if (User.IsLogin() && User.IsAdmin())
            {
                JsonArray Filter = new(filter);
                WriteAsync(JsonArray.Assembly(() =>
                {
                    int i = 0;

                    JsonArray List = new();

                    foreach (Dictionary Dictionary in Dictionarys.gets())
                    {
                        if (++i <= 20)
                        {
                            if (ulong.TryParse(keyword, out ulong Value))
                            {
                                if ((Dictionary.DictionaryId.ToString().Contains(keyword)))
                                {
                                    List.Append().Value(Dictionary.DictionaryId + "(" + Dictionary.DictionaryName.To(User.Language) + ")".Replace("/", " > "), Dictionary.DictionaryName.To(User.Language), Dictionary.DictionaryId.ToString());
                                }
                                continue;
                            }

                            if (Dictionary.DictionaryName.To(User.Language).ToUpper().Contains(keyword.ToUpper()) || Dictionary.DictionaryId.ToString().Contains(keyword))
                            {
                                List.Append().Value(Dictionary.DictionaryId + "(" + Dictionary.DictionaryName.To(User.Language) + ")".Replace("/", " > "), Dictionary.DictionaryName.To(User.Language), Dictionary.DictionaryId.ToString());
                            }
                        }
                    }
                    return List;
                }));


                return;
            }

            WriteAsync(Apis.Denied(User));
        }

        [Route("objects")]
        public void Objects(string keyword = "", string filter = "")
        {
            AdvUser User = new(this);

            if (User.IsLogin() && User.IsAdmin())
            {
                WriteAsync(JsonArray.Assembly(() =>
                {
                    JsonArray List = new();

                    int i = 0;

                    foreach (Object Object in Application.Objects.gets())
                    {
                        if (++i <= 20)
                        {
                            if ((Object.ObjectName.To(User.Language).Contains(keyword, StringComparison.OrdinalIgnoreCase) || Object.ObjectId.ToString().Contains(keyword)))
                            {
                                List.Append().Value(Object.ObjectId + "(" + Object.ObjectName.To(User.Language) + ")".Replace("/", " > "), Object.ObjectName.To(User.Language), Object.ObjectId.ToString());
                            }
                        }
                    }

                    return List;
                }));

                return;
            }

            WriteAsync(Apis.Denied(User));
        }

        [Route("items")]
        public void Items(int Id)
        {
            AdvUser User = new(this);

            if (User.IsLogin() && User.IsAdmin())
            {
                WriteAsync(JsonArray.Assembly(() =>
                {
                    JsonArray List = new();

                    ObjectItemSqlFilter Filter = new();

                    Filter.ObjectId.Equal(Id);

                    foreach (ObjectItem Item in Application.Items.gets(Filter, Query.ItemOrderDefault))
                    {
                        if (!(Item is SystemObject))
                        {
                            if (Item.ItemName is not null && !string.IsNullOrEmpty(Item.ItemName.JSON))
                            {
                                List.Append().Value(Item.ItemId + "(" + Item.ItemName.To(User.Language) + ")".Replace("/", " > "), Item.ItemName.To(User.Language), Item.ItemId.ToString());
                            }
                        }
                    }
                    return List;
                }));

                return;
            }

            WriteAsync(Apis.Denied(User));
        }
    }
}

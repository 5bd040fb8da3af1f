/*
 * Builds the JSON description of one form field for a client, and in the other direction
 * normalizes submitted field values before they are saved. ServiceEditor gets the field's client
 * type from GetDetailType, which also fetches the option list through GetSelectData for select and
 * choice elements. It then adds the value, default, length limits, confirmation kind and
 * type-specific attributes into one JSON object. ServiceData walks every item of RunOption.Object
 * and rewrites BaseDetail in place: dates become Gregorian strings, barcodes are rebuilt from a
 * template, base64 images become saved files, and choice and location arrays become comma-joined
 * strings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net.Mail;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;

public class ServiceInput : Disposable
{
    /// <summary>
    /// Value precedence, lowest first: the seed is the hidden text box's own Value, or the trimmed
    /// ItemDefault, compiled through ShortCodes and used only while BaseDetail has nothing for the
    /// field. Next comes BaseDetail's value, then ValueDetail's value in edit mode. For a Custom
    /// element in edit mode, the item's Value compiled against ValueDetail wins over everything.
    /// </summary>
    public JsonList ServiceEditor(AdvUser User, RunOption RunOption, AdvObjectItem ObjectItem, Parameters BaseDetail, String ActionType, JsonList ValueDetail)
    {
        JsonList Result = new JsonArray();

        String BaseData = "";
        // BaseData starts as the submitted base parameter for this field and stays empty when
        // there is none.
        if (BaseDetail[ObjectItem.FieldName] != null)
        {
            BaseData = BaseDetail[ObjectItem.FieldName].ToString();
        }

        // GetDetailType fills Data with option pairs only for select and choice elements. For
        // every other element Data comes back empty, so the Data block at the end is skipped.
        String MyType = GetDetailType(User, RunOption, ObjectItem.ElementId, ObjectItem.FieldType, ObjectItem.Action.ToString(), ObjectItem.Attributes, out JsonList Data, BaseDetail.GetList());

        // The type is overridden only after the lookup, so a hidden select or choice still carries
        // its option Data.
        if (ObjectItem.ItemIsHidden)
        {
            MyType = "hidden";
        }

        String MyValue = "";
        // Only a hidden text box seeds MyValue from its configured Value; other elements go on to
        // ItemDefault.
        if (ObjectItem.ItemIsHidden && ObjectItem.ElementId == (int)ComponentType.TextBox)
        {
            MyValue = ObjectItem.Value.ToString().Trim();
        }

        // The default applies only when neither the hidden value nor the base data supplies
        // anything. ItemDefault is trimmed here but is sent untrimmed as Default below.
        if (String.IsNullOrEmpty(MyValue) && String.IsNullOrEmpty(BaseData))
        {
            MyValue = ObjectItem.ItemDefault.Trim();
        }

        if (ObjectItem.ItemMaxLength != 0)
        {
            // Zero means no limit and the key is left out. maxlength is sent as a string, while
            // minlength keeps its numeric value.
            Result.Add("maxlength", ObjectItem.ItemMaxLength.ToString());
        }

        if (ObjectItem.ItemMinLength != 0)
        {
            Result.Add("minlength", ObjectItem.ItemMinLength);
        }

        // The seed may hold short codes, so it is compiled against the base parameters before it
        // becomes the field value. A non-empty BaseData is never replaced by the seed.
        if (!String.IsNullOrEmpty(MyValue) && String.IsNullOrEmpty(BaseData))
        {
            BaseData = ShortCodes.Compile(User, RunOption, MyValue, null, BaseDetail.GetList()).ToString();
        }

        // ActionType is compared case-insensitively, so "Edit" and "EDIT" also count as edit mode.
        if (String.Equals(ActionType, "edit", StringComparison.OrdinalIgnoreCase))
        {
            if (ValueDetail[ObjectItem.FieldName] != null)
            {
                BaseData = ValueDetail[ObjectItem.FieldName].ToString();
            }
            // In edit mode a Custom element's value is always recomputed from the item's template
            // over the record being edited, replacing any stored value taken just above.
            if (ObjectItem.ElementId == (int)ComponentType.Custom)
            {
                BaseData = ShortCodes.Compile(User, RunOption, ObjectItem.Value, null, ValueDetail).ToString();
            }
        }

        Result.Add("Title", ObjectItem.Title.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
        Result.Add("Name", ObjectItem.ItemName);
        Result.Add("Default", ObjectItem.ItemDefault);
        // Hint holds the same rendered Title text rather than separate hint text.
        Result.Add("Hint", ObjectItem.Title.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()));
        Result.Add("Required", ObjectItem.ItemIsRequired.ToString());

        // ConfirmType values not listed here add no Confirm key.
        switch (ObjectItem.ItemConfirm)
        {
            case ConfirmType.Text:
                Result.Add("Confirm", "text");
                break;
            case ConfirmType.Number:
                Result.Add("Confirm", "number");
                break;
            case ConfirmType.Mobile:
                Result.Add("Confirm", "mobile");
                break;
            case ConfirmType.Email:
                Result.Add("Confirm", "email");
                break;
            case ConfirmType.Url:
                Result.Add("Confirm", "url");
                break;
        }

        // Type names are compared case-insensitively, and attribute values are lower-cased before
        // they are sent.
        if (String.Equals(MyType, "DateBox", StringComparison.OrdinalIgnoreCase) || String.Equals(MyType, "TimeBox", StringComparison.OrdinalIgnoreCase))
        {
            if (ObjectItem.Attributes["source"] != null)
            {
                Result.Add("Source", ObjectItem.Attributes["source"].ToString().ToLower());
            }
        }
        else if (String.Equals(MyType, "Camera", StringComparison.OrdinalIgnoreCase) || String.Equals(MyType, "Image", StringComparison.OrdinalIgnoreCase))
        {
            if (ObjectItem.Attributes["dir"] != null)
            {
                Result.Add("directory", ObjectItem.Attributes["dir"].ToString().ToLower());
            }

            // dir and directory are two attribute names that both feed the directory key.
            if (ObjectItem.Attributes["directory"] != null)
            {
                Result.Add("directory", ObjectItem.Attributes["directory"].ToString().ToLower());
            }
        }
        else if (String.Equals(MyType, "Choice", StringComparison.OrdinalIgnoreCase))
        {
            if (ObjectItem.Attributes["column"] != null)
            {
                Result.Add("Column", ObjectItem.Attributes["column"].ToString().ToLower());
            }
        }
        else if (String.Equals(MyType, "Text", StringComparison.OrdinalIgnoreCase))
        {
            if (ObjectItem.Attributes["language"] != null)
            {
                Result.Add("Language", ObjectItem.Attributes["language"].ToString().ToLower());
            }
        }
        else if (String.Equals(MyType, "AutoComplete", StringComparison.OrdinalIgnoreCase))
        {
            // AutoComplete fields carry the item's raw Action text, uncompiled, instead of a
            // preloaded Data list.
            Result.Add("Action", ObjectItem.Action.ToString());
        }

        // Value and Type are added after the type-specific keys. Type is "hidden" for any hidden
        // item, whatever its element.
        Result.Add("Value", BaseData);
        Result.Add("Type", MyType);

        if (Data.Count > 0)
        {
            // The options are nested under a Data key as an array of Value/Title objects.
            Result.Add("Data", "").Items = new JsonArray(Data);
        }

        return Result;
    }

    /// <summary>
    /// Maps an element id to the type name sent to the client. The names differ in casing ("label"
    /// and "select" against "Text" and "Number"); ServiceEditor compares them case-insensitively,
    /// but they are sent exactly as written. Data is always assigned and stays empty except for
    /// Select and Choice.
    /// </summary>
    private String GetDetailType(AdvUser User, RunOption RunOption, int elementId, FieldType FieldType, String Action, JsonObject DetailOption, out JsonList Data, JsonList BaseDetail)
    {
        Data = new JsonArray();

        switch (elementId)
        {
            case ElementId.RichText:
                return "SubDetail";
            case ElementId.Label:
                return "label";
            case ElementId.TextBox:

                // Only the Number1, Number2 and Number4 field types make a text box numeric; every
                // other field type gives Text.
                if (FieldType == FieldType.Number1 || FieldType == FieldType.Number2 || FieldType == FieldType.Number4)
                {
                    return "Number";
                }
                else
                {
                    return "Text";
                }

            case ElementId.Select:
                Data = GetSelectData(User, RunOption, Action, BaseDetail);
                return "select";
            case ElementId.CheckBox:
                return "checkbox";
            case ElementId.Radio:
                return "radio";
            case ElementId.TextArea:
                return "Textarea";
            case ElementId.Barcode:
                return "Barcode";
            case ElementId.Button:
                return "Button";
            case ElementId.DateBox:
                return "DateBox";
            case ElementId.TimeBox:
                return "TimeBox";
            case ElementId.HiddenField:
                // Hidden fields are reported as Text. The "hidden" type comes only from
                // ItemIsHidden in ServiceEditor.
                return "Text";
            case ElementId.Image:
                // The presence of a camera attribute, whatever its value, turns an image field
                // into Camera. The multi attribute below works the same way, turning Choice into
                // ChoiceList.
                if (DetailOption["camera"] != null)
                {
                    return "Camera";
                }
                else
                {
                    return "Image";
                }
            case ElementId.Files:
                return "File";
            case ElementId.HTMLEditor:
                return "Editor";
            case ElementId.Choice:

                Data = GetSelectData(User, RunOption, Action, BaseDetail);

                if (DetailOption["multi"] != null)
                {
                    return "ChoiceList";
                }
                else
                {
                    return "Choice";
                }
            case ElementId.Location:
                return "Location";
            case ElementId.AutoComplete:
                return "AutoComplete";
            // Unknown element ids fall back to Text.
            default:
                return "Text";
        }
    }

    /// <summary>
    /// Turns an Action string into a list of Value/Title pairs. The Action is first expanded if it
    /// holds short codes. It is then either run as a SQL query, with column 0 as Value and column 1
    /// as Title, or parsed as a literal list. A null or empty Action gives an empty list.
    /// </summary>
    private JsonList GetSelectData(AdvUser User, RunOption RunOption, String Action, JsonList BaseDetail)
    {
        JsonList json = new JsonArray();

        if (!String.IsNullOrEmpty(Action))
        {
            // Short codes are compiled before the query check, so the expanded text is what
            // decides between query and literal list.
            if (Code.CheckShortCode(Action))
            {
                Action = ShortCodes.Compile(User, RunOption, Action, null, BaseDetail).ToString();
            }

            if (Code.CheckQuery(Action))
            {
                using (SqlOption sql = new SqlOption(SqlSource.Program))
                {
                    using (AdvData Table = User.Query(RunOption).ExecSQL(User, RunOption, sql, Action))
                    {
                        // Each row is read by index 0 and 1, so the query must return at least two
                        // columns. Each pair is nested under an entry with an empty name.
                        while (Table.Read())
                        {
                            using (JsonList Item = new JsonArray())
                            {
                                Item.Append("Value", Table[0].ToString());
                                Item.Append("Title", Table[1].ToString());
                                json.Append("", "").Items = new JsonArray(Item);
                            }
                        }
                    }
                }
            }
            else
            {
                // Newlines become commas and carriage returns are removed, so a list with one
                // entry per line parses the same way as a comma-separated one.
                if (Action.IndexOf("\n") > -1)
                {
                    Action = Action.Replace("\n", ",").Replace("\r", "");
                }
                String[] itemValue = Action.Split(',');
                foreach (var item in itemValue)
                {
                    // Each entry is split on '='. For example, "1=Yes,2=No,Maybe" gives Value 1
                    // with Title Yes, Value 2 with Title No, and Value Maybe with Title Maybe. An
                    // entry with two or more '=' also uses its first part as both Value and Title.
                    // An empty entry, such as one after a trailing comma, gives empty Value and
                    // Title.
                    String[] i = item.Split('=');
                    using (JsonList Item = new JsonArray())
                    {
                        Item.Append("Value", i[0].ToString());
                        if (i.Length == 2)
                        {
                            Item.Append("Title", i[1].ToString());
                        }
                        else
                        {
                            Item.Append("Title", i[0].ToString());
                        }
                        json.Append("", "").Items = new JsonArray(Item);
                    }
                }
            }
        }
        return json;
    }

    /// <summary>
    /// Normalizes submitted values in place before saving. Items whose element is not handled below
    /// are left untouched, and nothing runs when the object has no items.
    /// </summary>
    public void ServiceData(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        if (RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
        {
            foreach (AdvObjectItem ObjectItem in RunOption.Object.Items)
            {
                String FieldName = ObjectItem.FieldName;
                // Only date boxes bound to a date/time field type are converted. The text is
                // parsed in the user's calendar and written back as a Gregorian string, and the
                // last argument is true only for DateTime fields.
                if (ObjectItem.ElementId == ElementId.DateBox && (Code.IsDateTime(ObjectItem.FieldType)))
                {
                    if (!BaseDetail.IsNullOrEmpty(FieldName))
                    {
                        BaseDetail[FieldName].Value = AdvDate.ToString(User.Zone, CalendarType.Gregorian, AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), BaseDetail[FieldName].ToString(), out ActionMessage Message), ObjectItem.FieldType == FieldType.DateTime);
                    }
                }
                else if (ObjectItem.ElementId == ElementId.Barcode)
                {
                    // Barcode values are always rebuilt from the item's short-code template over
                    // the submitted data, so any value sent by the client is replaced. The field
                    // is added when it is missing.
                    String Value = ShortCodes.Compile(User, RunOption, ObjectItem.Value, null, BaseDetail).ToString();
                    if (BaseDetail[FieldName] == null)
                    {
                        BaseDetail.Add(FieldName, Value);
                    }
                    else
                    {
                        BaseDetail[FieldName].Value = Value;
                    }
                }
                else if (ObjectItem.ElementId == ElementId.Image)
                {
                    if (BaseDetail[FieldName] != null)
                    {
                        String Value = BaseDetail[FieldName].ToString();

                        // A value starting with '/' is taken as an already stored path and kept.
                        // Anything else is decoded as base64 and written to a new random .jpg
                        // under the user's directory, optionally extended by the item's directory
                        // attribute. The field then holds the new path. Text that is not valid
                        // base64 makes Convert.FromBase64String throw, which ends the whole loop.
                        if (!Value.StartsWith('/'))
                        {
                            String Dir = User.Directory(RunOption);

                            if (ObjectItem.CheckAttribute(ItemAttribute.Directory))
                            {
                                Dir = Dir + ObjectItem.GetAttribute(User, RunOption, ItemAttribute.Directory, null, BaseDetail);
                            }

                            // The "//" replacement collapses the doubled slash that appears when
                            // the base directory ends with a slash and the attribute starts with
                            // one.
                            var Adr = Application.GetRandomFileName(User, RunOption, Dir.Replace("//", "/"), "Img", ".jpg");

                            File.WriteAllBytes(User.Program(RunOption).Files.MapPath(User, Adr), Convert.FromBase64String(Value));

                            BaseDetail[FieldName].Value = Adr;
                        }
                    }
                }
                else if (ObjectItem.ElementId == ElementId.Choice)
                {
                    // A choice array is flattened to a comma-separated string, so items 3, 7 and 9
                    // become "3,7,9". The separator is added only once r is non-empty, so an empty
                    // first item also drops the comma before the second: ["", "a"] gives "a".
                    JsonItem x = BaseDetail[FieldName];
                    if (x != null && x.Items != null)
                    {
                        String r = "";
                        for (int i = 0; i < x.Items.Count; i++)
                        {
                            if (!String.IsNullOrEmpty(r))
                            {
                                r += ",";
                            }
                            r += x.Items[i].ToString();
                        }
                        BaseDetail[FieldName].Value = r;
                    }
                }
                else if (ObjectItem.ElementId == ElementId.Location)
                {
                    // A location array with at least two entries, each holding its value as its
                    // first child, becomes "first,second", with ",third" appended when a third
                    // entry is present. For example, entries 10 and 20 give "10,20".
                    JsonItem x = BaseDetail[FieldName];
                    if (x != null && x.Items != null)
                    {
                        if (x.Items.Count >= 2)
                        {
                            if (x.Items[0].Items != null && x.Items[0].Items[0] != null)
                            {
                                x.Value = x.Items[0].Items[0].ToString();
                            }
                            if (x.Items[1].Items != null && x.Items[1].Items[0] != null)
                            {
                                x.Value += "," + x.Items[1].Items[0].ToString();
                            }
                            if (x.Items[2] != null && x.Items[2].Items != null && x.Items[2].Items[0] != null)
                            {
                                x.Value += "," + x.Items[2].Items[0].ToString();
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The class holds no resources of its own, so Dispose only marks the instance and passes on to
    /// the base class.
    /// </summary>
    protected override void Dispose(Boolean disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

}

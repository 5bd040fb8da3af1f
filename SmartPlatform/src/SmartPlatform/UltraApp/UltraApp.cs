/*
 * Turns a list of widget descriptions into page markup and turns field descriptions into form
 * items. Draw walks the list, picks a renderer by each entry's lowercased Type and joins their
 * output. Each Draw* renderer puts the entry's data in a Section of a short-lived Division page
 * and expands its own .htmll template through ShortCodes. It then appends the compiled page after
 * the template. ToObjectItem reads one field description's keys into an AdvObjectItem and recurses
 * into nested Items. The class holds no state, so a subclass can call the static Draw directly.
 */
using System;


namespace SmartPlatform.UltraApp
{
    abstract class UltraApp
    {

        /// <summary>
        /// Entries with no Detail or no Type are skipped without output. Each renderer gets the
        /// whole BaseDetail list, while the entry's own values travel in Data. Data is disposed as
        /// soon as that renderer returns, so a renderer must not keep it. Output follows list
        /// order: entries typed "Text" then "Menu" give the text markup followed by the menu
        /// markup.
        /// </summary>
        public static string Draw(
         AdvUser User,
         RunOption RunOption,
         DetailList BaseDetail)
        {
            ActionResult Result = new ActionResult(ResultType.Success);
            foreach (DetailItem Item in BaseDetail)
            {
                if (Item.Detail != null && Item.Detail["Type"] != null)
                {
                    var Type = Item.Detail["Type"].ToString().ToLower();
                    using (AdvData Data = new AdvData(User, RunOption, Item.Detail, Item.Detail.Count))
                    {
                        switch (Type)
                        {
                            // The three card variants share one renderer and one template, so any
                            // difference between them has to come from the entry's Data.
                            case "onecard":
                            case "twocard":
                            case "threecard":
                                Result.Append(DrawCard(User, RunOption, Data, BaseDetail));
                                break;
                            case "barchart":
                                Result.Append(DrawChart(User, RunOption, Data, BaseDetail));
                                break;
                            case "image":
                                Result.Append(DrawImage(User, RunOption, Data, BaseDetail));
                                break;
                            case "text":
                                Result.Append(DrawText(User, RunOption, Data, BaseDetail));
                                break;
                            case "grid":
                                Result.Append(DrawGrid(User, RunOption, Data, BaseDetail));
                                break;
                            case "menu":
                                Result.Append(DrawMenu(User, RunOption, Data, BaseDetail));
                                break;
                            default:
                                // An unknown type writes a marker straight into the output with no
                                // separator. A Type of "Map" gives "Out of Rangemap", because the
                                // lowercased value is used.
                                Result.Append("Out of Range" + Type);
                                break;
                        }
                    }
                }
            }
            return Result.ToString();
        }
      
        /// <summary>
        /// Each Draw* method follows the same steps and differs only in the template path. The
        /// Section gets the caller's Data but no child items. The template is loaded without
        /// caching and expanded by ShortCodes against BaseDetail, and the compiled page is appended
        /// after it. The Page is disposed on return, after Compile has produced its output.
        /// </summary>
        public static ActionResult DrawCard(
          AdvUser User,
          RunOption RunOption,
          AdvData Data,
          DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                var Section = Page.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                Section.Data = Data;
                // The load message goes to the discard, so whatever OpenFile returns is passed on
                // to ShortCodes even when opening fails.
                ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Card.htmll", ActionCache.None, out ActionMessage _);
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail, 0, false);

                return Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail));
            }
        }
        public static ActionResult DrawChart(
         AdvUser User,
         RunOption RunOption,
         AdvData Data,
         DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                var Section = Page.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                Section.Data = Data;
                ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/BarChart.htmll", ActionCache.None, out ActionMessage _);
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail, 0, false);
                return Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail));
            }
        }
        public static ActionResult DrawImage(
         AdvUser User,
         RunOption RunOption,
         AdvData Data,
         DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                var Section = Page.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                Section.Data = Data;
                ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Image.htmll", ActionCache.None, out ActionMessage _);
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail, 0, false);
                return Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail));
            }
        }
        public static ActionResult DrawText(
         AdvUser User,
         RunOption RunOption,
         AdvData Data,
         DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                var Section = Page.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                Section.Data = Data;
                ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Text.htmll", ActionCache.None, out ActionMessage _);
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail, 0, false);
                return Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail));
            }
        }
        public static ActionResult DrawGrid(
         AdvUser User,
         RunOption RunOption,
         AdvData Data,
         DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                var Section = Page.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                Section.Data = Data;
                ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Grid.htmll", ActionCache.None, out ActionMessage _);
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail, 0, false);
                return Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail));
            }
        }
        public static ActionResult DrawMenu(
         AdvUser User,
         RunOption RunOption,
         AdvData Data,
         DetailList BaseDetail)
        {
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();
                var Section = Page.Items.Add("Section", ComponentType.Section);
                Section.Items = new AdvObjectItems();
                Section.Data = Data;
                ActionResult Result = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Menu.htmll", ActionCache.None, out ActionMessage _);
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail, 0, false);

                return Result.Append(ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail));
            }
        }
        /// <summary>
        /// Builds an item of ComponentType.TextBox whose element name and FieldName both come from
        /// "Name", with FieldType starting as nvarchar. Name, Title, Default, Hint, Class, Style,
        /// Required, Action, Confirm and Type are read with ToString and no null check. Value,
        /// Data, maxlength, minlength, Source, directory, Column and Language are applied only when
        /// IsNullOrEmpty reports them present.
        /// </summary>
        public AdvObjectItem ToObjectItem(
         AdvUser User,
         RunOption RunOption,
         DetailList DataDetail)
        {
            AdvObjectItem Item = new AdvObjectItem(DataDetail["Name"].ToString(), ComponentType.TextBox);
            {
                Item.Title = new AdvObjectPart(DataDetail["Title"].ToString());
                Item.FieldName = DataDetail["Name"].ToString();
                Item.FieldType = FieldType.nvarchar;
                // Hint goes through SetHint with the user and options rather than a plain
                // assignment. Class and Style are appended to, not replaced.
                Item.Default = DataDetail["Default"].ToString();
                Item.SetHint(User, RunOption, DataDetail["Hint"].ToString());
                Item.Class.Append(DataDetail["Class"].ToString());
                Item.Style.Append(DataDetail["Style"].ToString());
                // Code.CheckBoolean turns the Required text into a bool. IsHidden, IsDisabled and
                // IsReadOnly are then reset to false, and only the "hidden" type below turns
                // IsHidden back on.
                Item.IsRequired = Code.CheckBoolean(DataDetail["Required"].ToString());
                Item.Action = new ActionResult(DataDetail["Action"].ToString());
                Item.IsHidden = false;
                Item.IsDisabled = false;
                Item.IsReadOnly = false;
                if (!DataDetail.IsNullOrEmpty("Value"))
                {
                    Item.Value = new ActionResult(DataDetail["Value"].ToString());
                }
                if (!DataDetail.IsNullOrEmpty("Data"))
                {
                    Item.Data = new AdvData(User, RunOption, DataDetail["Data"].Detail, DataDetail["Data"].Detail.Count);
                }
                // int.TryParse writes its out value even when parsing fails. So "50" sets
                // MaxLength to 50, but "abc" sets it to 0 instead of leaving it as it was. The
                // same holds for minlength.
                if (!DataDetail.IsNullOrEmpty("maxlength"))
                    int.TryParse(DataDetail["maxlength"].ToString(), out Item.MaxLength);

                if (!DataDetail.IsNullOrEmpty("minlength"))
                    int.TryParse(DataDetail["minlength"].ToString(), out Item.MinLength);

                if (!DataDetail.IsNullOrEmpty("Source"))
                    Item.AddAttribute(ItemAttribute._Source, DataDetail["Source"].ToString());
                if (!DataDetail.IsNullOrEmpty("directory"))
                    Item.AddAttribute(ItemAttribute._Directory, DataDetail["directory"].ToString());
                if (!DataDetail.IsNullOrEmpty("Column"))
                    Item.AddAttribute(ItemAttribute._Column, DataDetail["Column"].ToString());
                if (!DataDetail.IsNullOrEmpty("Language"))
                    Item.AddAttribute(ItemAttribute._Language, DataDetail["Language"].ToString());

                // Confirm is matched case-insensitively through lowercasing. A value outside the
                // five listed, such as "phone", leaves Confirm as the item already had it.
                var Confirm = DataDetail["Confirm"].ToString().ToLower();
                switch (Confirm)
                {
                    case "text": Item.Confirm = ConfirmType.Text; break;
                    case "number": Item.Confirm = ConfirmType.Number; break;
                    case "mobile": Item.Confirm = ConfirmType.Mobile; break;
                    case "email": Item.Confirm = ConfirmType.Email; break;
                    case "url": Item.Confirm = ConfirmType.Url; break;
                }

                // The lowercased Type picks the ElementId. "number" also switches FieldType to
                // Integer, and "hidden" also sets IsHidden. Types not listed leave ElementId
                // untouched.
                switch (DataDetail["Type"].ToString().ToLower())
                {
                    case "text":
                        Item.ElementId = 1;
                        break;
                    case "number":
                        Item.FieldType = FieldType.Integer;
                        Item.ElementId = 1;
                        break;
                    case "textarea":
                        Item.ElementId = 5;
                        break;
                    case "autocomplete":
                        Item.ElementId = 19;
                        break;
                    case "subdetail":
                        Item.ElementId = -1;
                        break;
                    case "label":
                        Item.ElementId = 0;
                        break;
                    case "select":
                        Item.ElementId = 2;
                        break;
                    case "checkbox":
                        Item.ElementId = 3;
                        break;
                    case "radio":
                        Item.ElementId = 4;
                        break;
                    case "barcode":
                        Item.ElementId = 16;
                        break;
                    case "button":
                        Item.ElementId = 7;
                        break;
                    case "datebox":
                        Item.ElementId = 8;
                        break;
                    case "timebox":
                        Item.ElementId = 9;
                        break;
                    case "picture":
                        Item.ElementId = 41;
                        // The attribute stores the Type text in its original case, so "Picture"
                        // stays "Picture" even though the match was made on "picture".
                        Item.AddAttribute(ItemAttribute._Camera, DataDetail["Type"].ToString());
                        break;
                    case "camera":
                    case "image":
                        Item.ElementId = 12;
                        Item.AddAttribute(ItemAttribute._Camera, DataDetail["Type"].ToString());
                        break;
                    case "file":
                        Item.ElementId = 14;
                        break;
                    case "editor":
                        Item.ElementId = 13;
                        break;
                    case "choice":
                    case "choicelist":
                        Item.ElementId = 17;
                        // Both choice spellings map to the same element. The attribute keeps the
                        // spelling that was given, so the two stay distinguishable.
                        Item.AddAttribute(ItemAttribute._Multi, DataDetail["Type"].ToString());
                        break;
                    case "location":
                        Item.ElementId = 18;
                        break;
                    case "hidden":
                        Item.ElementId = 34;
                        Item.IsHidden = true;
                        break;
                    case "custom":
                        Item.ElementId = 20;
                        break;
                    case "grid":
                        Item.ElementId = 25;
                        break;
                    case "section":
                        Item.ElementId = 32;
                        break;
                    case "div":
                        Item.ElementId = 10;
                        break;
                }

                // Nested "Items" are converted by recursion on this same instance, and each result
                // is passed to AdvObjectItem's constructor before being added. A tree of
                // descriptions thus becomes a tree of items in the same order, as deep as the
                // input nesting.
                if (DataDetail["Items"] != null && DataDetail["Items"].ToString() != null)
                {
                    Item.Items = new AdvObjectItems();
                    foreach (DetailItem X in DataDetail["Items"].Detail)
                    {
                        AdvObjectItem Child = new AdvObjectItem(ToObjectItem(User, RunOption, X.Detail));
                        {
                            Item.Items.Add(Child);
                        }
                    }
                }
                // The item is returned undisposed, so the caller owns it, unlike the Page objects
                // above, which are disposed inside their methods.
                return Item;
            }
        }
    }
}

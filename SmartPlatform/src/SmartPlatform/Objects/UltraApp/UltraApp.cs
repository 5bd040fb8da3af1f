/*
 * Renders page entries into markup and maps form field definitions to form items. Draw reads each
 * entry's Type and sends it to one of six drawers. Each drawer loads a template file, expands its
 * shortcodes against the caller's full BaseDetail, and appends the compiled output of a Page
 * division that holds one Section bound to that entry's data. ToObjectItem builds an AdvObjectItem
 * from a field definition and calls itself for nested "Items". PreviewProfile calls Draw and
 * PreviewEnter calls ToObjectItem; both pass RunOption through unchanged, and the drawers take
 * RunOption.DrawOption from it.
 */
using System;

namespace SmartPlatform.Objects.UltraApp
{

    /// <summary>
    /// AppForm and AppProfile derive from this class. Draw and the drawers are static, so no
    /// instance is needed for them; ToObjectItem is an instance method and runs on the AppForm
    /// instance.
    /// </summary>
    internal abstract class UltraApp
    {


        #region Draw

        /// <summary>
        /// Renders each entry according to its "Type", compared ignoring case; entries without a
        /// Type are skipped.
        /// </summary>
        public static string Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // Starts as an empty success result and collects each entry's markup in list order. An
            // empty BaseDetail, or one whose entries all lack a Type, adds nothing here.
            ActionResult objText = new ActionResult(ResultType.Success);
            // Every entry receives the whole BaseDetail as its shortcode and compile context,
            // along with its own data. A template can therefore read values from the entire list,
            // not only from its own entry.
            foreach (DetailItem Item in BaseDetail)
            {
                //input
                if (Item.Detail != null && Item.Detail["Type"] != null)
                {
                    // The Type is lowercased so that, for example, "BarChart" matches "barchart".
                    string Type = Item.Detail["Type"].ToString().ToLower();
                    // Each entry's own detail becomes its data and is disposed after its block has
                    // been drawn.
                    using (AdvData objData = new AdvData(User, RunOption, Item.Detail, Item.Detail.Count))
                    {
                        // Matching is exact after lowercasing. Surrounding spaces are not trimmed,
                        // so " text" falls to the default branch.
                        switch (Type)
                        {
                            // All three card counts share one template.
                            case "onecard":
                            case "twocard":
                            case "threecard":
                                // objData holds only this entry's detail and is disposed by the
                                // using above once the drawer returns. The drawer has to finish
                                // rendering before the using block ends.
                                objText.Append(DrawCard(User, RunOption, objData, BaseDetail));
                                break;
                            // A Type of "bar chart", with a space, does not match and is written
                            // as "Out of Rangebar chart".
                            case "barchart":
                                objText.Append(DrawChart(User, RunOption, objData, BaseDetail));
                                break;
                            case "image":
                                objText.Append(DrawImage(User, RunOption, objData, BaseDetail));
                                break;
                            case "text":
                                objText.Append(DrawText(User, RunOption, objData, BaseDetail));
                                break;
                            case "grid":
                                objText.Append(DrawGrid(User, RunOption, objData, BaseDetail));
                                break;
                            case "menu":
                                objText.Append(DrawMenu(User, RunOption, objData, BaseDetail));
                                break;
                            default:
                                // An unknown type is written as visible text with no separator,
                                // for example "Out of Rangefoo".
                                objText.Append("Out of Range" + Type);
                                break;
                        }
                    }
                }
            }
            // The collected markup is returned as one string, and any success or error state on
            // objText is lost. Callers such as PreviewProfile append this string to their own
            // page.
            return objText.ToString ();
        }

        #endregion

        #region DrawCard

        /// <summary>
        /// Loads and expands the card template, then returns it followed by the compiled section
        /// bound to Data.
        /// </summary>
        public static ActionResult DrawCard(AdvUser User, RunOption RunOption, AdvData Data, DetailList BaseDetail)
        {
            // The Page division is only scaffolding for the element compiler and is disposed on
            // return. The result that reaches the caller is objSection1, a separate object with
            // the compiled output appended.
            using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
            {
                // The Items collection must exist before Items.Add can attach the section below.
                objPageItems.Items = new AdvObjectItems();
                //Page - Data
                AdvObjectItem objSection = objPageItems.Items.Add("Section", ComponentType.Section);
                // The section gets an empty child collection, so the compiler renders it from Data
                // alone and not from nested items.
                objSection.Items = new AdvObjectItems();
                // The section borrows Data and does not own it. Draw disposes it after this method
                // returns.
                objSection.Data = Data;
                ActionResult objSection1;
                // The template path is fixed relative to the platform root and is opened with
                // ActionCache.None. The message returned through objMessage is not read here.
                objSection1 = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Card.htmll", ActionCache.None, out ActionMessage objMessage);
                // The shortcode result replaces the loaded file in objSection1, which the compiled
                // section is appended to.
                objSection1 = ShortCodes.Compile(User, RunOption, objSection1, null, BaseDetail, 0, false);
                //Render Container
                return objSection1.Append(ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail));
            }
        }

        #endregion

        #region DrawChart

        /// <summary>
        /// Has the same structure as DrawCard but uses the bar-chart template.
        /// </summary>
        public static ActionResult DrawChart(AdvUser User, RunOption RunOption, AdvData Data, DetailList BaseDetail)
        {
            // Only the template path differs from DrawCard. A change to the shared steps has to be
            // made in all six drawers.
            using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
            {
                objPageItems.Items = new AdvObjectItems();
                //Page - Data
                AdvObjectItem objSection = objPageItems.Items.Add("Section", ComponentType.Section);
                objSection.Items = new AdvObjectItems();
                objSection.Data = Data;
                ActionResult objSection1;
                // Loads the bar chart template. Its shortcodes are expanded against BaseDetail
                // before the compiled section is appended.
                objSection1 = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/BarChart.htmll", ActionCache.None, out ActionMessage objMessage);
                objSection1 = ShortCodes.Compile(User, RunOption, objSection1, null, BaseDetail, 0, false);
                //Render Container
                return objSection1.Append(ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail));
            }
        }

        #endregion

        #region DrawImage

        /// <summary>
        /// Has the same structure as DrawCard but uses the image template.
        /// </summary>
        public static ActionResult DrawImage(AdvUser User, RunOption RunOption, AdvData Data, DetailList BaseDetail)
        {
            // Same steps as DrawCard, used for entries of Type "image".
            using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
            {
                objPageItems.Items = new AdvObjectItems();
                //Page - Data
                AdvObjectItem objSection = objPageItems.Items.Add("Section", ComponentType.Section);
                objSection.Items = new AdvObjectItems();
                objSection.Data = Data;
                ActionResult objSection1;
                // Loads the image template, which is distinct from the form "image" element type
                // handled in ToObjectItem.
                objSection1 = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Image.htmll", ActionCache.None, out ActionMessage objMessage);
                objSection1 = ShortCodes.Compile(User, RunOption, objSection1, null, BaseDetail, 0, false);
                //Render Container
                return objSection1.Append(ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail));
            }
        }

        #endregion

        #region DrawText

        /// <summary>
        /// Has the same structure as DrawCard but uses the text template.
        /// </summary>
        public static ActionResult DrawText(AdvUser User, RunOption RunOption, AdvData Data, DetailList BaseDetail)
        {
            // Same steps as DrawCard, used for entries of Type "text".
            using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
            {
                objPageItems.Items = new AdvObjectItems();
                //Page - Data
                AdvObjectItem objSection = objPageItems.Items.Add("Section", ComponentType.Section);
                objSection.Items = new AdvObjectItems();
                objSection.Data = Data;
                ActionResult objSection1;
                // Loads the text template. The entry's own values reach it through the section's
                // Data, not through the shortcode context.
                objSection1 = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Text.htmll", ActionCache.None, out ActionMessage objMessage);
                objSection1 = ShortCodes.Compile(User, RunOption, objSection1, null, BaseDetail, 0, false);
                //Render Container
                return objSection1.Append(ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail));
            }
        }

        #endregion

        #region DrawGrid

        /// <summary>
        /// Has the same structure as DrawCard but uses the grid template.
        /// </summary>
        public static ActionResult DrawGrid(AdvUser User, RunOption RunOption, AdvData Data, DetailList BaseDetail)
        {
            // Same steps as DrawCard, used for entries of Type "grid".
            using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
            {
                objPageItems.Items = new AdvObjectItems();
                //Page - Data
                AdvObjectItem objSection = objPageItems.Items.Add("Section", ComponentType.Section);
                objSection.Items = new AdvObjectItems();
                objSection.Data = Data;
                ActionResult objSection1;
                // Loads the grid template; the grid content comes from the compiled section bound
                // to the entry's data.
                objSection1 = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Grid.htmll", ActionCache.None, out ActionMessage objMessage);
                objSection1 = ShortCodes.Compile(User, RunOption, objSection1, null, BaseDetail, 0, false);
                //Render Container
                return objSection1.Append(ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail));
            }
        }
        #endregion

        #region DrawMenu

        /// <summary>
        /// Has the same structure as DrawCard but uses the menu template.
        /// </summary>
        public static ActionResult DrawMenu(AdvUser User, RunOption RunOption, AdvData Data, DetailList BaseDetail)
        {
            // Same steps as DrawCard, used for entries of Type "menu".
            using (AdvObjectItem objPageItems = new AdvObjectItem("Page", ComponentType.Division))
            {
                objPageItems.Items = new AdvObjectItems();
                //Page - Data
                AdvObjectItem objSection = objPageItems.Items.Add("Section", ComponentType.Section);
                objSection.Items = new AdvObjectItems();
                objSection.Data = Data;
                ActionResult objSection1;
                // Loads the menu template. Output order is always the expanded template first,
                // then the compiled section.
                objSection1 = Application.Files.OpenFile(User, RunOption, Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Menu.htmll", ActionCache.None, out ActionMessage objMessage);
                objSection1 = ShortCodes.Compile(User, RunOption, objSection1, null, BaseDetail, 0, false);
                //Render Container
                return objSection1.Append(ElementCompiler.Compile(User, RunOption, objPageItems, RunOption.DrawOption, null, BaseDetail));
            }
        }

        #endregion

        #region ToObjectItem

        /// <summary>
        /// Maps one definition entry to a form item, recursing into "Items" for child items. Name,
        /// Title, Default, Hint, Class, Style, Required, Action, Confirm and Type must all be
        /// present, because each is read with ToString().
        /// </summary>
        public AdvObjectItem ToObjectItem(AdvUser User, RunOption RunOption, DetailList DataDetail)
        {
            // Every item starts as a TextBox component. The ElementId chosen from "Type" further
            // down decides how it is rendered, while the component type stays the same.
            AdvObjectItem objItem = new AdvObjectItem(DataDetail["Name"].ToString(), ComponentType.TextBox);
            {

                // Name becomes both the item name and the FieldName, so one definition key
                // controls both the item identity and the bound field.
                objItem.Title = new AdvObjectPart(DataDetail["Title"].ToString());
                objItem.FieldName = DataDetail["Name"].ToString();
                // Fields default to nvarchar; only the "number" type switches to Integer below.
                objItem.FieldType = FieldType.nvarchar;
                // Default and Value are kept separately: Default is always copied, and Value is
                // set only when non-empty.
                objItem.Default = DataDetail["Default"].ToString();
                // The hint is passed through SetHint with User and RunOption rather than assigned
                // directly.
                objItem.SetHint(User, RunOption, DataDetail["Hint"].ToString());
                objItem.Class.Append(DataDetail["Class"].ToString());
                objItem.Style.Append(DataDetail["Style"].ToString());
                // Code.CheckBoolean turns the Required text into the IsRequired flag.
                objItem.IsRequired = Code.CheckBoolean(DataDetail["Required"].ToString());
                // The Action text is wrapped as an ActionResult on the item, in the same way
                // PreviewEnter wraps PageResult for the form.
                objItem.Action = new ActionResult(DataDetail["Action"].ToString());
                // All three flags are reset to false for each item; the only later override is
                // IsHidden for the "hidden" type.
                objItem.IsHidden = false;
                objItem.IsDisabled = false;
                objItem.IsReadOnly = false;

                //DefaultValue
                if (!DataDetail.IsNullOrEmpty("Value"))
                {
                    // When Value is absent or empty, objItem.Value keeps whatever the constructor
                    // gave it.
                    objItem.Value = new ActionResult(DataDetail["Value"].ToString());
                }

                //Data
                if (!DataDetail.IsNullOrEmpty("Data"))
                {
                    // The "Data" entry must carry a Detail list, because its Count is read to size
                    // the AdvData.
                    objItem.Data = new AdvData(User, RunOption, DataDetail["Data"].Detail, DataDetail["Data"].Detail.Count);
                }

                //maxlength
                if (!DataDetail.IsNullOrEmpty("maxlength"))
                {
                    // A value that does not parse is ignored without error. For example, "20" sets
                    // MaxLength to 20, while "20px" leaves it unchanged.
                    if (int.TryParse(DataDetail["maxlength"].ToString(), out int intMaxLength))
                        objItem.MaxLength = intMaxLength;
                }

                //minlength
                if (!DataDetail.IsNullOrEmpty("minlength"))
                {
                    // Same rule as maxlength: only whole-number text sets MinLength.
                    if (int.TryParse(DataDetail["minlength"].ToString(), out int intMinLength))
                        objItem.MinLength = intMinLength;
                }

                //Source
                if (!DataDetail.IsNullOrEmpty("Source"))
                {
                    // The presence check uses "Source" while the read uses "source", so the
                    // DetailList lookup has to treat these keys as the same.
                    objItem.AddAttribute(ItemAttribute._Source, DataDetail["source"].ToString());
                }

                //Directory
                if (!DataDetail.IsNullOrEmpty("directory"))
                {
                    // The directory text is copied unchanged into the _Directory attribute.
                    objItem.AddAttribute(ItemAttribute._Directory, DataDetail["directory"].ToString());
                }

                //Column
                if (!DataDetail.IsNullOrEmpty("Column"))
                {
                    // Column is copied unchanged into the _Column attribute.
                    objItem.AddAttribute(ItemAttribute._Column, DataDetail["Column"].ToString());
                }

                //Language
                if (!DataDetail.IsNullOrEmpty("Language"))
                {
                    // Language is copied unchanged into the _Language attribute.
                    objItem.AddAttribute(ItemAttribute._Language, DataDetail["Language"].ToString());
                }

                //Confirm
                string Confirm = DataDetail["Confirm"].ToString().ToLower();
                // Confirm is lowercased before matching. A value outside the five cases, for
                // example "phone" or "", leaves objItem.Confirm unchanged.
                switch (Confirm)
                {
                    case "text":
                        objItem.Confirm = ConfirmType.Text;
                        break;
                    case "number":
                        objItem.Confirm = ConfirmType.Number;
                        break;
                    case "mobile":
                        objItem.Confirm = ConfirmType.Mobile;
                        break;
                    case "email":
                        objItem.Confirm = ConfirmType.Email;
                        break;
                    case "url":
                        objItem.Confirm = ConfirmType.Url;
                        break;
                }

                //ElementId
                switch (DataDetail["Type"].ToString().ToLower())
                {
                    // A Type that matches no case leaves ElementId at the value the constructor
                    // gave it, and FieldType stays nvarchar.
                    case "text":
                        objItem.ElementId = (int)ElementType.Text;
                        break;
                    case "number":
                        // "number" renders as a plain Text element and differs from "text" only in
                        // storing the value as Integer.
                        objItem.FieldType = FieldType.Integer;
                        objItem.ElementId = (int)ElementType.Text;
                        break;
                    case "textarea":
                        objItem.ElementId = (int)ElementType.Textarea;
                        break;
                    case "autocomplete":
                        objItem.ElementId = (int)ElementType.AutoComplete;
                        break;
                    case "subdetail":
                        objItem.ElementId = (int)ElementType.SubDetail;
                        break;
                    case "label":
                        objItem.ElementId = (int)ElementType.Label;
                        break;
                    case "select":
                        objItem.ElementId = (int)ElementType.Select;
                        break;
                    case "checkbox":
                        objItem.ElementId = (int)ElementType.CheckBox;
                        break;
                    case "radio":
                        objItem.ElementId = (int)ElementType.Radio;
                        break;
                    case "barcode":
                        objItem.ElementId = (int)ElementType.Barcode;
                        break;
                    case "button":
                        objItem.ElementId = (int)ElementType.Button;
                        break;
                    case "datebox":
                        objItem.ElementId = (int)ElementType.DateBox;
                        break;
                    case "timebox":
                        objItem.ElementId = (int)ElementType.TimeBox;
                        break;
                    case "picture":
                        objItem.ElementId = (int)ElementType.Picture;
                        // The raw type text is stored as the camera attribute, so "picture",
                        // "camera" and "image" stay distinguishable after mapping.
                        objItem.AddAttribute(ItemAttribute._Camera, DataDetail["Type"].ToString());
                        break;
                    case "camera":
                    case "image":
                        // Camera and image share the Image element; only the _Camera attribute,
                        // which holds the original casing of Type, tells them apart.
                        objItem.ElementId = (int)ElementType.Image;
                        objItem.AddAttribute(ItemAttribute._Camera, DataDetail["Type"].ToString());
                        break;
                    case "file":
                        objItem.ElementId = (int)ElementType.File;
                        break;
                    case "editor":
                        objItem.ElementId = (int)ElementType.Editor;
                        break;
                    case "choice":
                    case "choicelist":
                        // Both spellings render as Choice. The _Multi attribute holds the raw Type
                        // so the renderer can tell single from multi selection.
                        objItem.ElementId = (int)ElementType.Choice;
                        // The raw type text tells "choice" apart from "choicelist" for
                        // multi-select.
                        objItem.AddAttribute(ItemAttribute._Multi, DataDetail["Type"].ToString());
                        break;
                    case "location":
                        // The "location" type maps to the GPS element.
                        objItem.ElementId = (int)ElementType.GPS;
                        break;
                    case "hidden":
                        objItem.ElementId = (int)ElementType.InputHidden;
                        // Hidden is the only type that overrides the IsHidden value of false set
                        // above.
                        objItem.IsHidden = true;
                        break;
                    case "custom":
                        // The custom, grid, section and div types only set ElementId. Any children
                        // they hold come from the "Items" step below.
                        objItem.ElementId = (int)ElementType.Custom;
                        break;
                    case "grid":
                        objItem.ElementId = (int)ElementType.Grid;
                        break;
                    case "section":
                        objItem.ElementId = (int)ElementType.Section;
                        break;
                    case "div":
                        objItem.ElementId = (int)ElementType.Div;
                        break;
                }

                //Child Items
                if (DataDetail["Items"] != null && DataDetail["Items"].ToString() != null)
                {
                    // A new child collection is created only when "Items" is present. Each child
                    // definition must itself contain every required key, or the recursive call
                    // fails on ToString. Recursion depth follows the nesting depth of the
                    // definitions.
                    objItem.Items = new AdvObjectItems();
                    foreach (DetailItem Item in DataDetail["Items"].Detail)
                    {
                        // Each child is wrapped in a new AdvObjectItem built from the result of
                        // the recursive call.
                        AdvObjectItem objItem1 = new AdvObjectItem(ToObjectItem(User, RunOption, Item.Detail));
                        {
                            // Children are added in the order of the definition list, so form
                            // field order follows the "Items" order.
                            objItem.Items.Add(objItem1);
                        }
                    }
                }
                // The item is returned to the caller without being disposed. PreviewEnter adds it
                // to the form's Items, which then own it.
                return objItem;
            }
        }

        #endregion
    } //Class
} //Namespace

/// <summary>
/// Builds a read-only property sheet for one AdvObjectItem. Draw creates a temporary Page holding a
/// TabList of seven tabs (General, Confirm, Style, Event, Value, Action, Other). It fills each tab
/// with labels whose captions come from User.Title and whose values are Item's properties as text.
/// It then passes the Page to ElementCompiler.Compile and returns that result. The class has no
/// fields, so each call builds its tree from nothing and shares no state with other calls, and Item
/// is only read, never changed.
/// </summary>
public class HtmlObjectItem
{
    /// <summary>
    /// Nothing is set up here. Draw takes the user, run options and item as arguments, so one
    /// instance can be used for any number of items.
    /// </summary>
    public HtmlObjectItem() { }
    /// <summary>
    /// Builds a throwaway page tree describing Item's properties and compiles it into one result.
    /// The tree is disposed when the using block ends, so nothing built here outlives the call.
    /// </summary>
    public ActionResult Draw(AdvUser User, RunOption RunOption, AdvObjectItem Item)
    {
        // Page is the root that ElementCompiler.Compile walks. Only controls reachable from
        // Page.Items end up in the output.
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page)
        {
            Items = new AdvObjectItems()
        })
        {
            // Each tab is given a fresh Items collection right after it is added, before any child
            // is added to it. Adding a child without that assignment would fail or land nowhere.
            AdvObjectItem TabList = Page.Items.Add("TabList", ComponentType.TabList);
            TabList.Items = new AdvObjectItems();
            {
                // Controls under the General tab are added to Tab.Items, so they render inside
                // that tab.
                AdvObjectItem Tab = TabList.Items.Add("General", ComponentType.Tab);
                Tab.Items = new AdvObjectItems();
                // Every caption in this method comes from User.Title with a Titles key, so the
                // caption text depends on the User passed in. Item supplies only the values.
                Tab.Title = new AdvObjectPart(User.Title(Titles.General));
                {
                    // The ColCount of 6 on each label sets its column width in the rendered
                    // layout, so every field takes the same width.
                    AdvObjectItem Label = Tab.Items.Add("Id", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Id));
                    // Values reach each label as text inside an ActionResult. Non-text fields go
                    // through ToString first, so an Id of 42 shows as "42".
                    Label.Value = new ActionResult(Item.Id.ToString());
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("ParentId", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.ParentId));
                    // ParentId and ObjectId follow the same pattern as Id. The key names the
                    // property, the caption comes from Titles, and ColCount is 6.
                    Label.Value = new ActionResult(Item.ParentId.ToString());
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("ObjectId", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.ObjectId));
                    Label.Value = new ActionResult(Item.ObjectId.ToString());
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("ItemCode", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Code));
                    // ItemCode is handed over as it stands, without ToString, so the ActionResult
                    // constructor receives it in its own type.
                    Label.Value = new ActionResult(Item.ItemCode);
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    // Several labels share the key "Id". Code that looks up a child by key cannot
                    // tell these labels apart.
                    AdvObjectItem Label = Tab.Items.Add("Id", ComponentType.Label);
                    // The key stays "Id" while the caption reads Name. What the user sees is
                    // decided by Title, not by the key given to Add.
                    Label.Title = new AdvObjectPart(User.Title(Titles.Name));
                    Label.Value = new ActionResult(Item.ItemName);
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("Id", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Type));
                    // The lookup uses the ElementId read from Item. When
                    // it returns null the label keeps no value and renders with a title only. This
                    // label also gets no ColCount.
                    Element Type = Elements.getById(Item.ElementId);
                    if (Type != null)
                    {
                        // Only a found Element sets a value. Its text is whatever Element.ToString
                        // returns for the element looked up by ElementId above.
                        Label.Value = new ActionResult(Type.ToString());
                    }
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("Id", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Alignment));
                    // Alignment, Confirm and FieldType are turned into text with ToString, so each
                    // label shows that value's default string form.
                    Label.Value = new ActionResult(Item.ItemAlignment.ToString());
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("Id", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                    Label.Value = new ActionResult(Item.ItemConfirm.ToString());
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }

                {
                    AdvObjectItem Label = Tab.Items.Add("Id", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.FieldType));
                    Label.Value = new ActionResult(Item.FieldType.ToString());
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("Location", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Location));
                    // Location and Loading go through ToString. LoadingUrl on the next label is
                    // passed as it stands, like ItemCode.
                    Label.Value = new ActionResult(Item.ItemLocation.ToString());
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("Loading", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Loading));
                    Label.Value = new ActionResult(Item.ItemLoading.ToString());
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("LoadingUrl", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Url));
                    Label.Value = new ActionResult(Item.ItemLoadingUrl);
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    // Footer, Hint, Note, Class, Style, Image, Value, Action and Ultra can be
                    // null. These are checked first, so a missing one leaves the label empty
                    // instead of throwing on ToString.
                    AdvObjectItem Label = Tab.Items.Add("Footer", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Footer));
                    if (Item.Footer != null)
                    {
                        Label.Value = new ActionResult(Item.Footer.ToString());
                    }
                    // ColCount is added whether or not Footer had a value, so an empty Footer
                    // label keeps ColCount 6 like the filled ones.
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }

                {
                    AdvObjectItem Label = Tab.Items.Add("FieldName", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.FieldName));
                    // FieldName and the Default value below are passed without ToString. Default
                    // is the last field of the General tab, and everything after this block goes
                    // to the other tabs.
                    Label.Value = new ActionResult(Item.FieldName);
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
                {
                    AdvObjectItem Label = Tab.Items.Add("Default", ComponentType.Label);
                    Label.Title = new AdvObjectPart(User.Title(Titles.Default));
                    Label.Value = new ActionResult(Item.ItemDefault);
                    Label.AddAttribute(ItemAttribute.ColCount, 6);
                }
            }
            // The ConfirmTab gets its own Items collection, and the checkbox and labels in this
            // section are added to ConfirmTab.Items, so they render inside ConfirmTab.
            AdvObjectItem ConfirmTab = TabList.Items.Add("ConfirmTab", ComponentType.Tab);
            ConfirmTab.Items = new AdvObjectItems();
            ConfirmTab.Title = new AdvObjectPart(User.Title(Titles.Confirm));
            {
                // This is the only control here built as an icon checkbox. The other flags are
                // shown as plain labels holding the bool as text.
                AdvObjectItem Label = ConfirmTab.Items.Add("IsCompiled", ComponentType.CheckBox, HtmlCheckBoxType.Icon);
                Label.Title = new AdvObjectPart(User.Title(Titles.IsCompiled));
                // bool.ToString gives "True" or "False" with a capital first letter, so the
                // checkbox receives that text as its value. A compiled item gives "True".
                Label.Value = new ActionResult(Item.ItemIsCompiled.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = ConfirmTab.Items.Add("IsReadOnly", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.ReadOnly));
                // The read-only, disabled, required and hidden flags are shown the same way, so
                // each of these labels reads "True" or "False".
                Label.Value = new ActionResult(Item.ItemIsReadOnly.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = ConfirmTab.Items.Add("IsDisabled", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Disabled));
                Label.Value = new ActionResult(Item.ItemIsDisabled.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = ConfirmTab.Items.Add("IsRequired", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Required));
                Label.Value = new ActionResult(Item.ItemIsRequired.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = ConfirmTab.Items.Add("IsHidden", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Hidden));
                Label.Value = new ActionResult(Item.ItemIsHidden.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = ConfirmTab.Items.Add("Matter", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Matter));
                // Matter goes through ToString like the flags above and is the last field of
                // ConfirmTab.
                Label.Value = new ActionResult(Item.ItemMatter.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            // Like ConfirmTab, StyleTab holds its own fields. They are added to StyleTab.Items.
            AdvObjectItem StyleTab = TabList.Items.Add("StyleTab", ComponentType.Tab);
            StyleTab.Items = new AdvObjectItems();
            StyleTab.Title = new AdvObjectPart(User.Title(Titles.Style));
            {
                AdvObjectItem Label = StyleTab.Items.Add("MinLength", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.MinLength));
                // MinLength and MaxLength are converted with ToString, so a MaxLength of 50 shows
                // as "50".
                Label.Value = new ActionResult(Item.ItemMinLength.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("MaxLength", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.MaxLength));
                Label.Value = new ActionResult(Item.ItemMaxLength.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("MinValue", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.MinValue));
                // MinValue and MaxValue are passed as they stand, without ToString, unlike the
                // length fields just above.
                Label.Value = new ActionResult(Item.ItemMinValue);
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("MaxValue", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.MaxValue));
                Label.Value = new ActionResult(Item.ItemMaxValue);
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("MinWidth", ComponentType.Label);
                // Both MinWidth and Width use the Width title, so two fields show the same
                // caption.
                Label.Title = new AdvObjectPart(User.Title(Titles.Width));
                Label.Value = new ActionResult(Item.ItemMinWidth.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Left", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Left));
                // Left, Right, Width and Height all go through ToString and all carry ColCount 6.
                Label.Value = new ActionResult(Item.ItemLeft.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Right", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Right));
                Label.Value = new ActionResult(Item.ItemRight.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Width", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Width));
                Label.Value = new ActionResult(Item.ItemWidth.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Height", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Height));
                Label.Value = new ActionResult(Item.ItemHeight.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Format", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Format));
                // Format is passed as it stands. Rule, Order and TabIndex below go through
                // ToString.
                Label.Value = new ActionResult(Item.ItemFormat);
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Rule", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Rule));
                Label.Value = new ActionResult(Item.ItemRule.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Order", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Order));
                // This shows Item's Order as text only. No order attribute is set on the label
                // itself.
                Label.Value = new ActionResult(Item.ItemOrder.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("TabIndex", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.TabIndex));
                Label.Value = new ActionResult(Item.ItemTabIndex.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Hint", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Hint));
                if (Item.Hint != null)
                {
                    // Hint and Note follow the Footer pattern: a null check before ToString, with
                    // ColCount added either way.
                    Label.Value = new ActionResult(Item.Hint.ToString());
                }
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Note", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Note));
                if (Item.Note != null)
                {
                    Label.Value = new ActionResult(Item.Note.ToString());
                }
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("PlaceHolder", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.PlaceHolder));
                // PlaceHolder is passed without ToString and without a null check, so the label
                // takes the property's value as it stands.
                Label.Value = new ActionResult(Item.ItemPlaceHolder);
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Class", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Class));
                if (Item.Class != null)
                {
                    // Class, Style and Image are shown as their ToString text, and each is checked
                    // for null first.
                    Label.Value = new ActionResult(Item.Class.ToString());
                }
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Style", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Style));
                if (Item.Style != null)
                {
                    Label.Value = new ActionResult(Item.Style.ToString());
                }
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = StyleTab.Items.Add("Image", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Image));
                if (Item.Image != null)
                {
                    Label.Value = new ActionResult(Item.Image.ToString());
                }
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            // EventTab takes its place in the tab order here, but its fields come in two rounds.
            // Five are added now, and Ultra and InputMode are added after OtherTab is built. The
            // later ones still go into this tab's Items, after Exist.
            AdvObjectItem EventTab = TabList.Items.Add("EventTab", ComponentType.Tab);
            EventTab.Items = new AdvObjectItems();
            EventTab.Title = new AdvObjectPart(User.Title(Titles.Event));
            {
                // Event labels have no ColCount, so they use the compiler's default width.
                AdvObjectItem Label = EventTab.Items.Add("Validate", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Validate));
                // The event fields are passed as they stand, without ToString or null checks.
                Label.Value = new ActionResult(Item.ItemValidate);
            }
            {
                AdvObjectItem Label = EventTab.Items.Add("Visible", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Visible));
                Label.Value = new ActionResult(Item.ItemVisible);
            }
            {
                AdvObjectItem Label = EventTab.Items.Add("Show", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Show));
                Label.Value = new ActionResult(Item.ItemShow);
            }
            {
                AdvObjectItem Label = EventTab.Items.Add("ReadOnly", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.ReadOnly));
                Label.Value = new ActionResult(Item.ItemReadOnly);
            }
            {
                AdvObjectItem Label = EventTab.Items.Add("Exist", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Exist));
                Label.Value = new ActionResult(Item.ItemExist);
            }
            AdvObjectItem ValueTab = TabList.Items.Add("ValueTab", ComponentType.Tab);
            ValueTab.Items = new AdvObjectItems();
            // ValueTab holds a single label, for Item.Value.
            ValueTab.Title = new AdvObjectPart(User.Title(Titles.Value));
            {
                AdvObjectItem Label = ValueTab.Items.Add("Value", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Value));
                if (Item.Value != null)
                {
                    // Item.Value is itself a result object. Its ToString text goes into a new
                    // ActionResult, so the label holds its own result and not Item.Value.
                    Label.Value = new ActionResult(Item.Value.ToString());
                }
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            // ActionTab follows the same steps as the other tabs: it is added to TabList.Items,
            // given a fresh Items collection, and then given its caption.
            AdvObjectItem ActionTab = TabList.Items.Add("ActionTab", ComponentType.Tab);
            ActionTab.Items = new AdvObjectItems();
            ActionTab.Title = new AdvObjectPart(User.Title(Titles.Action));
            {
                AdvObjectItem Label = ActionTab.Items.Add("Action", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Action));
                if (Item.Action != null)
                {
                    // Action is shown as its ToString text after a null check, in a tab that holds
                    // only this field.
                    Label.Value = new ActionResult(Item.Action.ToString());
                }
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            AdvObjectItem OtherTab = TabList.Items.Add("OtherTab", ComponentType.Tab);
            OtherTab.Items = new AdvObjectItems();
            // OtherTab is the last tab added to TabList.Items. It holds only UpdateDate and
            // Mandatory.
            OtherTab.Title = new AdvObjectPart(User.Title(Titles.Other));
            {
                // UpdateDate is passed to ActionResult as it is, without ToString. Any formatting
                // comes from that constructor.
                AdvObjectItem Label = OtherTab.Items.Add("UpdateDate", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Update));
                Label.Value = new ActionResult(Item.UpdateDate);
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            {
                AdvObjectItem Label = OtherTab.Items.Add("Mandatory", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Request));
                // Mandatory is captioned with the Request title, so the caption does not match the
                // key.
                Label.Value = new ActionResult(Item.ItemMandatory.ToString());
                Label.AddAttribute(ItemAttribute.ColCount, 6);

            }
            {
                // Ultra and InputMode are added to EventTab, not OtherTab, so they appear among
                // the event fields.
                AdvObjectItem Label = EventTab.Items.Add("Ultra", ComponentType.Label);
                // Among the fields read from Item after a null check, Ultra alone gets no
                // ColCount.
                Label.Title = new AdvObjectPart(User.Title(Titles.Ultra));
                if (Item.Ultra != null)
                {
                    Label.Value = new ActionResult(Item.Ultra.ToString());
                }
            }
            {
                AdvObjectItem Label = EventTab.Items.Add("InputMode", ComponentType.Label);
                Label.Title = new AdvObjectPart(User.Title(Titles.Mode));
                Label.Value = new ActionResult(Item.ItemMode.ToString());
                // InputMode, unlike the other EventTab fields, carries ColCount 6, and ItemMode
                // goes through ToString.
                Label.AddAttribute(ItemAttribute.ColCount, 6);
            }
            // Compile uses the DrawOption carried by RunOption and starts from an empty JSON
            // object as base detail.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, new JsonObject());
        }
    }
}

/*
 * Defines the shared state and lookup rules for the items that pages draw: layout sizes,
 * validation settings, an attribute bag keyed by lower-cased enum names, and optional title,
 * footer, note and data parts. Most getters take the same context (user, run option, draw option,
 * data row, base detail) and pass stored text through ShortCodes.Compile or
 * ConditionCompiler.Parser, so one stored value can differ per row and request. An item's data
 * comes either from a ready Data set or from compiling its Action text through UltraData, and
 * paging settings are looked up on the item first, then the run option, then business or
 * application defaults. ObjectItems is the abstract collection with a recursive id search, and
 * AdvObjectPart holds either plain text or child items for titles and footers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Text.Json.Serialization;

namespace System
{
    /// <summary>
    /// Subclasses supply event and child-item storage through the abstract members. Several
    /// concrete helpers here rely on them: Type reads attributes, IsPaging calls CheckEvent, Paging
    /// calls GetEvent, and ObjectItems.lookup descends through GetItems.
    /// </summary>
    public abstract class ObjectItem : Disposable
    {
        // Abstract Method Declaration
        public abstract void AddEvent(string EventName, string Value);
        public abstract AdvObjectEvent AddReplaceEvent(AdvObjectEvent Event);
        public abstract AdvObjectEvent AddReplaceEvent(ItemEvent Event, string Value);
        /// <summary>
        /// IsPaging and Paging test for paging with the ObjectEvent overload, but Paging then reads
        /// the event through the ItemEvent overload of GetEvent, so both overloads must agree on
        /// the OnPaging event for paging URLs to resolve.
        /// </summary>
        public abstract bool CheckEvent(ObjectEvent EventName);
        public abstract bool CheckEvent(ItemEvent EventName);
        public abstract AdvObjectEvent GetEvent(ItemEvent EventName);

        /// <summary>
        /// ObjectItems.lookup calls this on every item it visits to search nested children, so a
        /// null or empty result marks a leaf.
        /// </summary>
        public abstract ObjectItems GetItems();
        public abstract bool SetItems(ObjectItems Base);

        public abstract AdvObjectEvents GetEvents();
        public abstract bool SetEvents(AdvObjectEvents ObjectEvents);

        public abstract ObjectItem AddItem(string ItemName, ComponentType ComponentType);
        public abstract ObjectItem AddItem(string ItemName, ComponentType ComponentType, Enum ElementStr);

        // Property
        public int Id { get; set; }

        /// <summary>
        /// Parent is skipped by both loading and JSON, while ParentId is not; GetForm walks only
        /// Parent, so on an item whose Parent was never set in memory it returns null.
        /// </summary>
        [LoadIgnore]
        [JsonIgnore]
        public ObjectItem Parent { get; set; }
        public int ParentId { get; set; }

        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string ItemDataName { get; set; }

        public DrawPosition ItemLocation { get; set; }
        /// <summary>
        /// Paging reads this: when it is anything but DrawLoading.None, the default paging target
        /// is "skn" followed by Id, otherwise "div" followed by ItemName.
        /// </summary>
        public DrawLoading ItemLoading { get; set; }
        public string ItemLoadingUrl { get; set; }
        public HtmlDirection Direction { get; set; }

        /// <summary>
        /// When Data is set, GetData returns a new AdvData built from it and never runs the Action
        /// query.
        /// </summary>
        [LoadIgnore]
        [JsonIgnore]
        public AdvData Data { get; set; }

        /// <summary>
        /// Keys come from AttributeToString, so code that reads or writes this bag by string must
        /// use that lower-cased form; ItemDataIndex uses the raw key "data-index".
        /// </summary>
        [LoadIgnore]
        public JsonObject Attributes { get; set; }
        [LoadIgnore]
        public Dictionary Properties { get; set; }
        [LoadIgnore]
        public Dictionary Hint { get; set; }

        [LoadIgnore]
        public AdvObjectPart Note { get; set; }

        /// <summary>
        /// Reads the Type attribute as stored, without short-code compiling; a missing attribute
        /// gives an empty string.
        /// </summary>
        public string Type
        {
            get
            {
                if (CheckAttribute(ItemAttribute.Type))
                    return GetAttribute(ItemAttribute.Type);
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// Backing store for FieldName; an empty string here behaves like no value and lets
        /// FieldName fall back to ItemName.
        /// </summary>
        string _FieldName;
        /// <summary>
        /// Resolves to ItemName whenever no non-empty name was set, so GetValue's second lookup by
        /// FieldName repeats the ItemName lookup unless a distinct field name exists. ToString also
        /// returns this.
        /// </summary>
        public string FieldName
        {
            get
            {
                if (!string.IsNullOrEmpty(_FieldName))
                    return _FieldName;
                else
                    return ItemName;
            }

            set
            {
                _FieldName = value;
            }
        }

        /// <summary>
        /// Reads the "data-index" attribute as an integer: "3" gives 3, while a missing bag, a
        /// missing or empty key, or text such as "abc" all give -1. The setter creates the bag when
        /// needed before storing the value.
        /// </summary>
        public int ItemDataIndex
        {
            get
            {
                if (Attributes != null && !Attributes.IsNullOrEmpty("data-index"))
                {
                    int intReturn;

                    if (int.TryParse(Attributes["data-index"].ToString(), out intReturn))
                        return intReturn;
                    else
                        return -1;
                }
                else
                {
                    return -1;
                }
            }
            set
            {
                if (Attributes == null)
                    Attributes = new JsonObject();

                Attributes.Add("data-index", value);
            }
        }

        /// <summary>
        /// Passed as the default argument to every RunOption.SelectVariable call in GetValue.
        /// </summary>
        public string ItemDefault { get; set; }

        /// <summary>
        /// ItemIsReadOnly and ItemIsHidden are only starting values: CheckReadOnly lets the
        /// ItemReadOnly expression replace the first, and CheckVisible evaluates ItemVisible only
        /// while the item is not hidden.
        /// </summary>
        public bool ItemIsReadOnly { get; set; }
        public bool ItemIsDisabled { get; set; }
        public bool ItemIsRequired { get; set; }
        public bool ItemIsHidden { get; set; }
        public int ItemMinLength { get; set; }
        public int ItemMaxLength { get; set; }
        public string ItemMinValue { get; set; }
        public string ItemMaxValue { get; set; }
        public int ItemMinWidth { get; set; }

        public decimal RealWidth { get; set; }
        public decimal ItemLeft { get; set; }
        public decimal ItemRight { get; set; }
        /// <summary>
        /// GetStyle writes ItemWidth and ItemHeight as pixel sizes only for DrawPosition.Control
        /// and only when they are non-zero; a width of 120 appends "width:120px;".
        /// </summary>
        public decimal ItemWidth { get; set; }
        public decimal ItemHeight { get; set; }

        public string ItemFormat { get; set; }
        public int ItemRule { get; set; }
        public int ItemOrder { get; set; }
        public string ItemPlaceHolder { get; set; }

        [LoadIgnore]
        public AdvObjectImage Image { get; set; }

        public string ItemValidate { get; set; }
        /// <summary>
        /// ItemVisible and ItemReadOnly hold condition text that ConditionCompiler.Parser evaluates
        /// after trimming; an empty string means no condition.
        /// </summary>
        public string ItemVisible { get; set; }
        public string ItemShow { get; set; }
        public string ItemReadOnly { get; set; }

        public string ItemExist { get; set; }
        public string UpdateDate { get; set; }
        public bool ItemMandatory { get; set; }

        [LoadIgnore]
        public HtmlUltra Ultra { get; set; }

        [LoadIgnore]
        [JsonIgnore]
        public UltraItems UltraItems { get; set; }

        /// <summary>
        /// Defaults to true, so GetValue runs the value it finds through ShortCodes.Compile unless
        /// a page turns this off.
        /// </summary>
        public bool ItemIsCompiled { get; set; } = true;
        public int ItemMatter { get; set; } = 1;
        public int ItemTabIndex { get; set; } = -1;

        /// <summary>
        /// Title and Footer start as empty parts, so GetTitle and GetFooter normally reach the
        /// ToString call; HasTitle and HasFooter decide whether anything is actually there.
        /// </summary>
        [LoadIgnore]
        public AdvObjectPart Title { get; set; } = new AdvObjectPart();
        [LoadIgnore]
        public HtmlClass Class { get; set; } = new HtmlClass();
        [LoadIgnore]
        public HtmlStyle Style { get; set; } = new HtmlStyle();

        [LoadIgnore]
        public AdvObjectPart Footer { get; set; } = new AdvObjectPart();

        /// <summary>
        /// Action's text serves two roles: GetAction compiles it into a link, and GetData compiles
        /// it through UltraData as the item's data source when Data is not set. The string and
        /// object overloads of AddAttribute replace it for the Action and Destination attributes.
        /// </summary>
        [LoadIgnore]
        [JsonIgnore]
        public ActionResult Action { get; set; } = new ActionResult(ResultType.Success);

        /// <summary>
        /// In every position except Button, GetValue takes this text first and looks up variables
        /// only when it is empty.
        /// </summary>
        [LoadIgnore]
        [JsonIgnore]
        public ActionResult Value { get; set; } = new ActionResult(ResultType.Success);

        public ConfirmType ItemConfirm { get; set; } = ConfirmType.Text;
        public FieldType FieldType { get; set; } = FieldType.Line;

        public InputMode ItemMode { get; set; } = InputMode.None;


        /// <summary>
        /// GetForm compares ancestors' ElementId with ComponentType.Form and with the range 90 to
        /// 100; the default of 1 matches neither unless Form happens to equal 1.
        /// </summary>
        public int ElementId { get; set; } = 1;
        public HtmlAlignment ItemAlignment { get; set; }

        public ObjectItem() { }
        /// <summary>
        /// After this.Copy(Base), each non-null reference member of Base is rebuilt through its own
        /// constructor, while Parent, Ultra and UltraItems are assigned as the same references.
        /// Value and Action are rebuilt from their ToString text only. Returns false, changing
        /// nothing, when Base is null.
        /// </summary>
        protected bool CopyItem(ObjectItem Base)
        {
            if (Base != null)
            {
                this.Copy(Base);

                if (Base.Parent != null)
                    this.Parent = Base.Parent;

                if (Base.Attributes != null)
                    this.Attributes = new JsonObject(Base.Attributes);

                if (Base.Data != null)
                    this.Data = new AdvData(Base.Data);

                if (Base.Title != null)
                    this.Title = new AdvObjectPart(Base.Title);

                if (Base.Footer != null)
                    this.Footer = new AdvObjectPart(Base.Footer);

                if (Base.Value != null)
                    this.Value = new ActionResult(Base.Value.ToString());

                if (Base.Action != null)
                    this.Action = new ActionResult(Base.Action.ToString());

                if (Base.Note != null)
                    this.Note = new AdvObjectPart(Base.Note);

                if (Base.Hint != null)
                    this.Hint = new Dictionary(Base.Hint);

                // An empty Class, Style or Image on Base is skipped, leaving whatever the copy
                // already holds for that member.
                if (Base.Class != null && !Base.Class.IsNullOrEmpty())
                    this.Class = new HtmlClass(Base.Class.ToString());

                if (Base.Style != null && !Base.Style.IsNullOrEmpty())
                    this.Style = new HtmlStyle(Base.Style.ToString());

                if (Base.Image != null && !Base.Image.IsNullOrEmpty())
                    this.Image = new AdvObjectImage(Base.Image);

                if (Base.Ultra != null)
                    this.Ultra = Base.Ultra;

                if (Base.UltraItems != null)
                    this.UltraItems = Base.UltraItems;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Creates the attribute bag on first use, so callers need not check Attributes first. The
        /// value is stored under the AttributeToString key.
        /// </summary>
        public void AddAttribute(ItemAttribute Attribute, string Value)
        {
            if (Attributes == null)
                Attributes = new JsonObject();
            // The pages name an item's link by this attribute (the platform page's cards by Destination); the elements read it as the item's Action.
            if (Attribute == ItemAttribute.Action || Attribute == ItemAttribute.Destination)
                Action = new ActionResult(Value.ToString());

            Attributes.Add(AttributeToString(Attribute), Value);
        }
        /// <summary>
        /// Same as the string overload, but the Action link is built from Value.ToString() of
        /// whatever object is passed.
        /// </summary>
        public void AddAttribute(ItemAttribute Attribute, Object Value)
        {
            if (Attributes == null)
                Attributes = new JsonObject();
            if (Attribute == ItemAttribute.Action || Attribute == ItemAttribute.Destination)
                Action = new ActionResult(Value.ToString());

            Attributes.Add(AttributeToString(Attribute), Value);
        }
        /// <summary>
        /// The bool and int overloads only store the value; unlike the string and object overloads
        /// they leave Action untouched even for the Action or Destination attributes.
        /// </summary>
        public void AddAttribute(ItemAttribute Attribute, bool Value)
        {
            if (Attributes == null)
                Attributes = new JsonObject();

            Attributes.Add(AttributeToString(Attribute), Value);
        }
        public void AddAttribute(ItemAttribute Attribute, int Value)
        {
            if (Attributes == null)
                Attributes = new JsonObject();

            Attributes.Add(AttributeToString(Attribute), Value);
        }
        /// <summary>
        /// Uses the name exactly as given, with no AttributeToString conversion, so the caller must
        /// pass the stored lower-case key; nothing happens when the bag is null.
        /// </summary>
        public void RemoveAttribute(string AttributeName)
        {
            if (Attributes != null)
            {
                Attributes.Remove(AttributeName);
            }
        }
        public void RemoveAttribute(ItemAttribute AttributeItem)
        {
            if (Attributes != null)
            {
                Attributes.Remove(AttributeToString(AttributeItem));
            }
        }

        /// <summary>
        /// Turns an enum member into its attribute key: ItemAttribute.Ultra_Role becomes
        /// "ultra-role" and PagingCount becomes "pagingcount". A member whose name starts with an
        /// underscore is only lower-cased and keeps every underscore.
        /// </summary>
        public string AttributeToString(ItemAttribute AttributeItem)
        {
            if (AttributeItem.ToString().StartsWith("_"))
                return AttributeItem.ToString().ToLower();
            else
                return AttributeItem.ToString().ToLower().Replace("_", "-");
        }
        /// <summary>
        /// Tests key presence only, so an attribute stored with an empty value still counts as
        /// present.
        /// </summary>
        public bool CheckAttribute(ItemAttribute AttributeItem)
        {
            if (Attributes != null && Attributes.ContainsKey(AttributeToString(AttributeItem)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the stored text as is, with no short-code compiling and no trimming; use the
        /// context overload below when the value may depend on the row.
        /// </summary>
        public string GetAttribute(ItemAttribute Attribute)
        {
            if (Attributes != null && Attributes.ContainsKey(AttributeToString(Attribute)))
                return Attributes[AttributeToString(Attribute)].ToString();
            else
                return string.Empty;
        }
        /// <summary>
        /// Same lookup, but the text is compiled against the user, run option, row and base detail
        /// and then trimmed. PagingCount, IsPaging and Paging read their attributes this way.
        /// </summary>
        public string GetAttribute(AdvUser User, RunOption RunOption, ItemAttribute Attribute, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Attributes != null && Attributes.ContainsKey(AttributeToString(Attribute)))
                return ShortCodes.Compile(User, RunOption, Attributes[AttributeToString(Attribute)].ToString(), DataRow, BaseDetail).Trim();
            else
                return string.Empty;
        }

        /// <summary>
        /// Applies the same key conversion as the attribute checks, but against the Properties
        /// dictionary.
        /// </summary>
        public bool CheckProperty(ItemAttribute AttributeItem)
        {
            if (Properties != null && Properties.ContainsKey(AttributeToString(AttributeItem)))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Looks up the key exactly as given; Hint keys are not converted.
        /// </summary>
        public bool CheckHint(string Key)
        {
            if (Hint != null && Hint.ContainsKey(Key))
                return true;
            else
                return false;
        }

        /// <summary>
        /// ItemIsHidden wins: a hidden item returns false without evaluating ItemVisible. Otherwise
        /// a non-empty ItemVisible expression decides, and with no expression the item is visible.
        /// </summary>
        public bool CheckVisible(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            bool Visible = !ItemIsHidden;

            if (Visible)
            {
                if (!string.IsNullOrEmpty(ItemVisible))
                {
                    Visible = ConditionCompiler.Parser(User, RunOption, ItemVisible.Trim(), DataRow, BaseDetail);
                }
            }

            return Visible;
        }
        /// <summary>
        /// Unlike CheckVisible, ItemIsHidden plays no part here; only the ItemVisible expression
        /// counts, and an empty one gives true.
        /// </summary>
        public bool CheckVisibleScript(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (string.IsNullOrEmpty(ItemVisible))
                return true;
            else
                return ConditionCompiler.Parser(User, RunOption, ItemVisible.Trim(), DataRow, BaseDetail);
        }
        /// <summary>
        /// A non-empty ItemReadOnly expression replaces the flag, so an item flagged read-only
        /// whose expression evaluates false becomes editable. If the result is still false and
        /// DrawOption has a container, the container's ItemReadOnly expression decides; the
        /// container's ItemIsReadOnly flag is not read. DrawOption must not be null.
        /// </summary>
        public bool CheckReadOnly(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            bool ReadOnly = ItemIsReadOnly;

            if (!string.IsNullOrEmpty(ItemReadOnly))
            {
                ReadOnly = ConditionCompiler.Parser(User, RunOption, ItemReadOnly.Trim(), DataRow, BaseDetail);
            }

            if (!ReadOnly && DrawOption.Container != null)
            {
                if (!string.IsNullOrEmpty(DrawOption.Container.ItemReadOnly))
                {
                    ReadOnly = ConditionCompiler.Parser(User, RunOption, DrawOption.Container.ItemReadOnly.Trim(), DataRow, BaseDetail);
                }
            }

            return ReadOnly;
        }

        /// <summary>
        /// Compiles ItemName only when Code.CheckShortCode reports a short code in it; the result
        /// is trimmed either way, and a null name gives an empty string.
        /// </summary>
        public string GetName(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (ItemName != null)
            {
                if (Code.CheckShortCode(ItemName))
                    return ShortCodes.Compile(User, RunOption, ItemName, DataRow, BaseDetail).Trim();
                else
                    return ItemName.Trim();
            }
            else
                return string.Empty;
        }

        public string GetTitle(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Title != null)
            {
                return Title.ToString(User, RunOption, DrawOption, DataRow, BaseDetail);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// With no DrawOption the Action text is returned raw and untrimmed. With one, the text is
        /// compiled only when it contains a short code, and the result is trimmed.
        /// </summary>
        public string GetAction(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Action != null)
            {
                if (DrawOption != null)
                {
                    if (Code.CheckShortCode(Action.ToString()))
                        return ShortCodes.Compile(User, RunOption, Action, DataRow, BaseDetail, 0, false).ToString().Trim();
                    else
                        return Action.ToString().Trim();
                }
                else
                {
                    return Action.ToString();
                }
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// In Button position the value comes from a variable named by ItemName, then FieldName,
        /// using the names uncompiled. Elsewhere the Value text is tried first, then ItemName and
        /// FieldName after compiling any short code in them. Example: empty Value, ItemName
        /// "Price", no FieldName gives SelectVariable("Price", ...) with ItemDefault, and the same
        /// call again if that returns empty. The result is compiled when ItemIsCompiled is set.
        /// DrawOption must not be null.
        /// </summary>
        public string GetValue(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            string _Value;

            if (DrawOption.Position == DrawPosition.Button)
            {
                _Value = RunOption.SelectVariable(ItemName, DataRow, BaseDetail, "", this.ItemDefault);

                if (string.IsNullOrEmpty(_Value))
                    _Value = RunOption.SelectVariable(FieldName, DataRow, BaseDetail, "", this.ItemDefault);

                if (ItemIsCompiled)
                    return ShortCodes.Compile(User, RunOption, _Value, DataRow, BaseDetail);
                else
                    return _Value;
            }
            else
            {
                _Value = null;

                if (Value != null)
                {
                    _Value = Value.ToString();
                }

                if (string.IsNullOrEmpty(_Value))
                {
                    string ItemNameTemp = ItemName;

                    if (Code.CheckShortCode(ItemNameTemp))
                        ItemNameTemp = ShortCodes.Compile(User, RunOption, ItemNameTemp, DataRow, BaseDetail);

                    _Value = RunOption.SelectVariable(ItemNameTemp, DataRow, BaseDetail, "", this.ItemDefault);
                }

                if (string.IsNullOrEmpty(_Value))
                {
                    string FieldNameTemp = FieldName;

                    if (Code.CheckShortCode(FieldNameTemp))
                        FieldNameTemp = ShortCodes.Compile(User, RunOption, FieldNameTemp, DataRow, BaseDetail);

                    _Value = RunOption.SelectVariable(FieldNameTemp, DataRow, BaseDetail, "", this.ItemDefault);
                }

                if (ItemIsCompiled)
                    return ShortCodes.Compile(User, RunOption, _Value, DataRow, BaseDetail);
                else
                    return _Value;
            }
        }


        /// <summary>
        /// ItemDataName takes precedence and is compiled and trimmed like GetName; when it is null
        /// or empty the item's display name is used instead.
        /// </summary>
        public string GetDataName(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (!string.IsNullOrEmpty(this.ItemDataName))
            {
                if (Code.CheckShortCode(this.ItemDataName))
                    return ShortCodes.Compile(User, RunOption, this.ItemDataName, DataRow, BaseDetail).Trim();
                else
                    return this.ItemDataName.Trim();
            }
            else
                return GetName(User, RunOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Compiles FieldName when it holds a short code but, unlike GetName and GetDataName, does
        /// not trim the result.
        /// </summary>
        public string GetFieldName(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Code.CheckShortCode(FieldName))
                return ShortCodes.Compile(User, RunOption, FieldName, DataRow, BaseDetail);
            else
                return FieldName;
        }

        /// <summary>
        /// Starts from a new HtmlStyle built from the compiled Style text, so the item's own Style
        /// is never modified by these appends. Example: Control position, ItemWidth 200 and Center
        /// alignment append "width:200px;" and then "text-align:center;". Alignment values other
        /// than Left, Right and Center add nothing.
        /// </summary>
        public HtmlStyle GetStyle(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Width, Height Append Method
            HtmlStyle Style = new HtmlStyle(ShortCodes.Compile(User, RunOption, this.Style.ToString(), DataRow, BaseDetail));
            if (DrawOption.Position == DrawPosition.Control)
            {
                if (ItemWidth != 0)
                    Style.Append("width:" + ItemWidth.ToString() + "px;");

                if (ItemHeight != 0)
                    Style.Append("height:" + ItemHeight.ToString() + "px;");
            }

            switch (ItemAlignment)
            {
                case HtmlAlignment.Left:
                    Style.Append("text-align:left;");
                    break;
                case HtmlAlignment.Right:
                    Style.Append("text-align:right;");
                    break;
                case HtmlAlignment.Center:
                    Style.Append("text-align:center;");
                    break;
            }

            return Style;

        }

        /// <summary>
        /// Returns false when the draw option names an event or draws the Ultra type, and true in
        /// every other case.
        /// </summary>
        public bool IsLoading(DrawOption DrawOption)
        {
            if (!string.IsNullOrEmpty(DrawOption.Event))
                return false;

            if (DrawOption.Type == DrawType.Ultra)
                return false;

            return true;
        }
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true when Data is set, or when Action
        /// is non-null and non-empty.
        /// </summary>
        public bool HasData()
        {
            if (Data != null || Action != null && !Action.IsNullOrEmpty())
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns a new AdvData built from Data when it is set. Otherwise it opens a platform
        /// SqlOption and compiles the Action text, paged or not according to IsPaging; the using
        /// blocks dispose the paging and SQL options once UltraData.Compile returns. Action must be
        /// non-null on this path.
        /// </summary>
        public AdvData GetData(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Data != null)
            {
                return new AdvData(Data);
            }
            else
            {
                using (SqlOption Sql = new SqlOption(SqlSource.Platform))
                {
                    if (IsPaging(User, RunOption, DataRow, BaseDetail))
                    {
                        int Page = 0;

                        if (BaseDetail != null && !BaseDetail.IsNullOrEmpty("Page"))
                        {
                            // TryParse leaves Page at 0 on failure, so a missing or non-numeric
                            // "Page" entry such as "x" requests the first page number, 0.
                            int.TryParse(BaseDetail["Page"].ToString(), out Page);
                        }

                        using (SqlPaging SqlPaging = new SqlPaging(Page, PagingCount(User, RunOption, DataRow, BaseDetail)))
                        {
                            return UltraData.Compile(User, RunOption, Sql, SqlPaging, Action.ToString(), DataRow, BaseDetail);
                        }
                    }
                    else
                    {
                        return UltraData.Compile(User, RunOption, Sql, Action.ToString(), DataRow, BaseDetail);
                    }
                }
            }

        }

        public override string ToString()
        {
            return FieldName;
        }

        public string GetFooter(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Footer != null)
            {
                return Footer.ToString(User, RunOption, DrawOption, DataRow, BaseDetail);
            }
            else
                return string.Empty;
        }


        /// <summary>
        /// Uses the item's PagingCount attribute when it compiles to an integer, then the run
        /// option's, then the business's MaxRowCount, then Application.MaxRowCount. A present
        /// attribute that does not parse, such as "abc", falls through to the next source instead
        /// of stopping the search.
        /// </summary>
        public int PagingCount(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            int intCount;
            if (CheckAttribute(ItemAttribute.PagingCount) && int.TryParse(GetAttribute(User, RunOption, ItemAttribute.PagingCount, DataRow, BaseDetail), out intCount))
            {
                return intCount;
            }
            else
            {
                int intObjCount;
                if (RunOption.CheckAttribute(ObjectAttribute.PagingCount) && int.TryParse(RunOption.GetAttribute(User, RunOption, ObjectAttribute.PagingCount, DataRow, BaseDetail), out intObjCount))
                {
                    return intObjCount;
                }
                else
                {
                    if (User.Business(RunOption) != null)
                        return User.Business(RunOption).MaxRowCount;
                    else
                        return Application.MaxRowCount;
                }

            }
        }
        /// <summary>
        /// An OnPaging event forces paging on. Otherwise the first source that has the attribute
        /// decides, even when it evaluates false; unlike PagingCount, a present attribute never
        /// falls through to the next source. Business and application settings apply only when
        /// neither attribute exists.
        /// </summary>
        public bool IsPaging(AdvUser User, RunOption RunOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (CheckEvent(ObjectEvent.OnPaging))
                return true;

            if (CheckAttribute(ItemAttribute.IsPaging))
            {
                return Code.CheckBoolean(GetAttribute(User, RunOption, ItemAttribute.IsPaging, DataRow, BaseDetail));
            }
            else if (RunOption.CheckAttribute(ObjectAttribute.IsPaging))
            {
                return Code.CheckBoolean(RunOption.GetAttribute(User, RunOption, ObjectAttribute.IsPaging, DataRow, BaseDetail));
            }
            else
            {
                if (User.Business(RunOption) != null)
                    return User.Business(RunOption).IsPaging;
                else
                    return Application.IsPaging;
            }
        }
        /// <summary>
        /// The target element starts from Id or ItemName according to ItemLoading, and a
        /// PagingTarget attribute on the item, or else on the run option, replaces it. The base URL
        /// is built from the object URL plus "/object/" and the item name, with the container name
        /// inserted when a WebFrame object has a parent and a container; it stays empty when there
        /// is no run-option object. Filter and order URLs are appended to that base.
        /// </summary>
        public UltraPaging Paging(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string FilterUrl, string OrderUrl)
        {
            string ItemTarget = string.Empty;

            if (ItemLoading != DrawLoading.None)
            {
                ItemTarget = "skn" + Id.ToString();
            }
            else
            {
                ItemTarget = "div" + ItemName;
            }

            if (CheckAttribute(ItemAttribute.PagingTarget))
            {
                ItemTarget = GetAttribute(User, RunOption, ItemAttribute.PagingTarget, DataRow, BaseDetail);
            }
            else if (RunOption.CheckAttribute(ObjectAttribute.PagingTarget))
            {
                ItemTarget = RunOption.GetAttribute(User, RunOption, ObjectAttribute.PagingTarget, DataRow, BaseDetail);
            }

            string ItemSpace = "";

            if (RunOption.Object != null)
            {
                if (RunOption.Object.ObjectPlatform == ObjectPlatform.WebFrame && RunOption.Object.Parent != null)
                {
                    if (DrawOption.Container != null)
                    {
                        ItemSpace = UltraUrl.Combine(
                            RunOption.Object.Parent.ObjectUrl,
                            "/object/" + DrawOption.Container.ItemName + "/" + ItemName + "/");
                    }
                    else
                    {
                        ItemSpace = UltraUrl.Combine(
                            RunOption.Object.Parent.ObjectUrl,
                            "/object/" + ItemName + "/");
                    }
                }
                else
                {
                    ItemSpace = UltraUrl.Combine(
                        RunOption.Object.ObjectUrl,
                        "/object/" + ItemName + "/");
                }
            }

            // The OnPaging event is checked before the PagingUrl attribute, so an item with both
            // pages through the event's URL.
            if (CheckEvent(ObjectEvent.OnPaging))
            {
                ItemSpace = GetEvent(ItemEvent.OnPaging).ToString();
            }
            else if (CheckAttribute(ItemAttribute.PagingUrl))
            {
                ItemSpace = GetAttribute(User, RunOption, ItemAttribute.PagingUrl, DataRow, BaseDetail);
            }

            return new UltraPaging(IsPaging(User, RunOption, DataRow, BaseDetail), PagingCount(User, RunOption, DataRow, BaseDetail), ItemSpace + FilterUrl, ItemSpace + OrderUrl, ItemTarget, Application.MaxDataCount);
        }

        /// <summary>
        /// Follows the same parent and container rules as the paging address, but inserts the draw
        /// option's root URL and ends in "/Load/"; a page without an object starts from the root URL.
        /// </summary>
        public string GetLodingUrl(RunOption RunOption, DrawOption DrawOption)
        {
            // Object Parent check
            if (RunOption.Object != null && RunOption.Object.ObjectPlatform == ObjectPlatform.WebFrame && RunOption.Object.Parent != null)
            {
                if (DrawOption.Container != null)
                {
                    return UltraUrl.Combine(RunOption.Object.Parent.ObjectUrl, DrawOption.RootUrl, "/" + DrawOption.Container.ItemName + "/" + ItemName + "/Load/");
                }
                else
                {
                    return UltraUrl.Combine(RunOption.Object.Parent.ObjectUrl, DrawOption.RootUrl, "/" + ItemName + "/Load/");
                }
            }
            else
            {
                // With no run-option object the null-conditional passes null as the first part,
                // and the URL starts from DrawOption.RootUrl.
                return UltraUrl.Combine(RunOption.Object?.ObjectUrl, DrawOption.RootUrl, "/" + ItemName + "/Load/");
            }
        }

        /// <summary>
        /// True when any of the Ultra_Role, Ultra_Drop or Ultra_Action attributes is present, even
        /// with an empty value, or when a non-empty Ultra setting is attached.
        /// </summary>
        public bool HasUltra()
        {
            if (CheckAttribute(ItemAttribute.Ultra_Role) || CheckAttribute(ItemAttribute.Ultra_Drop) || CheckAttribute(ItemAttribute.Ultra_Action))
                return true;

            return Ultra != null && !Ultra.IsNullOrEmpty();
        }

        /// <summary>
        /// Checks Items.Count as well as IsNullOrEmpty, since a part with an empty text Value and
        /// child items reports itself as empty.
        /// </summary>
        public bool HasTitle()
        {
            if (Title != null)
            {
                if (!Title.IsNullOrEmpty() || (Title.Items != null && Title.Items.Count > 0))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Applies the same rule as HasTitle to the footer part.
        /// </summary>
        public bool HasFooter()
        {
            if (Footer != null)
            {
                if (!Footer.IsNullOrEmpty() || (Footer.Items != null && Footer.Items.Count > 0))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Walks up the parent chain and returns the first ancestor whose ElementId is Form or in the
        /// range 90 to 100, or null when no ancestor qualifies. The item itself is never returned.
        /// </summary>
        public ObjectItem GetForm()
        {
            if (this.Parent != null)
            {
                if (this.Parent.ElementId == (int)ComponentType.Form)
                    return this.Parent;

                if (this.Parent.ElementId >= 90 && this.Parent.ElementId <= 100)
                    return this.Parent;

                // Each recursive step tests the next ancestor with the same Form and range checks,
                // so the nearest qualifying ancestor is returned.
                return this.Parent.GetForm();
            }

            return null;
        }
    }

    /// <summary>
    /// Concrete collections supply storage, search and insertion; only the recursive lookup by Id
    /// and the non-generic enumerator bridge are implemented here.
    /// </summary>
    public abstract class ObjectItems : Disposable, System.Collections.IEnumerable
    {
        public abstract ObjectItem this[string ItemName] { get; }
        public abstract int Count { get; }

        public abstract IEnumerator<ObjectItem> GetEnumerator();
        // Lets pages write Items = [] (a collection expression).
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public abstract ObjectItem Add(ObjectItem Base);
        public abstract ObjectItem Add(string Name, ComponentType ComponentType);
        public abstract ObjectItem Add(string Name, ComponentType ComponentType, Enum Type);

        public abstract ObjectItem Add(string Name, SystemElementType ElementType);
        public abstract ObjectItem Add(string Name, SystemElementType ElementType, Enum Type);

        public abstract ObjectItem Add(string Name, LayoutElementType ElementType);

        // This collaction Return Object Array
        public abstract ObjectItems Except(Array Elements);
        public abstract ObjectItems Where(Array Elements);

        public abstract ObjectItem GetByName(string Name);
        public abstract ObjectItems GetByLocation(DrawPosition[] Location, bool Deep, bool IsData);

        public abstract ObjectItem GetByElementId(int ElementId);
        public abstract ObjectItem GetByIndex(int Index);

        /// <summary>
        /// Depth first: each item's Id is tested before its children are searched, and the first
        /// match in that order wins. Example: top-level A with Id 1 holding B with Id 5, followed
        /// by C with Id 5; a search for 5 returns B, because A's children are searched before C is
        /// reached. Searches the ObjectItems argument, not this collection, and returns null when
        /// it is null or empty.
        /// </summary>
        public ObjectItem lookup(ObjectItems ObjectItems, int Id)
        {
            if (ObjectItems != null && ObjectItems.Count > 0)
            {
                foreach (ObjectItem Item in ObjectItems)
                {
                    if (Item.Id == Id)
                        return Item;

                    if (Item.GetItems() != null && Item.GetItems().Count > 0)
                    {
                        ObjectItem FindItem = lookup(Item.GetItems(), Id);
                        if (FindItem != null)
                            return FindItem;
                        continue;
                    }

                    if (Item.Id == Id)
                        return Item;
                }
            }

            return null;
        }

        public abstract ObjectItem Insert(int v, ObjectItem advObjectItem);

        public abstract void Reset();

        public abstract bool CheckAttribute(ItemAttribute Attribute);
        public abstract string GetAttribute(ItemAttribute Attribute);
        public abstract string GetAttribute(AdvUser User, RunOption RunOption, ItemAttribute Attribute, AdvDataRow DataRow, JsonList BaseDetail);

        protected ObjectItems() { }
    }

    /// <summary>
    /// Holds either plain text in Value or child items; when children exist, the context ToString
    /// renders them and ignores Value.
    /// </summary>
    public class AdvObjectPart : Disposable
    {
        public string Value { get; set; }
        public AdvObjectItems Items { get; set; }

        /// <summary>
        /// Zero when no item collection is attached.
        /// </summary>
        public int Count
        {
            get
            {
                if (Items != null)
                    return Items.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns null when no item collection is attached; otherwise the result is whatever the
        /// collection's indexer gives for the name.
        /// </summary>
        public ObjectItem this[string Name]
        {
            get
            {
                if (Items != null)
                    return Items[Name];
                else
                    return null;
            }
        }

        public AdvObjectPart() { }
        /// <summary>
        /// A null argument leaves Value null, which makes IsNullOrEmpty depend on Items instead.
        /// </summary>
        public AdvObjectPart(string Value)
        {
            if (Value != null)
                this.Value = Value;
        }
        // Pages set a title or footer from plain text: Item.Title = "...".
        public static implicit operator AdvObjectPart(string Value) => new AdvObjectPart(Value);
        /// <summary>
        /// Items are copied only when Base has at least one, so a Base whose Items is non-null but
        /// empty yields a copy with null Items.
        /// </summary>
        public AdvObjectPart(AdvObjectPart Base)
        {
            if (Base != null)
            {
                this.Value = Base.Value;

                if (Base.Items != null && Base.Items.Count > 0)
                    this.Items = new AdvObjectItems(Base.Items);
            }
        }

        /// <summary>
        /// Returns an empty enumerator when there are no items, so a foreach over a part without
        /// children runs zero times; foreach finds this public method by pattern.
        /// </summary>
        public IEnumerator<ObjectItem> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();
            else
                return Enumerable.Empty<ObjectItem>().GetEnumerator();
        }

        /// <summary>
        /// A non-null Value decides alone: "" counts as empty even when child items exist. When
        /// Value is null, the part is empty only when Items is null, so an attached but empty
        /// collection counts as non-empty.
        /// </summary>
        public bool IsNullOrEmpty()
        {
            if (Value != null)
                return string.IsNullOrEmpty(Value);
            else
                return Items == null;
        }
        /// <summary>
        /// Gives the text only, never rendered child items, and an empty string instead of null.
        /// </summary>
        public override string ToString()
        {
            if (Value != null)
                return Value;
            else
                return string.Empty;
        }
        /// <summary>
        /// Child items, when there is at least one, are rendered through ElementCompiler. Otherwise
        /// text containing a short code is compiled, text that Code.IsLanguageTitle accepts is
        /// looked up in the user's language, and other text is returned as is; an empty or null
        /// Value is returned unchanged.
        /// </summary>
        public string ToString(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Items != null && Items.Count > 0)
            {
                return ElementCompiler.ParserObjects(User, RunOption, Items, DrawOption, DataRow, BaseDetail).ToString();
            }
            else
            {
                if (!string.IsNullOrEmpty(Value))
                {
                    if (Code.CheckShortCode(Value))
                        return ShortCodes.Compile(User, RunOption, Value, DataRow, BaseDetail);
                    else if (Code.IsLanguageTitle(Value))
                        return User.Language.GetString(Value);
                    else
                        return Value;
                }
                else
                    return Value;
            }
        }

        /// <summary>
        /// The item collection is disposed and cleared only on an explicit dispose; the disposed
        /// flag stops a second call from disposing it again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (Items != null)
                        Items.Dispose();

                    Items = null;
                }

                disposed = true;
            }

            base.Dispose(true);
        }
    }
}

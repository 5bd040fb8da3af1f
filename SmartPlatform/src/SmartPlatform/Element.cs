/*
 * Provides the abstract base for page components that turn an ObjectItem and its optional bound
 * row into HTML, returned as ActionResult. Subclasses supply Draw and Options, while the shared
 * helpers build appended child groups, skeleton tags, design frames and data-bound repeats. After,
 * Continuous, Manual and None each draw an inner skeleton tag first. When the request's page
 * target names the item's skn container, they return that tag alone; otherwise they wrap it
 * through the matching container method. The Compile overloads fetch the item's data, repeat child
 * items or a body template once per row, and fall back to no-data content or a database error
 * page.
 */
using System;
using System.Data.Common;


using static System.Net.Mime.MediaTypeNames;

namespace SmartPlatform
{
    /// <summary>
    /// Holds a component's identity and descriptive metadata in protected setters that subclasses
    /// fill, and exposes them through read-only properties.
    /// </summary>
    public abstract class Element : Disposable
    {
        // Attributes
        protected int _Id { get; set; }
        protected string _Name { get; set; }
        protected string _Icon { get; set; }
        /// <summary>
        /// _Types, _Attributes and _Events start as empty arrays, so Types and Attributes return an
        /// empty array rather than null until a subclass assigns something else.
        /// </summary>
        protected string[] _Types { get; set; } = new String[0];
        protected ComponentCategory _Category { get; set; }
        protected ComponentModel _Model { get; set; }
        protected ComponentAttribute[] _Attributes { get; set; } = new ComponentAttribute[0];

        protected ComponentEvent[] _Events { get; set; } = new ComponentEvent[0];

        // Properties
        public string Name { get { return _Name; } }
        public int Id { get { return _Id; } }
        public string Icon { get { return _Icon; } }
        public ComponentCategory Category { get { return _Category; } }

        public string[] Types { get { return _Types; } }

        public ComponentAttribute[] Attributes { get { return _Attributes; } }

        // Functions
        public abstract ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem ObjectItem, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail);

        public abstract JsonList Options();

        /// <summary>
        /// Defaults to the text readonly; subclasses can replace it through the protected setter.
        /// </summary>
        protected string _ReadOnlyAttribute { get; set; } = "readonly";

        /// <summary>
        /// Builds one HTML attribute with a leading space, ready to be concatenated into a tag, or
        /// an empty string when Value is null or empty. For example, Attribute("title", "Edit")
        /// gives a space followed by title="Edit", and Attribute("title", "") gives nothing.
        /// </summary>
        public string Attribute(string Tag, string Value)
        {
            if (!string.IsNullOrEmpty(Value)) { return (" " + Tag + "=" + "\"" + Value + "\""); }
            
            return (string.Empty);
        }

        /// <summary>
        /// Standard Append method.
        /// </summary>
        /// <param name="Editor">Output html string</param>
        /// <param name="DrawOption">DrawOption object</param>
        /// <param name="DataRow">Bind data</param>
        public ActionResult DrawAppend(AdvUser User, RunOption RunOption, string Editor, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Delegates to the full overload with no extra group class.
            return DrawAppend(User, RunOption, Editor, null, Item, DrawOption, DataRow, BaseDetail);
        }

        /// <summary>
        /// Standard Append method.
        /// </summary>
        /// <param name="Editor">Output html string</param>
        /// <param name="DrawOption">DrawOption object</param>
        /// <param name="DataRow">Bind data</param>
        public ActionResult DrawAppend(AdvUser User, RunOption RunOption, string Editor, HtmlClass BaseClass, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Without child items the editor markup is returned unchanged; with them it is wrapped
            // in a group tag together with an append tag that holds the drawn children.
            if (Item.GetItems() is not null && Item.GetItems().Count > 0)
            {
                using (HtmlTag HtmlGoup = new(Item.Id.ToString(), HtmlTagType.group.ToString()))
                {
                    HtmlGoup.Class.Append("sp-f-group");

                    if (BaseClass is not null)
                    {
                        HtmlGoup.Class.Append(BaseClass);
                    }

                    HtmlGoup.InnerHtml.Append(Editor);

                    // Children are drawn with a new DrawOption built from the caller's and set to
                    // Html, while the caller's own DrawOption object is left as it was for drawing
                    // the outer group.
                    using (DrawOption draw = new DrawOption(DrawOption))
                    {
                        using (HtmlTag Gtser = new(Item.Id.ToString(), HtmlTagType.append.ToString()))
                        {
                            draw.Type = DrawType.Html;
                            Gtser.Class.Append("sp-f-append");
                            // ParserObjects renders every child item against the same DataRow and
                            // BaseDetail as the editor.
                            Gtser.InnerHtml.Append(ElementCompiler.ParserObjects(User, RunOption, Item.GetItems(), draw, DataRow, BaseDetail));
                            HtmlGoup.InnerHtml.Append(Gtser.Draw(User, RunOption, draw, DataRow, BaseDetail));
                        }
                    }

                    // The outer group is drawn with the caller's original DrawOption, not the
                    // Html-typed one.
                    return new ActionResult(HtmlGoup.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }

            return new ActionResult(Editor);
        }

        /// <summary>
        /// Get child elements.
        /// </summary>
        /// <param name="Child">Child object instance</param>
        /// <param name="DrawOption">DrawOption object</param>
        /// <param name="DataRow">Bind data</param>
        public ActionResult DrawChild(AdvUser User, RunOption RunOption, ObjectItem Child, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Invisible children produce a Break result with no markup.
            if (Child.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
            {
                return ElementCompiler.ParserObject(User, RunOption, Child, DrawOption, DataRow, BaseDetail);
            }

            return new ActionResult(ResultType.Break);
        }

        /// <summary>
        /// Draws the item inside a skeleton tag marked ultra-role skeleton, with the item's class
        /// compiled through ShortCodes against the row. When ItemLoadingUrl is set, the tag also
        /// gets ultra-url and ultra-target attributes that point at the skn container.
        /// </summary>
        public virtual ActionResult After(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag SkeletonTag = new(Item.Id.ToString(), HtmlTagType.skn.ToString()))
            {
                // The class suffix comes from the element registered for Item.ElementId,
                // lower-cased, so an element named Grid gives sp-skeleton-grid; when none is found
                // only the item's class is added.
                Element CmpElemnt = Elements.getById(Item.ElementId);

                if (CmpElemnt is not null)
                {
                    SkeletonTag.Class.Append("sp-skeleton-" + CmpElemnt.Name.ToLower());
                }

                SkeletonTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                SkeletonTag.AddAttribute("ultra-role", Ultra_Role.skeleton);

                // Appends _loading with the matching separator: /load becomes /load?_loading=… and
                // /load?a=1 becomes /load?a=1&_loading=…. The change is made on Item itself, so
                // each call on the same item appends one more _loading parameter.
                if (!string.IsNullOrEmpty(Item.ItemLoadingUrl))
                {
                    if (Item.ItemLoadingUrl.Contains('?'))
                    {
                        Item.ItemLoadingUrl += ("&_loading=" + Item.ItemLoading.ToString());
                    }
                    else
                    {
                        Item.ItemLoadingUrl += ("?_loading=" + Item.ItemLoading.ToString());
                    }

                    SkeletonTag.AddAttribute("ultra-url", Item.ItemLoadingUrl);
                    // The target is the container id that AfterContainer assigns, for example
                    // skn12 for item 12.
                    SkeletonTag.AddAttribute("ultra-target", "skn" + Item.Id.ToString());
                }

                using (DrawOption draw = new DrawOption(DrawOption))
                {
                    // Item content is compiled with a Page-typed DrawOption, while the skeleton
                    // tag itself is drawn with the caller's option.
                    draw.Type = DrawType.Page;

                    SkeletonTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, Item, draw, DataRow, BaseDetail));
                    string Value = SkeletonTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);

                    // When the request targets this item's container, compared ignoring case, only
                    // the inner skeleton markup is returned, without the container. Item 12 with
                    // PageTarget SKN12 takes this path.
                    if (string.Equals(RunOption.Page.PageTarget, "skn" + Item.Id.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return new ActionResult(Value);
                    }

                    // The container is drawn with the Page-typed option rather than the caller's.
                    return this.AfterContainer(User, RunOption, Item, Value, draw, DataRow, BaseDetail);
                }

            }
        }

        /// <summary>
        /// Wraps already drawn markup in a container whose id is skn followed by the item id,
        /// classed sp-skeleton-container plus any ClassContainer attribute compiled against the
        /// row. ContinueContainer, ManualContainer and NoneContainer build the same container.
        /// </summary>
        public ActionResult AfterContainer(AdvUser User, RunOption RunOption, ObjectItem Item, string Value, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Container = new HtmlTag(Item.Id.ToString(), HtmlTagType.skn.ToString()))
            {
                Container.Id = "skn" + Item.Id.ToString();
                Container.Class.Append("sp-skeleton-container");

                if (Item.CheckAttribute(ItemAttribute.ClassContainer)) { Container.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail)); }

                // InnerHtml is replaced, not appended to, so the container holds only Value.
                Container.InnerHtml = new ActionResult(Value);
                return new ActionResult(Container.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Works like After but adds no ultra-role attribute. A set ItemLoadingUrl is emitted
        /// unmodified as script from JavaScript.ShowRun aimed at the skeleton tag's id.
        /// </summary>
        public virtual ActionResult Continuous(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag SkeletonTag = new(Item.Id.ToString(), HtmlTagType.skn.ToString()))
            {
                Element CmpElemnt = Elements.getById(Item.ElementId);

                if (CmpElemnt is not null)
                {
                    SkeletonTag.Class.Append("sp-skeleton-" + CmpElemnt.Name.ToLower());
                }

                SkeletonTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));

                if (!string.IsNullOrEmpty(Item.ItemLoadingUrl))
                {
                    // The script comes before the compiled content in the tag's inner HTML.
                    SkeletonTag.InnerHtml.Append(JavaScript.ShowRun(Item.ItemLoadingUrl, SkeletonTag.Id));
                }

                using (DrawOption draw = new DrawOption(DrawOption))
                {
                    draw.Type = DrawType.Page;

                    SkeletonTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, Item, draw, DataRow, BaseDetail));
                    string Value = SkeletonTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);

                    if (string.Equals(RunOption.Page.PageTarget, "skn" + Item.Id.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return new ActionResult(Value);
                    }

                    return this.ContinueContainer(User, RunOption, Item, Value, draw, DataRow, BaseDetail);
                }

            }
        }

        /// <summary>
        /// Virtual, so a subclass can change the container that Continuous uses.
        /// </summary>
        public virtual ActionResult ContinueContainer(AdvUser User, RunOption RunOption, ObjectItem Item, string Value, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Container = new HtmlTag(Item.Id.ToString(), HtmlTagType.skn.ToString()))
            {
                Container.Id = "skn" + Item.Id.ToString();
                Container.Class.Append("sp-skeleton-container");

                if (Item.CheckAttribute(ItemAttribute.ClassContainer)) { Container.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail)); }

                Container.InnerHtml = new ActionResult(Value);
                return new ActionResult(Container.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Works like Continuous with no loading URL handling: only the element and item classes
        /// plus the Page-compiled content.
        /// </summary>
        public virtual ActionResult Manual(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag SkeletonTag = new(Item.Id.ToString(), HtmlTagType.skn.ToString()))
            {
                Element CmpElemnt = Elements.getById(Item.ElementId);

                if (CmpElemnt is not null)
                {
                    SkeletonTag.Class.Append("sp-skeleton-" + CmpElemnt.Name.ToLower());
                }

                SkeletonTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));

                using (DrawOption draw = new DrawOption(DrawOption))
                {
                    draw.Type = DrawType.Page;

                    SkeletonTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, Item, draw, DataRow, BaseDetail));
                    string Value = SkeletonTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);

                    if (string.Equals(RunOption.Page.PageTarget, "skn" + Item.Id.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return new ActionResult(Value);
                    }

                    // Unlike After and Continuous, the container is drawn with the caller's
                    // DrawOption.
                    return this.ManualContainer(User, RunOption, Item, Value, DrawOption, DataRow, BaseDetail);
                }

            }
        }

        public virtual ActionResult ManualContainer(AdvUser User, RunOption RunOption, ObjectItem Item, string Value, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Container = new HtmlTag(Item.Id.ToString(), HtmlTagType.skn.ToString()))
            {
                Container.Id = "skn" + Item.Id.ToString();
                Container.Class.Append("sp-skeleton-container");

                if (Item.CheckAttribute(ItemAttribute.ClassContainer)) { Container.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail)); }

                Container.InnerHtml = new ActionResult(Value);
                return new ActionResult(Container.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Builds the same skeleton tag as After, but its ultra-target is the skeleton tag's own Id
        /// rather than the skn container id. It draws the item's child items instead of compiling
        /// the item itself.
        /// </summary>
        public virtual ActionResult None(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag SkeletonTag = new(Item.Id.ToString(), HtmlTagType.skn.ToString()))
            {
                Element CmpElemnt = Elements.getById(Item.ElementId);

                if (CmpElemnt is not null)
                {
                    SkeletonTag.Class.Append("sp-skeleton-" + CmpElemnt.Name.ToLower());
                }

                SkeletonTag.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                SkeletonTag.AddAttribute("ultra-role", Ultra_Role.skeleton);

                if (!string.IsNullOrEmpty(Item.ItemLoadingUrl))
                {
                    if (Item.ItemLoadingUrl.Contains('?'))
                    {
                        Item.ItemLoadingUrl += ("&_loading=" + Item.ItemLoading.ToString());
                    }
                    else
                    {
                        Item.ItemLoadingUrl += ("?_loading=" + Item.ItemLoading.ToString());
                    }

                    SkeletonTag.AddAttribute("ultra-url", Item.ItemLoadingUrl);
                    SkeletonTag.AddAttribute("ultra-target", SkeletonTag.Id);
                }

                using (DrawOption draw = new DrawOption(DrawOption))
                {
                    // Child items are compiled with an Editor-typed DrawOption; with no children
                    // the tag holds the literal text None.
                    draw.Type = DrawType.Editor;

                    ObjectItems Items = Item.GetItems(); 

                    if (Items is not null && Items.Count > 0)
                    {
                        SkeletonTag.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Items, draw, DataRow, BaseDetail));
                    }
                    else
                    {
                        SkeletonTag.InnerHtml.Append("None");
                    }

                    string Value = SkeletonTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail);

                    if (string.Equals(RunOption.Page.PageTarget, "skn" + Item.Id.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        return new ActionResult(Value);
                    }

                    // As in Manual, the container is drawn with the caller's DrawOption.
                    return this.NoneContainer(User, RunOption, Item, Value, DrawOption, DataRow, BaseDetail);
                }

            }
        }

        public virtual ActionResult NoneContainer(AdvUser User, RunOption RunOption, ObjectItem Item, string Value, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag Container = new HtmlTag(Item.Id.ToString(), HtmlTagType.skn.ToString()))
            {
                Container.Id = "skn" + Item.Id.ToString();
                Container.Class.Append("sp-skeleton-container");

                if (Item.CheckAttribute(ItemAttribute.ClassContainer)) { Container.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail)); }

                Container.InnerHtml = new ActionResult(Value);
                return new ActionResult(Container.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /*  New Mutiple custom draw */
        public virtual ActionResult Design(AdvUser User, RunOption RunOption, ObjectItem ObjectItem, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Builds a design frame whose id is Design followed by the item id: a body tag holding
            // the item, then a hover tag with a dialog button labelled with three dots.
            using (HtmlTag HtmlTag = new HtmlTag("Design" + ObjectItem.Id.ToString(), HtmlTagType.design.ToString()))
            {
                HtmlTag.Class.Append("sp-design");

                HtmlTag.Class.Append(ObjectItem.Class.ToString());

                if (ObjectItem is not null)
                {
                    HtmlTag BodyTag = HtmlTag.Add("body", "design-body");
                    BodyTag.Class.Append("sp-design-body");

                    // In Design mode the item goes through ElementCompiler.Compile; in any other
                    // mode it is parsed with ParserObject.
                    if (DrawOption.Type == DrawType.Design)
                    {
                        BodyTag.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, ObjectItem, DrawOption, DataRow, BaseDetail));
                    }
                    else
                    {
                        BodyTag.InnerHtml.Append(ElementCompiler.ParserObject(User, RunOption, ObjectItem, DrawOption, DataRow, BaseDetail));
                    }
                }

                HtmlTag HoverTag = HtmlTag.Add("hover", "design-hover");
                HoverTag.Class.Append("sp-design-hover");

                HtmlTag ButtonTag = HoverTag.Add("button", "button");
                ButtonTag.AddAttribute("type", "button");
                ButtonTag.AddAttribute("ultra-type", "dialog");
                ButtonTag.AddAttribute("ultra-width", "0.9");
                ButtonTag.AddAttribute("ultra-height", "0.6");
                ButtonTag.InnerHtml.Append("...");

                return new ActionResult(HtmlTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }


        }

        /// <summary>
        /// Produces an empty placeholder div classed sp-skeleton and, when the element is found,
        /// sp-skeleton plus its lower-case name; no item content is compiled.
        /// </summary>
        public virtual ActionResult DrawSkeleton(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag SkeletonTag = new HtmlTag(Item.Id.ToString(), "div"))
            {
                SkeletonTag.Class.Append("sp-skeleton");

                Element CmpElemnt = Elements.getById(Item.ElementId);

                if (CmpElemnt is not null)
                {
                    SkeletonTag.Class.Append("sp-skeleton-" + CmpElemnt.Name.ToLower());
                }

                return new ActionResult(SkeletonTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Frames the item for design view: a hover bar with an edit button only when the item's Id
        /// is above zero, then a body holding the item compiled through CompileNoDesign.
        /// </summary>
        public virtual ActionResult DrawDesign(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (HtmlTag DesignTag = new HtmlTag(Item.Id.ToString(), "div"))
            {
                DesignTag.Class.Append("sp-design");

                if (Item.Id > 0)
                {
                    HtmlTag HoverTag = DesignTag.Add(Item.Id.ToString(), "div");
                    HoverTag.Class.Append("sp-design-hover");

                    HtmlTagA AHtmlTag = HoverTag.AddTagA(Item.Id.ToString(), "button");
                    AHtmlTag.Class.Append("sp-design-button");
                    AHtmlTag.Title = User.Title(Titles.Edit);

                    int ObjectId = 0;
                    // ObjectId falls back to 0 when there is no current object.
                    if (RunOption.Object is not null) { ObjectId = RunOption.Object.ObjectId; }

                    // For object 7 and item 12 the link becomes the item edit path with
                    // ?ObjectId=7&ItemId=12, passed to quick inside the click handler.
                    string Url = "/admin/studio/nocode/object/item/edit/?ObjectId=" + ObjectId.ToString() + "&ItemId=" + Item.Id.ToString();
                    AHtmlTag.UltraLink = new HtmlUltra("click(quick('" + Url + "','0.3'));");
                }

                HtmlTag ElementTag = DesignTag.Add(Item.Id.ToString(), "div");
                ElementTag.Class.Append("sp-design-body");
                // InnerHtml is replaced with the CompileNoDesign result.
                ElementTag.InnerHtml = ElementCompiler.CompileNoDesign(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                
                return new ActionResult(DesignTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Repeats Items once per data row of the item, optionally followed by a paging block. When
        /// there are no rows it returns the NoItems content or a Break. A null or failed data load
        /// draws an error page with the database error message and the item name.
        /// </summary>
        protected ActionResult Compile(AdvUser User, RunOption RunOption, ObjectItem Item, ObjectItems Items, ObjectItems NoItems, string BaseClass, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Detect Paging 
            ObjectItems PagingItems = Items.Where(new int[] { 69 });

            // Items that Where selects for 69 are taken out of the per-row template and drawn
            // once, after the rows, as the paging block.
            if (PagingItems is not null && PagingItems.Count > 0)
            {
                Items = Items.Except(new int[] { 69 });
            }

            bool IsPaging = (PagingItems is not null && PagingItems.Count > 0);

            using (AdvData Data = Item.GetData(User, RunOption, DataRow, BaseDetail))
            {
                if (Data is not null && Code.IsSuccess(Data.SqlResult))
                {
                    ActionResult Result = new ActionResult(ResultType.Break);

                    if (!Data.Empty())
                    {
                        HtmlTag Container = null;

                        // With paging, the rows sit in a div classed BaseClass plus -body, for
                        // example sp-list-body for sp-list; without paging they go into an
                        // HtmlTagMeta built from an empty string.
                        if (IsPaging)
                        {
                            Container = new HtmlTag(Item.Id.ToString(), HtmlTagType.div.ToString());
                            Container.Class.Append(BaseClass + "-body");
                        }
                        else
                        {
                            Container = new HtmlTagMeta(string.Empty);
                        }

                        // With Context Data
                        if (DataRow is not null && DataRow.Count > 0)
                        {
                            // When there is an outer row, children get a new detail list made of
                            // BaseDetail plus that row's values, so each child row sees both.
                            using (JsonList Details = new JsonArray(BaseDetail))
                            {
                                Details.Append(DataRow.ToDetailList());

                                foreach (AdvDataRow ChildRow in Data)
                                {
                                    Items.Reset();
                                    Container.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Items, DrawOption, ChildRow, Details));
                                }
                            }
                        }
                        else
                        {
                            foreach (AdvDataRow ChildRow in Data)
                            {
                                Container.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, Items, DrawOption, ChildRow, BaseDetail));
                            }
                        }

                        // The row container is drawn against the outer DataRow, not a child row.
                        Result.Append(Container.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));

                        //Paging
                        if (PagingItems is not null && PagingItems.Count > 0)
                        {
                            using (HtmlTag PagingContainer = new HtmlTag(Item.Id.ToString(), HtmlTagType.div.ToString()))
                            {
                                PagingContainer.Class.Append(BaseClass + "-paging");

                                // Each paging item is handed the whole data set, and the paging
                                // items are then drawn once against the outer row.
                                foreach (ObjectItem ItemPaging in PagingItems)
                                {
                                    ItemPaging.Data = Data;
                                }

                                PagingContainer.InnerHtml.Append(ElementCompiler.Compiles(User, RunOption, PagingItems, DrawOption, DataRow, BaseDetail));
                                Result.Append(PagingContainer.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }
                        }

                        return Result;
                    }
                    else
                    {
                        // With no rows, NoItems is drawn when given; otherwise a Break result is
                        // returned.
                        if (NoItems is not null)
                        {
                            return ElementCompiler.Compiles(User, RunOption, NoItems, DrawOption, DataRow, BaseDetail);
                        }

                        return new ActionResult(ResultType.Break);
                    }
                }

                // Reached when the data is null or its SqlResult is not a success.
                using (ObjectItem ErrorItem = new AdvObjectItem("Error", SystemElementType.ErrorPage))
                {
                    ErrorItem.Title = new AdvObjectPart(User.Message(Messages.ErrorDatabase));
                    ErrorItem.Value = new ActionResult(Item.ItemName);
                    return ElementCompiler.ParserObject(User, RunOption, ErrorItem, DrawOption, DataRow, BaseDetail);
                }
            }
        }

        /// <summary>
        /// Loads the item's data and hands it to the string-body overload; the data is disposed
        /// after that call returns.
        /// </summary>
        protected ActionResult Compile(AdvUser User, RunOption RunOption, ObjectItem Item, string Body, ActionResult NoSection, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (AdvData Data = Item.GetData(User, RunOption, DataRow, BaseDetail))
            {
                return Compile(User, RunOption, Item, Data, Body, NoSection, DataRow, BaseDetail);
            }
        }

        /// <summary>
        /// Same as the string overload, after turning Body into a string.
        /// </summary>
        protected ActionResult Compile(AdvUser User, RunOption RunOption, ObjectItem Item, ActionResult Body, ActionResult NoSection, AdvDataRow DataRow, JsonList BaseDetail)
        {
            using (AdvData Data = Item.GetData(User, RunOption, DataRow, BaseDetail))
            {
                return Compile(User, RunOption, Item, Data, Body.ToString(), NoSection, DataRow, BaseDetail);
            }
        }

        /// <summary>
        /// Appends Body once per row, so three rows give three copies. Each copy is compiled
        /// against its row when ItemIsCompiled is set and copied verbatim otherwise.
        /// </summary>
        protected ActionResult Compile(AdvUser User, RunOption RunOption, ObjectItem Item, AdvData Data, string Body, ActionResult NoSection, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (Data is not null && Code.IsSuccess(Data.SqlResult))
            {
                if (!Data.Empty())
                {
                    ActionResult Result = new ActionResult(ResultType.Break);

                    if (DataRow is not null && DataRow.Count > 0)
                    {
                        // As in the list overload, the outer row is merged into a new detail list
                        // that is passed with every child row.
                        using (JsonList Details = new JsonArray(BaseDetail))
                        {
                            Details.Append(DataRow.ToDetailList());

                            foreach (AdvDataRow ChildRow in Data)
                            {
                                if (Item.ItemIsCompiled)
                                {
                                    Result.Append(UltraCompiler.Compile(User, RunOption, Body, ChildRow, Details));
                                }
                                else
                                {
                                    Result.Append(Body);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (AdvDataRow ChildRow in Data)
                        {
                            if (Item.ItemIsCompiled)
                            {
                                Result.Append(UltraCompiler.Compile(User, RunOption, Body, ChildRow, BaseDetail));
                            }
                            else
                            {
                                Result.Append(Body);
                            }

                        }
                    }
                    return Result;
                }
                else
                {
                    if (Item is not null && Item.GetEvents() is not null)
                    {
                        if (Item.CheckEvent(ObjectEvent.OnNoSection))
                        {
                            // The event text is compiled against the outer row only when
                            // ItemIsCompiled is set; otherwise it is returned as is.
                            if (Item.ItemIsCompiled)
                            {
                                return UltraCompiler.Compile(User, RunOption, Item.GetEvent(ItemEvent.OnNoSection).ToString() as string, DataRow, BaseDetail);
                            }
                            else
                            {
                                return new ActionResult(Item.GetEvent(ItemEvent.OnNoSection).ToString());
                            }
                        }
                    }

                    if (NoSection is not null && !NoSection.IsNullOrEmpty())
                    {
                        return NoSection;
                    }

                    return new ActionResult(ResultType.Break);
                }
            }

            using (ObjectItem ErrorItem = new AdvObjectItem("Error", SystemElementType.ErrorPage))
            {
                ErrorItem.Title = new AdvObjectPart(User.Message(Messages.ErrorDatabase));
                ErrorItem.Value = new ActionResult(Item.ItemName);
                // This overload has no DrawOption parameter, so the error page is drawn with
                // RunOption.DrawOption.
                return ElementCompiler.ParserObject(User, RunOption, ErrorItem, RunOption.DrawOption, DataRow, BaseDetail);
            }
        }
    }
}

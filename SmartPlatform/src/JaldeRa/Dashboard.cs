/*
 * Models one dashboard board and the tree of DashboardItem entries under it, and renders that tree
 * into page components. A board is built from explicit values, copied from another board, or read
 * from a DetailList row. Load then fills Items from the BoardItems table and nests each row under
 * its parent through GetById. Draw hands the tree to Parser, which turns every top-level item into
 * a component with the recursive DrawItem and compiles the result. In wizard mode, DrawDesign
 * wraps components in design boxes whose action URLs carry a [BaseUrl] placeholder, and Draw fills
 * that placeholder only after Parser has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JaldeRa
{
    public class Dashboard : AdvBase
    {
        public string BoardCode;
        public readonly int GroupId;
        /// <summary>
        /// Starts at -1 and keeps that value when the DetailList constructor finds no BoardId key.
        /// When the key holds text that is not a number, Int32.TryParse writes 0 instead, so "abc"
        /// leaves BoardId at 0, not -1. Load, DrawDesign and the card loading URLs all put this
        /// value into their SQL or query strings.
        /// </summary>
        public int BoardId = -1;
        public readonly int BoardType;
        public readonly string BoardTitle;
        /// <summary>
        /// BoardActive and BoardDefault start true. Only the copy constructor, and the DetailList
        /// constructor when the key is present, change them, so the value constructor always leaves
        /// both true.
        /// </summary>
        public readonly bool BoardActive = true;
        public readonly bool BoardDefault = true;
        public readonly string BoardThemes;
        public readonly bool BoardShowPage;
        /// <summary>
        /// Starts as an empty collection. Dispose sets it to null, which is why ToData,
        /// GetEnumerator and the copy constructor test it before use.
        /// </summary>
        public DashboardItems Items = new DashboardItems();
        /// <summary>
        /// Leaves BoardCode null and Items empty; BoardActive and BoardDefault keep their true
        /// defaults.
        /// </summary>
        public Dashboard(int BoardId, int GroupId, string BoardTitle,
        int BoardType, string BoardThemes, bool BoardShowPage)
        {
            this.BoardId = BoardId;
            this.GroupId = GroupId;
            this.BoardType = BoardType;
            this.BoardTitle = BoardTitle;
            this.BoardThemes = BoardThemes;
            this.BoardShowPage = BoardShowPage;
        }
        /// <summary>
        /// A null Base leaves every field at its default, including BoardId at -1. Each top-level
        /// item is copied through DashboardItem's copy constructor into a separate list, so adding
        /// or removing items on the new board does not change the list of Base.
        /// </summary>
        public Dashboard(Dashboard Base)
        {
            if (Base != null)
            {
                this.BoardId = Base.BoardId;
                this.BoardCode = Base.BoardCode;
                this.GroupId = Base.GroupId;
                this.BoardActive = Base.BoardActive;
                this.BoardDefault = Base.BoardDefault;
                this.BoardType = Base.BoardType;
                this.BoardTitle = Base.BoardTitle;
                this.BoardThemes = Base.BoardThemes;
                this.BoardShowPage = Base.BoardShowPage;
                if (this.Items != null && Base.Items != null && Base.Items.Count > 0)
                {
                    foreach (DashboardItem Obj in Base.Items)
                    {
                        this.Items.Add(new DashboardItem(Obj));
                    }
                }
            }
        }
        /// <summary>
        /// Sets only the fields whose key is present, so missing keys keep the defaults (BoardId
        /// -1, BoardActive and BoardDefault true). GroupId falls back to the UserId key only when
        /// GroupId is absent: a row with UserId "7" and no GroupId gives GroupId 7, while a present
        /// but unparsable GroupId gives 0 without looking at UserId.
        /// </summary>
        public Dashboard(DetailList Base)
        {
            if (Base["BoardId"] != null)
            {
                Int32.TryParse(Base["BoardId"].ToString(), out this.BoardId);
            }
            if (Base["BoardCode"] != null)
            {
                this.BoardCode = Base["BoardCode"].ToString();
            }
            if (Base["GroupId"] != null)
            {
                Int32.TryParse(Base["GroupId"].ToString(), out this.GroupId);
            }
            else if (Base["UserId"] != null)
            {
                Int32.TryParse(Base["UserId"].ToString(), out this.GroupId);
            }
            if (Base["BoardType"] != null)
            {
                Int32.TryParse(Base["BoardType"].ToString(), out this.BoardType);
            }
            if (Base["BoardTitle"] != null)
            {
                this.BoardTitle = Base["BoardTitle"].ToString();
            }
            if (Base["BoardDefault"] != null)
            {
                // Code.CheckBoolean turns the stored text into the flag; BoardActive and
                // BoardShowPage are read the same way.
                this.BoardDefault = Code.CheckBoolean(Base["BoardDefault"].ToString());
            }
            if (Base["BoardActive"] != null)
            {
                this.BoardActive = Code.CheckBoolean(Base["BoardActive"].ToString());
            }
            if (Base["BoardThemes"] != null)
            {
                this.BoardThemes = Base["BoardThemes"].ToString();
            }
            if (Base["BoardShowPage"] != null)
            {
                this.BoardShowPage = Code.CheckBoolean(Base["BoardShowPage"].ToString());
            }
        }
        /// <summary>
        /// Reads outside 0..Count-1 return null, and writes there are ignored without error, so
        /// callers must check for null rather than expect an exception.
        /// </summary>
        public DashboardItem this[int Index]
        {
            get
            {
                if (Index >= 0 && Index < this.Items.Count)
                {
                    return this.Items[Index];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Index >= 0 && Index < this.Items.Count)
                {
                    this.Items[Index] = value;
                }
            }
        }
        /// <summary>
        /// Searches the whole tree, not just the top level. For each top-level item, its children
        /// are searched first through DashboardItem.GetById, and only then is the item's own Id
        /// compared; the first hit is returned. Returns null for an empty list or when nothing
        /// matches, and Load relies on that null to treat a parent as not yet read.
        /// </summary>
        public DashboardItem GetById(int Id)
        {
            if (this.Items != null && this.Items.Count > 0)
            {
                foreach (DashboardItem Item in this.Items)
                {
                    if (Item.Items != null && Item.Items.Count > 0)
                    {
                        DashboardItem Temp = Item.GetById(Id);
                        if (Temp != null)
                        {
                            return Temp;
                        }
                    }
                    if (Item.Id == Id)
                    {
                        return Item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Lets foreach run directly over a Dashboard; after Dispose has nulled Items, it yields
        /// nothing instead of failing.
        /// </summary>
        public IEnumerator<DashboardItem> GetEnumerator()
        {
            if (this.Items != null)
            {
                return this.Items.GetEnumerator();
            }
            else
            {
                return Enumerable.Empty<DashboardItem>().GetEnumerator();
            }
        }
        /// <summary>
        /// Stores a copy of Base, not Base itself, and returns that copy; later edits must go to
        /// the returned item to show up in Items.
        /// </summary>
        public DashboardItem Add(DashboardItem Base)
        {
            DashboardItem Item = new DashboardItem(Base);
            this.Items.Add(Item);
            return Item;
        }
        /// <summary>
        /// The new item is an Action item tied to the board's current BoardId, so BoardId should be
        /// set before calling.
        /// </summary>
        public DashboardItem Add(int Id, string Title)
        {
            DashboardItem Item = new DashboardItem(Id, this.BoardId, DashboardEvent.Action, Title);
            this.Items.Add(Item);
            return Item;
        }
        /// <summary>
        /// Null is ignored; otherwise removal follows the collection's own matching of Base.
        /// </summary>
        public void Remove(DashboardItem Base)
        {
            if (Base != null)
            {
                this.Items.Remove(Base);
            }
        }
        /// <summary>
        /// Rebuilds Items from the board's non-deleted BoardItems rows in ItemOrder. Anything
        /// already in Items is cleared first, so calling Load twice does not duplicate entries.
        /// Building the tree takes two passes because a child row can come before its parent in
        /// ItemOrder.
        /// </summary>
        public void Load(AdvUser User, RunOption RunOption)
        {
            if (this.Items != null && this.Items.Count > 0)
            {
                this.Items.Clear();
            }
            using (SqlOption Option = new SqlOption())
            {
                using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption,
                              Option, "Select * from BoardItems where (Deleted=0)and(BoardId=" + this.BoardId.ToString()
                              + ") Order by ItemOrder"))
                {
                    while (Data.Read())
                    {
                        DashboardItem Temp = new DashboardItem(new DetailList(Data.RowToDetail()));
                        // First pass: a row whose parent is already somewhere in the tree is
                        // nested under it. A row with ParentId 0, or whose parent has not been
                        // read yet, goes to the top level for now.
                        if (Temp.ParentId != 0)
                        {
                            DashboardItem Temp2 = this.GetById(Temp.ParentId);
                            if (Temp2 != null)
                            {
                                // A parent may have no child collection yet, so one is created
                                // before its first child is added.
                                if (Temp2.Items == null)
                                {
                                    Temp2.Items = new DashboardItems();
                                }
                                Temp2.Items.Add(Temp);
                            }
                            else
                            {
                                // this.Add stores a copy of Temp, whereas the nested branch above
                                // stores Temp itself.
                                this.Add(Temp);
                            }
                        }
                        else
                        {
                            this.Add(Temp);
                        }
                    }
                    // Second pass: moves top-level items whose parent was read after them.
                    // Example: rows arrive as item 9 (ParentId 5) then item 5 (ParentId 0); the
                    // first pass leaves both at the top, and this pass copies 9 under 5 and
                    // removes it from the top. Items whose parent never appears stay at the top
                    // level.
                    int i = 0;
                    while (i < this.Items.Count)
                    {
                        if (this.Items[i].ParentId != 0)
                        {
                            DashboardItem Temp2 = this.GetById(this.Items[i].ParentId);
                            if (Temp2 != null)
                            {
                                if (Temp2.Items == null)
                                {
                                    Temp2.Items = new DashboardItems();
                                }
                                Temp2.Items.Add(new DashboardItem(this.Items[i]));
                                // i is not advanced after a removal because the next item has
                                // shifted into index i; advancing would skip it.
                                this.Items.Remove(this.Items[i]);
                            }
                            else
                            {
                                i++;
                            }
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Renders the board and sets up the page: caching is turned off, the title comes from the
        /// user's Dashboard title, and the header URL is the user dashboard path. In wizard mode,
        /// the board's owner is read from Boards. When the owner equals the current user, design
        /// links point under /user/dashboard/design/; otherwise they point under
        /// /admin/dashboard/design/.
        /// </summary>
        public ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail, bool Wizard)
        {
            ActionResult Result = this.Parser(User, RunOption, Items, BaseDetail, Wizard);
            {
                if (Wizard)
                {
                    using (SqlOption Option = new SqlOption())
                    {
                        string UserId = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption,
                            Option, "Select top 1 UserId from Boards where BoardId=" + this.BoardId,
                            "UserId").Result.ToString();
                        if (UserId == User.UserId.ToString())
                        {
                            // Fills the [BaseUrl] placeholder that DrawDesign puts at the start of
                            // every design action; this must run after Parser, since the
                            // placeholder only exists in Parser's output.
                            Result.Replace("[BaseUrl]", "/user/dashboard/design/");
                        }
                        else
                        {
                            Result.Replace("[BaseUrl]", "/admin/dashboard/design/");

                        }
                    }
                }
                RunOption.Page.CacheType = CacheType.NoCache;
                RunOption.Page.Header.SetTitle(User.Title(Titles.Dashboard));
                RunOption.Page.Header.Url = "/user/dashboard/";
                return Result;
            }
        }
        /// <summary>
        /// Builds the compiled markup for the board. Outside wizard mode, it first reads the boards
        /// of type 1 in the user's program owned by the user or the user's parent, and adds an
        /// empty Header section unless exactly one such board exists. Then every item in Items
        /// becomes a child of one Board component through DrawItem. In wizard mode that Board is
        /// wrapped in a TopBottomBox design and compiled with a Design draw option; otherwise it is
        /// compiled with the page's DrawOption.
        /// </summary>
        private ActionResult Parser(AdvUser User, RunOption RunOption, DashboardItems Items, DetailList BaseDetail, bool Wizard)
        {
            ActionResult Result = new ActionResult(ResultType.Success);
            {
                if (Wizard == false)
                {
                    using (SqlOption Option = new SqlOption())
                    {
                        AdvData Boards = User.Business(RunOption).Query().ExecSQL(User, RunOption,
                           Option, "Select BoardId,BoardTitle from Boards where (Deleted=0)and(BoardType=1)and(ProgramId=" + User.Program(RunOption).ProgramId
                              + ")and((UserId=" + User.UserId.ToString() + ")or(UserId=" + User.ParentId.ToString() + "))");
                        // The finally block disposes the board rows even when short-code or header
                        // compiling throws.
                        try
                        {
                            if (Boards != null && Boards.Count > 0)
                            {
                                foreach (AdvDataRow browser in Boards)
                                {
                                    string Title2 = browser["BoardTitle"].ToString();
                                    // A title containing both brackets is compiled as short codes;
                                    // only otherwise is it checked as a language key, so here a
                                    // title is never both compiled and translated, unlike in
                                    // ItemTitle.
                                    if (Title2.Contains('[') && Title2.Contains(']'))
                                    {
                                        browser["BoardTitle"] = ShortCodes.Compile(User, RunOption, Title2,
                                            null, BaseDetail, 0, false);
                                    }
                                    else if (Code.IsLanguageTitle(Title2))
                                    {
                                        browser["BoardTitle"] =
                                        User.Language.GetString(Title2);
                                    }
                                }
                            }
                            if (Boards.Count != 1)
                            {
                                // Header gets an empty child collection and is compiled as an
                                // empty section.
                                using (AdvObjectItem Header = new AdvObjectItem("Header", ComponentType.Section))
                                {
                                    Header.Items = new AdvObjectItems();
                                    Result.Append(ElementCompiler.Compile(User, RunOption, Header, RunOption.DrawOption, BaseDetail));
                                }
                            }
                        }
                        finally
                        {
                            if (Boards != null)
                            {
                                Boards.Dispose();
                            }
                        }
                    }
                }
                using (AdvObjectItem Board = new AdvObjectItem("Board", ComponentType.Board))
                {
                    Board.Items = new AdvObjectItems();
                    if (Items != null && Items.Count > 0)
                    {
                        foreach (DashboardItem Item in Items)
                        {
                            // Top-level items are drawn in Items order, and DrawItem recurses into
                            // layout children.
                            Board.Items.Add(this.DrawItem(User, RunOption, Item, BaseDetail, Wizard));
                        }
                    }
                    if (Wizard)
                    {
                        using (DrawOption CO = new DrawOption(DrawType.Design))
                        {
                            // The board wrapper passes Board.Id as ParentId and 0 as BoardItemId,
                            // so its action URL carries BoardId and, when positive, ParentId.
                            Result.Append(ElementCompiler.Compile(User, RunOption, this.DrawDesign(HtmlDesignType.TopBottomBox,
                                Board, Board.Id, 0), CO, BaseDetail));
                        }
                    }
                    else
                    {
                        Result.Append(ElementCompiler.Compile(User, RunOption, Board,
                            RunOption.DrawOption, BaseDetail));
                    }
                }
                return Result;
            }
        }
        /// <summary>
        /// Wraps Child in a Design element of the given DesignType and gives it an action URL. The
        /// child's classes are copied to the wrapper. If they include an sp-c- class, the child's
        /// classes are replaced by sp-c-12 alone, leaving the original column classes on the
        /// wrapper. With Child null, the wrapper has no children, which DrawItem uses for an empty
        /// layout.
        /// </summary>
        private AdvObjectItem DrawDesign(HtmlDesignType DesignType, AdvObjectItem Child,
            int ParentId, int BoardItemId)
        {
            AdvObjectItem Design = new AdvObjectItem("Design", SystemElementType.Design);
            Design.AddAttribute(ItemAttribute.Type, DesignType.ToString());
            if (Child != null)
            {
                Design.Items = new AdvObjectItems();
                if (Child.Class.IsNullOrEmpty() == false)
                {
                    Design.Class.Append(Child.Class.ToString());
                    if (Child.Class.Contains("sp-c-"))
                    {
                        Child.Class.Clear();
                        Child.Class.Append("sp-c-12");
                    }
                }
                Design.Items.Add(Child);
            }
            // Query parts are added only for positive ids: BoardId 3, ParentId 0 and BoardItemId
            // 12 give "[BaseUrl]/[Action]/?BoardId=3&BoardItemId=12".
            Design.Action = new ActionResult("[BaseUrl]/[Action]/?BoardId=" + this.BoardId.ToString());
            if (ParentId > 0)
            {
                Design.Action.Append("&ParentId=" + ParentId.ToString());
            }
            if (BoardItemId > 0)
            {
                Design.Action.Append("&BoardItemId=" + BoardItemId.ToString());
            }
            return Design;
        }
        /// <summary>
        /// Chooses how an item's content reaches the page by its Loading mode. After and Continuous
        /// both return a JavaScript.ShowRun call targeting divDashboard plus the item Id, such as
        /// divDashboard8 for Id 8. Manual returns a button whose ultra-action and ultra-target
        /// attributes carry the item value and the same div name. Every other mode, Before
        /// included, compiles the value as short codes right away.
        /// </summary>
        private ActionResult ItemValue(AdvUser User, RunOption RunOption, DashboardItem Item, DetailList BaseDetail)
        {
            switch (Item.Loading)
            {
                case DrawLoading.After:
                    return JavaScript.ShowRun(Item.ItemValue, "divDashboard" + Item.Id.ToString());
                case DrawLoading.Continuous:
                    return JavaScript.ShowRun(Item.ItemValue, "divDashboard" + Item.Id.ToString());
                case DrawLoading.Manual:
                    return new ActionResult("<input type=\"button\" ultra-action=\"" + Item.ItemValue?.ToString() +
                        "\" ultra-target=\"divDashboard" + Item.Id.ToString() + "\"/>");
                default:
                    return ShortCodes.Compile(User, RunOption, Item.ItemValue, null, BaseDetail, 0, false);
            }
        }
        /// <summary>
        /// Short codes are compiled only when the title holds both [ and ]. The result, or the raw
        /// title, is then checked as a language key and translated, so a short code that yields a
        /// language key is translated too.
        /// </summary>
        private string ItemTitle(AdvUser User, RunOption RunOption, DashboardItem Item, DetailList BaseDetail)
        {
            string Title = Item.ItemTitle;
            if (Title.Contains('[') && Title.Contains(']'))
            {
                Title = ShortCodes.Compile(User, RunOption, Title, null, BaseDetail, 0, false);
            }
            if (Code.IsLanguageTitle(Title))
            {
                Title = User.Language.GetString(Title);
            }
            return Title;
        }
        /// <summary>
        /// Applies the same two steps as ItemTitle, to the footer text.
        /// </summary>
        private string ItemFooter(AdvUser User, RunOption RunOption, DashboardItem Item, DetailList BaseDetail)
        {
            string Footer = Item.ItemFooter;
            if (Footer.Contains('[') && Footer.Contains(']'))
            {
                Footer = ShortCodes.Compile(User, RunOption, Footer, null, BaseDetail, 0, false);
            }
            if (Code.IsLanguageTitle(Footer))
            {
                Footer = User.Language.GetString(Footer);
            }
            return Footer;
        }
        /// <summary>
        /// Turns one DashboardItem into a component, recursing into layout children. Action items
        /// become cards, layouts become divisions holding their drawn children, Text items become
        /// labels and all other events become pictures. In wizard mode, cards, labels and pictures
        /// are wrapped by DrawDesign with the item's Id as BoardItemId. A layout with children is
        /// returned unwrapped, and an empty layout becomes a DesignBox with its Id as ParentId.
        /// </summary>
        private AdvObjectItem DrawItem(AdvUser User, RunOption RunOption, DashboardItem Item,
            DetailList BaseDetail, bool Wizard)
        {
            AdvObjectItem Obj;
            if (Item.Event == DashboardEvent.Action)
            {
                AdvObjectItem Card = new AdvObjectItem(Item.ItemName, ComponentType.Card);
                Card.Id = Item.Id;
                Card.Title = new AdvObjectPart(this.ItemTitle(User, RunOption, Item, BaseDetail));
                Card.Footer = new AdvObjectPart(this.ItemFooter(User, RunOption, Item, BaseDetail));
                Card.Value = this.ItemValue(User, RunOption, Item, BaseDetail);
                Card.Image = new AdvObjectImage(Item.ItemImage);
                Card.ItemLoading = Item.Loading;
                if (Card.ItemLoading != DrawLoading.Before)
                {
                    // The page query is appended with every ? turned into &: for BoardId 3, item
                    // 12 and a query text of ?x=1, the URL ends "?BoardId=3&BoardItemId=12&x=1".
                    Card.ItemLoadingUrl = "/User/dashboard/platform/?BoardId=" + this.BoardId.ToString()
                        + "&BoardItemId=" + Item.Id.ToString() + RunOption.Page.Query(BaseDetail, "?").Replace("?", "&");
                }
                Card.AddAttribute(ItemAttribute.ClassContainer, Item.ItemClass);
                if (Wizard)
                {
                    return this.DrawDesign(HtmlDesignType.TopMenu, Card, 0, Item.Id);
                }
                else
                {
                    return Card;
                }
            }
            else if (Item.Event == DashboardEvent.Layout)
            {
                if (Item.Items != null && Item.Items.Count > 0)
                {
                    // Rows becomes true as soon as any child is itself a layout and then stays
                    // true; it decides whether the children go through an extra sp-r row division.
                    bool Rows = false;
                    foreach (DashboardItem Temp in Item.Items)
                    {
                        if (Rows == false)
                        {
                            Rows = Temp.Event == DashboardEvent.Layout;
                        }
                    }
                    AdvObjectItem Container = new AdvObjectItem(Item.ItemName, ComponentType.Division);
                    Container.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    Container.Items = new AdvObjectItems();
                    Container.Class.Append(Item.ItemClass);
                    if (Rows)
                    {
                        AdvObjectItem Temp = new AdvObjectItem("Row" + Item.ItemName, ComponentType.Division);
                        Temp.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                        Temp.Items = new AdvObjectItems();
                        Temp.Class.Append("sp-r");
                        // In this branch, the item returned by Add is renamed Layout plus the
                        // child's Id and gets the child's ItemClass as ClassContainer. In wizard
                        // mode, the child is first wrapped in a TopBox design, so the rename and
                        // class go to that wrapper.
                        foreach (DashboardItem Item2 in Item.Items)
                        {
                            AdvObjectItem Item3;
                            if (Wizard)
                            {
                                Item3 = Temp.Items.Add(this.DrawDesign(HtmlDesignType.TopBox, this.DrawItem(User, RunOption, Item2, BaseDetail, Wizard), 0, Item2.Id));
                            }
                            else
                            {
                                Item3 = Temp.Items.Add(this.DrawItem(User, RunOption, Item2, BaseDetail, Wizard));
                            }
                            if (Item3 != null)
                            {
                                Item3.ItemName = "Layout" + Item2.Id.ToString();
                                if (Item3 != null &&
                                    Item2.ItemClass.IsNullOrEmpty() == false)
                                {
                                    Item3.AddAttribute(ItemAttribute.ClassContainer,
                                    Item2.ItemClass.ToString());
                                }
                            }
                        }
                        Container.Items.Add(Temp);
                    }
                    else
                    {
                        // Without nested layouts, children are added straight to the container and
                        // keep their names; ItemClass is applied only when it is not empty.
                        foreach (DashboardItem Item2 in Item.Items)
                        {
                            AdvObjectItem Item3 = Container.Items.Add(this.DrawItem(User, RunOption,
                                Item2, BaseDetail, Wizard));
                            if (Item3 != null && Item2.ItemClass.IsNullOrEmpty() == false)
                            {
                                Item3.AddAttribute(ItemAttribute.ClassContainer,
                                Item2.ItemClass.ToString());
                            }
                        }
                    }
                    return Container;
                }
                else
                {
                    if (Wizard)
                    {
                        // An empty layout in wizard mode shows a DesignBox whose action carries
                        // the layout's Id as ParentId and no BoardItemId.
                        return this.DrawDesign(HtmlDesignType.DesignBox, null, Item.Id, 0);
                    }
                    else
                    {
                        // Outside wizard mode, an empty layout produces no component and returns
                        // null.
                        return null;
                    }
                }
            }
            else if (Item.Event == DashboardEvent.Text)
            {
                Obj = new AdvObjectItem(Item.ItemName, ComponentType.Label);
                Obj.Value = this.ItemValue(User, RunOption, Item, BaseDetail);
            }
            else
            {
                Obj = new AdvObjectItem(Item.ItemName, ComponentType.Picture);
                Obj.Value = this.ItemValue(User, RunOption, Item, BaseDetail);
            }
            // Only labels and pictures reach this point; cards and layouts have already returned.
            if (Wizard)
            {
                return this.DrawDesign(HtmlDesignType.ButtonMenu, Obj, 0, Item.Id);
            }
            else
            {
                return Obj;
            }
        }
        /// <summary>
        /// Delegates to the item collection and returns null once Dispose has cleared Items.
        /// </summary>
        public AdvData ToData(AdvUser User, RunOption RunOption)
        {
            if (this.Items != null)
            {
                return this.Items.ToData(User, RunOption);
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Returns the title, which is null when none was given.
        /// </summary>
        public override string ToString()
        {
            return this.BoardTitle;
        }
        /// <summary>
        /// Serializes the board fields and, when Items exists, the items as an array under the
        /// Items key, with double quotes in the JSON output.
        /// </summary>
        internal string ToJson(AdvUser User, RunOption RunOption)
        {
            using (DetailList Detail = new DetailList())
            {
                Detail.Add("BoardCode", this.BoardCode);
                Detail.Add("GroupId", this.GroupId, FieldType.Integer);
                Detail.Add("BoardActive", this.BoardActive);
                Detail.Add("BoardDefault", this.BoardDefault);
                Detail.Add("BoardType", this.BoardType, FieldType.Integer);
                Detail.Add("BoardTitle", this.BoardTitle);
                Detail.Add("BoardThemes", this.BoardThemes);
                Detail.Add("BoardShowPage", this.BoardShowPage);
                if (this.Items != null)
                {
                    DetailItem Child = Detail.Add("Items", "");
                    Child.DetailType = DetailType.Array;
                    Child.Detail = this.Items.ToJson();
                }
                return DetailCompiler.SaveToJson(Detail, DetailType.Object, '"');
            }
        }
        private bool disposed;
        /// <summary>
        /// Disposes each top-level item once and drops the list. The disposed flag makes repeated
        /// calls skip that work, while base.Dispose is still called every time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.Items != null && this.Items.Count > 0)
                    {
                        foreach (DashboardItem Obj in this.Items)
                        {
                            Obj.Dispose();
                        }
                    }
                    this.Items = null;
                }
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}

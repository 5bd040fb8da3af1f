/*
 * Turns a dashboard and its items into a tree of AdvObjectItem nodes and compiles that tree into
 * HTML through ElementCompiler. Draw walks the board's top-level items through DrawItem, which
 * recurses into layout items and builds cards, labels or pictures for the rest. When Wizard is
 * true, DrawDesign also wraps each node in a design element whose Action URL carries the owner id,
 * board id and item or parent id; without Wizard the bare nodes are compiled. Titles, footers and
 * values go through shortcode compiling and language lookup using the request's base detail list.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;


namespace Advance.AdvanceData
{
    /// <summary>
    /// کلاس تولید کنترل
    /// </summary>
    public static class DashboardCompiler
    {

        #region " Draw "

        /// <summary>
        /// تولید کد اچ تی ام ال برای نمایش کنترل
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">اطلاعات اجرایی سیستم</param>
        /// <param name="Board">برد مورد نظر</param>
        /// <param name="BaseUrl">آدرس برنامه</param>
        /// <param name="BaseDetail">پارامترهای پیش فرض</param>
        /// <param name="Wizard">تنظیمات کنترل</param>
        /// <returns>خروجی اچ تی ام ال</returns>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, BaseDashboard Board, string BaseUrl, Parameters BaseDetail, bool Wizard)
        {
            // The root Board node is disposed once Compile has returned.
            using (var ResultDesign = new AdvObjectItem("Board", ComponentType.Board))
            {
                ResultDesign.Items = new AdvObjectItems();
                // Each top-level item adds one node; outside wizard mode an empty layout adds the
                // null that DrawItem returns.
                foreach (BaseDashboardItem Item in Board)
                    ResultDesign.Items.Add(DrawItem(User, RunOption, Board, Item, BaseUrl, BaseDetail, Wizard));

                if (Wizard)
                {
                    using (var Options = new DrawOption(RunOption.DrawOption))//create option draw
                    {
                        Options.DesignType = DesignType.Action;
                        // In wizard mode the whole board is wrapped in a TopBottomBox design whose
                        // ParentId is the root node's Id. It is compiled with options built from
                        // RunOption.DrawOption but set to the Action design type, and those
                        // options are disposed after compiling.
                        return ElementCompiler.Compile(User, RunOption, DrawDesign(HtmlDesignType.TopBottomBox, Board, ResultDesign, BaseUrl, ResultDesign.Id, 0), Options, (JsonList)BaseDetail.GetList());
                    }
                }
                else
                {
                    return ElementCompiler.Compile(User, RunOption, ResultDesign, RunOption.DrawOption, (JsonList)BaseDetail.GetList());
                }

            }
        }

        #endregion

        #region " Private "

        /// <summary>
        /// تولید  طراحی
        /// </summary>
        /// <param name="DesignType">نوع المان</param>
        /// <param name="Child">المان فرزند</param>
        /// <returns>المان زیر شاخه</returns>
        private static AdvObjectItem DrawDesign(HtmlDesignType DesignType, BaseDashboard Board, AdvObjectItem Child, string BaseUrl, int ParentId, int BoardItemId)
        {
            AdvObjectItem Result = new AdvObjectItem("Design", SystemElementType.Design);
            Result.AddAttribute(ItemAttribute.Type, DesignType.ToString());
            // A null Child gives an empty design element, which DrawItem uses for a layout that
            // has no items yet.
            if (Child != null)
            {
                Result.Items = new AdvObjectItems();
                if (!Child.Class.IsNullOrEmpty())
                {

                    Result.Class.Append(Child.Class.ToString());
                    // The width class moves to the wrapper: a child with sp-c-6 gives the design
                    // element sp-c-6, and the child becomes sp-c-12 so it fills the wrapper. A
                    // class without sp-c- is copied to the wrapper and also kept on the child.
                    if (Child.Class.Contains("sp-c-"))
                    {
                        Child.Class.Clear();
                        Child.Class.Append("sp-c-12");
                    }
                }
                Result.Items.Add(Child);
            }
            // A business's board is reached by its business, a program's board by its program.
            string Owner = Board is BusinessDashboard ? "Business" : "Program";
            // For example, a business board with BusinessId 5 and BoardId 9, drawn for item 3,
            // gets BaseUrl/[Action]/?BusinessId=5&BusinessBoardId=9&BusinessBoardItemId=3. A
            // program board uses ProgramId and the Program prefix instead. The [Action] text is
            // kept literally in the URL.
            int OwnerId = Board is BusinessDashboard BusinessBoard ? BusinessBoard.BusinessId : Board.ProgramId;
            Result.Action = new ActionResult(BaseUrl + "/[Action]/?" + Owner + "Id=" + OwnerId.ToString() + "&" + Owner + "BoardId=" + Board.BoardId.ToString());
            // Ids of zero or below are left out, so callers pass 0 for whichever of ParentId and
            // BoardItemId does not apply.
            if (ParentId > 0)
                Result.Action.Append("&ParentId=" + ParentId.ToString());
            if (BoardItemId > 0)
                Result.Action.Append("&" + Owner + "BoardItemId=" + BoardItemId.ToString());
            return Result;
        }

        /// <summary>
        /// تولید محتوای فیلد
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">اطلاعات اجرایی سیستم</param>
        /// <param name="Item">آیتم مورد نظر</param>
        /// <param name="BaseDetail">جزییات پیش فرض فرم</param>
        /// <returns>محتوای فیلد</returns>
        private static ActionResult ItemValue(AdvUser User, RunOption RunOption, BaseDashboardItem Item, JsonList BaseDetail)
        {
            switch (Item.ItemLoading)
            {
                // Ajax and Iframe items are not rendered here; instead a script is produced that
                // runs the item's value into the div named divDashboard plus the item's id.
                case DrawLoading.Ajax:
                case DrawLoading.Iframe:
                    return JavaScript.ShowRun(Item.ItemValue, "divDashboard" + Item.BoardItemId.ToString());
                case DrawLoading.Popup:
                    // A Popup item becomes a button that carries the value as its action and the
                    // same div as its target; a null value gives an empty action.
                    return new ActionResult("<input type=\"button\" ultra-action=\"" + Item.ItemValue?.ToString() + "\" ultra-target=\"divDashboard" + Item.BoardItemId.ToString() + "\"/>");
                default://DrawLoading.None:
                    // Any other loading mode renders the value in place by compiling its
                    // shortcodes against the base detail list.
                    return ShortCodes.Compile(User, RunOption, Item.ItemValue, null, BaseDetail);
            }

        }

        /// <summary>
        /// تولید محتوای عنوان فیلد
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">اطلاعات اجرایی سیستم</param>
        /// <param name="Item">آیتم مورد نظر</param>
        /// <param name="BaseDetail">جزییات پیش فرض فرم</param>
        /// <returns>محتوای عنوان</returns>
        private static string ItemTitle(AdvUser User, RunOption RunOption, BaseDashboardItem Item, JsonList BaseDetail)
        {
            string Result = Item.ItemTitle;
            // Shortcodes are compiled only when the text has both a [ and a ], and the result may
            // itself be a language key, which is translated last. ItemTitle must not be null,
            // since Contains is called on it.
            if (Result.Contains('[') && Result.Contains(']'))
            {
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail);
            }
            if (Code.IsLanguageTitle(Result))
                Result = User.Language.GetString(Result);
            return Result;
        }

        /// <summary>
        /// تولید محتوای پاشن صفحه
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">اطلاعات اجرایی سیستم</param>
        /// <param name="Item">آیتم مورد نظر</param>
        /// <param name="BaseDetail">جزییات پیش فرض فرم</param>
        /// <returns>محتوای پاشن صفحه</returns>
        private static string ItemFooter(AdvUser User, RunOption RunOption, BaseDashboardItem Item, JsonList BaseDetail)
        {
            string Result = Item.ItemFooter;
            // The footer goes through the same steps as the title, and ItemFooter must not be null
            // either.
            if (Result.Contains('[') && Result.Contains(']'))
            {
                Result = ShortCodes.Compile(User, RunOption, Result, null, BaseDetail);
            }
            if (Code.IsLanguageTitle(Result))
                Result = User.Language.GetString(Result);
            return Result;
        }

        /// <summary>
        /// تولید کد داشبورد
        /// </summary>
        /// <param name="User">کاربر جاری</param>
        /// <param name="RunOption">گزینه های دسترسی</param>
        /// <param name="Board">پروگرام برد</param>
        /// <param name="Item">پروراگرام برد آیتم</param>
        /// <param name="BaseUrl">آدرس برنامه</param>
        /// <param name="BaseDetail">جزییات پیش فرض فرم</param>
        /// <param name="Wizard">تنظیمات کنترل</param>
        /// <returns>کد نمایشی داشبورد</returns>
        private static AdvObjectItem DrawItem(AdvUser User, RunOption RunOption, BaseDashboard Board, BaseDashboardItem Item, string BaseUrl, Parameters BaseDetail, bool Wizard)
        {
            string Text = string.Empty;
            // An Action item becomes a card whose body is the rendered value, with its title,
            // footer and image taken from the item and its Id set to BoardItemId.
            if (Item.ItemEvent == DashboardEvent.Action)//Action
            {
                Text = ItemValue(User, RunOption, Item, BaseDetail.GetList()).ToString();
                AdvObjectItem ResultItem = new AdvObjectItem(Item.ItemName, ComponentType.Card, HtmlCardType.Card);
                ResultItem.Id = Item.BoardItemId;
                ResultItem.Title = new AdvObjectPart(ItemTitle(User, RunOption, Item, BaseDetail.GetList()));
                ResultItem.Footer = new AdvObjectPart(ItemFooter(User, RunOption, Item, BaseDetail.GetList()));
                if (Wizard)
                {
                    // In wizard mode the card body is wrapped in a section element.
                    ResultItem.Value = new ActionResult("<section>" + Text + "</section>");
                }
                else
                    ResultItem.Value = new ActionResult(Text);
                ResultItem.Image = new AdvObjectImage(Item.ItemImage);
                ResultItem.ItemLoading = Item.ItemLoading;
                // For deferred loading the card gets a URL back to the platform dashboard carrying
                // BoardId and BoardItemId. The base detail is turned into a query that starts with
                // ?, and every ? in it is changed to & so it continues the URL's own query.
                if (ResultItem.ItemLoading != DrawLoading.None)
                    ResultItem.ItemLoadingUrl = "/User/dashboard/platform/?BoardId=" + Board.BoardId.ToString() + "&BoardItemId=" + Item.BoardItemId.ToString() + RunOption.Page.Query((JsonList)BaseDetail.GetList(), "?").Replace("?", "&");
                ResultItem.AddAttribute(ItemAttribute.ClassContainer, Item.ItemClass);
                if (Wizard)
                {
                    // In wizard mode the card is wrapped in a TopMenu design tied to this item,
                    // with no parent id.
                    return DrawDesign(HtmlDesignType.TopMenu, Board, ResultItem, BaseUrl, 0, Item.BoardItemId);
                }
                else
                {
                    return ResultItem;
                }
            }
            else
                if (Item.ItemEvent == DashboardEvent.Layout)//Layout
            {
                if (Item.Count > 0)
                {
                    // ExistRow becomes true if any direct child is itself a Layout; once it is
                    // true, later children no longer change it.
                    bool ExistRow = false;
                    foreach (BaseDashboardItem RowItem in Item)
                        if (ExistRow == false)
                            ExistRow = RowItem.ItemEvent == DashboardEvent.Layout;
                    AdvObjectItem ContainerItem = new AdvObjectItem(Item.ItemName, ComponentType.Division);
                    ContainerItem.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer);
                    ContainerItem.Items = new AdvObjectItems();
                    ContainerItem.Class.Append(Item.ItemClass);
                    // With nested layouts the children go into one extra sp-r division; otherwise
                    // they are added straight to the container.
                    if (ExistRow)
                    {
                        AdvObjectItem Row = new AdvObjectItem("Row" + Item.ItemName, ComponentType.Division);
                        Row.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());
                        Row.Items = new AdvObjectItems();
                        Row.Class.Append("sp-r");
                        foreach (BaseDashboardItem RowItem in Item)
                        {
                            AdvObjectItem LayoutItem;
                            if (Wizard)
                            {
                                // In wizard mode each child is drawn first and then wrapped in a
                                // TopBox design tied to that child's id, and the wrapper is what
                                // gets renamed and classed below.
                                LayoutItem = Row.Items.Add(DrawDesign(HtmlDesignType.TopBox, Board, DrawItem(User, RunOption, Board, RowItem, BaseUrl, BaseDetail, Wizard), BaseUrl, 0, RowItem.BoardItemId));
                            }
                            else
                            {
                                LayoutItem = Row.Items.Add(DrawItem(User, RunOption, Board, RowItem, BaseUrl, BaseDetail, Wizard));
                            }
                            // LayoutItem is whatever Add returned; when that is null, renaming and
                            // classing are skipped.
                            if (LayoutItem != null)
                            {
                                // Each node in the row is named after its child's id, for example
                                // Layout42.
                                LayoutItem.ItemName = "Layout" + RowItem.BoardItemId.ToString();
                                if (LayoutItem != null && !RowItem.ItemClass.IsNullOrEmpty())
                                {
                                    LayoutItem.AddAttribute(ItemAttribute.ClassContainer, RowItem.ItemClass.ToString());
                                }
                            }
                        }
                        ContainerItem.Items.Add(Row);
                    }
                    else
                    {
                        foreach (BaseDashboardItem RowItem in Item)
                        {
                            AdvObjectItem LayoutItem = ContainerItem.Items.Add(DrawItem(User, RunOption, Board, RowItem, BaseUrl, BaseDetail, Wizard));
                            if (LayoutItem != null && !RowItem.ItemClass.IsNullOrEmpty())
                            {
                                LayoutItem.AddAttribute(ItemAttribute.ClassContainer, RowItem.ItemClass.ToString());
                            }
                        }
                    }
                    return ContainerItem;
                }
                else
                {
                    // In wizard mode an empty layout gives an empty DesignBox with the layout's
                    // own id as ParentId; otherwise it gives null and draws nothing.
                    if (Wizard)
                    {
                        return DrawDesign(HtmlDesignType.DesignBox, Board, null, BaseUrl, Item.BoardItemId, 0);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            else
                if (Item.ItemEvent == DashboardEvent.Text)//Text
            {
                // A Text item becomes a label holding the rendered value.
                AdvObjectItem ResultItem = new AdvObjectItem(Item.ItemName, ComponentType.Label);
                ResultItem.Value = ItemValue(User, RunOption, Item, BaseDetail.GetList());
                if (Wizard)
                {
                    return DrawDesign(HtmlDesignType.ButtonMenu, Board, ResultItem, BaseUrl, 0, Item.BoardItemId);
                }
                else
                {
                    return ResultItem;
                }
            }
            else//Picture
            {
                // Every event other than Action, Layout and Text is drawn as a picture.
                AdvObjectItem ResultItem = new AdvObjectItem(Item.ItemName, ComponentType.Picture);
                ResultItem.Value = ItemValue(User, RunOption, Item, BaseDetail.GetList());
                if (Wizard)
                {
                    // In wizard mode, text and picture items share the ButtonMenu design.
                    return DrawDesign(HtmlDesignType.ButtonMenu, Board, ResultItem, BaseUrl, 0, Item.BoardItemId);
                }
                else
                {
                    return ResultItem;
                }
            }
        }

        #endregion

    }

}

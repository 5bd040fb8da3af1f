

/*
 * Builds the low-code studio's main page and routes its sub-pages. Draw takes the user's current
 * program unless a parseable ProgramId is in the request. It hands the component action, and, when
 * an ObjectId parses, the object and permission actions, to other code. Otherwise it renders a
 * two-pane toggle with the object tree on the left and the ShowObjects grid on the right. The
 * grid's name, title, url and edit links point back to this class's object address, so choosing an
 * object comes back through Draw into StudioLowCodeObject.
 */
namespace SmartPlatform.Studio.Appearances
{
    /// <summary>
    /// StudioLowCode
    /// </summary>
    public class StudioLowCode
    {
        /// <summary>
        /// آدرس صفحه
        /// </summary>
        private static string BaseUrl = "/admin/studio/lowcode/";

        /// <summary>
        /// نمایش
        /// </summary>
        internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            // شناسه برنامه مدیریتی
            int ProgramId = User.Program(RunOption).ProgramId;

            // تنظیم برنامه مدیریتی
            if (BaseDetail["ProgramId"] != null && int.TryParse(BaseDetail["ProgramId"].ToString(), out int SelectedProgramId))
                ProgramId = SelectedProgramId;

            // نوع استودیو
            StudioType StudioType = StudioType.LowCode;

            // component is checked before any ObjectId parsing, so it is reached with or without
            // an object id. It receives the ProgramId already resolved above.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "component":
                    return StudioLowCodeComponent.Draw(User, RunOption, StudioType, BaseDetail, ProgramId);
            }

            // اطلاعات شناسه در دسترس می باشد
            if (BaseDetail.IsNullOrEmpty("ObjectId") == false && int.TryParse(BaseDetail["ObjectId"].ToString(), out int ObjectId))
            {
                // object and permission need ObjectId to parse as an int. Without it, or for any
                // other action, Draw falls through to the full studio page below. permission
                // returns only an UnderConstruction message.
                switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
                {
                    case "object":
                        return StudioLowCodeObject.Draw(User, RunOption, ProgramId, ObjectId, BaseDetail.GetList());

                    case "permission":
                        return new ActionResult(User.Message(Messages.UnderConstruction));
                }
            }

            // Default page: a container with the sp-page class holding a horizontal toggle. Each
            // of its two divisions takes an already compiled result as its value.
            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Container))
            {
                Page.Items = new AdvObjectItems();
                Page.Class.Append("sp-page");

                // بخش های صفحه
                AdvObjectItem Toggle = Page.Items.Add("Toggle", SystemElementType.Toggle, HtmlToggleType.Horizontal);
                Toggle.Items = new AdvObjectItems();

                // درخت اشیاء
                AdvObjectItem ToggleLeft = Toggle.Items.Add("ToggleLeft", ComponentType.Division);
                // The tree comes from the classic studio's object tree, given the same resolved
                // ProgramId as the grid.
                ToggleLeft.Value = StudioClassicObject.ShowTreeObjects(User, RunOption, BaseDetail, ProgramId);

                // لیست اشیاء
                AdvObjectItem ToggleRight = Toggle.Items.Add("ToggleRight", ComponentType.Division);
                // The right pane is the paged object grid from ShowObjects for that program.
                ToggleRight.Value = ShowObjects(User, RunOption, BaseDetail, ProgramId);

                // بازسازی منوهای صفحه
                using (AdvObjectItem LinkBox = new AdvObjectItem("PageLinks", ComponentType.Links))
                {
                    LinkBox.Items = new AdvObjectItems();

                    // دکمه بازگشت
                    AdvObjectItem LinkOption = LinkBox.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                    // Back leads to the studio root, outside this class's base address.
                    LinkOption.Action = User.CreateUrl(RunOption, "/admin/studio/");
                    LinkOption.Title = new AdvObjectPart(User.Title(Titles.Back));
                    LinkOption.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // پازسازی صفحه
                    return UltraPage.ShowPage(User, RunOption, "ManageObject", "", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", LinkBox, BaseDetail);
                }
            }
        }

        /// <summary>
        /// نمایش لیست اشیاء
        /// </summary>
        internal static ActionResult ShowObjects(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
        {
            // شرط های جستجو
            AdvObjectConditions Conditions = new AdvObjectConditions();
            // The only condition restricts rows to ProgramId. Because ProgramId is an int, the
            // text after the equals sign is only digits: program 12 gives ProgramId=12 in both
            // expression strings.
            Conditions.Add(new AdvObjectCondition(null, "ProgramId=" + ProgramId, "ProgramId=" + ProgramId, "", "", "and"));

            using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
            {
                Page.Items = new AdvObjectItems();

                // جدول اشیاء
                AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.DataGrid);
                Grid.Items = new AdvObjectItems();
                // Rows are loaded one page at a time, with the page index read from the request by
                // Code.GetPageIndex.
                Grid.Data = ObjectHandler.Loads(User, RunOption, Conditions, Code.GetPageIndex(BaseDetail.GetList()));

                // ردیف
                AdvObjectItem Item = Grid.Items.Add("Row", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The numbering column has no data field. Its cell value is the bracket expression
                // [inc(_Index)].
                Item.Value = new ActionResult("[inc(_Index)]");
                Item.ItemWidth = 35;
                Item.Class.Append(PlatformClass.text_center);

                // استودیو
                Item = Grid.Items.Add("Studio", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                Item.ItemWidth = 30;
                // Studio and View take their targets directly from each row's ObjectStudio and
                // ObjectUrl fields, not from a URL built here.
                Item.Action = new ActionResult("[ObjectStudio]");
                Item.Title = new AdvObjectPart(User.Language.GetString("Studio"));
                Item.Image = User.CreateIcon(RunOption, "/object/Studio.png");

                // نمایش
                Item = Grid.Items.Add("View", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                Item.ItemWidth = 30;
                Item.Action = new ActionResult("[ObjectUrl]");
                Item.Title = new AdvObjectPart(User.Language.GetString("View"));
                Item.Image = User.CreateIcon(RunOption, "/object/View.png");
                // View is the only column with ItemIsCompiled set to false.
                Item.ItemIsCompiled = false;

                // محافظت شده
                Item = Grid.Items.Add("ObjectAdmin", ComponentType.CheckBox);
                Item.Title = new AdvObjectPart(User.Language.GetString("Protected"));
                Item.ItemWidth = 30;

                // گروه
                Item = Grid.Items.Add("CategoryTitle", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Language.GetString("Group"));
                Item.ItemWidth = 60;
                // The sortable columns are the ones that carry OrderBy with the value orderby:
                // group, name, title, url, type, structure and update date. Row, the buttons and
                // the protected checkbox do not sort.
                Item.AddAttribute(ItemAttribute.OrderBy, "orderby");

                // نام
                Item = Grid.Items.Add("Name", ComponentType.HtmlLink);
                Item.ItemWidth = 170;
                // Name, Title, Url and Edit all link to /object/?ObjectId=[ObjectId] under this
                // class's address. Draw sends that to StudioLowCodeObject once ObjectId parses.
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/object/?ObjectId=[ObjectId]");
                Item.Title = new AdvObjectPart(User.Language.GetString("name"));
                Item.Value = new ActionResult("[ObjectName]");
                Item.AddAttribute(ItemAttribute.OrderBy, "orderby");
                // The Name, Title and Url links check Design access; the Edit button at the end
                // carries no access attribute.
                Item.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Design.ToString());

                // عنوان
                Item = Grid.Items.Add("Title", ComponentType.HtmlLink);
                Item.ItemWidth = 170;
                Item.AddAttribute(ItemAttribute.OrderBy, "orderby");
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/object/?ObjectId=[ObjectId]");
                Item.Title = new AdvObjectPart(User.Language.GetString("Title"));
                Item.Value = new ActionResult("[ObjectTitle]");
                Item.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Design.ToString());

                // آدرس
                Item = Grid.Items.Add("Url", ComponentType.HtmlLink);
                Item.ItemWidth = 170;
                Item.AddAttribute(ItemAttribute.OrderBy, "orderby");
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/object/?ObjectId=[ObjectId]");
                Item.Title = new AdvObjectPart(User.Language.GetString("Url"));
                Item.Value = new ActionResult("[ObjectUrl]");
                Item.AddAttribute(ItemAttribute.CheckAccess, Ultra_Type.Design.ToString());

                // نوع
                Item = Grid.Items.Add("ObjectTypeName", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Language.GetString("Type"));
                Item.ItemWidth = 60;
                Item.AddAttribute(ItemAttribute.OrderBy, "orderby");

                // ساختار
                Item = Grid.Items.Add("ObjectStructure", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Language.GetString("Structure"));
                Item.ItemWidth = 60;
                Item.AddAttribute(ItemAttribute.OrderBy, "orderby");

                // تاریخ بروزرسانی
                Item = Grid.Items.Add("UpdateDate", ComponentType.DateBox);
                Item.Title = new AdvObjectPart(User.Language.GetString("Update"));
                Item.ItemWidth = 60;
                Item.AddAttribute(ItemAttribute.OrderBy, "orderby");
                // The update column is typed as DateTime so the date box treats its values as date
                // and time.
                Item.FieldType = FieldType.DateTime;

                // ویرایش
                Item = Grid.Items.Add("Edit", ComponentType.HtmlButton, HtmlButtonType.ActionButton);
                Item.ItemWidth = 30;
                Item.Action = User.CreateUrl(RunOption, BaseUrl, "/object/?ObjectId=[ObjectId]");
                Item.Title = new AdvObjectPart(User.Language.GetString("Edit"));
                Item.Image = User.CreateIcon(RunOption, "/object/Edit.png");

                // نمایش داده ها
                return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList());
            }
        }
    }
}

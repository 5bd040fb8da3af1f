using System;
using System.Text;

/// <summary>
/// Builds the field-definition grid for one object. Rows are arranged as a tree by parent id, and
/// each row has add-child, transfer, edit, event and delete buttons.
/// </summary>
static class FormLowCodeItems
{
    private static string BaseUrl = "/admin/object/detail/";

    internal static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.AdvPage))
        {
            Page.Items = new AdvObjectItems();

            AdvObjectItem tmp__2 = Page.Items.Add("PageHeader", ComponentType.AdvPage, HtmlDivisionType.SectionHeader);

            tmp__2.Items = new AdvObjectItems();

            // This header adds only left padding. The other pages also add ColumnNext here.
            tmp__2.Class.Append(PlatformClass.PaddingLeft);

            AdvObjectItem Insert = Page.Items.Add("Insert", ComponentType.AdvButton, HtmlButtonType.Form);

            Insert.Title = new AdvObjectPart(User.Title(Titles.Add));

            // The top add button creates a root field, because it passes no ParentId. The
            // row-level add button below passes one.
            Insert.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/Insert/?ProgramId=" + ProgramId.ToString() + "&ObjectId=" + ObjectId.ToString() + "&StudioType=LowCode"));

            Insert.Class.Append(PlatformClass.Right);

            (Insert.Class).Append("sp-btn-new");

            Insert.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Insert.AddAttribute(ItemAttribute.ScreenSize, 0.8);

            Insert.AddAttribute(ItemAttribute.ScreenHeightSize, 0.8);

            AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.AdvGrid, HtmlGridType.FormDetail);

            Grid.Items = new AdvObjectItems();

            // The flat list is turned into a tree. Each row's ParentId is matched against another
            // row's ObjectDetailId. Rows whose ParentId matches no row are handled by ToTree
            // itself.
            Grid.Data = DataHandler.ToTree(ObjectItemHandler.Loads(User, RunOption, ObjectId.ToString()), "ObjectDetailId", "ParentId");

            AdvObjectItem tmp__22 = Grid.Items.Add("Row", ComponentType.AdvGridColumn);

            // The row number is written as [inc(_index)] and is centred in its cell.
            tmp__22.Value = new ActionResult("[inc(_index)]");

            (tmp__22.ItemWidth) = (decimal)(35);
            tmp__22.Class.Append("sp-center");

            tmp__22 = Grid.Items.Add("DetailName", ComponentType.AdvGridColumn);

            (tmp__22.ItemWidth) = (decimal)(150);

            (tmp__22.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode"));

            tmp__22.Title = new AdvObjectPart(User.Language.GetString("DetailName"));

            tmp__22.Value = new ActionResult("[DetailName]");

            tmp__22.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            tmp__22.AddAttribute(ItemAttribute.ScreenSize, 0.80);

            tmp__22.AddAttribute(ItemAttribute.ScreenHeightSize, 0.70);

            tmp__22 = Grid.Items.Add("DetailTitle", ComponentType.AdvGridColumn);

            (tmp__22.ItemWidth) = (decimal)(150);

            (tmp__22.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode"));

            tmp__22.Title = new AdvObjectPart(User.Language.GetString("DetailTitle"));

            tmp__22.Value = new ActionResult("[DetailTitle]");

            tmp__22.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            tmp__22.AddAttribute(ItemAttribute.ScreenSize, 0.80);

            tmp__22.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7 );

            tmp__22 = Grid.Items.Add("FieldName", ComponentType.AdvGridColumn);

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.FieldName));

            (tmp__22.ItemWidth) = (decimal)(150);

            tmp__22.Class.Append("sp-left");

            tmp__22 = Grid.Items.Add("DetailType", ComponentType.AdvComboboxColumn);

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.DetailType));

            (tmp__22.Data) = (Elements.ToData(User, RunOption, new ComponentCategory[0]));

            tmp__22.AddAttribute(ItemAttribute.ValueMember, "Id");

            tmp__22.AddAttribute(ItemAttribute.DisplayMember, "Name");

            (tmp__22.ItemWidth) = (decimal)(50);

            tmp__22 = Grid.Items.Add("FieldType", ComponentType.AdvGridColumn);

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.FieldType));

            (tmp__22.ItemWidth) = (decimal)(50);

            tmp__22 = Grid.Items.Add("EditorType", ComponentType.AdvGridColumn);

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.EditorType));

            (tmp__22.ItemWidth) = (decimal)(50);

            tmp__22 = Grid.Items.Add("DetailMatter", ComponentType.AdvComboboxColumn);

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.InputType));

            (tmp__22.Data) = (Code.ToData(User, RunOption, typeof(InputMatter)));

            tmp__22.AddAttribute(ItemAttribute.ValueMember, "Id");

            tmp__22.AddAttribute(ItemAttribute.DisplayMember, "Name");

            (tmp__22.ItemWidth) = (decimal)(50);

            tmp__22 = Grid.Items.Add("DetailLocation", ComponentType.AdvComboboxColumn);

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.DetailLocation));

            (tmp__22.Data) = (Code.ToData(User, RunOption, typeof(DrawPosition)));

            tmp__22.AddAttribute(ItemAttribute.ValueMember, "Id");

            tmp__22.AddAttribute(ItemAttribute.DisplayMember, "Name");
 
            (tmp__22.ItemWidth) = (decimal)(50);

            tmp__22 = Grid.Items.Add("DetailWidth", ComponentType.AdvGridColumn);

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.DetailWidth));

            (tmp__22.ItemWidth) = (decimal)(35);

            tmp__22 = Grid.Items.Add("DetailOrder", ComponentType.AdvGridColumn);

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.DetailOrder));

            (tmp__22.ItemWidth) = (decimal)(35);

            tmp__22 = Grid.Items.Add("Insert", ComponentType.AdvButton, HtmlButtonType.Form);

            (tmp__22.ItemWidth) = (decimal)(35);

            (tmp__22.Action) = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=[ObjectId]&ParentId=[ObjectDetailId]&StudioType=LowCode");

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.Add));

            tmp__22.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            tmp__22.AddAttribute(ItemAttribute.ScreenSize, 0.9);

            tmp__22.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            tmp__22 = Grid.Items.Add("transfer", ComponentType.AdvButton, HtmlButtonType.Form);

            (tmp__22.ItemWidth) = (decimal)(35);

            (tmp__22.Action) = (User.CreateUrl(RunOption, BaseUrl, "/transfer/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode"));

            tmp__22.Title = new AdvObjectPart(User.Language.GetString("transfer"));

            (tmp__22.Image) = new AdvObjectImage(User.GetIcon(RunOption, "/object/transfer.png"));

            tmp__22.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            tmp__22.AddAttribute(ItemAttribute.ScreenSize, 0.9);

            tmp__22.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            tmp__22 = Grid.Items.Add("Edit", ComponentType.AdvButton, HtmlButtonType.Form);

            (tmp__22.ItemWidth) = (decimal)(35);

            (tmp__22.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode"));

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.Edit));

            (tmp__22.Image) = new AdvObjectImage(User.GetIcon(RunOption, "/object/edit.png"));

            tmp__22.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            tmp__22.AddAttribute(ItemAttribute.ScreenSize, 0.9);

            tmp__22.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            tmp__22 = Grid.Items.Add("Event", ComponentType.AdvButton, HtmlButtonType.Form);

            (tmp__22.ItemWidth) = (decimal)(35);

            (tmp__22.Action) = User.CreateUrl(RunOption, BaseUrl, "/Event/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode");

            tmp__22.Title = new AdvObjectPart(User.Title(Titles.Events));

            (tmp__22.Image) = new AdvObjectImage(User.GetIcon(RunOption,"/object/event.png"));

            tmp__22.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            tmp__22.AddAttribute(ItemAttribute.ScreenSize, 0.9);

            tmp__22.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            tmp__22 = Grid.Items.Add("Delete", ComponentType.AdvButton, HtmlButtonType.Form);

            (tmp__22.ItemWidth) = (decimal)(35);

            (tmp__22.Action) = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode");

            // The delete button is given no image, unlike the other row buttons.
            tmp__22.Title = new AdvObjectPart(User.Title(Titles.Delete));

            tmp__22.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            tmp__22.AddAttribute(ItemAttribute.ScreenSize, 0.6  );

            tmp__22.AddAttribute(ItemAttribute.ScreenHeightSize, 0.6);

            // Compile runs while the page tree is still alive, before the using block disposes it.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }
}

/*
 * Builds the low-code page that lists an object's field definitions and returns it compiled. Show
 * assembles a page tree inside a using block: a header section, a top add button, and a grid whose
 * rows are the object's fields loaded by ObjectId and nested by ParentId. The one Column variable
 * is reused for each new column and button in turn, so each block of settings applies only to the
 * item added just before it. Links and cell values hold bracketed placeholders named after row
 * fields such as ObjectDetailId, while ProgramId and ObjectId are sometimes written in as literal
 * numbers. The finished tree goes to ElementCompiler.Compile together with BaseDetail, which is
 * passed through unchanged.
 */
using System;
using System.Text;

/// <summary>
/// Builds the field-definition grid for one object. Rows are arranged as a tree by parent id, and
/// each row has add-child, transfer, edit, event and delete buttons.
/// </summary>
static class FormLowCodeItems
{
    /// <summary>
    /// Every link in the page starts from this path. The top add button joins it with
    /// UltraUrl.Combine, while the row links pass it to User.CreateUrl together with RunOption.
    /// </summary>
    private static string BaseUrl = "/admin/object/detail/";

    /// <summary>
    /// ProgramId appears only in the top add link. ObjectId is used for loading the rows, the add
    /// link and the transfer link, while the other row links take [ObjectId] from the row itself.
    /// </summary>
    internal static ActionResult Show(AdvUser User, RunOption RunOption, int ProgramId, int ObjectId, JsonList BaseDetail)
    {
        using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.AdvPage))
        {
            // The page, the header and the grid are each given a new child collection before
            // anything is added to them.
            Page.Items = new AdvObjectItems();

            AdvObjectItem PageHeader = Page.Items.Add("PageHeader", ComponentType.AdvPage, HtmlDivisionType.SectionHeader);

            PageHeader.Items = new AdvObjectItems();

            // This header adds only left padding. The other pages also add ColumnNext here.
            PageHeader.Class.Append(PlatformClass.PaddingLeft);

            // The top add dialog opens at 0.8 by 0.8 of the screen, whereas the row buttons below
            // use 0.9 by 0.7.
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

            // This row-number column is given no title.
            AdvObjectItem Column = Grid.Items.Add("Row", ComponentType.AdvGridColumn);

            // The row number is written as [inc(_index)] and is centred in its cell.
            Column.Value = new ActionResult("[inc(_index)]");

            (Column.ItemWidth) = (decimal)(35);
            Column.Class.Append("sp-center");

            // Clicking the name cell opens the same edit link as the Edit button, in a dialog of
            // 0.8 by 0.7. The DetailTitle column below repeats this setup.
            Column = Grid.Items.Add("DetailName", ComponentType.AdvGridColumn);

            (Column.ItemWidth) = (decimal)(150);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode"));

            // The two text columns take their titles from User.Language.GetString, while most
            // other columns use User.Title.
            Column.Title = new AdvObjectPart(User.Language.GetString("DetailName"));

            Column.Value = new ActionResult("[DetailName]");

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.80);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.70);

            Column = Grid.Items.Add("DetailTitle", ComponentType.AdvGridColumn);

            (Column.ItemWidth) = (decimal)(150);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Language.GetString("DetailTitle"));

            Column.Value = new ActionResult("[DetailTitle]");

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.80);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7 );

            // FieldName is shown left-aligned as plain text, with no link.
            Column = Grid.Items.Add("FieldName", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.FieldName));

            (Column.ItemWidth) = (decimal)(150);

            Column.Class.Append("sp-left");

            // In a combobox column, the row's DetailType value is matched against each option's
            // Id, and that option's Name is displayed. The options come from Elements.ToData,
            // called with an empty category array.
            Column = Grid.Items.Add("DetailType", ComponentType.AdvComboboxColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.DetailType));

            (Column.Data) = (Elements.ToData(User, RunOption, new ComponentCategory[0]));

            Column.AddAttribute(ItemAttribute.ValueMember, "Id");

            Column.AddAttribute(ItemAttribute.DisplayMember, "Name");

            (Column.ItemWidth) = (decimal)(50);

            // FieldType and EditorType are shown as raw values, unlike the combobox columns around
            // them.
            Column = Grid.Items.Add("FieldType", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.FieldType));

            (Column.ItemWidth) = (decimal)(50);

            Column = Grid.Items.Add("EditorType", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.EditorType));

            (Column.ItemWidth) = (decimal)(50);

            // The data field is DetailMatter but the header uses the InputType title. Its options
            // are built from the InputMatter type.
            Column = Grid.Items.Add("DetailMatter", ComponentType.AdvComboboxColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.InputType));

            (Column.Data) = (Code.ToData(User, RunOption, typeof(InputMatter)));

            Column.AddAttribute(ItemAttribute.ValueMember, "Id");

            Column.AddAttribute(ItemAttribute.DisplayMember, "Name");

            (Column.ItemWidth) = (decimal)(50);

            // Location options are built from the DrawPosition type with the same Id/Name mapping.
            Column = Grid.Items.Add("DetailLocation", ComponentType.AdvComboboxColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.DetailLocation));

            (Column.Data) = (Code.ToData(User, RunOption, typeof(DrawPosition)));

            Column.AddAttribute(ItemAttribute.ValueMember, "Id");

            Column.AddAttribute(ItemAttribute.DisplayMember, "Name");
 
            (Column.ItemWidth) = (decimal)(50);

            // Width and order are shown as plain 35-wide text cells.
            Column = Grid.Items.Add("DetailWidth", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.DetailWidth));

            (Column.ItemWidth) = (decimal)(35);

            Column = Grid.Items.Add("DetailOrder", ComponentType.AdvGridColumn);

            Column.Title = new AdvObjectPart(User.Title(Titles.DetailOrder));

            (Column.ItemWidth) = (decimal)(35);

            // The row add link fills ParentId from the row's own ObjectDetailId, so the new field
            // is created under that row. For example, a row with ObjectDetailId 12 yields
            // ParentId=12. Unlike the top button, this link carries no ProgramId.
            Column = Grid.Items.Add("Insert", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = User.CreateUrl(RunOption, BaseUrl, "/insert/?ObjectId=[ObjectId]&ParentId=[ObjectDetailId]&StudioType=LowCode");

            Column.Title = new AdvObjectPart(User.Title(Titles.Add));

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.9);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            // Transfer writes ObjectId in as a literal number. For ObjectId 7 the link reads
            // ObjectId=7&ObjectDetailId=[ObjectDetailId], and only the detail and parent ids come
            // from the row.
            Column = Grid.Items.Add("transfer", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/transfer/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Language.GetString("transfer"));

            (Column.Image) = new AdvObjectImage(User.GetIcon(RunOption, "/object/transfer.png"));

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.9);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            // The Edit button's link is identical to the ones on the DetailName and DetailTitle
            // cells.
            Column = Grid.Items.Add("Edit", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = (User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode"));

            Column.Title = new AdvObjectPart(User.Title(Titles.Edit));

            (Column.Image) = new AdvObjectImage(User.GetIcon(RunOption, "/object/edit.png"));

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.9);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            // The event link carries the same three row ids as edit and delete, and its dialog
            // uses the same 0.9 by 0.7 size.
            Column = Grid.Items.Add("Event", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = User.CreateUrl(RunOption, BaseUrl, "/Event/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode");

            Column.Title = new AdvObjectPart(User.Title(Titles.Events));

            (Column.Image) = new AdvObjectImage(User.GetIcon(RunOption,"/object/event.png"));

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.9);

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.7);

            // The delete dialog is the smallest on the page, at 0.6 by 0.6.
            Column = Grid.Items.Add("Delete", ComponentType.AdvButton, HtmlButtonType.Form);

            (Column.ItemWidth) = (decimal)(35);

            (Column.Action) = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&ParentId=[ParentId]&StudioType=LowCode");

            // The delete button is given no image, unlike the other row buttons.
            Column.Title = new AdvObjectPart(User.Title(Titles.Delete));

            Column.AddAttribute(ItemAttribute.Display, Ultra_Type.Mobile);

            Column.AddAttribute(ItemAttribute.ScreenSize, 0.6  );

            Column.AddAttribute(ItemAttribute.ScreenHeightSize, 0.6);

            // Compile runs while the page tree is still alive, before the using block disposes it.
            return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
        }
    }
}

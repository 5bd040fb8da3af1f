/// <summary>
/// Builds the edit form for a single program model item and returns it compiled. A Page element
/// holds a Form that posts to BaseUrl and contains two hidden id fields, three checkboxes, text
/// fields for the item's other properties, a select listing FieldType values, Save and Refresh
/// buttons, and an empty divObjectFilter container that both buttons name. Only the Form, not the
/// Page, is passed to the compiler.
/// </summary>
internal static class FormModelItem
{
    public static ActionResult Show(AdvUser User, RunOption RunOption, string BaseUrl, ProgramModelItem Item)
    {
        ///Page
        using (AdvObjectItem iPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            iPage.Items = new AdvObjectItems();

            ///Form
            AdvObjectItem iForm = iPage.Items.Add("Form", ComponentType.Form);
            iForm.Items = new AdvObjectItems();
            // The form action is the caller's BaseUrl, which the Refresh button also uses as its
            // URL base.
            iForm.Action = new ActionResult(BaseUrl);
            iForm.Class.Append(PlatformClass.NoCode);

            ///ProgramModelItemId
            AdvObjectItem iProgramModelItemId = iForm.Items.Add("ProgramModelItemId", ComponentType.Hidden);
            // Both ids travel as hidden fields, so a submitted form still identifies which item
            // and which model it belongs to.
            iProgramModelItemId.Value = new ActionResult(Item.ProgramModelItemId.ToString());

            ///ProgramModelId
            AdvObjectItem iProgramModelId = iForm.Items.Add("ProgramModelId", ComponentType.Hidden);
            iProgramModelId.Value = new ActionResult(Item.ProgramModelId.ToString());

            ///ItemPrimary
            AdvObjectItem iItemPrimary = iForm.Items.Add("ItemPrimary", ComponentType.Checkbox);
            iItemPrimary.Title = new AdvObjectPart("Primary");
            // Each checkbox value is the ToString text of the matching property of the item.
            iItemPrimary.Value = new ActionResult(Item.ItemPrimary.ToString());
            // Every visible field repeats the same ColumnCount of 6, so a layout change has to be
            // made on each field.
            iItemPrimary.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemActive
            AdvObjectItem iItemActive = iForm.Items.Add("ItemActive", ComponentType.Checkbox);
            iItemActive.Title = new AdvObjectPart("Active");
            iItemActive.Value = new ActionResult(Item.ItemActive.ToString());
            iItemActive.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemIsNull
            AdvObjectItem iItemIsNull = iForm.Items.Add("ItemIsNull", ComponentType.Checkbox);
            iItemIsNull.Title = new AdvObjectPart("IsNull");
            iItemIsNull.Value = new ActionResult(Item.ItemIsNull.ToString());
            iItemIsNull.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemName
            AdvObjectItem iItemName = iForm.Items.Add("ItemName", ComponentType.Text);
            iItemName.Title = new AdvObjectPart("Name");
            // ItemName, ItemTitle, ItemCode, ItemDefault and ItemCollation are passed to
            // ActionResult without ToString, unlike the other properties.
            iItemName.Value = new ActionResult(Item.ItemName);
            iItemName.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemTitle
            AdvObjectItem iItemTitle = iForm.Items.Add("ItemTitle", ComponentType.Text);
            iItemTitle.Title = new AdvObjectPart("Title");
            iItemTitle.Value = new ActionResult(Item.ItemTitle);
            iItemTitle.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemType
            AdvObjectItem iItemType = iForm.Items.Add("ItemType", ComponentType.Select);
            iItemType.Title = new AdvObjectPart("Type");
            iItemType.Value = new ActionResult(Item.ItemType.ToString());
            // The select's options come from the FieldType enum through Code.ToData, and its value
            // is the item's ItemType text.
            iItemType.Data = iItemType.Data = Code.ToData(User, RunOption, typeof(FieldType));
            iItemType.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemCode
            AdvObjectItem iItemCode = iForm.Items.Add("ItemCode", ComponentType.Text);
            iItemCode.Title = new AdvObjectPart("Code");
            iItemCode.Value = new ActionResult(Item.ItemCode);
            iItemCode.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemIdentity
            AdvObjectItem iItemIdentity = iForm.Items.Add("ItemIdentity", ComponentType.Text);
            iItemIdentity.Title = new AdvObjectPart("Identity");
            // ItemIdentity, ItemLength, ItemScale and ItemOrder are shown as plain text inputs, so
            // their values reach the form as strings.
            iItemIdentity.Value = new ActionResult(Item.ItemIdentity.ToString());
            iItemIdentity.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemLength
            AdvObjectItem iItemLength = iForm.Items.Add("ItemLength", ComponentType.Text);
            iItemLength.Title = new AdvObjectPart("Length");
            iItemLength.Value = new ActionResult(Item.ItemLength.ToString());
            iItemLength.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemScale
            AdvObjectItem iItemScale = iForm.Items.Add("ItemScale", ComponentType.Text);
            iItemScale.Title = new AdvObjectPart("Scale");
            iItemScale.Value = new ActionResult(Item.ItemScale.ToString());
            iItemScale.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemDefault
            AdvObjectItem iItemDefault = iForm.Items.Add("ItemDefault", ComponentType.Text);
            iItemDefault.Title = new AdvObjectPart("Default");
            iItemDefault.Value = new ActionResult(Item.ItemDefault);
            iItemDefault.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemOrder
            AdvObjectItem iItemOrder = iForm.Items.Add("ItemOrder", ComponentType.Text);
            iItemOrder.Title = new AdvObjectPart("Order");
            iItemOrder.Value = new ActionResult(Item.ItemOrder.ToString());
            iItemOrder.AddAttribute(ItemAttribute.ColumnCount, 6);

            ///ItemCollation
            AdvObjectItem iItemCollation = iForm.Items.Add("ItemCollation", ComponentType.Text);
            iItemCollation.Title = new AdvObjectPart("Collation");
            iItemCollation.Value = new ActionResult(Item.ItemCollation);
            iItemCollation.AddAttribute(ItemAttribute.ColumnCount, 6);


            ///save
            AdvObjectItem iSave = iForm.Items.Add("save", ComponentType.Button, HtmlButtonType.Submit);
            // Button captions come from User.Title, while the field titles above are fixed
            // strings.
            iSave.Title = new AdvObjectPart(User.Title(Titles.Submit));
            iSave.Action = new ActionResult("/save/");
            iSave.Class.Append(PlatformClass.Primary);
            iSave.Class.Append("sp-btn-save");
            // The container name here must equal the divObjectFilter element added last, or the
            // button would name an element the form does not contain.
            iSave.AddAttribute(ItemAttribute.AnyContainerId, "divObjectFilter");
            iSave.AddAttribute(ItemAttribute.Type, Ultra_Type.Detail);

            ///Refresh
            AdvObjectItem iRefresh = iForm.Items.Add("Refresh", ComponentType.Button, HtmlButtonType.Button);
            iRefresh.Title = new AdvObjectPart(User.Title(Titles.Refresh));
            // The [ObjectId] token stays as literal text in the path handed to CreateUrl together
            // with BaseUrl.
            iRefresh.Action = User.CreateUrl(RunOption, BaseUrl, "/Show/?ObjectId=[ObjectId]");
            iRefresh.Class.Append(PlatformClass.Primary);
            iRefresh.Class.Append("sp-btn-refresh");
            iRefresh.AddAttribute(ItemAttribute.AnyContainerId, "divObjectFilter");
            iRefresh.AddAttribute(ItemAttribute.Type, Ultra_Type.Detail);

            /// divObjectFilter
            AdvObjectItem iObjectFilter = iForm.Items.Add("divObjectFilter", ComponentType.Page, HtmlDivisionType.Item);

            // The form is compiled with an empty JsonArray as its parameters, and the using block
            // still disposes the Page once the result is returned.
            return ElementCompiler.Compile(User, RunOption, iForm, RunOption.DrawOption, new JsonArray());
        }
    }
}

/// <summary>
/// Serves the edit screen for one field of a no-code object. Draw reads the action type from the
/// request parameters against BaseUrl and handles only edit. Edit requires both ItemId and ObjectId
/// as integers, loads the item's record, and builds a Page of inputs whose names and values come
/// from that record's columns, plus an Edit button that opens a popup. A missing record yields a
/// not-found warning page, and missing or non-numeric ids yield a warning notice.
/// </summary>
internal static class StudioNoCodeItem
{
    /// <summary>
    /// Any action type other than edit, including an empty one, returns a plain ActionResult
    /// carrying the text Error.
    /// </summary>
    internal static ActionResult Draw(AdvUser User, RunOption RunOption, int ProgramId, JsonList Params)
    {
        switch (Code.GetActionType(User, RunOption, Params, BaseUrl))
        {
            case "edit":
                return Edit(User, RunOption, ProgramId, Params);
            default:
                return new ActionResult("Error");
        }
    }

    /// <summary>
    /// Static field initializers run before any static method of the class executes, so Draw can
    /// read BaseUrl even though it is declared below.
    /// </summary>
    private static string BaseUrl = "/admin/studio/nocode/object/item/";

    internal static ActionResult Edit(AdvUser User, RunOption RunOption, int ProgramId, JsonList Params)
    {
        //Get
        int _ItemId;
        // TryParse rejects non-numeric text, so an ItemId of 12 passes, while abc skips straight
        // to the warning notice at the end.
        if (Params.IsNull("ItemId") == false && int.TryParse(Params["ItemId"].ToString(), out _ItemId) == true)
        {
            //Get
            int _ObjectId;
            // ObjectId is checked the same way but is used only to build the Edit button's URL,
            // not to load data.
            if (Params.IsNull("ObjectId") == false && int.TryParse(Params["ObjectId"].ToString(), out _ObjectId) == true)
            {
                //ObjectDetail
                using (AdvObjectItem iPage = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.Item))
                {
                    iPage.Items = new AdvObjectItems();
                    iPage.Class.Append("sp-page");

                    //Load
                    using (AdvData Data = ObjectItemHandler.Load(User, RunOption, _ItemId.ToString()))
                    {
                        // Only the first row is read, and when no row exists the method returns a
                        // not-found warning instead of the page.
                        if (Data.Read())
                        {
                            //Header
                            string _DetailCaption = "Detail";

                            ///Edit
                            AdvObjectItem iEdit = iPage.Items.Add("Edit", ComponentType.Button);
                            iEdit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                            // For ObjectId 5 and ItemId 12 this yields
                            // /admin/object/Detail/edit/?ObjectId=5&ObjectDetailId=12 before
                            // CreateUrl processes it.
                            iEdit.Action = User.CreateUrl(RunOption, "/admin/object/Detail/edit/?ObjectId=" + _ObjectId.ToString() + "&ObjectDetailId=" + _ItemId.ToString());
                            iEdit.AddAttribute(ItemAttribute.Type, Ultra_Type.Popup);
                            iEdit.AddAttribute(ItemAttribute.Width, "0.9");
                            iEdit.AddAttribute(ItemAttribute.Height, "0.9");

                            ///ItemName
                            AdvObjectItem iDetailName = iPage.Items.Add("ItemName", ComponentType.Text);
                            iDetailName.Title = new AdvObjectPart(User.Title(Titles.Design));
                            // A null column value leaves the input with no Value rather than an
                            // empty string, and every field below follows the same pattern.
                            if (Data["DetailName"] != null) iDetailName.Value = new ActionResult(Data["DetailName"].ToString());
                            iDetailName.Class.Append("sp-html");
                            // ItemIsCompiled is set to false on the text inputs here, but not on
                            // the selects.
                            iDetailName.ItemIsCompiled = false;

                            ///FieldName
                            AdvObjectItem iFieldName = iPage.Items.Add("FieldName", ComponentType.TextSuggest, HtmlTextSuggestType.Default);
                            iFieldName.Title = new AdvObjectPart(User.Title(Titles.Field));
                            if (Data["FieldName"] != null) iFieldName.Value = new ActionResult(Data["FieldName"].ToString());
                            iFieldName.Class.Append("sp-html");
                            iFieldName.ItemIsCompiled = false;

                            ///DetailTitle
                            AdvObjectItem iDetailTitle = iPage.Items.Add(_DetailCaption + "Title", ComponentType.Text);
                            iDetailTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
                            if (Data[_DetailCaption + "Title"] != null) iDetailTitle.Value = new ActionResult(Data[_DetailCaption + "Title"].ToString());
                            iDetailTitle.ItemIsCompiled = false;
                            iDetailTitle.AddAttribute(ItemAttribute.ColumnCount, 6);
                            // Title and Footer each get an empty child collection, which the other
                            // inputs do not.
                            iDetailTitle.Items = new AdvObjectItems();

                            ///DetailFooter
                            AdvObjectItem iDetailFooter = iPage.Items.Add(_DetailCaption + "Footer", ComponentType.Text);
                            iDetailFooter.Title = new AdvObjectPart(User.Title(Titles.Footer));
                            if (Data[_DetailCaption + "Footer"] != null) iDetailFooter.Value = new ActionResult(Data[_DetailCaption + "Footer"].ToString());
                            iDetailFooter.ItemIsCompiled = false;
                            iDetailFooter.AddAttribute(ItemAttribute.ColumnCount, 6);
                            iDetailFooter.Items = new AdvObjectItems();

                            ///DetailDefault
                            AdvObjectItem iDetailDefault = iPage.Items.Add(_DetailCaption + "Default", ComponentType.Text);
                            iDetailDefault.Title = new AdvObjectPart(User.Title(Titles.Default));
                            if (Data[_DetailCaption + "Default"] != null) iDetailDefault.Value = new ActionResult(Data[_DetailCaption + "Default"].ToString());
                            iDetailDefault.ItemIsCompiled = false;
                            iDetailDefault.AddAttribute(ItemAttribute.ColumnCount, 6);

                            ///DetailMatter
                            AdvObjectItem iDetailMatter = iPage.Items.Add(_DetailCaption + "Matter", ComponentType.Select);
                            iDetailMatter.Title = new AdvObjectPart(User.Title(Titles.Matter));
                            if (Data[_DetailCaption + "Matter"] != null) iDetailMatter.Value = new ActionResult(Data[_DetailCaption + "Matter"].ToString());
                            // Options are built from the InputMatter enum through
                            // UltraData.Create, in the same way Confirm's options are built from
                            // ConfirmType.
                            iDetailMatter.Data = UltraData.Create(User, RunOption, typeof(InputMatter));
                            iDetailMatter.AddAttribute(ItemAttribute.ColumnCount, 6);

                            ///FieldType
                            AdvObjectItem iFieldType = iPage.Items.Add("FieldType", ComponentType.Select);
                            iFieldType.Title = new AdvObjectPart(User.Title(Titles.Type));
                            if (Data["FieldType"] != null) iFieldType.Value = new ActionResult(Data["FieldType"].ToString());
                            iFieldType.Data = UltraData.Create(User, RunOption, typeof(FieldType));
                            // Label and value both read the Title key, so each option's value
                            // equals its displayed title.
                            iFieldType.AddAttribute(ItemAttribute.AnyLabelKey, "Title");
                            iFieldType.AddAttribute(ItemAttribute.AnyValueKey, "Title");
                            iFieldType.AddAttribute(ItemAttribute.ColumnCount, 6);

                            ///DetailConfirm
                            AdvObjectItem iDetailConfirm = iPage.Items.Add(_DetailCaption + "Confirm", ComponentType.Select);
                            iDetailConfirm.Title = new AdvObjectPart(User.Title(Titles.Confirm));
                            if (Data[_DetailCaption + "Confirm"] != null) iDetailConfirm.Value = new ActionResult(Data[_DetailCaption + "Confirm"].ToString());
                            iDetailConfirm.Data = UltraData.Create(User, RunOption, typeof(ConfirmType));
                            iDetailConfirm.AddAttribute(ItemAttribute.ColumnCount, 6);

                            ///DetailType
                            AdvObjectItem iDetailType = iPage.Items.Add(_DetailCaption + "Type", ComponentType.Select, HtmlSelectType.Icon);
                            iDetailType.Title = new AdvObjectPart(User.Title(Titles.Display));
                            if (Data[_DetailCaption + "Type"] != null) iDetailType.Value = new ActionResult(Data[_DetailCaption + "Type"].ToString());
                            // Display options come from Elements.ToData with an empty category
                            // array; they are labelled by Id, valued by Name and shown with the
                            // Icon key.
                            iDetailType.Data = Elements.ToData(User, RunOption, new ComponentCategory[0]);
                            iDetailType.AddAttribute(ItemAttribute.AnyLabelKey, "Id");
                            iDetailType.AddAttribute(ItemAttribute.AnyValueKey, "Name");
                            iDetailType.AddAttribute(ItemAttribute.AnyIconKey, "Icon");
                        }
                        else
                        {
                            using (ActionMessage Message = new ActionMessage(ResultType.NotFoundObject))
                            {
                                // The ActionMessage is disposed after ShowWarning returns its
                                // result.
                                return UltraPage.ShowWarning(User, RunOption, Message);
                            }
                        }
                    }

                    // The request Params are passed to the compiler unchanged.
                    return ElementCompiler.Compile(User, RunOption, iPage, RunOption.DrawOption, Params);
                }
            }
        }
        // Reached when either id is missing or not an integer, for example when ObjectId is absent
        // while ItemId is 12.
        return JavaScript.ShowNotice(User, LogType.Warning, Titles.Warning, Messages.LackInformation);
    }
}

/*
 * Builds the editing form for one item of a form and returns it compiled by ElementCompiler. The
 * form is assembled as a tree of AdvObjectItems under a single Form component: first the hidden
 * key inputs, then eight tab pages and a bar of buttons, and finally the inputs that fill each
 * tab. Nearly every input reads its starting value from BaseDetail under the same key it is given
 * as an id. The Prefix argument is put in front of most of those ids, while BaseField and
 * ParentField name the key columns. The buttons that act on an existing record are added only when
 * BaseDetail already holds a value for BaseField.
 */
using System;

public static class FormObjectItem
{
    /// <summary>
    /// Prefix is concatenated to most field ids and to the BaseDetail keys they read. For example,
    /// Prefix "Item" gives "ItemName", "ItemTitle" and "ItemValue". FieldName, FieldType,
    /// EditorType, ParentId, _ParentPage and StudioType are never prefixed, so BaseDetail must hold
    /// those under their bare names. BaseField is always given a hidden input, whereas ParentField
    /// gets one only when it is non-empty.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, JsonList BaseDetail, int ObjectId, string BaseUrl,
        string Prefix, 
        string BaseField, 
        string ParentField)
    {
        // The whole tree is built and compiled inside this using block, so ObjectItem is still
        // alive when Compile reads it at the end, and it is disposed only after the result has
        // been produced.
        using (var ObjectItem = new AdvObjectItem("Form", ComponentType.Form))
        {
            ObjectItem.Items = new AdvObjectItems();
            // The form's own Action comes from User.CreateUrl, while its Save attribute and each
            // submit button below carry a relative "/save/" path. Each submit button differs from
            // the others only in its query string.
            ObjectItem.Action = User.CreateUrl(RunOption, BaseUrl);
            ObjectItem.AddAttribute(ItemAttribute.Save, "/save/");
            // "divSaveMessage" is the id of the Division added to the button bar further down. The
            // save and delete buttons name the same id, so all of their messages go to that one
            // place.
            ObjectItem.AddAttribute(ItemAttribute.Message, "divSaveMessage");
            // The ObjectId hidden input is emitted only for a non-zero id. Zero is treated as "no
            // object", so the post carries no ObjectId at all rather than a literal 0. A detail's
            // parent field is its ObjectId: that one field carries it (a second sent "2,2").
            if (ObjectId != 0 && ParentField != "ObjectId")
            {
                var ObjectIdHidden = ObjectItem.Items.Add("ObjectId", ComponentType.Hidden);
                ObjectIdHidden.Value = new ActionResult(ObjectId.ToString());
            }
            // The BaseField hidden input is always emitted, even for a new record. When BaseDetail
            // has no value under that key, the input is posted without a value.
            var BaseHidden = ObjectItem.Items.Add(BaseField, ComponentType.Hidden);
            if (BaseDetail[BaseField] != null) BaseHidden.Value = new ActionResult(BaseDetail[BaseField].ToString());
            // When ParentField is null or empty, no parent hidden input is added. The BaseDetail
            // lookup is skipped in that case as well.
            if (!string.IsNullOrEmpty(ParentField))
            {
                var ParentHidden = ObjectItem.Items.Add(ParentField, ComponentType.Hidden);
                if (BaseDetail[ParentField] != null) ParentHidden.Value = new ActionResult(BaseDetail[ParentField].ToString());
            }
            var ParentId = ObjectItem.Items.Add("ParentId", ComponentType.Hidden);
            if (BaseDetail["ParentId"] != null) ParentId.Value = new ActionResult(BaseDetail["ParentId"].ToString());
            // _ParentPage is taken from BaseDetail first, with RunOption.Page.PageRoot as the
            // fallback. If both are null, the input carries no value.
            var ParentPage = ObjectItem.Items.Add("_ParentPage", ComponentType.Hidden);
            if (BaseDetail["_ParentPage"] != null) ParentPage.Value = new ActionResult(BaseDetail["_ParentPage"].ToString());
            else if (RunOption.Page.PageRoot != null) ParentPage.Value = new ActionResult(RunOption.Page.PageRoot);
            var TypeHidden = ObjectItem.Items.Add("StudioType", ComponentType.Hidden);
            // StudioType is posted as its enum member name, because ToString is called on the enum
            // value.
            TypeHidden.Value = new ActionResult(StudioType.ToString());

            // The tab pages are added in this order: General, Style, Confirm, Event, Value,
            // Action, Other, Ultra. Each page gets a fresh item list before anything is added to
            // it, and each page's caption is looked up through User.Title. Later sections refer to
            // these pages through the local variables declared here.
            var Tab = ObjectItem.Items.Add("TabList", ComponentType.Tab);
            Tab.Items = new AdvObjectItems();
            var General = Tab.Items.Add("General", ComponentType.TabPage);
            General.Items = new AdvObjectItems();
            General.Title = new AdvObjectPart(User.Title(Titles.General));
            var StyleTab = Tab.Items.Add("StyleTab", ComponentType.TabPage);
            StyleTab.Items = new AdvObjectItems();
            StyleTab.Title = new AdvObjectPart(User.Title(Titles.CssStyle));
            var ConfirmTab = Tab.Items.Add("ConfirmTab", ComponentType.TabPage);
            ConfirmTab.Items = new AdvObjectItems();
            ConfirmTab.Title = new AdvObjectPart(User.Title(Titles.DataCheck));
            var EventTab = Tab.Items.Add("EventTab", ComponentType.TabPage);
            EventTab.Items = new AdvObjectItems();
            EventTab.Title = new AdvObjectPart(User.Title(Titles.Event));
            var ValueTab = Tab.Items.Add("ValueTab", ComponentType.TabPage);
            ValueTab.Items = new AdvObjectItems();
            ValueTab.Title = new AdvObjectPart(User.Title(Titles.Value));
            var ActionTab = Tab.Items.Add("ActionTab", ComponentType.TabPage);
            ActionTab.Items = new AdvObjectItems();
            ActionTab.Title = new AdvObjectPart(User.Title(Titles.Action));
            var OtherTab = Tab.Items.Add("OtherTab", ComponentType.TabPage);
            OtherTab.Items = new AdvObjectItems();
            OtherTab.Title = new AdvObjectPart(User.Title(Titles.Other));
            var UltraTab = Tab.Items.Add("UltraTab", ComponentType.TabPage);
            UltraTab.Items = new AdvObjectItems();
            UltraTab.Title = new AdvObjectPart(User.Title(Titles.ExtendData));

            // This is the button bar. Every button placed in it below is given ItemTabIndex -1,
            // and the submit buttons all share the PlatformClass.Save and "sp-btn-save" classes.
            var Button = ObjectItem.Items.Add("Buttons", ComponentType.FormButton);
            Button.Items = new AdvObjectItems();

            // The four submit buttons post to the same save endpoint and differ only in their
            // query: Close=true, none, Next=true and Next=new. Each one also sets the Ultra
            // attribute to Ultra_Type.Save and directs its message to divSaveMessage.
            var SaveClose = Button.Items.Add("SaveAndClose", ComponentType.Button, HtmlButtonType.Submit);
            SaveClose.Title = new AdvObjectPart("[language.SaveAndClose]");
            SaveClose.Class.Append(PlatformClass.Save);
            SaveClose.Class.Append("sp-btn-save");
            SaveClose.Action = new ActionResult("/save/?Close=true");
            SaveClose.AddAttribute(ItemAttribute.Message, "divSaveMessage");
            SaveClose.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Save);
            SaveClose.ItemTabIndex = -1;

            var Save = Button.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart("[language.Save]");
            Save.Class.Append(PlatformClass.Save);
            Save.Class.Append("sp-btn-save");
            Save.Action = new ActionResult("/save/");
            Save.AddAttribute(ItemAttribute.Message, "divSaveMessage");
            Save.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Save);
            Save.ItemTabIndex = -1;

            var NextClose = Button.Items.Add("SaveAndClose", ComponentType.Button, HtmlButtonType.Submit);
            NextClose.Title = new AdvObjectPart("Save & Next");
            NextClose.Class.Append(PlatformClass.Save);
            NextClose.Class.Append("sp-btn-save");
            NextClose.Action = new ActionResult("/save/?Next=true");
            NextClose.AddAttribute(ItemAttribute.Message, "divSaveMessage");
            NextClose.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Save);
            NextClose.ItemTabIndex = -1;

            var SaveNew = Button.Items.Add("SaveNew", ComponentType.Button, HtmlButtonType.Submit);
            SaveNew.Title = new AdvObjectPart("Save & New");
            SaveNew.Class.Append(PlatformClass.Save);
            SaveNew.Class.Append("sp-btn-save");
            SaveNew.Action = new ActionResult("/save/?Next=new");
            SaveNew.AddAttribute(ItemAttribute.Message, "divSaveMessage");
            SaveNew.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Save);
            SaveNew.ItemTabIndex = -1;

            // Cancel is a plain button with no Action. Its behaviour comes only from the
            // Ultra_Role.Close role attribute.
            var Cancel = Button.Items.Add("Cancel", ComponentType.Button, HtmlButtonType.Button);
            Cancel.Title = new AdvObjectPart("[language.Cancel]");
            Cancel.Class.Append(PlatformClass.Save);
            Cancel.Class.Append("sp-btn-cancel");
            Cancel.AddAttribute(ItemAttribute.Role, Ultra_Role.Close);
            Cancel.ItemTabIndex = -1;

            // Params is shared by every record button and by the Title, Footer and Type links
            // below. ObjectId is added as its numeric value, while ParentField and BaseField are
            // added as bracketed placeholders named after themselves. For example, ObjectId 7,
            // ParentField "FormId" and BaseField "ItemId" give the pairs ObjectId=7,
            // FormId=[FormId] and ItemId=[ItemId].
            var Params = new QueryParams();
            Params.Add("ObjectId", ObjectId);
            Params.Add(ParentField, "[" + ParentField + "]");
            Params.Add(BaseField, "[" + BaseField + "]");

            // Delete, Transfer, Items, Event and Copy are added only when
            // BaseDetail.IsNullOrEmpty(BaseField) is false. A detail that has no value for its
            // base key therefore shows only the save and cancel buttons.
            if (!BaseDetail.IsNullOrEmpty(BaseField))
            {
                var Delete = Button.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Button);
                Delete.Title = new AdvObjectPart("[language.Delete]");
                // The delete URL is BaseUrl plus "/delete/" plus the Params query string. It uses
                // the Load type and sets the Confirm attribute to "true", and it is the only
                // record button that directs its message to divSaveMessage.
                Delete.Action = User.CreateUrl(RunOption, BaseUrl + "/delete/" + UltraUrl.Create(Params, "?"));
                Delete.AddAttribute(ItemAttribute.Message, "divSaveMessage");
                Delete.Class.Append(PlatformClass.Save);
                Delete.Class.Append("sp-btn-delete");
                Delete.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
                Delete.AddAttribute(ItemAttribute.Width, 0.6);
                Delete.AddAttribute(ItemAttribute.Height, 0.6);
                Delete.AddAttribute(ItemAttribute.Confirm, "true");
                Delete.ItemTabIndex = -1;

                var Transfer = Button.Items.Add("Transfer", ComponentType.Button, HtmlButtonType.Button);
                Transfer.Title = new AdvObjectPart("[language.Transfer]");
                Transfer.Action = User.CreateUrl(RunOption, BaseUrl + "/Transfer/" + UltraUrl.Create(Params, "?"));
                Transfer.Class.Append(PlatformClass.Save);
                Transfer.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
                Transfer.ItemTabIndex = -1;

                var Items = Button.Items.Add("Items", ComponentType.Button, HtmlButtonType.Button);
                Items.Title = new AdvObjectPart("[language.Items]");
                // The Items link adds ParentId=[BaseField] after the Params query string. This
                // passes the current item's base key as the parent for the list it opens.
                Items.Action = User.CreateUrl(RunOption, BaseUrl + "/Items/" + UltraUrl.Create(Params, "?") + "&ParentId=[" + BaseField + "]");
                Items.Class.Append(PlatformClass.Save);
                Items.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
                Items.ItemTabIndex = -1;

                var Item = Button.Items.Add("Event", ComponentType.Button, HtmlButtonType.Button);
                Item.Title = new AdvObjectPart("[language.Event]");
                Item.Action = User.CreateUrl(RunOption, BaseUrl + "/Event/" + UltraUrl.Create(Params, "?"));
                Item.Class.Append(PlatformClass.Save);
                Item.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
                Item.ItemTabIndex = -1;

                var Copy = Button.Items.Add("Copy", ComponentType.Button, HtmlButtonType.Button);
                Copy.Title = new AdvObjectPart("[language.Copy]");
                Copy.Action = User.CreateUrl(RunOption, BaseUrl + "/Copy/" + UltraUrl.Create(Params, "?"));
                Copy.Class.Append(PlatformClass.Save);
                // Copy uses Ultra_Type.Save, whereas Delete, Transfer, Items and Event use
                // Ultra_Type.Load.
                Copy.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Save);
                Copy.ItemTabIndex = -1;
            }
            // This Division takes the id that the ItemAttribute.Message values above point to, so
            // it has to keep the name "divSaveMessage". It is added after the conditional buttons
            // and so always ends the button bar.
            var Message = Button.Items.Add("divSaveMessage", ComponentType.Division);
            

            // The General tab holds the core settings in one flat frame. Most of its inputs use
            // InputWidth 6.
            var GeneralFrame= General.Items.Add("GeneralFrame", ComponentType.Frame);
            GeneralFrame.Items = new AdvObjectItems();
            GeneralFrame.Class.Append("sp-frame-flat");
            var Name = GeneralFrame.Items.Add(Prefix + "Name", ComponentType.Text);
            Name.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail[Prefix + "Name"] != null) Name.Value = new ActionResult(BaseDetail[Prefix + "Name"].ToString());
            Name.Class.Append("sp-html");
            Name.ItemIsCompiled = false;
            Name.AddAttribute(ItemAttribute.InputWidth, 6);
            var FieldName = GeneralFrame.Items.Add("FieldName", ComponentType.Suggest, HtmlTextSuggestType.NoNull);
            FieldName.Title = new AdvObjectPart(User.Title(Titles.FieldName));
            if (BaseDetail["FieldName"] != null) FieldName.Value = new ActionResult(BaseDetail["FieldName"].ToString());
            FieldName.Class.Append("sp-html");
            FieldName.ItemIsCompiled = false;
            FieldName.AddAttribute(ItemAttribute.InputWidth, 6);
            // The suggest URL always carries ObjectId, including 0. ParentId is appended only when
            // BaseDetail has a ParentField value. For example, ObjectId 7 with parent 12 gives
            // "/admin/object/wizard/fieldname/?ObjectId=7&ParentId=12".
            FieldName.Action = new ActionResult("/admin/object/wizard/fieldname/?ObjectId=" + ObjectId);
            if (BaseDetail[ParentField] != null) FieldName.Action.Append("&ParentId=" + BaseDetail[ParentField].ToString());
            var Title = GeneralFrame.Items.Add(Prefix + "Title", ComponentType.Text);
            Title.Title = new AdvObjectPart(User.Title(Titles.Title));
            if (BaseDetail[Prefix + "Title"] != null) Title.Value = new ActionResult(BaseDetail[Prefix + "Title"].ToString());
            Title.ItemIsCompiled = false;
            Title.AddAttribute(ItemAttribute.InputWidth, 6);
            Title.Items = new AdvObjectItems();
            // The "..." button nested in the Title input opens BaseUrl with the Params query,
            // ParentId=[BaseField] and DetailLocation=1. The Footer button below builds the same
            // URL with DetailLocation=2, which is the only value that tells the two apart.
            var TitleButton = Title.Items.Add(Prefix + "TitleButton", ComponentType.Button, HtmlButtonType.Button);
            TitleButton.Title = new AdvObjectPart("...");
            TitleButton.Action = User.CreateUrl(RunOption, BaseUrl + UltraUrl.Create(Params, "?") + "&ParentId=[" + BaseField + "]&DetailLocation=1");
            TitleButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
            TitleButton.AddAttribute(ItemAttribute.Width, 0.9);
            TitleButton.AddAttribute(ItemAttribute.Height, 0.9);
            var SelectLanguage = Title.Items.Add("SelectLanguage", ComponentType.Button, HtmlButtonType.Button);
            SelectLanguage.Title = new AdvObjectPart("Lang"); 
            // SelectLanguage opens the language wizard with Result=ItemTitle. Unlike the other
            // Result targets in this form, that id is fixed and does not include Prefix.
            SelectLanguage.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=ItemTitle");
            SelectLanguage.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
            SelectLanguage.AddAttribute(ItemAttribute.Width, 0.8);
            SelectLanguage.AddAttribute(ItemAttribute.Height, 0.8);
            var Footer = GeneralFrame.Items.Add(Prefix + "Footer", ComponentType.Text);
            Footer.Title = new AdvObjectPart(User.Title(Titles.Footer));
            if (BaseDetail[Prefix + "Footer"] != null) Footer.Value = new ActionResult(BaseDetail[Prefix + "Footer"].ToString());
            Footer.ItemIsCompiled = false;
            Footer.AddAttribute(ItemAttribute.InputWidth, 6);
            Footer.Items = new AdvObjectItems();
            var FooterButton = Footer.Items.Add(Prefix + "FooterButton", ComponentType.Button, HtmlButtonType.Button);
            FooterButton.Title = new AdvObjectPart("...");
            FooterButton.Action = User.CreateUrl(RunOption, BaseUrl + UltraUrl.Create(Params, "?") + "&ParentId=[" + BaseField + "]&&DetailLocation=2");
            FooterButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
            FooterButton.AddAttribute(ItemAttribute.Width, 0.9);
            FooterButton.AddAttribute(ItemAttribute.Height, 0.9);
            var Default = GeneralFrame.Items.Add(Prefix + "Default", ComponentType.Text);
            Default.Title = new AdvObjectPart(User.Title(Titles.DefaultValue));
            if (BaseDetail[Prefix + "Default"] != null) Default.Value = new ActionResult(BaseDetail[Prefix + "Default"].ToString());
            Default.ItemIsCompiled = false;
            Default.AddAttribute(ItemAttribute.InputWidth, 6);
            var Matter = GeneralFrame.Items.Add(Prefix + "Matter", ComponentType.Select);
            Matter.Title = new AdvObjectPart(User.Title(Titles.Matter));
            if (BaseDetail[Prefix + "Matter"] != null) Matter.Value = new ActionResult(BaseDetail[Prefix + "Matter"].ToString());
            Matter.Data = UltraData.Create(User, RunOption, typeof(InputMatter));
            Matter.AddAttribute(ItemAttribute.InputWidth, 6);
            var FieldTypeItem = GeneralFrame.Items.Add("FieldType", ComponentType.Select);
            FieldTypeItem.Title = new AdvObjectPart(User.Title(Titles.FieldType));
            if(BaseDetail["FieldType"] != null) FieldTypeItem.Value = new ActionResult(BaseDetail["FieldType"].ToString());
            FieldTypeItem.Data = UltraData.Create(User, RunOption, typeof(FieldType));
            // Unlike the other selects, FieldType uses the "Title" column for both the stored
            // value and the displayed text. The value saved is therefore the title string itself.
            FieldTypeItem.AddAttribute(ItemAttribute.DataValue, "Title");
            FieldTypeItem.AddAttribute(ItemAttribute.DataText , "Title");
            FieldTypeItem.AddAttribute(ItemAttribute.InputWidth, 6);
            var Confirm = GeneralFrame.Items.Add(Prefix + "Confirm", ComponentType.Select);
            Confirm.Title = new AdvObjectPart(User.Title(Titles.DataCheck));
            if (BaseDetail[Prefix + "Confirm"] != null) Confirm.Value = new ActionResult(BaseDetail[Prefix + "Confirm"].ToString());
            Confirm.Data = UltraData.Create(User, RunOption, typeof(ConfirmType));
            Confirm.AddAttribute(ItemAttribute.InputWidth, 6);
            // Type is a checklist rather than a single select. Its options come from
            // Elements.ToData called with an empty ComponentCategory array, and they are mapped by
            // Id, Name and Icon.
            var Type = GeneralFrame.Items.Add(Prefix + "Type", ComponentType.Select, HtmlSelectType.CheckList);
            Type.Title = new AdvObjectPart(User.Title(Titles.Type));
            if (BaseDetail[Prefix + "Type"] != null) Type.Value = new ActionResult(BaseDetail[Prefix + "Type"].ToString());
            Type.Data = Elements.ToData(User, RunOption, new ComponentCategory[0]);
            Type.AddAttribute(ItemAttribute.DataValue, "Id");
            Type.AddAttribute(ItemAttribute.DataText, "Name");
            Type.AddAttribute(ItemAttribute.DataIco, "Icon");
            // EditorType stays "" when BaseDetail has no EditorType value. When
            // Code.CheckShortCode returns true for the stored value, it is replaced by
            // "__COMPLEX__". The resulting string is used in both Type links and as the value of
            // the EditorType select.
            var EditorType = "";
            if(BaseDetail["EditorType"] != null)
            {
                EditorType = BaseDetail["EditorType"].ToString();
                if (Code.CheckShortCode(EditorType) == true) EditorType = "__COMPLEX__";
            }
            // Type gets two links that target the Prefix + "Type" input, "/type/" and "/option/".
            // Both carry the Params query string and the same EditorType value. The second link's
            // BaseUltra is appended to the first rather than replacing it, so both links stay
            // attached.
            Type.Ultra = ElementUltra.CreateLink("EditorType", 
                UltraUrl.Combine(BaseUrl, "/type/" + UltraUrl.Create(Params, "?") + "&EditorType=" + EditorType) , Prefix + "Type", "");
            Type.Ultra.BaseUltra += ElementUltra.CreateLink("OptionLink", UltraUrl.Combine(BaseUrl, "/option/" + UltraUrl.Create(Params, "?") + "&EditorType=" + EditorType), Prefix + "Type", "").BaseUltra;
            Type.AddAttribute(ItemAttribute.InputWidth, 6);
            var EditorTypeItem = GeneralFrame.Items.Add("EditorType", ComponentType.Select);
            EditorTypeItem.Title = new AdvObjectPart(User.Title(Titles.EditorType));
            EditorTypeItem.Value = new ActionResult(EditorType);
            EditorTypeItem.AddAttribute(ItemAttribute.InputWidth, 6);
            var Format = GeneralFrame.Items.Add(Prefix + "Format", ComponentType.Text);
            Format.Title = new AdvObjectPart(User.Title(Titles.Format));
            if (BaseDetail[Prefix + "Format"] != null) Format.Value = new ActionResult(BaseDetail[Prefix + "Format"].ToString());
            Format.Class.Append("sp-html");
            Format.ItemIsCompiled = false;
            Format.AddAttribute(ItemAttribute.InputWidth, 6);
            var Order = GeneralFrame.Items.Add(Prefix + "Order", ComponentType.Text, HtmlTextType.Integer);
            Order.Title = new AdvObjectPart(User.Title(Titles.Order));
            // Order is given "0" when BaseDetail has none, so a new item always posts an integer.
            // TabIndex and DataIndex below have no such default.
            if (BaseDetail[Prefix + "Order"] != null) Order.Value = new ActionResult(BaseDetail[Prefix + "Order"].ToString());
            else Order.Value = new ActionResult("0");
            Order.AddAttribute(ItemAttribute.InputWidth, 6);
            var TabIndex = GeneralFrame.Items.Add(Prefix + "TabIndex", ComponentType.Text, HtmlTextType.Integer);
            TabIndex.Title = new AdvObjectPart(User.Title(Titles.TabIndex));
            if (BaseDetail[Prefix + "TabIndex"] != null) TabIndex.Value = new ActionResult(BaseDetail[Prefix + "TabIndex"].ToString());
            TabIndex.AddAttribute(ItemAttribute.InputWidth, 6);
            var DataIndex = GeneralFrame.Items.Add(Prefix + "DataIndex", ComponentType.Text, HtmlTextType.Integer);
            DataIndex.Title = new AdvObjectPart(User.Title(Titles.DataIndex));
            if (BaseDetail[Prefix + "DataIndex"] != null) DataIndex.Value = new ActionResult(BaseDetail[Prefix + "DataIndex"].ToString());
            DataIndex.AddAttribute(ItemAttribute.InputWidth, 6);
            var IsHidden = GeneralFrame.Items.Add(Prefix + "IsHidden", ComponentType.Boolean);
            IsHidden.Title = new AdvObjectPart(User.Title(Titles.Hidden));
            if (BaseDetail[Prefix + "IsHidden"] != null) IsHidden.Value = new ActionResult(BaseDetail[Prefix + "IsHidden"].ToString());
            IsHidden.AddAttribute(ItemAttribute.InputWidth, 6);
            var IsRequired = GeneralFrame.Items.Add(Prefix + "IsRequired", ComponentType.Boolean);
            IsRequired.Title = new AdvObjectPart(User.Title(Titles.Required));
            if (BaseDetail[Prefix + "IsRequired"] != null) IsRequired.Value = new ActionResult(BaseDetail[Prefix + "IsRequired"].ToString());
            IsRequired.AddAttribute(ItemAttribute.InputWidth, 6);
            var IsReadOly = GeneralFrame.Items.Add(Prefix + "IsReadOnly", ComponentType.Boolean);
            IsReadOly.Title = new AdvObjectPart(User.Title(Titles.ReadOnly));
            if (BaseDetail[Prefix + "IsReadOnly"] != null) IsReadOly.Value = new ActionResult(BaseDetail[Prefix + "IsReadOnly"].ToString());
            IsReadOly.AddAttribute(ItemAttribute.InputWidth, 6);
            var Mode = GeneralFrame.Items.Add(Prefix + "Mode", ComponentType.Select);
            Mode.Title = new AdvObjectPart(User.Title(Titles.Mode));
            if (BaseDetail[Prefix + "Mode"] != null) Mode.Value = new ActionResult(BaseDetail[Prefix + "Mode"].ToString());
            Mode.Data = UltraData.Create(User, RunOption, typeof(InputMode));
            Mode.AddAttribute(ItemAttribute.InputWidth, 6);
            var Compile = GeneralFrame.Items.Add(Prefix + "IsCompiled", ComponentType.Boolean);
            Compile.Title = new AdvObjectPart(User.Title(Titles.Compile));
            if (BaseDetail[Prefix + "IsCompiled"] != null) Compile.Value = new ActionResult(BaseDetail[Prefix + "IsCompiled"].ToString());
            else Compile.Value = new ActionResult("true");
            Compile.AddAttribute(ItemAttribute.InputWidth, 6);
            var CodeItem = GeneralFrame.Items.Add(Prefix + "Code", ComponentType.Text);
            CodeItem.Title = new AdvObjectPart(User.Title(Titles.Code));
            if (BaseDetail[Prefix + "Code"] != null) CodeItem.Value = new ActionResult(BaseDetail[Prefix + "Code"].ToString());
            else CodeItem.Value = new ActionResult(Code.GetGuid(0, ""));
            CodeItem.AddAttribute(ItemAttribute.InputWidth, 6);
            CodeItem.Items = new AdvObjectItems();
            var CodeGen = CodeItem.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Button);
            CodeGen.Title = new AdvObjectPart("...");
            CodeGen.Action = new ActionResult("/platform/guid/?result=" + Prefix + "Code");
            CodeGen.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Save);
            CodeGen.AddAttribute(ItemAttribute.Message, Prefix + "Code");

            // The Style tab holds position, loading mode, CSS class, alignment, size, image and
            // inline style. The Location and Loading selects take their options from enum types
            // through UltraData.Create. Alignment is given no Data here.
            var StyleFrame = StyleTab.Items.Add("StyleFrame", ComponentType.Frame);
            StyleFrame.Items = new AdvObjectItems();
            StyleFrame.Class.Append("sp-frame-flat");
            var Location = StyleFrame.Items.Add(Prefix + "Location", ComponentType.Select);
            Location.Title = new AdvObjectPart(User.Title(Titles.Position));
            if (BaseDetail[Prefix + "Location"] != null) Location.Value = new ActionResult(BaseDetail[Prefix + "Location"].ToString());
            Location.Data = UltraData.Create(User, RunOption, typeof(DrawPosition));
            Location.AddAttribute(ItemAttribute.InputWidth, 6);
            var Loading = StyleFrame.Items.Add(Prefix + "Loading", ComponentType.Select);
            Loading.Title = new AdvObjectPart(User.Title(Titles.Loading));
            if (BaseDetail[Prefix + "Loading"] != null) Loading.Value = new ActionResult(BaseDetail[Prefix + "Loading"].ToString());
            Loading.Data = UltraData.Create(User, RunOption, typeof(ComponentLoading));
            Loading.AddAttribute(ItemAttribute.InputWidth, 6);
            var Class = StyleFrame.Items.Add(Prefix + "Class", ComponentType.Text);
            Class.Title = new AdvObjectPart(User.Title(Titles.CssClass));
            if (BaseDetail[Prefix + "Class"] != null) Class.Value = new ActionResult(BaseDetail[Prefix + "Class"].ToString());
            Class.Class.Append("sp-html");
            Class.ItemIsCompiled = false;
            Class.AddAttribute(ItemAttribute.InputWidth, 6);
            var Alignment = StyleFrame.Items.Add(Prefix + "Alignment", ComponentType.Select);
            Alignment.Title = new AdvObjectPart(User.Title(Titles.Alignment));
            if (BaseDetail[Prefix + "Alignment"] != null) Alignment.Value = new ActionResult(BaseDetail[Prefix + "Alignment"].ToString());
            Alignment.AddAttribute(ItemAttribute.InputWidth, 6);
            var Width = StyleFrame.Items.Add(Prefix + "Width", ComponentType.Text, HtmlTextType.Integer);
            Width.Title = new AdvObjectPart(User.Title(Titles.Width));
            if (BaseDetail[Prefix + "Width"] != null) Width.Value = new ActionResult(BaseDetail[Prefix + "Width"].ToString());
            Width.AddAttribute(ItemAttribute.InputWidth, 6);
            var Height = StyleFrame.Items.Add(Prefix + "Height", ComponentType.Text, HtmlTextType.Integer);
            Height.Title = new AdvObjectPart(User.Title(Titles.Height));
            if (BaseDetail[Prefix + "Height"] != null) Height.Value = new ActionResult(BaseDetail[Prefix + "Height"].ToString());
            Height.AddAttribute(ItemAttribute.InputWidth, 6);
            var Image = StyleFrame.Items.Add(Prefix + "Image", ComponentType.Image);
            Image.Title = new AdvObjectPart(User.Title(Titles.ImageUrl));
            if (BaseDetail[Prefix + "Image"] != null) Image.Value = new ActionResult(BaseDetail[Prefix + "Image"].ToString());
            Image.ItemIsCompiled = false;
            Image.AddAttribute(ItemAttribute.InputWidth, 6);
            var Style = StyleFrame.Items.Add(Prefix + "Style", ComponentType.TextArea);
            Style.Title = new AdvObjectPart(User.Title(Titles.CssStyle));
            if (BaseDetail[Prefix + "Style"] != null) Style.Value = new ActionResult(BaseDetail[Prefix + "Style"].ToString());
            Style.Class.Append("sp-html");
            Style.ItemIsCompiled = false;
            Style.AddAttribute(ItemAttribute.InputWidth, 6);

            // The Confirm tab holds the validation limits and the help texts. MinLength and
            // MaxLength are integer inputs, while MinValue and MaxValue are plain text inputs.
            var ConfirmFrame = ConfirmTab.Items.Add("ConfirmFrame", ComponentType.Frame);
            ConfirmFrame.Items = new AdvObjectItems();
            ConfirmFrame.Class.Append("sp-frame-flat");
            var MinLength = ConfirmFrame.Items.Add(Prefix + "MinLength", ComponentType.Text, HtmlTextType.Integer);
            MinLength.Title = new AdvObjectPart(User.Title(Titles.MinLength));
            if (BaseDetail[Prefix + "MinLength"] != null) MinLength.Value = new ActionResult(BaseDetail[Prefix + "MinLength"].ToString());
            MinLength.AddAttribute(ItemAttribute.InputWidth, 6);
            var MaxLength = ConfirmFrame.Items.Add(Prefix + "MaxLength", ComponentType.Text, HtmlTextType.Integer);
            MaxLength.Title = new AdvObjectPart(User.Title(Titles.MaxLength));
            if (BaseDetail[Prefix + "MaxLength"] != null) MaxLength.Value = new ActionResult(BaseDetail[Prefix + "MaxLength"].ToString());
            MaxLength.AddAttribute(ItemAttribute.InputWidth, 6);
            var Rule = ConfirmFrame.Items.Add(Prefix + "Rule", ComponentType.Select);
            Rule.Title = new AdvObjectPart(User.Title(Titles.Rule));
            if (BaseDetail[Prefix +"Rule"] != null) Rule.Value = new ActionResult(BaseDetail[Prefix + "Rule"].ToString());
            // The Rule options are loaded per program and per object, using the program id from
            // User.Program(RunOption) and this ObjectId.
            Rule.Data = ObjectRuleHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId, ObjectId);
            Rule.AddAttribute(ItemAttribute.InputWidth, 6);
            var MinValue = ConfirmFrame.Items.Add(Prefix + "MinValue", ComponentType.Text);
            MinValue.Title = new AdvObjectPart(User.Title(Titles.MinValue));
            if (BaseDetail[Prefix + "MinValue"] != null) MinValue.Value = new ActionResult(BaseDetail[Prefix + "MinValue"].ToString());
            MinValue.ItemIsCompiled = false;
            MinValue.AddAttribute(ItemAttribute.InputWidth, 6);
            var MaxValue = ConfirmFrame.Items.Add(Prefix + "MaxValue", ComponentType.Text);
            MaxValue.Title = new AdvObjectPart(User.Title(Titles.MaxValue));
            if (BaseDetail[Prefix + "MaxValue"] != null) MaxValue.Value = new ActionResult(BaseDetail[Prefix + "MaxValue"].ToString());
            MaxValue.ItemIsCompiled = false;
            MaxValue.AddAttribute(ItemAttribute.InputWidth, 6);
            var PlaceHolder = ConfirmFrame.Items.Add(Prefix + "PlaceHolder", ComponentType.Text);
            PlaceHolder.Title = new AdvObjectPart(User.Title(Titles.PlaceHolder));
            if (BaseDetail[Prefix + "PlaceHolder"] != null) PlaceHolder.Value = new ActionResult(BaseDetail[Prefix + "PlaceHolder"].ToString());
            PlaceHolder.ItemIsCompiled = false;
            PlaceHolder.AddAttribute(ItemAttribute.InputWidth, 6);
            var Note = ConfirmFrame.Items.Add(Prefix + "Note", ComponentType.Text);
            Note.Title = new AdvObjectPart(User.Title(Titles.Note));
            if (BaseDetail[Prefix + "Note"] != null) Note.Value = new ActionResult(BaseDetail[Prefix + "Note"].ToString());
            Note.ItemIsCompiled = false;
            Note.AddAttribute(ItemAttribute.InputWidth, 6);
            var Hint = ConfirmFrame.Items.Add(Prefix + "Hint", ComponentType.Text);
            Hint.Title = new AdvObjectPart(User.Title(Titles.Hint));
            if (BaseDetail[Prefix + "Hint"] != null) Hint.Value = new ActionResult(BaseDetail[Prefix + "Hint"].ToString());
            Hint.ItemIsCompiled = false;
            Hint.AddAttribute(ItemAttribute.InputWidth, 6);

            // The Event tab holds five text areas for conditional expressions, and each one has an
            // explanatory Note. All of them share the "sp-html" and "sp-hp-2" classes and have
            // ItemIsCompiled set to false.
            var EventFrame = EventTab.Items.Add("EventFrame", ComponentType.Frame);
            EventFrame.Items = new AdvObjectItems();
            EventFrame.Class.Append("sp-frame-flat");
            var Exist = EventFrame.Items.Add(Prefix + "Exist", ComponentType.TextArea);
            Exist.Title = new AdvObjectPart(User.Title(Titles.Hint));
            if (BaseDetail[Prefix + "Exist"] != null) Exist.Value = new ActionResult(BaseDetail[Prefix + "Exist"].ToString());
            Exist.Class.Append("sp-html");
            Exist.Class.Append("sp-hp-2");
            Exist.ItemIsCompiled = false;
            Exist.Note = new AdvObjectPart("Check Exist Field");
            var Visible = EventFrame.Items.Add(Prefix + "Visible", ComponentType.TextArea);
            Visible.Title = new AdvObjectPart(User.Title(Titles.Visible));
            if (BaseDetail[Prefix + "Visible"] != null) Visible.Value = new ActionResult(BaseDetail[Prefix + "Visible"].ToString());
            Visible.Class.Append("sp-html");
            Visible.Class.Append("sp-hp-2");
            Visible.ItemIsCompiled = false;
            Visible.Note = new AdvObjectPart("Visible Condition Check Show a Item");
            var Validate = EventFrame.Items.Add(Prefix + "Validate", ComponentType.TextArea);
            Validate.Title = new AdvObjectPart(User.Title(Titles.Validation));
            if (BaseDetail[Prefix + "Validate"] != null) Validate.Value = new ActionResult(BaseDetail[Prefix + "Validate"].ToString());
            Validate.Class.Append("sp-html");
            Validate.Class.Append("sp-hp-2");
            Validate.ItemIsCompiled = false;
            Validate.Note = new AdvObjectPart("Validation Conditions before a save Data");
            var Show = EventFrame.Items.Add(Prefix + "Show", ComponentType.TextArea);
            Show.Title = new AdvObjectPart(User.Title(Titles.Show));
            if (BaseDetail[Prefix + "Show"] != null) Show.Value = new ActionResult(BaseDetail[Prefix + "Show"].ToString());
            Show.Class.Append("sp-html");
            Show.Class.Append("sp-hp-2");
            Show.ItemIsCompiled = false;
            Show.Note = new AdvObjectPart("Show Conditions use in Grid for each Row or Each Data");
            var ReadOnly = EventFrame.Items.Add(Prefix + "ReadOnly", ComponentType.TextArea);
            ReadOnly.Title = new AdvObjectPart(User.Title(Titles.ReadOnly));
            if (BaseDetail[Prefix + "ReadOnly"] != null) ReadOnly.Value = new ActionResult(BaseDetail[Prefix + "ReadOnly"].ToString());
            ReadOnly.Class.Append("sp-html");
            ReadOnly.Class.Append("sp-hp-2");
            ReadOnly.ItemIsCompiled = false;
            ReadOnly.Note = new AdvObjectPart("Readonly or Disable Conditions");

            // The Value tab pairs a header with a body. The Design label in the header opens the
            // studio design wizard, with Result set to this tab's Prefix + "Value" input.
            var ValuePage = ValueTab.Items.Add("WizardValue", ComponentType.Division);
            ValuePage.Class.Append("sp-r");
            ValuePage.Items = new AdvObjectItems();
            var ValueHeader = ValuePage.Items.Add("ValueHeader", ComponentType.Division, HtmlDivisionType.Container);
            ValueHeader.Items = new AdvObjectItems();
            ValueHeader.Class.Append("sp-header");

            var DesignButton = ValueHeader.Items.AddByDivision("ValueButton", ComponentType.Label, "sp-c-4 sp-right");
            DesignButton.Title = new AdvObjectPart("Design");
            DesignButton.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/?Result=" + Prefix +"Value");
            DesignButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
            DesignButton.AddAttribute(ItemAttribute.Width, 0.6);
            DesignButton.AddAttribute(ItemAttribute.Height, 0.6);

            // The Wizard label carries the WizardToggle role. Its Message "ValueWizard" is the id
            // of the Division created below with the "sp-none" class, which is the panel this
            // label is paired with.
            var WizardHeader = ValueHeader.Items.AddByDivision("Wizard", ComponentType.Label, "sp-c-4 sp-left");
            WizardHeader.Value = new ActionResult(User.Title(Titles.Wizard));
            WizardHeader.Title = new AdvObjectPart(User.Title(Titles.Wizard));
            WizardHeader.AddAttribute(ItemAttribute.Role, Ultra_Role.WizardToggle);
            WizardHeader.AddAttribute(ItemAttribute.Message, "ValueWizard");

            var ValueWizard = ValueTab.Items.AddByDivision("ValueRow", ComponentType.Division, "sp-c-12");
            ValueWizard.Items = new AdvObjectItems();
            ValueWizard.AddAttribute(ItemAttribute.Division, HtmlDivisionType.Container);
            ValueWizard.ItemIsCompiled = false;

            var ValueWiz = ValueWizard.Items.Add("ValueWizard", ComponentType.Division, HtmlDivisionType.Container);
            // Both the Value and the Action wizard panels are filled by BaseStudio.ShowWizard from
            // a new, empty JsonObject. Nothing from BaseDetail is passed to either of them.
            ValueWiz.Value = BaseStudio.ShowWizard(User, RunOption, new JsonObject());
            ValueWiz.Class.Append("sp-c-2 sp-none");
            ValueWiz.ItemIsCompiled = false;

            var ValueBody = ValueWizard.Items.Add("ValueBody", ComponentType.Division, HtmlDivisionType.Container);
            ValueBody.Class.Append("sp-auto sp-border");
            ValueBody.Items = new AdvObjectItems();
            AdvObjectItem Value;
            // When the business option HtmlEditor is on, the Value input becomes a TextState
            // static-code editor. Otherwise it is a plain TextArea. Because the id is the same in
            // both cases, the posted key does not change.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                Value = ValueBody.Items.Add(Prefix + "Value", ComponentType.TextState, HtmlEditorType.StaticCode);
            else
                Value = ValueBody.Items.Add(Prefix + "Value", ComponentType.TextArea);
            Value.Title = new AdvObjectPart(User.Title(Titles.Value));
            if (BaseDetail[Prefix + "Value"] != null) Value.Value = new ActionResult(BaseDetail[Prefix + "Value"].ToString());
            Value.Class.Append("sp-ht-3");
            Value.Class.Append("sp-html");
            Value.ItemIsCompiled = false;

            // The Action tab repeats the Value tab's layout: a header with a Wizard toggle named
            // "ActionWizard", a hidden wizard panel, and a body whose editor type depends on the
            // same HtmlEditor option.
            var ActionPage = ActionTab.Items.AddByDivision("ActionHeaderRow", ComponentType.Division, "sp-c-12");
            ActionPage.Items = new AdvObjectItems();
            ActionPage.AddAttribute(ItemAttribute.Division, HtmlDivisionType.Container);

            var ActionHeader = ActionPage.Items.Add("ActionHeader", ComponentType.Division, HtmlDivisionType.Container);
            ActionHeader.Items = new AdvObjectItems();
            ActionHeader.Class.Append("sp-header");
            var WizarActionHeader = ActionHeader.Items.AddByDivision("Wizard", ComponentType.Label, "sp-c-4 sp-left");
            WizarActionHeader.Value = new ActionResult(User.Title(Titles.Wizard));
            WizarActionHeader.Title = new AdvObjectPart(User.Title(Titles.Wizard));
            WizarActionHeader.AddAttribute(ItemAttribute.Role, Ultra_Role.WizardToggle);
            WizarActionHeader.AddAttribute(ItemAttribute.Message, "ActionWizard");

            var WizardAction = ActionTab.Items.AddByDivision("ActionRow", ComponentType.Division, "sp-c-12");
            WizardAction.Items = new AdvObjectItems();
            WizardAction.AddAttribute(ItemAttribute.Division, HtmlDivisionType.Container);

            var WizardActionWiz = WizardAction.Items.Add("ActionWizard", ComponentType.Division, HtmlDivisionType.Container);
            WizardActionWiz.Value = BaseStudio.ShowWizard(User, RunOption, new JsonObject());
            WizardActionWiz.Class.Append("sp-c-2 sp-none");
            WizardActionWiz.ItemIsCompiled = false;

            var ActionBody = WizardAction.Items.Add("ActionBody", ComponentType.Division, HtmlDivisionType.Container);
            ActionBody.Class.Append("sp-auto sp-border");
            ActionBody.Items = new AdvObjectItems();
            AdvObjectItem ActionText;
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                ActionText = ActionBody.Items.Add(Prefix + "Action", ComponentType.TextState, HtmlEditorType.StaticCode);
            else
                ActionText = ActionBody.Items.Add(Prefix + "Action", ComponentType.TextArea);
            ActionText.Title = new AdvObjectPart(User.Title(Titles.Action));
            if (BaseDetail[Prefix + "Action"] != null) ActionText.Value = new ActionResult(BaseDetail[Prefix + "Action"].ToString());
            ActionText.Class.Append("sp-ht-3");
            ActionText.Class.Append("sp-html");
            ActionText.ItemIsCompiled = false;

            var WizardOption = ActionTab.Items.Add("WizardOption", ComponentType.Division);
            WizardOption.Class.Append("sp-r");
            WizardOption.Items = new AdvObjectItems();
            // Both buttons in WizardOption write their result to Prefix + "Option". That input
            // sits on the Other tab, so these buttons on the Action tab fill in a field on a
            // different page.
            var OptionNameButton = WizardOption.Items.Add("OptionButton", ComponentType.Button, HtmlButtonType.Button);
            OptionNameButton.Title = new AdvObjectPart("...");
            OptionNameButton.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/name/?Result=" + Prefix + "Option");
            OptionNameButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
            OptionNameButton.AddAttribute(ItemAttribute.Width, 0.6);
            OptionNameButton.AddAttribute(ItemAttribute.Height, 0.6);

            var OptionButton = WizardOption.Items.Add("OptionButton", ComponentType.Button, HtmlButtonType.Button);
            OptionButton.Title = new AdvObjectPart("...");
            OptionButton.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/option/?Result=" + Prefix + "Option");
            OptionButton.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Load);
            OptionButton.AddAttribute(ItemAttribute.Width, 0.6);
            OptionButton.AddAttribute(ItemAttribute.Height, 0.6);

            var OtherFrame= OtherTab.Items.Add("GeneralFrame", ComponentType.Frame);
            OtherFrame.Items = new AdvObjectItems();
            OtherFrame.Class.Append("sp-frame-flat");
            // Options is a large HTML text area. Its Note is built as a part containing an item
            // list rather than as text.
            var Option = OtherFrame.Items.Add(Prefix + "Option", ComponentType.TextArea);
            Option.Title = new AdvObjectPart(User.Title(Titles.Options));
            if (BaseDetail[Prefix + "Option"] != null) Option.Value = new ActionResult(BaseDetail[Prefix + "Option"].ToString());
            Option.Class.Append("sp-html");
            Option.Class.Append("sp-hp-5");
            Option.ItemIsCompiled = false;
            Option.Note = new AdvObjectPart();
            Option.Note.Items = new AdvObjectItems();
            // This empty Division in the Note is named "OptionLink", the same name as the second
            // link attached to the Type checklist above.
            var OptionLink = Option.Note.Items.Add("OptionLink", ComponentType.Division);
            

            var UltraFrame = UltraTab.Items.Add("GeneralFrame", ComponentType.Frame);
            UltraFrame.Items = new AdvObjectItems();
            UltraFrame.Class.Append("sp-frame-flat");
            // The Ultra tab holds one large free-text area for the extended data. It is read from
            // BaseDetail under Prefix + "Ultra".
            var Ultra = UltraFrame.Items.Add(Prefix + "Ultra", ComponentType.TextArea);
            Ultra.Title = new AdvObjectPart(User.Title(Titles.ExtendData));
            if (BaseDetail[Prefix + "Ultra"] != null) Ultra.Value = new ActionResult(BaseDetail[Prefix + "Ultra"].ToString());
            Ultra.Class.Append("sp-html");
            Ultra.Class.Append("sp-hp-5");
            Ultra.ItemIsCompiled = false;

            // The finished tree is compiled together with RunOption.DrawOption and BaseDetail, and
            // the result is returned directly to the caller.
            return ElementCompiler.Compile(User, RunOption, ObjectItem, RunOption.DrawOption, BaseDetail); 
        }

    }
    
}

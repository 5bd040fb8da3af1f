/*
 * Renders an image field for a form, either as a text input with media-select buttons and a small
 * preview (Normal) or as an upload card (Upload), and renders a read-only image cell for lists.
 * Draw first passes items typed for the icon or picture element to that element. It then picks the
 * layout from the Type attribute and hands it the value it has read. Both layouts name their tags
 * from the item's field name (FieldName, FieldName + "Preview" and others), and the client call
 * strings refer to those same ids. DrawList and DrawForm use the draw position, the visibility and
 * the input mode to decide whether to reuse Draw, the base drawing or a list image.
 */
using System;
using System.Net;

public class HtmlImage : ComponentElement
{
    /// <summary>
    /// Fills the base fields: the id and name come from ComponentType.Image, Normal and Upload are
    /// listed as the type names, and the attribute array names the item attributes this element
    /// accepts.
    /// </summary>
    public HtmlImage()
    {
        _Id = (int)ComponentType.Image;
        _Name = ComponentType.Image.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/Image.png";

        _Types = new string[] { HtmlImageType.Normal.ToString(), HtmlImageType.Upload.ToString() };

        _Attributes = new ComponentAttribute[]
        {
            ComponentAttribute.Class,
            ComponentAttribute.Style,
            ComponentAttribute.Disable,
            ComponentAttribute.Autocomplete,
            ComponentAttribute.Readonly,
            ComponentAttribute.TabIndex,
            ComponentAttribute.Required,
            ComponentAttribute.DataIndex,
            ComponentAttribute.Placeholder
        };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // An item typed for another element (an icon's HtmlIconType.Div, a picture's
        // HtmlPictureType.Base64), or an untyped one that names its picture in Image, draws as
        // that element: the icon, else the picture.
        string OtherType = Item.GetAttribute(ItemAttribute.Type);
        // A Type of "upload" parses case-insensitively as an image type, so the item stays here;
        // with no Type, it stays only while Image is null or empty. This test reads the raw Type
        // attribute, while the choice of layout below compiles it against the row.
        if (Item.CheckAttribute(ItemAttribute.Type) ? !Enum.TryParse(typeof(HtmlImageType), OtherType, true, out _) : Item.Image != null && !Item.Image.IsNullOrEmpty())
            return Elements.getById(Enum.TryParse(typeof(HtmlIconType), OtherType, true, out _) ? (int)ComponentType.Icon : (int)ComponentType.Picture).Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

        // The value is read once here and passed to whichever layout runs.
        string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);

        HtmlImageType TypeValue = HtmlImageType.Normal;

        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            // Unlike the redirect test above, the Type text is compiled with the user, row and
            // detail, and Normal is the fallback passed to ToEnum.
            TypeValue = Code.ToEnum<HtmlImageType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlImageType.Normal);
        }

        if (TypeValue == HtmlImageType.Upload)
        {
            return Upload(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Value);
        }
        else
        {
            return Normal(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Value);
        }
    }
    /// <summary>
    /// Builds a div group holding a text input with the value, an append div, a media-select
    /// button, an optional themes button and a small preview image, all keyed by FieldName and
    /// FieldName + "Preview".
    /// </summary>
    private ActionResult Normal(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value)
    {
        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);
        string PrevName = FieldName + "Preview";

        // Start
        using (HtmlTag O = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            O.Class.Append("sp-f-group");

            HtmlTagSingle I = O.AddSingle(Item.Id.ToString(), "input", "text");
            I.Id = FieldName;
            I.Class.Append("sp-html sp-f-input");

            // The item's class and style go on the input, not on the group div, after shortcode
            // compilation against the row.
            if (!Item.Class.IsNullOrEmpty()) { I.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }
            if (!Item.Style.IsNullOrEmpty()) { I.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style.ToString(), DataRow, BaseDetail)); }

            // Shared attribute pass with this element's attribute list and read-only attribute;
            // value and data-Type are added after it.
            I.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            I.AddAttribute("value", Value);
            I.AddAttribute("data-Type", "image");

            // Client binding on the input, built from the preview id and get(FieldName) with base
            // action change and action set; Upload builds the same binding for its text box.
            using (HtmlUltra UL = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.None, PrevName, "get(" + FieldName + ")", 0, 0))
            {
                UL.BaseAction = "change";
                UL.Action = "set";

                I.Ultra = UL.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
            }

            HtmlTag D = O.Add(Item.Id.ToString(), "div");
            D.Class.Append("sp-f-append");

            HtmlTag BT = O.Add(Item.Id.ToString(), "button");
            BT.Class.Append("sp-icon-medium");
            BT.InnerHtml.Append("...");
            BT.AddAttribute("type", "button");

            using (HtmlUltra UL = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Dialog, "", "", 0.7f, 0.6f))
            {
                string d_ = "&Directory=image/*";

                if (Item.CheckAttribute(ItemAttribute.Directory))
                {
                    d_ = "&Directory=" + Item.GetAttribute(User, RunOption, ItemAttribute.Directory, DataRow, BaseDetail);
                }

                string f_ = "&Accept=image/*";

                if (Item.CheckAttribute(ItemAttribute.Accept))
                {
                    f_ = "&Accept=" + Item.GetAttribute(User, RunOption, ItemAttribute.Accept, DataRow, BaseDetail);
                }

                // MaxSize is appended to whichever Accept part was chosen, so it always follows
                // Accept in the query.
                if (Item.CheckAttribute(ItemAttribute.MaxSize))
                {
                    f_ += "&maxsize=" + Item.GetAttribute(User, RunOption, ItemAttribute.MaxSize, DataRow, BaseDetail);
                }

                UL.Action = "/admin/media/select/?Result=" + FieldName + d_ + f_.Replace(",", "|");

                BT.Ultra = UL.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
            }

            // _SelectThemes adds a second select button whose directory is always
            // Application.DefaultThemesUrl, with the Directory attribute ignored; Accept and
            // MaxSize are built as for the first button.
            if (Item.CheckAttribute(ItemAttribute._SelectThemes))
            {
                HtmlTag SBT = O.Add(Item.Id.ToString(), "button");
                SBT.Class.Append("sp-icon-medium");
                SBT.InnerHtml.Append("...");
                SBT.AddAttribute("type", "button");

                using (HtmlUltra UL = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Dialog, "", "", 0.7f, 0.6f))
                {
                    string d_ = "&Directory=" + Application.DefaultThemesUrl;
                    string f_ = "&Accept=image/*";

                    if (Item.CheckAttribute(ItemAttribute.Accept))
                    {
                        f_ = "&Accept=" + Item.GetAttribute(User, RunOption, ItemAttribute.Accept, DataRow, BaseDetail);
                    }

                    if (Item.CheckAttribute(ItemAttribute.MaxSize))
                    {
                        f_ += "&maxsize=" + Item.GetAttribute(User, RunOption, ItemAttribute.MaxSize, DataRow, BaseDetail);
                    }

                    UL.Action = "/admin/media/select/?Result=" + FieldName + d_ + f_.Replace(",", "|");

                    SBT.Ultra = UL.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                }

            }

            HtmlTagImg IM = O.AddImage(Item.Id.ToString());
            IM.Id = PrevName;
            IM.Class.Append("sp-icon-preview");
            IM.Class.Append("sp-icon-small");

            // An empty value shows Code.EmptyImage(); any other value goes through
            // Application.CheckImageUrl before it becomes the source.
            if (!string.IsNullOrEmpty(Value)) { IM.Source = Application.CheckImageUrl(User, RunOption, Value); } else { IM.Source = Code.EmptyImage(); }

            IM.Role = "preview";
            IM.Title = User.Title(Titles.Preview);

            // End
            return new ActionResult(O.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Builds the upload card: a header with the item title, the preview image, a hover bar of
    /// buttons, and a container div holding the text box that carries the value and a file input.
    /// The ids FieldName, FieldName + "Preview", FieldName + "file" and FieldName + "-container"
    /// are repeated inside the client call strings, so renaming one means changing every string
    /// that names it.
    /// </summary>
    private ActionResult Upload(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value)
    {
        string Comment = "";
        // EmptyImage serves twice: as the source when Value is empty, and as the image the delete
        // button puts back on the preview.
        string EmptyImage = User.GetIcon(RunOption, "/images/UploadImage.png");

        if (Item.CheckAttribute(ItemAttribute.EmptyValue))
        {
            EmptyImage = Item.GetAttribute(User, RunOption, ItemAttribute.EmptyValue, DataRow, BaseDetail);
        }

        string Image = EmptyImage;

        // A value that fails IsValidImage is replaced by Application.NoImageAddress, and the
        // checked URL remains only as an HTML-encoded comment on the preview image.
        if (!string.IsNullOrEmpty(Value))
        {
            Image = Application.CheckImageUrl(User, RunOption, Value);

            if (!ValidationCompiler.IsValidImage(User, RunOption, Image))
            {
                Comment = "<!--source:" + WebUtility.HtmlEncode(Image) + "-->";
                Image = Application.NoImageAddress;
            }
        }

        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string Directory = "";
        if (Item.CheckAttribute(ItemAttribute.Directory)) { Directory = Item.GetAttribute(User, RunOption, ItemAttribute.Directory, DataRow, BaseDetail); }

        string Accept = "image/*";
        if (Item.CheckAttribute(ItemAttribute.Accept)) { Accept = Item.GetAttribute(User, RunOption, ItemAttribute.Accept, DataRow, BaseDetail); }
        // From here on Accept carries the &maxsize= part, so every later use of Accept (the upload
        // call, the quick dialog query and the file input's accept attribute) includes it.
        if (Item.CheckAttribute(ItemAttribute.MaxSize)) { Accept += "&maxsize=" + Item.GetAttribute(User, RunOption, ItemAttribute.MaxSize, DataRow, BaseDetail); }

        // Naming defaults to "random" and is emitted only as the file input's naming attribute.
        string Naming = "random";
        if (Item.CheckAttribute(ItemAttribute.Naming)) { Naming = Item.GetAttribute(User, RunOption, ItemAttribute.Naming, DataRow, BaseDetail); }

        string MaxSize = "";
        if (Item.CheckAttribute(ItemAttribute.MaxSize)) { MaxSize = Item.GetAttribute(User, RunOption, ItemAttribute.MaxSize, DataRow, BaseDetail); }

        string PrevName = FieldName + "Preview";
        string InputFileName = FieldName + "file";

        string Ultra = "";

        // ReadOnly decides whether the image is clickable and which hover buttons exist; the
        // preview button is drawn either way.
        bool ReadOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);

        if (!ReadOnly) { Ultra = " ultra=\"click(upload('" + InputFileName + "','" + PrevName + "','" + Directory + "','" + Accept.Replace(",", "|") + "'));\""; }

        // Begin
        using (HtmlTag O = new HtmlTag(Item.Id.ToString(), "upload", ""))
        {
            O.Class.Append("sp-upload");

            HtmlTag D = O.Add(Item.Id.ToString(), "div");
            D.Class.Append("sp-upload-body");

            HtmlTag SD = D.Add(Item.Id.ToString(), "div");
            SD.Class.Append("sp-upload-header");
            SD.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

            HtmlTagImg IM = D.AddImage(Item.Id.ToString());
            IM.Id = PrevName;
            IM.Class.Append("sp-upload-image");
            IM.Source = Image;
            IM.Title = User.Title(Titles.Upload);

            if (!string.IsNullOrEmpty(Comment)) { IM.Comment = Comment; }

            // Empty when read-only, so the image then has no click action.
            IM.Ultra = Ultra;

            HtmlTag SD2 = D.Add(Item.Id.ToString(), "div");
            SD2.Class.Append("sp-upload-hover");

            if (!ReadOnly)
            {
                HtmlTag SD1 = SD2.Add(Item.Id.ToString(), "div");
                SD1.Ultra = Ultra;
                SD1.Class.Append("sp-upload-button");
                SD1.AddAttribute("title", User.Title(Titles.Upload));

                HtmlTagImg IM_ = SD1.AddImage(Item.Id.ToString());
                IM_.Class.Append("sp-upload-icon");
                IM_.Source = User.GetIcon(RunOption, "/images/upload.png");
                IM_.Title = User.Title(Titles.Upload);

                // The quick media dialog button appears only when the user's ManageMedia access
                // has CanInsert equal to true.
                if (User.GetAccess(RunOption, "ManageMedia").CanInsert == true)
                {
                    string d_ = "";

                    // An empty Directory adds no Directory parameter, whereas Accept is non-empty
                    // unless the Accept attribute itself compiled to empty.
                    if (!string.IsNullOrEmpty(Directory)) { d_ = "&Directory=" + Directory; }

                    string f_ = "";

                    if (!string.IsNullOrEmpty(Accept)) { f_ = "&Accept=" + Accept; }
                    if (Item.CheckAttribute(ItemAttribute.MaxSize)) { f_ += "&maxsize=" + Item.GetAttribute(User, RunOption, ItemAttribute.MaxSize, DataRow, BaseDetail); }

                    SD1 = SD2.Add(Item.Id.ToString(), "div");
                    SD1.Ultra = "ultra=\"click(dialog('/admin/media/quick/?Result=" + FieldName + d_ + f_.Replace(",", "|") + "','0.7','0.7'));\"";
                    SD1.Class.Append("sp-upload-button");
                    SD1.AddAttribute("title", User.Title(Titles.File));

                    HtmlTagImg MG = SD1.AddImage(Item.Id.ToString());
                    MG.Class.Append("sp-upload-icon");
                    MG.Source = User.GetIcon(RunOption, "/images/file.png");
                    MG.Title = User.Title(Titles.File);
                }

                SD1 = SD2.Add(Item.Id.ToString(), "div");
                // Delete clears the text box and the file input, then sets the preview back to
                // EmptyImage, not to NoImageAddress.
                SD1.Ultra = "ultra=\"click(clear('" + FieldName + "','" + InputFileName + "'));click(set('" + PrevName + "','" + EmptyImage + "'));\"";
                SD1.Class.Append("sp-upload-button");
                SD1.AddAttribute("title", User.Title(Titles.Delete));

                HtmlTagImg LD = SD1.AddImage(Item.Id.ToString());
                LD.Class.Append("sp-upload-icon");
                LD.Source = User.GetIcon(RunOption, "/images/delete.png");
                LD.Title = User.Title(Titles.Delete);

                // Users in the admin group get a button that toggles the FieldName + "-container"
                // div holding the text box and the file input.
                if (User.IsAdminGroup)
                {
                    SD1 = SD2.Add(Item.Id.ToString(), "div");
                    SD1.Ultra = "ultra=\"click(toggle('" + FieldName + "-container'));\"";
                    SD1.Class.Append("sp-upload-button");
                    SD1.AddAttribute("title", User.Title(Titles.Preview));

                    HtmlTagImg IDRAW = SD1.AddImage(Item.Id.ToString());
                    IDRAW.Class.Append("sp-upload-icon");
                    IDRAW.Source = User.GetIcon(RunOption, "/images/upload.png");
                    IDRAW.Title = User.Title(Titles.Preview);
                }
            }

            // Drawn for every user and mode, so a read-only card still has a preview action.
            HtmlTag SD3 = SD2.Add(Item.Id.ToString(), "div");
            SD3.Ultra = "ultra=\"click(preview('" + PrevName + "'));\"";
            SD3.Class.Append("sp-upload-button");
            SD3.AddAttribute("title", User.Title(Titles.Preview));

            HtmlTagImg IMG3 = SD3.AddImage(Item.Id.ToString());
            IMG3.Class.Append("sp-upload-icon");
            IMG3.Source = User.GetIcon(RunOption, "/images/preview.png");
            IMG3.Title = User.Title(Titles.Preview);

            // INPUT
            HtmlTag INP = O.Add(Item.Id.ToString(), "div");
            // This id must match the string in the admin toggle call above.
            INP.Id = FieldName + "-container";
            INP.Class.Append("sp-upload-input");
            INP.Class.Append("sp-none");

            // TEXTBOX
            HtmlTagSingle INP_T = INP.AddSingle(Item.Id.ToString(), "input", "text");
            INP_T.Id = FieldName;
            INP_T.Class.Append("sp-html");

            INP_T.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            INP_T.AddAttribute("value", Value);
            INP_T.AddAttribute("data-Type", "image");
            // data-related holds the file input's id, the same InputFileName used by the upload
            // and clear calls.
            INP_T.AddAttribute("data-related", InputFileName);

            using (HtmlUltra UL = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.None, PrevName, "get(" + FieldName + ")", 0, 0))
            {
                UL.BaseAction = "change";
                UL.Action = "set";

                INP_T.Ultra = UL.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
            }

            // FILE
            HtmlTagSingle INP_F = INP.AddSingle(Item.Id.ToString(), "input", "file");
            INP_F.Id = InputFileName;
            INP_F.Class.Append("sp-none");
            // ultra-target and preview repeat the text box and preview ids; directory, accept,
            // naming and maxsize are added only when non-empty.
            INP_F.AddAttribute("ultra-target", FieldName);
            INP_F.AddAttribute("placeholder", Item.Title.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));

            INP_F.AddAttribute("preview", PrevName);
            if (!string.IsNullOrEmpty(Directory)) { INP_F.AddAttribute("directory", Directory); }
            if (!string.IsNullOrEmpty(Accept)) { INP_F.AddAttribute("accept", Accept); }
            if (!string.IsNullOrEmpty(Naming)) { INP_F.AddAttribute("naming", Naming); }
            if (!string.IsNullOrEmpty(MaxSize)) { INP_F.AddAttribute("maxsize", MaxSize); }

            // End
            return new ActionResult(O.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Html and Dialog positions use the base list drawing, Designer and Editor return an empty OK
    /// result, and every other position falls through to the checks below.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.Html:
            case DrawPosition.Dialog:
                return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            case DrawPosition.Designer:
            case DrawPosition.Editor:
                return new ActionResult(ResultType.OK);
            default:
                break;
        }

        // Visibility is checked only when ItemVisible is set; a hidden item yields Code.Empty().
        if (!string.IsNullOrEmpty(Item.ItemVisible) && !Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            return new ActionResult(Code.Empty());
        }

        // Editable items draw the full input through Draw; every other mode renders a read-only
        // image.
        if (Item.ItemMode == InputMode.Editable)
        {
            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        else
        {
            // FN takes Value if it is non-empty, else Image, else FieldName; for example, a null
            // Value with Image "logo.png" gives FN "logo.png".
            string FN = Item.FieldName;

            if (Item.Value != null && !Item.Value.IsNullOrEmpty())
            {
                FN = Item.Value.ToString();
            }
            else
            {
                if (Item.Image != null && !Item.Image.IsNullOrEmpty())
                {
                    FN = Item.Image.ToString();
                }
            }

            if (Code.CheckShortCode(FN))
            {
                FN = ShortCodes.Compile(User, RunOption, FN, DataRow, BaseDetail);
                // The row's data stays one literal argument in the quotes below.
                FN = Code.UltraLiteral(FN);
            }

            // Both outcomes are rendered up front and stored on the condition, check(FN,image)
            // picks one, and the combined output is compiled for shortcodes once more before it is
            // returned.
            using (UltraCondition HCON = new UltraCondition("check('" + FN + "',image)"))
            {

                using (HtmlTagImg A = new HtmlTagImg(Item.Id.ToString()))
                {
                    A.Class.Append("sp-image-preview");
                    A.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));

                    // The source passes 64 to the image shortcode, while Value holds the image
                    // shortcode result without that argument.
                    A.Source = ShortCodes.Compile(User, RunOption, "[image('" + FN + "',64)]", DataRow, BaseDetail);
                    A.Value = ShortCodes.Compile(User, RunOption, "[image('" + FN + "')]", DataRow, BaseDetail);
                    A.Role = "preview";
                    A.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);

                    HCON.TrueValue = new ActionResult(A.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }

                // Fallback image: NoImageAddress with FN kept in a source comment, and without the
                // sp-image-preview class or the preview role.
                using (HtmlTagImg A = new HtmlTagImg(Item.Id.ToString()))
                {
                    A.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));

                    A.Source = Application.NoImageAddress;
                    A.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                    A.Comment = "<!--source:[" + FN + "]-->";

                    HCON.FalseValue = new ActionResult(A.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }


                // Model Condition
                return ShortCodes.Compile(User, RunOption, HCON.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), DataRow, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Only the Upload type is handled here; Normal, and any Type text that ToEnum resolves to
    /// Normal, use the base form drawing. Inside a container, the Draw output is wrapped in an
    /// app-image tag whose id is "div" + name, and its classes from ClassContainer are compiled
    /// against the row.
    /// </summary>
    public override ActionResult DrawForm(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        HtmlImageType TypeValue = HtmlImageType.Normal;

        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            TypeValue = Code.ToEnum<HtmlImageType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlImageType.Normal);
        }

        if (TypeValue == HtmlImageType.Upload)
        {
            if (DrawOption.IsContainer(User, RunOption, Item, DrawOption, DataRow, BaseDetail))
            {
                using (HtmlTag I = new HtmlTag(Item.Id.ToString(), "app-image", ""))
                {
                    I.Id = "div" + Item.GetName(User, RunOption, DataRow, BaseDetail);

                    I.Class.Append("sp-d-image");

                    if (Item.CheckAttribute(ItemAttribute.ClassContainer)) { I.Class.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail)); }

                    I.InnerHtml.Append(Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail));

                    return new ActionResult(I.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }
            }
            else
            {
                return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        else
        {
            return base.DrawForm(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
    }
    /// <summary>
    /// Pairs an option name with a template line for Path, Naming, MaxSize, Directory and Accept.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray A = new JsonArray();

        A.Add("Path", "Path:=");
        A.Add("Naming", "Naming:=");
        A.Add("MaxSize", "MaxSize:=");
        A.Add("Directory", "Directory:=");
        A.Add("Accept", "Accept:=");

        return A;
    }
    /// <summary>
    /// Sets the disposed flag once and then calls the base with true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            this.disposed = true;
        }

        base.Dispose(true);
    }
}

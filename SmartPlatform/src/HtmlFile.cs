/// <summary>
/// Renders a form field that stores a file path and offers three editors for it, picked in Draw by
/// the item's Type attribute: a text box with a media-picker dialog button, or an image-preview
/// upload panel (used for both "upload" and "drag"). The constructor registers the component's id,
/// category, icon, the three type names and its allowed HTML attributes. Every editor reads
/// Directory, Accept, Naming and MaxSize from the item, which Options advertises as settings, and
/// passes them to the client as tag attributes or as arguments in ultra click scripts. The panel's
/// scripts refer to elements by ids derived from the input name (name+"file", name+"preview",
/// name+"-container"), so those suffixes must stay in step with the ids assigned later. DrawList
/// shows the editor for editable items and otherwise a download link wrapped in a client-side
/// check, leaving table and list cells empty.
/// </summary>
public class HtmlFile : ComponentElement
{
    public HtmlFile()
    {
        // Id is the numeric value of ComponentType.File and the name is its enum text, so both
        // follow the enum.
        _Id = (int)ComponentType.File;
        _Name = ComponentType.File.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/File.png";
        // The three type names are the enum names; Draw lowercases the item's Type before
        // comparing with "upload" and "drag", so the capitalised names here still match.
        _Types = new string[]
        {
            HtmlFileType.Normal.ToString(),
            HtmlFileType.Upload.ToString(),
            HtmlFileType.Drag.ToString()
        };
        // HTML attributes this component declares as settable on an item.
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
        // The value is resolved once here and handed to whichever editor is chosen.
        string value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);
        ActionResult ImportAction = new ActionResult(ResultType.Complete);
        // Without a Type attribute the field draws as the plain text-and-button editor.
        string fileType = "normal";
        if (Item.CheckAttribute(ItemAttribute.Type))
            fileType = Item.GetAttribute(ItemAttribute.Type);

        // Lowercasing makes the match case-insensitive, e.g. Type "Drag" becomes "drag" and picks
        // Drag; any other value, including a misspelling, falls to Normal.
        switch (fileType.ToLower())
        {
            case "upload":
                ImportAction.Append(Upload(User, RunOption, Item, DrawOption, DataRow, BaseDetail, value));
                break;
            case "drag":
                ImportAction.Append(Drag(User, RunOption, Item, DrawOption, DataRow, BaseDetail, value));
                break;
            default:
                ImportAction.Append(Normal(User, RunOption, Item, DrawOption, DataRow, BaseDetail, value));
                break;
        }

        // ImportAction starts as a Complete result and carries the one editor's output appended to
        // it.
        return ImportAction;
    }
    #region Draws
    /// <summary>
    /// Draws a text input holding the path plus a "..." button that opens the media selector
    /// dialog, passing the input's name to it as Result.
    /// </summary>
    private ActionResult Normal(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value)
    {
        // Naming and MaxSize are written onto the input only when the item defines them and they
        // resolve to non-empty text.
        string naming = string.Empty;
        if (Item.CheckAttribute(ItemAttribute.Naming))
            naming = Item.GetAttribute(User, RunOption, ItemAttribute.Naming, DataRow, BaseDetail);

        string maxsize = "";
        if (Item.CheckAttribute(ItemAttribute.MaxSize))
            maxsize = Item.GetAttribute(User, RunOption, ItemAttribute.MaxSize, DataRow, BaseDetail);

        // inputname is the same name later assigned as the input's id, which is what the dialog
        // URL's Result refers to.
        string inputname = Item.GetName(User, RunOption, DataRow, BaseDetail);

        using (HtmlTag div = new HtmlTag(Item.Id.ToString(), "div"))
        {
            div.Class.Append("sp-f-group");

            // Child tags get the item id as their key argument; the id that scripts target is set
            // separately through Id.
            HtmlTagSingle input = div.AddSingle(Item.Id.ToString(), "input", "text");
            input.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
            input.Class.Append("sp-html sp-f-input");

            if (!Item.Class.IsNullOrEmpty())
                input.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));

            // Declared item attributes go on first, then the fixed data-Type and value attributes.
            input.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            input.AddAttribute("data-Type", "file");
            input.AddAttribute("value", Value);

            if (!string.IsNullOrEmpty(naming))
                input.AddAttribute("naming", naming);

            if (!string.IsNullOrEmpty(maxsize))
                input.AddAttribute("maxsize", maxsize);

            HtmlTag append = div.Add(Item.Id.ToString(), "div");
            append.Class.Append("sp-f-append");

            HtmlTag button = append.Add(Item.Id.ToString(), "button");
            button.AddAttribute("type", "button");
            button.Class.Append("sp-icon-medium");
            button.InnerHtml.Append("...");

            // The dialog is built with the fractional size arguments 0.7 and 0.6, and its markup
            // is attached to the button through Ultra.
            using (HtmlUltra ultra = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Dialog, "", "", 0.7f, 0.6f))
            {
                // Directory and Accept become query parameters only when the item defines them;
                // each begins with & because Result is always the first parameter.
                string directory = "";
                if (Item.CheckAttribute(ItemAttribute.Directory))
                    directory = "&Directory=" + Item.GetAttribute(User, RunOption, ItemAttribute.Directory, DataRow, BaseDetail);

                string accept = "";
                if (Item.CheckAttribute(ItemAttribute.Accept))
                    accept = "&Accept=" + Item.GetAttribute(User, RunOption, ItemAttribute.Accept, DataRow, BaseDetail).Replace(",", "|");

                // Example: input name "Photo", Directory "uploads" and no Accept give
                // "/admin/media/select/?Result=Photo&Directory=uploads".
                ultra.Action = "/admin/media/select/?Result=" + inputname + directory + accept;
                button.Ultra = ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail, true);
            }

            // The div is drawn inside the using block, so its markup is produced before it is
            // disposed.
            return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Draws an upload panel: a clickable image preview under a title header and a hover bar of
    /// action buttons, plus a hidden container holding the text input that stores the path and a
    /// hidden file input.
    /// </summary>
    private ActionResult Upload(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value)
    {
        string comment = "";
        // preview starts as the upload placeholder icon and keeps it when Value is empty.
        string preview = User.GetIcon(RunOption, "/images/uploadImage.png");
        if (!string.IsNullOrEmpty(Value))
        {
            preview = Application.CheckImageUrl(User, RunOption, Value);

            // When the resolved URL is not a valid image, it is kept in an HTML comment on the
            // preview image and the no-image picture is shown instead.
            if (!ValidationCompiler.IsValidImage(User, RunOption, preview))
            {
                comment = "<!--source:" + preview + "-->";
                preview = Application.NoImageAddress;
            }
        }

        string moveto = string.Empty;
        if (Item.CheckAttribute(ItemAttribute.Directory))
            moveto = Item.GetAttribute(User, RunOption, ItemAttribute.Directory, DataRow, BaseDetail);

        string accept = string.Empty;
        if (Item.CheckAttribute(ItemAttribute.Accept))
            accept = Item.GetAttribute(User, RunOption, ItemAttribute.Accept, DataRow, BaseDetail);

        string naming = string.Empty;
        if (Item.CheckAttribute(ItemAttribute.Naming))
            naming = Item.GetAttribute(User, RunOption, ItemAttribute.Naming, DataRow, BaseDetail);

        string maxsize = "";
        if (Item.CheckAttribute(ItemAttribute.MaxSize))
            maxsize = Item.GetAttribute(User, RunOption, ItemAttribute.MaxSize, DataRow, BaseDetail);

        string inputname = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string ultraUpload = "";
        // readOnly gates every client action: when true, ultraUpload stays empty, so the body is
        // not clickable and the hover bar gets no buttons.
        bool readOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        if (!readOnly)
            ultraUpload = " ultra=\"click(upload('" + inputname + "file','" + inputname + "preview','" + moveto + "','" + accept.Replace(",", "|") + "'));\"";

        string inputnamefile = inputname + "file";

        using (HtmlTag Upload = new HtmlTag(Item.Id.ToString(), "upload"))
        {
            Upload.Class.Append("sp-upload");

            HtmlTag body = Upload.Add(Item.Id.ToString(), "div");
            body.Class.Append("sp-upload-body");
            // The whole body carries the upload click, in addition to the upload button in the
            // hover bar.
            body.Ultra = ultraUpload;

            HtmlTag header = body.Add(Item.Id.ToString(), "div");
            header.Class.Append("sp-upload-header");
            header.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

            HtmlTag hover = body.Add(Item.Id.ToString(), "div");
            hover.Class.Append("sp-upload-hover");

            if (!readOnly)
            {
                HtmlTag options = hover.Add(Item.Id.ToString(), "div");
                options.Ultra = ultraUpload;
                options.Class.Append("sp-upload-button");
                options.AddAttribute("title", User.Title(Titles.Upload));

                HtmlTagImg iconUpload = options.AddImage(Item.Id.ToString());
                iconUpload.Class.Append("sp-upload-icon");
                iconUpload.Source = User.GetIcon(RunOption, "/images/upload.png");
                iconUpload.Title = User.Title(Titles.Upload);

                // The browse button appears only when the user's ManageMedia access allows insert.
                if (User.GetAccess(RunOption, "ManageMedia").CanInsert == true)
                {
                    string dirGet = "", acceptGet = "";
                    if (!string.IsNullOrEmpty(moveto))
                        dirGet = "&Directory=" + moveto;

                    if (!string.IsNullOrEmpty(accept))
                        acceptGet = "&Accept=" + accept;

                    options = hover.Add(Item.Id.ToString(), "div");
                    // The quick media dialog gets the same Result, Directory and Accept query form
                    // as Normal's selector, with | for commas in Accept, and size arguments 0.7
                    // and 0.7.
                    options.Ultra = "ultra=\"click(dialog('/admin/media/quick/?Result=" + inputname + dirGet + acceptGet.Replace(",", "|") + "','0.7','0.7'));\"";
                    options.Class.Append("sp-upload-button");
                    options.AddAttribute("title", User.Title(Titles.File));

                    HtmlTagImg iconBrowse = options.AddImage(Item.Id.ToString());
                    iconBrowse.Class.Append("sp-upload-icon");
                    iconBrowse.Source = User.GetIcon(RunOption, "/images/file.png");
                    iconBrowse.Title = User.Title(Titles.File);
                }

                options = hover.Add(Item.Id.ToString(), "div");
                // clear targets the text input through its name-derived id.
                options.Ultra = "ultra=\"click(clear('" + inputname + "'));\"";
                options.Class.Append("sp-upload-button");
                options.AddAttribute("title", User.Title(Titles.Delete));

                HtmlTagImg iconClear = options.AddImage(Item.Id.ToString());
                iconClear.Class.Append("sp-upload-icon");
                iconClear.Source = User.GetIcon(RunOption, "/images/delete.png");
                iconClear.Title = User.Title(Titles.Delete);

                // Only admin-group users get the button that toggles the hidden container,
                // exposing the raw path input.
                if (User.IsAdminGroup)
                {
                    options = hover.Add(Item.Id.ToString(), "div");
                    options.Ultra = "ultra=\"click(toggle('" + inputname + "-container'));\"";
                    options.Class.Append("sp-upload-button");
                    options.AddAttribute("title", User.Title(Titles.Preview));

                    HtmlTagImg iconFrame = options.AddImage(Item.Id.ToString());
                    iconFrame.Class.Append("sp-upload-icon");
                    iconFrame.Source = User.GetIcon(RunOption, "/images/hidden.png");
                    iconFrame.Title = User.Title(Titles.Preview);
                }
            }

            // The preview image is added after the header and hover bar; its id is the one the
            // upload script's second argument names.
            HtmlTagImg image = body.AddImage(Item.Id.ToString());
            image.Id = inputname + "preview";
            image.Class.Append("sp-upload-image");
            image.Source = preview;
            image.Title = User.Title(Titles.Upload);

            // comment is non-empty only when the stored value failed the image check above.
            if (!string.IsNullOrEmpty(comment))
                image.Comment = comment;

            HtmlTag container = Upload.Add(Item.Id.ToString(), "div");
            container.Id = inputname + "-container";
            container.Class.Append("sp-upload-input");
            // sp-none keeps the container hidden until toggled.
            container.Class.Append("sp-none");

            HtmlTagSingle text = container.AddSingle(Item.Id.ToString(), "input", "text");
            text.Id = inputname;

            text.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            text.AddAttribute("value", Value);
            text.AddAttribute("data-Type", "file");
            // data-related ties the text input to the hidden file input's id.
            text.AddAttribute("data-related", inputnamefile);

            // The file input stays hidden; the upload script reaches it by id, and ultra-target
            // and preview name the text input and image it works with.
            HtmlTagSingle file = container.AddSingle(Item.Id.ToString(), "input", "file");
            file.Id = inputnamefile;
            file.Class.Append("sp-none");
            file.AddAttribute("ultra-target", inputname);
            file.AddAttribute("placeholder", Item.Title.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));

            file.AddAttribute("preview", inputname + "preview");
            if (!string.IsNullOrEmpty(moveto))
                file.AddAttribute("directory", moveto);

            // Here accept keeps its commas, unlike in the upload script and the dialog URL.
            if (!string.IsNullOrEmpty(accept))
                file.AddAttribute("accept", accept);

            if (!string.IsNullOrEmpty(naming))
                file.AddAttribute("naming", naming);

            if (!string.IsNullOrEmpty(maxsize))
                file.AddAttribute("maxsize", maxsize);

            // The panel is drawn before the using block disposes the root tag.
            return new ActionResult(Upload.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Builds the same markup as Upload, with the same ids, buttons, read-only and access rules, so
    /// the two render identically and a change to the panel's shape has to be made in both methods.
    /// </summary>
    private ActionResult Drag(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value)
    {
        string comment = "";
        string preview = User.GetIcon(RunOption, "/images/uploadImage.png");
        if (!string.IsNullOrEmpty(Value))
        {
            preview = Application.CheckImageUrl(User, RunOption, Value);

            if (!ValidationCompiler.IsValidImage(User, RunOption, preview))
            {
                comment = "<!--source:" + preview + "-->";
                preview = Application.NoImageAddress;
            }
        }
        // inputname is resolved earlier here than in Upload, which does not change the output.
        string inputname = Item.GetName(User, RunOption, DataRow, BaseDetail);

        string moveto = string.Empty;
        if (Item.CheckAttribute(ItemAttribute.Directory))
            moveto = Item.GetAttribute(User, RunOption, ItemAttribute.Directory, DataRow, BaseDetail);

        string accept = string.Empty;
        if (Item.CheckAttribute(ItemAttribute.Accept))
            accept = Item.GetAttribute(User, RunOption, ItemAttribute.Accept, DataRow, BaseDetail);

        string naming = string.Empty;
        if (Item.CheckAttribute(ItemAttribute.Naming))
            naming = Item.GetAttribute(User, RunOption, ItemAttribute.Naming, DataRow, BaseDetail);

        string maxsize = "";
        if (Item.CheckAttribute(ItemAttribute.MaxSize))
            maxsize = Item.GetAttribute(User, RunOption, ItemAttribute.MaxSize, DataRow, BaseDetail);

        string ultraUpload = "";
        bool readOnly = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
        // Same upload script as in Upload, with the same argument order.
        if (!readOnly)
            ultraUpload = " ultra=\"click(upload('" + inputname + "file','" + inputname + "preview','" + moveto + "','" + accept.Replace(",", "|") + "'));\"";

        string inputnamefile = inputname + "file";

        // The root tag is named "upload" here too, so both variants share the sp-upload styling.
        using (HtmlTag Drag = new HtmlTag(Item.Id.ToString(), "upload"))
        {
            Drag.Class.Append("sp-upload");

            HtmlTag body = Drag.Add(Item.Id.ToString(), "div");
            body.Class.Append("sp-upload-body");
            body.Ultra = ultraUpload;

            HtmlTag header = body.Add(Item.Id.ToString(), "div");
            header.Class.Append("sp-upload-header");
            header.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));

            HtmlTag hover = body.Add(Item.Id.ToString(), "div");
            hover.Class.Append("sp-upload-hover");

            if (!readOnly)
            {
                HtmlTag options = hover.Add(Item.Id.ToString(), "div");
                options.Ultra = ultraUpload;
                options.Class.Append("sp-upload-button");
                options.AddAttribute("title", User.Title(Titles.Upload));

                HtmlTagImg iconUpload = options.AddImage(Item.Id.ToString());
                iconUpload.Class.Append("sp-upload-icon");
                iconUpload.Source = User.GetIcon(RunOption, "/images/upload.png");
                iconUpload.Title = User.Title(Titles.Upload);

                if (User.GetAccess(RunOption, "ManageMedia").CanInsert == true)
                {
                    string dirGet = "", acceptGet = "";
                    if (!string.IsNullOrEmpty(moveto))
                        dirGet = "&Directory=" + moveto;

                    if (!string.IsNullOrEmpty(accept))
                        acceptGet = "&Accept=" + accept;

                    options = hover.Add(Item.Id.ToString(), "div");
                    options.Ultra = "ultra=\"click(dialog('/admin/media/quick/?Result=" + inputname + dirGet + acceptGet.Replace(",", "|") + "','0.7','0.7'));\"";
                    options.Class.Append("sp-upload-button");
                    options.AddAttribute("title", User.Title(Titles.File));

                    HtmlTagImg iconBrowse = options.AddImage(Item.Id.ToString());
                    iconBrowse.Class.Append("sp-upload-icon");
                    iconBrowse.Source = User.GetIcon(RunOption, "/images/file.png");
                    iconBrowse.Title = User.Title(Titles.File);
                }

                options = hover.Add(Item.Id.ToString(), "div");
                options.Ultra = "ultra=\"click(clear('" + inputname + "'));\"";
                options.Class.Append("sp-upload-button");
                options.AddAttribute("title", User.Title(Titles.Delete));

                HtmlTagImg iconClear = options.AddImage(Item.Id.ToString());
                iconClear.Class.Append("sp-upload-icon");
                iconClear.Source = User.GetIcon(RunOption, "/images/delete.png");
                iconClear.Title = User.Title(Titles.Delete);

                if (User.IsAdminGroup)
                {
                    options = hover.Add(Item.Id.ToString(), "div");
                    options.Ultra = "ultra=\"click(toggle('" + inputname + "-container'));\"";
                    options.Class.Append("sp-upload-button");
                    options.AddAttribute("title", User.Title(Titles.Preview));

                    HtmlTagImg iconFrame = options.AddImage(Item.Id.ToString());
                    iconFrame.Class.Append("sp-upload-icon");
                    iconFrame.Source = User.GetIcon(RunOption, "/images/hidden.png");
                    iconFrame.Title = User.Title(Titles.Preview);
                }
            }

            HtmlTagImg image = body.AddImage(Item.Id.ToString());
            image.Id = inputname + "preview";
            image.Class.Append("sp-upload-image");
            image.Source = preview;
            image.Title = User.Title(Titles.Upload);

            if (!string.IsNullOrEmpty(comment))
                image.Comment = comment;

            HtmlTag container = Drag.Add(Item.Id.ToString(), "div");
            container.Id = inputname + "-container";
            container.Class.Append("sp-upload-input");
            container.Class.Append("sp-none");

            HtmlTagSingle text = container.AddSingle(Item.Id.ToString(), "input", "text");
            text.Id = inputname;

            text.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            text.AddAttribute("value", Value);
            text.AddAttribute("data-Type", "file");
            text.AddAttribute("data-related", inputnamefile);

            HtmlTagSingle file = container.AddSingle(Item.Id.ToString(), "input", "file");
            file.Id = inputnamefile;
            file.Class.Append("sp-none");
            file.AddAttribute("ultra-target", inputname);
            file.AddAttribute("placeholder", Item.Title.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));

            file.AddAttribute("preview", inputname + "preview");
            if (!string.IsNullOrEmpty(moveto))
                file.AddAttribute("directory", moveto);

            if (!string.IsNullOrEmpty(accept))
                file.AddAttribute("accept", accept);

            if (!string.IsNullOrEmpty(naming))
                file.AddAttribute("naming", naming);

            if (!string.IsNullOrEmpty(maxsize))
                file.AddAttribute("maxsize", maxsize);

            return new ActionResult(Drag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    #endregion Draws
    /// <summary>
    /// Decides what a file field shows in read views: Html and Block go to the base DrawList, Table
    /// and List get an empty Complete result, and other positions draw either the editor or a
    /// download link.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        switch (DrawOption.Position)
        {
            case DrawPosition.Html:
            case DrawPosition.Block:
                break;
            case DrawPosition.Table:
            case DrawPosition.List:
                return new ActionResult(ResultType.Complete);
            default:
                // An empty ItemVisible counts as visible; otherwise CheckVisible decides, and a
                // hidden item yields Code.Empty().
                if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail) == true)
                {
                    // Editable items show the full editor even in read positions.
                    if (Item.ItemMode == InputMode.Editable)
                        return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);

                    // The field name comes from Item.Value when that has text, otherwise from
                    // GetFieldName.
                    string fieldname = null;
                    if (Item.Value != null)
                        fieldname = Item.Value.ToString();

                    if (string.IsNullOrEmpty(fieldname))
                        fieldname = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);

                    // The link becomes the true branch of the condition check('name',file); e.g.
                    // field "Resume" gives the condition check('Resume',file) and the href
                    // "[file(Resume)]".
                    using (UltraCondition show = new UltraCondition("check('" + fieldname + "',file)"))
                    {
                        using (HtmlTag downloadlink = new HtmlTag(Item.Id.ToString(), "a"))
                        {
                            // The href is a shortcode placeholder, resolved by the
                            // ShortCodes.Compile call after the condition is drawn.
                            downloadlink.AddAttribute("href", "[file(" + fieldname + ")]");
                            downloadlink.AddAttribute("alt", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                            downloadlink.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                            show.TrueValue = new ActionResult(downloadlink.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }

                        // Compile runs on the drawn condition text with the current DataRow and
                        // BaseDetail, turning the placeholders into final markup.
                        return new ActionResult(ShortCodes.Compile(User, RunOption, show.Draw(User, RunOption, DrawOption, DataRow, BaseDetail).ToString(), DataRow, BaseDetail));
                    }
                }
                else
                {
                    return new ActionResult(Code.Empty());
                }
        }

        // Only the Html and Block positions reach this line.
        return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    /// <summary>
    /// Lists the four settings the editors read from item attributes, each pairing a name with a
    /// "Name:=" template.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray options = new JsonArray();
        options.Add("Naming", "Naming:=");
        options.Add("MaxSize", "MaxSize:=");
        options.Add("Directory", "Directory:=");
        options.Add("Accept", "Accept:=");

        return options;
    }
    protected override void Dispose(bool disposing)
    {
        // disposed is set once; repeat calls skip the block but still reach base.Dispose.
        if (!this.disposed)
        {
            this.disposed = true;
        }

        // base.Dispose always receives true, whatever disposing was.
        base.Dispose(true);
    }
}

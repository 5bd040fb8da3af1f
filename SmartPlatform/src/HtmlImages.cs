/*
 * Renders a form field for several images, either as a text box with a media picker and a small
 * preview, or as a fixed upload placeholder. Draw reads the field value once, then dispatches on
 * the Type attribute to Normal or Upload. DrawList routes by draw position: Html and Dialog go to
 * the base class, and Designer and Editor yield an empty OK result. Otherwise, editable items go
 * through Draw, and the rest become a conditional thumbnail built from the field name, Value or
 * Image. The constructor only fills base-class fields that the other members read.
 */
using System;

/// <summary>
/// Form element for a multi-image field, with a path box or an upload area.
/// </summary>
public class HtmlImages : ComponentElement
{
    public HtmlImages()
    {
        _Id = (int)ComponentType.Images;
        _Name = ComponentType.Images.ToString();
        _Category = ComponentCategory.Form;
        _Icon = "/themes/base/images/elements/Images.png";

        // These are plain string literals. Draw lowercases Type and tests only for "upload", so
        // any casing of Upload picks the upload layout, and every other value, including a
        // misspelt one, draws the path box.
        _Types = new string[] { "Normal", "Upload" };

        _Attributes = new ComponentAttribute[]
        {
            ComponentAttribute.Class,
            ComponentAttribute.Style,
            ComponentAttribute.Disable,
            ComponentAttribute.Required,
            ComponentAttribute.Autocomplete,
            ComponentAttribute.Readonly,
            ComponentAttribute.TabIndex,
            ComponentAttribute.DataIndex,
            ComponentAttribute.Placeholder
        };
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Value = Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail);

        // The chosen layout's result is appended to this OK result, so callers get that wrapper
        // rather than the layout result itself.
        ActionResult HtmlResult = new ActionResult(ResultType.OK);

        string Type = "normal";

        // Type is compared case-insensitively here and read without short-code compilation, unlike
        // the single image field.
        if (Item.CheckAttribute(ItemAttribute.Type)) { Type = Item.GetAttribute(ItemAttribute.Type); }

        if (Type.ToLower() == "upload")
        {
            HtmlResult.Append(Upload(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Value));
        }
        else
        {
            HtmlResult.Append(Normal(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Value));
        }

        return HtmlResult;
    }
    private ActionResult Normal(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value)
    {
        // FieldName is both the text input's id and the Result target in the picker query, which
        // is how a picked image lands in this input.
        string FieldName = Item.GetName(User, RunOption, DataRow, BaseDetail);

        // Begin
        using (HtmlTag O = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            O.Class.Append("sp-f-group");

            HtmlTagSingle I = O.AddSingle(Item.Id.ToString(), "input", "text");
            I.Id = FieldName;
            I.Class.Append("sp-html sp-f-input");

            if (!Item.Class.IsNullOrEmpty()) { I.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail)); }

            // Shared attributes such as disabled, required and placeholder come from the element's
            // Attributes list, with _ReadOnlyAttribute naming how read-only is written.
            I.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);
            I.AddAttribute("data-Type", "image");
            I.AddAttribute("value", Value);

            // The change action targets the input's own id, not a separate preview image.
            using (HtmlUltra UL = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.None, FieldName, "get(" + FieldName + ")", 0, 0))
            {
                UL.BaseAction = "change";
                UL.Action = "set";

                I.Ultra = UL.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
            }

            HtmlTag D = O.Add(Item.Id.ToString(), "div");
            D.Class.Append("sp-f-append");

            HtmlTag BT = O.Add(Item.Id.ToString(), "button");
            BT.AddAttribute("type", "button");
            BT.Class.Append("sp-icon-medium");
            BT.InnerHtml.Append("...");

            // The dialog is built by HtmlUltra, and only its Action URL depends on the item.
            using (HtmlUltra UL = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Dialog, "", "", 0.7f, 0.6f))
            {
                // Without Directory or Accept attributes the picker query carries only the Result
                // target, and commas in Accept are passed through unchanged.
                string d_ = "";

                if (Item.CheckAttribute(ItemAttribute.Directory))
                {
                    d_ = "&Directory=" + Item.GetAttribute(User, RunOption, ItemAttribute.Directory, DataRow, BaseDetail);
                }

                string f_ = "";

                if (Item.CheckAttribute(ItemAttribute.Accept))
                {
                    f_ = "&Accept=" + Item.GetAttribute(User, RunOption, ItemAttribute.Accept, DataRow, BaseDetail);
                }

                // Worked example: FieldName "Photos", Directory "gallery" and Accept
                // "image/png,image/jpeg" give
                // "/admin/media/select/?Result=Photos&Directory=gallery&Accept=image/png,image/jpeg".
                // MaxSize is not added to this query.
                UL.Action = "/admin/media/select/?Result=" + FieldName + d_ + f_;

                BT.Ultra = UL.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
            }

            // The preview has no id of its own and shows only the value resolved at draw time.
            HtmlTagImg IM = O.AddImage(Item.Id.ToString());
            IM.Class.Append("sp-icon-preview");
            IM.Class.Append("sp-icon-small");

            // The preview source is resolved even for an empty value; there is no placeholder
            // fallback here.
            IM.Source = Application.CheckImageUrl(User, RunOption, Value);
            IM.Role = "preview";
            IM.Title = User.Title(Titles.Preview);

            // End
            return new ActionResult(O.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }
    /// <summary>
    /// Upload layout: a fixed placeholder picture and clickable areas calling LoadImg; the field
    /// value and item attributes are not used.
    /// </summary>
    private ActionResult Upload(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail, string Value)
    {
        using (HtmlTag O = new HtmlTag(Item.Id.ToString(), "div", ""))
        {
            O.Class.Append("sp-relative");

            HtmlTag D2 = O.Add(Item.Id.ToString(), "div");
            // This id is fixed and is not derived from the field name.
            D2.Id = "uploadpic";

            D2.Class.Append("sp-d-flex sp-flex-column sp-center sp-h sp-w");

            // Both this block and the row below it start LoadImg() through a plain onclick
            // attribute rather than an ultra action. Read-only state does not remove either
            // handler.
            D2.AddAttribute("onclick", "LoadImg()");

            HtmlTagImg IM = D2.AddImage(Item.Id.ToString());
            IM.Source = "/themes/manager/images/NoPic.png";
            IM.Title = User.Title(Titles.Upload);

            HtmlTag D3 = O.Add(Item.Id.ToString(), "div");
            D3.Class.Append("sp-d-flex sp-justify-center");

            D3.AddAttribute("onclick", "LoadImg()");

            // The anchor is added to the outer div, after the clickable row, and it is given no
            // content or link here.
            HtmlTag A = O.Add(Item.Id.ToString(), "a");
            A.Class.Append("sp-d-flex sp-flex-column sp-center");

            return new ActionResult(O.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
        }
    }

    /// <summary>
    /// Same position rules and source fallback as the single image field; the fallback starts from
    /// the compiled field name.
    /// </summary>
    public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Any position not listed falls through to the visibility check and the editable or
        // preview rendering below.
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

        if (!string.IsNullOrEmpty(Item.ItemVisible) && !Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
        {
            return new ActionResult(Code.Empty());
        }

        if (Item.ItemMode == InputMode.Editable)
        {
            return Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
        }
        else
        {
            string FN = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);

            // Value wins over Image, and Image wins over the field name. With Value empty and
            // Image set to "banner.png", FN becomes "banner.png". With both empty, FN keeps the
            // compiled field name.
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

            // FN sits inside single quotes in the condition expression. Both branches are drawn up
            // front, and the condition chooses between them when it is drawn.
            using (UltraCondition HCON = new UltraCondition("check('" + FN + "',image)"))
            {
                using (HtmlTagImg A = new HtmlTagImg(Item.Id.ToString()))
                {
                    A.Class.Append("sp-image-preview");
                    A.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));

                    // The source asks the image short code for size 64, and the value keeps the
                    // full-size address, so a preview action can open the larger image.
                    A.Source = ShortCodes.Compile(User, RunOption, "[image('" + FN + "',64)]", DataRow, BaseDetail);
                    A.Value = ShortCodes.Compile(User, RunOption, "[image('" + FN + "')]", DataRow, BaseDetail);
                    A.Role = "preview";
                    A.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);

                    HCON.TrueValue = new ActionResult(A.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }

                // The fallback image has no source comment or item class, unlike the single image
                // field.
                using (HtmlTagImg A = new HtmlTagImg(Item.Id.ToString()))
                {
                    A.Source = Application.NoImageAddress;
                    A.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);

                    HCON.FalseValue = new ActionResult(A.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                }


                // Model Condition
                return ShortCodes.Compile(User, RunOption, HCON.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), DataRow, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Returns four option names, each written as "Name:=" with an empty default.
    /// </summary>
    public override JsonList Options()
    {
        JsonArray A = new JsonArray();

        A.Add("Naming", "Naming:=");
        A.Add("MaxSize", "MaxSize:=");
        A.Add("Directory", "Directory:=");
        A.Add("Accept", "Accept:=");

        return A;
    }
    /// <summary>
    /// The disposed flag is set only on the first call. base.Dispose(true) runs on every call
    /// whatever disposing is, so repeat calls still reach the base class.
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

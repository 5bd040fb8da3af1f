/*
 * Renders a configurable button component as HTML. On forms and pages it is a full button element,
 * and in lists it is a compact icon link. Draw chooses between DrawNone for Ajax-loaded items and
 * DrawWeb. DrawWeb parses the item's Type attribute into HtmlButtonType and uses it to build
 * either a submit button or a plain button wired to an Ultra action. DrawList reuses the same Type
 * parsing to set its link's Ultra model, and Options lists the settings an item can carry. Every
 * draw method reads item settings through the same User, RunOption, DataRow and BaseDetail
 * arguments, so shortcodes in them resolve against the current row.
 */
using System;
using System.Linq;

namespace SmartPlatform
{
    [Serializable()]
    public class HtmlButton : ComponentElement
    {

        /// <summary>
        /// Sets the component's descriptor fields: the four HtmlButtonType names it offers as
        /// types, the attribute list it advertises, and "disabled" as the attribute name used for
        /// read-only.
        /// </summary>
        public HtmlButton()
        {
            // الگو ایجاد اطلاعات آبجکت جدید
            _Id = 7;
            _Name = ComponentType.Button.ToString();
            _Category = ComponentCategory.Global;
            _Icon = "/themes/base/images/elements/Button.png";
            _Types = new string[] { HtmlButtonType.Ultra.ToString(), HtmlButtonType.Form.ToString(), HtmlButtonType.Submit.ToString(), HtmlButtonType.Send.ToString() };
            _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex };
            _ReadOnlyAttribute = "disabled";
        }

        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Items loaded by Ajax get DrawNone's result here instead of the full markup built by
            // DrawWeb.
            if (Item.ItemLoading == DrawLoading.Ajax)
            {
                return DrawNone(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            else
            {
                return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }

        public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {

            // Defaults to Ultra, and a Type attribute that parses to no HtmlButtonType member also
            // falls back to Ultra. For example, Type:=Submit gives Submit, while Type:=foo gives
            // Ultra.
            HtmlButtonType ButtonType = HtmlButtonType.Ultra;
            if (Item.CheckAttribute(ItemAttribute.Type))
            {
                ButtonType = Code.ToEnum<HtmlButtonType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlButtonType.Ultra);
            }

            // The tag is disposed when this using block ends, which happens after Draw has already
            // rendered it into the returned result.
            using (HtmlTag button = new HtmlTag(Item.Id.ToString(), "button"))
            {

                //تعیین کلاس
                button.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
                // The sp-f-button class is always added. The item's own Class is compiled for
                // shortcodes and appended after it only when it is non-empty.
                if (!Item.Class.IsNullOrEmpty())
                {
                    button.Class.Append("sp-f-button");
                    button.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                }
                else
                {
                    button.Class.Append("sp-f-button");
                }

                //تعیین اندازه دکمه
                button.Style = Item.GetStyle(User, RunOption, DrawOption, DataRow, BaseDetail);


                //ایجاد اتریبیوت های مهم و ضروری
                string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
                button.AddAttribute("title", Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                // data-parent holds the parent item's id, and data-name holds the same resolved
                // name that was used for the element id.
                button.AddAttribute("data-parent", Item.ParentId.ToString());
                button.AddAttribute("data-name", Name);


                //بر آورده کردن شروط اولیه
                button.Disabled = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);


                //اگر دکمه از نوع ثبت باشد
                if (ButtonType == HtmlButtonType.Submit)
                {
                    button.AddAttribute("type", "submit");
                    // button.Disabled was set just above from CheckReadOnly. A read-only submit
                    // button therefore keeps type=submit but gets no action or ultra-target.
                    if (!button.Disabled)
                    {
                        button.AddAttribute("action", Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail));
                        // This HtmlUltra is built with an empty action only so its Target can be
                        // read; the action itself travels in the action attribute.
                        using (HtmlUltra Ultra = new HtmlUltra(RunOption, Item, ""))
                            if (!string.IsNullOrEmpty(Ultra.Target))
                                button.AddAttribute("ultra-target", Ultra.Target);
                    }

                }
                else
                {
                    //ایجاد نوع دکمه 
                    button.AddAttribute("type", "button");
                    // Disabled plain buttons get no Ultra wiring at all, so they carry no action.
                    if (!button.Disabled)
                    {
                        string Action = Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail);
                        // An item with its own Ultra settings (non-empty, or with an Action)
                        // creates the Ultra from them. Otherwise a fresh HtmlUltra is built around
                        // the item's resolved Action.
                        if (Item.Ultra != null && (!Item.Ultra.IsNullOrEmpty() || !string.IsNullOrEmpty(Item.Ultra.Action)))
                        {
                            button.Ultra = Item.Ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                        }
                        else
                        {
                            using (HtmlUltra Ultra = new HtmlUltra(RunOption, Item, Action))
                            {
                                // A button that names its kind HtmlType (the IranTax console's Submit and
                                // Post) sends its form's fields.
                                Ultra.UltraModel = Code.ToEnum<Ultra_Model>(ButtonType == HtmlButtonType.Ultra && Item.CheckAttribute(ItemAttribute.HtmlType) ? Item.GetAttribute(ItemAttribute.HtmlType) : ButtonType.ToString(), Ultra_Model.Form);
                                button.Ultra = Ultra.Create(User, RunOption, DrawOption, DataRow, BaseDetail);
                            }

                        }

                    }

                }

                // Passes the component's Attributes list and the read-only attribute name to
                // AddAttribute. This happens after the type and Ultra wiring are already in place.
                button.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);


                //تنظیمات متن قرار گرفته درون عنصر
                if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                {
                    // Content priority: a non-empty Value, compiled by UltraCompiler, wins.
                    // Otherwise an Image is shown with an optional title label, and otherwise the
                    // plain title. An item with both Value and Image shows only the Value.
                    button.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail));
                }
                else if (Item.Image != null && !Item.Image.IsNullOrEmpty())
                {
                    HtmlTagImg button_Image = button.AddImage(Item.Id.ToString());
                    // Only image paths that CheckShortCode flags are compiled; all others are used
                    // as written.
                    if (Code.CheckShortCode(Item.Image.ToString()))
                    {
                        button_Image.Source = ShortCodes.Compile(User, RunOption, Item.Image.ToString(), DataRow, BaseDetail);
                    }
                    else
                    {
                        button_Image.Source = Item.Image.ToString();
                    }


                    if (Item.Title != null && !Item.Title.IsNullOrEmpty())
                    {
                        // With an image, the title goes into a separate label with class
                        // sp-btn-title beside the img inside the button.
                        HtmlTag Text_Label = button.Add(Item.Id.ToString(), "label");
                        Text_Label.Class.Append("sp-btn-title");
                        Text_Label.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                    }
                }
                else if (Item.Title != null && !Item.Title.IsNullOrEmpty())
                {
                    button.InnerHtml.Append(Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail));
                }



                // The drawn button markup is handed to DrawAppend, whose result is what this
                // method returns.
                return DrawAppend(User, RunOption, button.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), Item, DrawOption, DataRow, BaseDetail);
            }

        }

        /// <summary>
        /// Editor and Title positions use the base rendering, and GridProperty gets an empty
        /// result. Every other position renders the button as an icon link, but only when the item
        /// is visible.
        /// </summary>
        public override ActionResult DrawList(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            switch (DrawOption.Position)
            {
                case DrawPosition.ListEditor:
                case DrawPosition.GridEditor:
                case DrawPosition.Title:
                    return base.DrawList(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawPosition.GridProperty:
                    return new ActionResult() { };
                default:
                    // An item with no ItemVisible expression is always shown. Otherwise
                    // CheckVisible decides, and a hidden item yields Code.Empty().
                    if (string.IsNullOrEmpty(Item.ItemVisible) || Item.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                    {
                        string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
                        string Action = Item.GetAction(User, RunOption, DrawOption, DataRow, BaseDetail);
                        // The anchor is built around the resolved Action, as DrawWeb does for
                        // plain buttons.
                        using (HtmlTagA _A = new HtmlTagA(RunOption, Item, Item.Id.ToString(), Action))
                        {
                            _A.Class.Append("sp-link");
                            // Unlike in DrawWeb, the Class is appended whenever it is not null,
                            // and any ClassLink attribute is appended after it.
                            if (Item.Class != null)
                            {
                                _A.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class.ToString(), DataRow, BaseDetail));
                            }

                            if (Item.CheckAttribute(ItemAttribute.ClassLink))
                            {
                                _A.Class.Append(Item.GetAttribute(User, RunOption, ItemAttribute.ClassLink, DataRow, BaseDetail));
                            }

                            HtmlButtonType ButtonType = HtmlButtonType.Ultra;
                            if (Item.CheckAttribute(ItemAttribute.Type))
                            {
                                ButtonType = Code.ToEnum<HtmlButtonType>(Item.GetAttribute(User, RunOption, ItemAttribute.Type, DataRow, BaseDetail), HtmlButtonType.Ultra);
                            }

                            // Here the link's Ultra model comes from the button type name alone;
                            // the HtmlType attribute that DrawWeb consults is not read.
                            _A.UltraLink.UltraModel = Code.ToEnum<Ultra_Model>(ButtonType.ToString(), Ultra_Model.Form);
                            _A.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                            _A.Disabled = Item.CheckReadOnly(User, RunOption, DrawOption, DataRow, BaseDetail);
                            _A.ShowTitle = false;


                            using (HtmlTagImg _Img = new HtmlTagImg(Item.Id.ToString()))
                            {

                                string Icon = string.Empty;
                                if (Item.Image != null)
                                {
                                    Icon = Item.Image.ToString();
                                    if (Code.CheckShortCode(Icon))
                                    {
                                        Icon = ShortCodes.Compile(User, RunOption, Icon, DataRow, BaseDetail);
                                    }
                                }

                                // Icon stays empty when the item has no Image. DefaultIcon
                                // receives it together with the item's name, and its result
                                // becomes the image source.
                                _Img.Source = Application.DefaultIcon(User, RunOption, Icon, Name);

                                // The image title prefers the compiled Value and otherwise uses
                                // the item's title.
                                if (Item.Value != null && !Item.Value.IsNullOrEmpty())
                                {
                                    _Img.Title = UltraCompiler.Compile(User, RunOption, Item.Value.ToString(), DataRow, BaseDetail, 0, false).ToString();
                                }
                                else
                                {
                                    _Img.Title = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
                                }

                                // An icon, as a link of an icon alone: its title shows (the placeholder art is blank).
                                _Img.Class.Append("sp-icon");
                                _A.Add(_Img);

                                // ItemWidth is written on the Item object itself, so the value 50
                                // remains on it after this call returns.
                                Item.ItemWidth = 50;
                                return new ActionResult(_A.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
                            }

                        }

                    }
                    return new ActionResult(Code.Empty());

            }
        }

        /// <summary>
        /// Reports get no output from buttons: null is returned rather than an empty ActionResult.
        /// </summary>
        public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            return null;
        }

        public override JsonList Options()
        {
            // Each entry is a name, a template in key:=value; form, and an optional description.
            // The ultra-* entries are added on top of the base options.
            JsonList Option = ObjectHandler.BaseOptions();
            
            Option.Add("Type","Type:=ultra;","Create ultra-form or ultra-action default value is form");
            Option.Add("ultra-target","ultra-target:=divMain;","target element id");
            Option.Add("ultra-type","ultra-type:=dialog;","Type of run action default value is run");
            Option.Add("ultra-width","ultra-width:=0.8;","dialog width when type is dialog");
            Option.Add("ultra-height","ultra-height:=0.8;","dialog height when type is dialog");
            Option.Add("ultra-param","ultra-param:=;","Get more Param form Page");
            Option.Add("ultra-success","ultra-success:=;","Success js Action");
            Option.Add("ultra-error","ultra-error:=;","Error js Action");
            Option.Add("ultra-start","ultra-start:=;","start before Action");

            return Option;
        }
        
        
        #region IDisposable Support

        /// <summary>
        /// disposed is set only on the first call. base.Dispose runs on every call and is always
        /// passed true, whatever disposing is.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);

        }
        #endregion



    }
}

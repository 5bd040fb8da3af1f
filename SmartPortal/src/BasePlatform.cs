/*
 * Two static methods build a data-entry form as a tree of component items, render it with
 * ElementCompiler.Compile, and pass the markup to UltraPage.ShowPage with the "ManageObject"
 * layout. A separate "Back" link bar is passed to ShowPage alongside the form. ShowJson fills the
 * text area with Text and adds a hidden field holding its Md5. ShowImport shows the same form with
 * an empty text area and no hidden field. In both, the Save and Preview buttons send their
 * messages to the item named "divSaveMessage", so that name must match the DivMessage item the
 * form adds.
 */
using System;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

public static class BasePlatform
{
    /// <summary>
    /// Shows Text for editing. The hidden CheckSum field records Code.Md5 of exactly the Text that
    /// was shown, so any edit made in the text area will no longer match that value.
    /// </summary>
    public static ActionResult ShowJson(AdvUser User, RunOption RunOption, string Text, Titles Title, string BaseUrl, string BackUrl, DetailList BaseDetail)
    {
        using (AdvObjectItem BaseForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            BaseForm.Items = new AdvObjectItems();
            // The form posts to the URL that User.CreateUrl builds from BaseUrl for this run
            // option. The Back button builds its URL from BackUrl the same way.
            BaseForm.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem CheckSum = BaseForm.Items.Add("CheckSum", ComponentType.Hidden);
            CheckSum.Title = new AdvObjectPart(User.Title(Titles.Integrity));
            CheckSum.Value = new ActionResult(Code.Md5(Text));

            AdvObjectItem Import = BaseForm.Items.Add("Import", ComponentType.TextArea);
            Import.Title = new AdvObjectPart(User.Title(Titles.Import));
            Import.Value = new ActionResult(Text);
            Import.Class.Append("sp-hp-12");
            Import.Class.Append("sp-html");
            Import.ItemIsCompiled = false;

            AdvObjectItem Save = BaseForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Ok));
            Save.Action = new ActionResult("/");
            Save.Class.Append("sp-btn-save");
            // Save is verified only as Required, while Preview is verified as Json. Both buttons
            // name "divSaveMessage" as their message target.
            Save.AddAttribute(ItemAttribute.Verify, Ultra_Type.Required);
            Save.AddAttribute(ItemAttribute.Message, "divSaveMessage");

            AdvObjectItem Preview = BaseForm.Items.Add("Preview", ComponentType.Button, HtmlButtonType.Submit);
            Preview.Title = new AdvObjectPart(User.Title(Titles.Preview));
            Preview.Action = new ActionResult("/preview/");
            Preview.Class.Append("sp-btn-preview");
            Preview.AddAttribute(ItemAttribute.Verify, Ultra_Type.Json);
            Preview.AddAttribute(ItemAttribute.Message, "divSaveMessage");

            // This name is the target of the Message attribute on both buttons. If it is renamed,
            // those attributes must be changed to match.
            AdvObjectItem Message = BaseForm.Items.Add("divSaveMessage", ComponentType.DivMessage);

            // The link bar is built outside the form and is not compiled with it. It goes to
            // ShowPage as its own argument.
            using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLink.Items = new AdvObjectItems();

                AdvObjectItem Back = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, BackUrl);
                // Unlike the other titles, the Back label is looked up in the user's language
                // strings. This needs User to be a UserInfo, or the cast throws
                // InvalidCastException.
                Back.Title = new AdvObjectPart(((UserInfo)User).Language.GetString("Back"));
                Back.Image = new AdvObjectImage("back.png");

                // The form is compiled to markup first, while both using blocks are still open.
                // Both items are disposed only after ShowPage has returned its result.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ElementCompiler.Compile(User, RunOption, BaseForm, RunOption.DrawOption, BaseDetail), "ManageObject", "", "", PageLink, BaseDetail);
            }
        }
    }

    /// <summary>
    /// Same layout as ShowJson, but there is no Text parameter. The text area starts empty and
    /// there is no CheckSum field, so the submitted content has nothing to compare against.
    /// </summary>
    public static ActionResult ShowImport(AdvUser User, RunOption RunOption, Titles Title, string BaseUrl, string BackUrl, DetailList BaseDetail)
    {
        using (AdvObjectItem BaseForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            BaseForm.Items = new AdvObjectItems();
            BaseForm.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem Import = BaseForm.Items.Add("Import", ComponentType.TextArea);
            Import.Title = new AdvObjectPart(User.Title(Titles.Import));
            Import.Class.Append("sp-hp-12");
            Import.Class.Append("sp-html");
            Import.ItemIsCompiled = false;

            AdvObjectItem Save = BaseForm.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Ok));
            Save.Action = new ActionResult("/");
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Verify, Ultra_Type.Required);
            Save.AddAttribute(ItemAttribute.Message, "divSaveMessage");

            AdvObjectItem Preview = BaseForm.Items.Add("Preview", ComponentType.Button, HtmlButtonType.Submit);
            Preview.Title = new AdvObjectPart(User.Title(Titles.Preview));
            Preview.Action = new ActionResult("/preview/");
            Preview.Class.Append("sp-btn-preview");
            Preview.AddAttribute(ItemAttribute.Verify, Ultra_Type.Json);
            Preview.AddAttribute(ItemAttribute.Message, "divSaveMessage");

            AdvObjectItem Message = BaseForm.Items.Add("divSaveMessage", ComponentType.DivMessage);

            using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLink.Items = new AdvObjectItems();

                AdvObjectItem Back = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, BackUrl);
                Back.Title = new AdvObjectPart(((UserInfo)User).Language.GetString("Back"));
                Back.Image = new AdvObjectImage("back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ElementCompiler.Compile(User, RunOption, BaseForm, RunOption.DrawOption, BaseDetail), "ManageObject", "", "", PageLink, BaseDetail);
            }
        }
    }
}

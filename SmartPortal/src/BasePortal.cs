/*
 * Builds pages through the same form-to-markup path as BasePlatform: component items are compiled
 * by ElementCompiler.Compile and shown by UltraPage.ShowPage with the "ManageObject" layout and a
 * Back link bar. ShowJson matches BasePlatform.ShowJson step for step. ShowLink keeps the hidden
 * Md5 field of Text but replaces the text area with a link whose target is Text. It drops the Save
 * and Preview buttons, so that page is view-only.
 */
using System;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

public class BasePortal
{
    /// <summary>
    /// Prefills the text area with Text and stores Code.Md5(Text) in the hidden CheckSum field.
    /// Save is verified as Required and Preview as Json, and both report to "divSaveMessage".
    /// </summary>
    public static ActionResult ShowJson(AdvUser User, RunOption RunOption, string Text, Titles Title, string BaseUrl, string BackUrl, DetailList BaseDetail)
    {
        using (AdvObjectItem BaseForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            BaseForm.Items = new AdvObjectItems();
            BaseForm.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem CheckSum = BaseForm.Items.Add("CheckSum", ComponentType.Hidden);
            CheckSum.Title = new AdvObjectPart(User.Title(Titles.Integrity));
            // The hash is taken over the unmodified Text, the same string placed in the text area.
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

    /// <summary>
    /// Here Text is treated as a link target, not as content. The checksum is still the Md5 of that
    /// target string.
    /// </summary>
    public static ActionResult ShowLink(AdvUser User, RunOption RunOption, string Text, Titles Title, string BaseUrl, string BackUrl, DetailList BaseDetail)
    {
        using (AdvObjectItem BaseForm = new AdvObjectItem("Form", ComponentType.Form))
        {
            BaseForm.Items = new AdvObjectItems();
            BaseForm.Action = User.CreateUrl(RunOption, BaseUrl);

            AdvObjectItem CheckSum = BaseForm.Items.Add("CheckSum", ComponentType.Hidden);
            CheckSum.Title = new AdvObjectPart(User.Title(Titles.Integrity));
            CheckSum.Value = new ActionResult(Code.Md5(Text));

            // The item keeps the name "Import" but is a Link. Its visible label and its title are
            // both the localized Open title.
            AdvObjectItem Import = BaseForm.Items.Add("Import", ComponentType.Link);
            Import.Title = new AdvObjectPart(User.Title(Titles.Open));
            Import.Value = new ActionResult(User.Title(Titles.Open));
            // Clicking the link goes to Text exactly as given. No URL is built through
            // User.CreateUrl, unlike the form action and Back.
            Import.Action = new ActionResult(Text);
            Import.Class.Append("sp-hp-12");
            Import.Class.Append("sp-html");
            Import.ItemIsCompiled = false;

            // The message area stays even though no button on this form points at it.
            AdvObjectItem Message = BaseForm.Items.Add("divSaveMessage", ComponentType.DivMessage);

            using (AdvObjectItem PageLink = new AdvObjectItem("PageLinks", ComponentType.PageLinks))
            {
                PageLink.Items = new AdvObjectItems();

                AdvObjectItem Back = PageLink.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                Back.Action = User.CreateUrl(RunOption, BackUrl);
                Back.Title = new AdvObjectPart(((UserInfo)User).Language.GetString("Back"));
                Back.Image = new AdvObjectImage("back.png");

                // Same final step as ShowJson: the form is compiled first, then the link bar is
                // passed separately. Both items are disposed after ShowPage returns.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ElementCompiler.Compile(User, RunOption, BaseForm, RunOption.DrawOption, BaseDetail), "ManageObject", "", "", PageLink, BaseDetail);
            }
        }
    }
}

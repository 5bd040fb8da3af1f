/*
 * Builds the compact settings form for an object: hidden ObjectId and ObjectSettingId fields,
 * name, title and note inputs, and Save and New buttons, compiled with BaseDetail into an
 * ActionResult. The form and both buttons send their responses to the empty divObjectRule division
 * added last, so that division must stay in the tree for them to have a target.
 */
using System;
using SmartPlatform.Objects;
using System.Text;
using SmartPlatform.Ultras;
using SmartPlatform.Models;

/// <summary>
/// 物件設定表單
/// </summary>
internal static class FormObjectSetting
{
    /// <summary>
    /// The form action, and the base that UltraUrl.Combine joins with /New/ for the New button.
    /// </summary>
    private static string BaseUrl = "/admin/object/setting/";
    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, JsonList BaseDetail, int ObjectId)
    {
        using (AdvObjectItem Display = new AdvObjectItem("Form", ComponentType.Form))
        {
            Display.Items = new AdvObjectItems();
            Display.Action = new ActionResult(BaseUrl);
            Display.Class.Append(PlatformClass.Form_SqlField);
            Display.AddAttribute(ItemAttribute.data_form_save, "/save/");
            Display.AddAttribute(ItemAttribute.action_result, "divObjectRule");

            AdvObjectItem ObjectId_Item = Display.Items.Add("ObjectId", ComponentType.CommonHidden);
            ObjectId_Item.Value = new ActionResult(ObjectId.ToString());
            AdvObjectItem ObjectSettingId_Item = Display.Items.Add("ObjectSettingId", ComponentType.CommonHidden);
            // ObjectSettingId is read from BaseDetail here, but the name, title and note inputs
            // get no value in this method; BaseDetail reaches them only through Compile.
            ObjectSettingId_Item.Value = new ActionResult(BaseDetail.Get("ObjectSettingId"));

            AdvObjectItem SettingName_Item = Display.Items.Add("SettingName");
            SettingName_Item.Title = new AdvObjectPart(User.Language.GetString("Name"));
            SettingName_Item.ItemIsCompiled = false;
            SettingName_Item.Class.Append("sp-html");
            // SettingName is set to English through device_ultra_language.
            SettingName_Item.AddAttribute(ItemAttribute.device_ultra_language, "English");
            AdvObjectItem SettingTitle_Item = Display.Items.Add("SettingTitle");
            SettingTitle_Item.Title = new AdvObjectPart(User.Language.GetString("title"));
            SettingTitle_Item.ItemIsCompiled = false;
            SettingTitle_Item.Items = new AdvObjectItems();
            // Opens the language wizard in a local dialog at 0.8 of width and height, with
            // Result=SettingTitle naming the field that gets the result.
            AdvObjectItem SelectLanguage_Item = SettingTitle_Item.Items.Add("SelectLanguage", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            SelectLanguage_Item.Title = new AdvObjectPart("Lang");
            SelectLanguage_Item.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/Language/?Result=SettingTitle");
            SelectLanguage_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Dialog_Local);
            SelectLanguage_Item.AddAttribute(ItemAttribute.window_width, .8);
            SelectLanguage_Item.AddAttribute(ItemAttribute.window_height, .8);
            AdvObjectItem Note_Item = Display.Items.Add("SettingNote");
            Note_Item.Title = new AdvObjectPart(User.Language.GetString("Note"));
            Note_Item.ItemIsCompiled = false;

            //Action
            AdvObjectItem Save_Item = Display.Items.Add("Save", ComponentType.CommonButton_Only, HtmlButtonType.Submit);
            Save_Item.Title = new AdvObjectPart(User.Title(Titles.Save));
            // Save submits to the relative /save/, matching the form's data_form_save, and puts
            // the result in divObjectRule.
            Save_Item.Action = new ActionResult("/save/");
            Save_Item.AddAttribute(ItemAttribute.action_result, "divObjectRule");
            Save_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);
            AdvObjectItem New_Item = Display.Items.Add("New", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            New_Item.Title = new AdvObjectPart(User.Title(Titles.New));
            // New is a plain button, not a submit, and it requests BaseUrl joined with /New/; its
            // result replaces divObjectRule.
            New_Item.Action = new ActionResult(UltraUrl.Combine(BaseUrl, "/New/"));
            New_Item.AddAttribute(ItemAttribute.action_result, "divObjectRule");
            New_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);

            //Page
            AdvObjectItem Item = Display.Items.Add("divObjectRule", ComponentType.CommonDiv);

            // Compile runs inside the using block so the tree is rendered before the Display item
            // is disposed.
            return ElementCompiler.Compile(User, RunOption, Display, RunOption.DrawOption, BaseDetail);
        }

    }

}

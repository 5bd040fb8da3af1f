/*
 * Builds the query wizard page for one object. The page is a form holding hidden ObjectId and
 * ParentId fields, a query box, a field list area and a row of action buttons, all compiled into
 * one ActionResult. Show lays out the page and calls ShowList to fill the BodyFields area;
 * ShowList can also be rendered alone once a query is posted. The query box takes the ObjectQuery
 * parameter when present and otherwise ObjectHandler.GetObjectQuery. ShowList reads only the
 * parameter, so on a first load without ObjectQuery the box is prefilled while the field area
 * shows "Can not Find Query".
 */
using System;
using SmartPlatform.Objects;
using SmartPlatform.Ultras;
using SmartPlatform.Models;

/// <summary>
/// 顯示檢視與結構欄位定義
/// </summary>
internal static class FormObjectWizard
{
    private static string BaseUrl = "/admin/object/wizard/Detail/";

    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        // Display owns the whole item tree. The compile call runs inside this using block, so the
        // result is produced before the tree is disposed.
        using (AdvObjectItem Display = new AdvObjectItem("Page", ComponentType.CommonDiv))
        {
            Display.Items = new AdvObjectItems();

            AdvObjectItem Form = Display.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.Form_SqlField);
            Form.AddAttribute(ItemAttribute.action_result, "divFields");

            // The hidden ObjectId and ParentId fields share their names with the [ObjectId] and
            // [ParentId] tokens in the button URLs below; this code leaves those tokens
            // unresolved.
            AdvObjectItem ObjectId_Item = Form.Items.Add("ObjectId", ComponentType.CommonHidden);
            ObjectId_Item.Value = new ActionResult(ObjectId.ToString());
            AdvObjectItem ParentId_Item = Form.Items.Add("ParentId", ComponentType.CommonHidden);
            // ParentId gets a value only when the request carried one; otherwise the hidden field
            // is added empty.
            if (BaseDetail["ParentId"] != null)
                ParentId_Item.Value = new ActionResult(BaseDetail["ParentId"].ToString());
            AdvObjectItem ObjectQuery_Item = Form.Items.Add("ObjectQuery", ComponentType.CommonQuery);
            ObjectQuery_Item.Title = new AdvObjectPart(User.Title(Titles.SqlQuery));
            // A posted ObjectQuery takes precedence over the stored one, so a query the user
            // edited and resubmitted is shown again instead of being reloaded from the object.
            if (BaseDetail["ObjectQuery"] != null)
                ObjectQuery_Item.Value = new ActionResult(BaseDetail["ObjectQuery"].ToString());
            else
                ObjectQuery_Item.Value = new ActionResult( ObjectHandler.GetObjectQuery(User, RunOption, ObjectId));
            ObjectQuery_Item.Class.Append(PlatformClass.Size_R11);
            ObjectQuery_Item.Class.Append(PlatformClass.Layout_CR12);
            // Run is a submit button that posts the form to "/Query/" and asks for the response to
            // be placed into BodyFields, the area filled by ShowList below.
            AdvObjectItem Run_Item = Form.Items.Add("Run", ComponentType.CommonButton_Only, HtmlButtonType.Submit);
            Run_Item.Action = new ActionResult("/Query/");
            Run_Item.Title = new AdvObjectPart(User.Title(Titles.Run));
            Run_Item.Class.Append(PlatformClass.Button_Darkened);
            Run_Item.Class.Append(PlatformClass.Button_Small);
            Run_Item.AddAttribute(ItemAttribute.action_result, "BodyFields");
            Run_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);

            AdvObjectItem BodyFields_Item = Form.Items.Add("BodyFields", ComponentType.CommonDiv, HtmlDivisionType.Page);
            BodyFields_Item.Items = new AdvObjectItems();
            // Filled at build time from the same BaseDetail, so the field list reflects the posted
            // query, or shows the "Can not Find Query" text when none was posted.
            BodyFields_Item.Value = ShowList(User, RunOption, BaseDetail, ObjectId);

            //Action
            AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.AdvDiv); Buttons.Items = new AdvObjectItems();

            // Build is the only submit button in this row; the others are plain buttons whose URLs
            // carry the ids as query-string tokens instead of posting the form. All of them direct
            // their response into divSaveWizard, which is added at the end of the form.
            AdvObjectItem Build = Buttons.Items.Add("Build", ComponentType.CommonButton_Only, HtmlButtonType.Submit);
            Build.Action = new ActionResult("/save/");
            Build.Title = new AdvObjectPart("Build");
            Build.Class.Append(PlatformClass.Button_Darkened);
            Build.Class.Append(PlatformClass.Button_Small);
            Build.AddAttribute(ItemAttribute.action_result, "divSaveWizard");
            Build.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);


            AdvObjectItem Row = Buttons.Items.Add("Row", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            // Row sends Field=Row, while the Edit, Delete, Detail and Show buttons send
            // button=<name>, so the two kinds are told apart by different query keys.
            Row.Action = new ActionResult("/save/?ObjectId=[ObjectId]&ParentId=[ParentId]&Field=Row");
            Row.Title = new AdvObjectPart("Row");
            Row.Class.Append(PlatformClass.Button_Darkened);
            Row.Class.Append(PlatformClass.Button_Small);
            Row.AddAttribute(ItemAttribute.action_result, "divSaveWizard");
            Row.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);


            AdvObjectItem Edit = Buttons.Items.Add("Edit", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            Edit.Action = new ActionResult("/save/?ObjectId=[ObjectId]&ParentId=[ParentId]&button=Edit");
            Edit.Title = new AdvObjectPart("Edit");
            Edit.Class.Append(PlatformClass.Button_Darkened);
            Edit.Class.Append(PlatformClass.Button_Small);
            Edit.AddAttribute(ItemAttribute.action_result, "divSaveWizard");
            Edit.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);


            AdvObjectItem Delete = Buttons.Items.Add("Delete", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            Delete.Action = new ActionResult("/save/?ObjectId=[ObjectId]&ParentId=[ParentId]&button=Delete");
            Delete.Title = new AdvObjectPart("Delete");
            Delete.Class.Append(PlatformClass.Button_Darkened);
            Delete.Class.Append(PlatformClass.Button_Small);
            Delete.AddAttribute(ItemAttribute.action_result, "divSaveWizard");
            Delete.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);

            AdvObjectItem Detail = Buttons.Items.Add("Detail", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            Detail.Action = new ActionResult("/save/?ObjectId=[ObjectId]&ParentId=[ParentId]&button=Detail");
            Detail.Title = new AdvObjectPart("Detail");
            Detail.Class.Append(PlatformClass.Button_Darkened);
            Detail.Class.Append(PlatformClass.Button_Small);
            Detail.AddAttribute(ItemAttribute.action_result, "divSaveWizard");
            Detail.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);


            AdvObjectItem Show = Buttons.Items.Add("Show", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            Show.Action = new ActionResult("/save/?ObjectId=[ObjectId]&ParentId=[ParentId]&button=Show");
            Show.Title = new AdvObjectPart("Show");
            Show.Class.Append(PlatformClass.Button_Darkened);
            Show.Class.Append(PlatformClass.Button_Small);
            Show.AddAttribute(ItemAttribute.action_result, "divSaveWizard");
            Show.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);

            // Empty target area for the responses of the Build, Row, Edit, Delete, Detail and Show
            // buttons.
            Form.Items.Add("divSaveWizard", ComponentType.CommonDiv, HtmlDivisionType.Page);
            return ElementCompiler.Compile(User, RunOption, Display, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

    /// <summary>
    /// Returns the field list for the query in BaseDetail["ObjectQuery"]. The query is passed to
    /// the program's Query(...).Fields call against SqlSource.App, and the returned model items
    /// become the data of a drop-down list. There are three outcomes: a compiled list, the
    /// SqlInjection message when Fields yields null, or the fixed text "Can not Find Query" when no
    /// query was posted.
    /// </summary>
    public static ActionResult ShowList(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        if (BaseDetail["ObjectQuery"] != null)
        {
            using (SqlOption Option = new SqlOption(SqlSource.App))
            {
                // Compile runs inside both using blocks, so ModelItems is still alive when ToData
                // reads it.
                using (BaseModelItems ModelItems = User.Program(RunOption).Query(User, RunOption).Fields(User, RunOption, Option, "", BaseDetail["ObjectQuery"].ToString()))
                {
                    if (ModelItems != null)
                    {
                        AdvObjectItem Fields = new AdvObjectItem("Fields", ComponentType.List, HtmlDoubleListType.DropDown);
                        Fields.Items = new AdvObjectItems();
                        Fields.Data = ModelItems.ToData(User, RunOption);
                        // A single template entry is added, and the same [ItemName] token serves
                        // as the data name, item name, title and value ("[ItemName]([ItemName])").
                        // This code leaves the token in place for the compile step.
                        Fields.AddAttribute(ItemAttribute.data_name, "[ItemName]");
                        AdvObjectItem ItemName_Item = Fields.Items.Add("[ItemName]");
                        ItemName_Item.Title = new AdvObjectPart("[ItemName]([ItemName])");
                        ItemName_Item.Value = new ActionResult("[ItemName]([ItemName])");

                        return ElementCompiler.Compile(User, RunOption, Fields, RunOption.DrawOption, BaseDetail.GetList());
                    }
                    else
                        return new ActionResult(User.Message(Messages.SqlInjection));
                }
            }
        }
        else
        {
            return new ActionResult("Can not Find Query");
        }

    }
}

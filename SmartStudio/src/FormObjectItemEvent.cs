/*
 * Builds the event editor for one object detail. Show lays out an accordion with Search's list of
 * existing events on the left and ShowForm's edit form on the right, each compiled on its own and
 * placed as a value. Search loads the events for the ObjectId and ObjectDetailId pair and turns
 * each row into an edit link and a delete dialog link, both carrying that row's ObjectItemEventId.
 * ShowForm fills every field from BaseDetail, so one form serves both a new event and one whose
 * values the caller supplies. Save posts to BaseUrl, and New asks for a fresh form.
 */
using System;
using SmartPlatform.Objects;
using SmartPlatform.Ultras;
using SmartPlatform.Models;

/// <summary>
/// 物件項目事件編輯
/// </summary>
internal static class FormObjectItemEvent
{
    /// <summary>
    /// The form posts here, and the Enter, edit and delete links are built under it.
    /// </summary>
    private static string BaseUrl = "/admin/object/detail/event/";

    /// <summary>
    /// ObjectId and ObjectDetailId go unchanged to both parts. Search and ShowForm return already
    /// compiled results, which become values in this outer tree before it is compiled again.
    /// </summary>
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectDetailId)
    {

        using (AdvObjectItem Display = new AdvObjectItem("Page", ComponentType.CommonDiv))
        {
            Display.Items = new AdvObjectItems();
            AdvObjectItem Toggle_Item = Display.Items.Add("Toggle", SystemElementType.AccordionDivision, HtmlToggleType.Multiple);
            Toggle_Item.Items = new AdvObjectItems();

            AdvObjectItem ToggleLeft_Item = Toggle_Item.Items.Add("ToggleLeft", ComponentType.CommonDiv, HtmlDivisionType.Page);
            ToggleLeft_Item.Items = new AdvObjectItems();
            AdvObjectItem EventList_Item = ToggleLeft_Item.Items.Add("EventList", SystemElementType.Search);
            EventList_Item.Title = new AdvObjectPart(User.Title(Titles.Search));
            EventList_Item.Value = Search(User, RunOption, BaseDetail, ObjectId, ObjectDetailId);

            AdvObjectItem ToggleRight_Item = Toggle_Item.Items.Add("ToggleRight", ComponentType.CommonDiv);
            ToggleRight_Item.Items = new AdvObjectItems();
            AdvObjectItem Item_Item = ToggleRight_Item.Items.Add("EventValue", ComponentType.CommonDiv);
            Item_Item.Items = new AdvObjectItems();
            Item_Item.Value = ShowForm(User, RunOption, BaseDetail, ObjectId, ObjectDetailId);



            return ElementCompiler.Compile(User, RunOption, Display, RunOption.DrawOption, BaseDetail.GetList());
        }
    }


    public static ActionResult ShowForm(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectDetailId)
    {

        using (AdvObjectItem Display = new AdvObjectItem("Page", ComponentType.CommonDiv))
        {
            Display.Items = new AdvObjectItems();
            AdvObjectItem Form = Display.Items.Add("Form", ComponentType.Form);
            Form.Items = new AdvObjectItems();
            Form.Action = new ActionResult(BaseUrl);
            Form.Class.Append(PlatformClass.Form_SqlField);
            // The form's response, like Save's, is aimed at "divMessage", the div added inside the
            // form further down.
            Form.AddAttribute(ItemAttribute.action_result, "divMessage");

            // The event id stays empty when BaseDetail has none, as on the form the New button
            // asks for.
            AdvObjectItem ObjectItemEventId_Item = Form.Items.Add("ObjectItemEventId", ComponentType.CommonHidden);
            if (BaseDetail["ObjectItemEventId"] != null)
                ObjectItemEventId_Item.Value = new ActionResult(BaseDetail["ObjectItemEventId"].ToString());
            AdvObjectItem ObjectDetailId_Item = Form.Items.Add("ObjectDetailId", ComponentType.CommonHidden);
            ObjectDetailId_Item.Value = new ActionResult(ObjectDetailId.ToString());
            AdvObjectItem ObjectItemId_Item = Form.Items.Add("ObjectItemId", ComponentType.CommonHidden);
            ObjectItemId_Item.Value = new ActionResult(ObjectDetailId.ToString());
            AdvObjectItem ObjectId_Item = Form.Items.Add("ObjectId", ComponentType.CommonHidden);
            ObjectId_Item.Value = new ActionResult(ObjectId.ToString());

            AdvObjectItem EventType_Item = Form.Items.Add("EventType", ComponentType.CommonSelect);
            EventType_Item.Title = new AdvObjectPart(User.Title(Titles.Type));
            if (BaseDetail["EventType"] != null)
                EventType_Item.Value = new ActionResult(BaseDetail["EventType"].ToString());
            // Type and structure options come from their enums; a value from BaseDetail, when
            // present, is set as the current choice.
            EventType_Item.Data = UltraData.Create(User, RunOption, typeof(ObjectOptionType));
            EventType_Item.AddAttribute(ItemAttribute.width, 4);

            AdvObjectItem EventStructure_Item = Form.Items.Add("EventStructure", ComponentType.CommonSelect);
            EventStructure_Item.Title = new AdvObjectPart(User.Title(Titles.SqlData));
            if (BaseDetail["EventStructure"] != null)
                EventStructure_Item.Value = new ActionResult(BaseDetail["EventStructure"].ToString());
            EventStructure_Item.Data = UltraData.Create(User, RunOption, typeof(ObjectOptionStructure));
            EventStructure_Item.AddAttribute(ItemAttribute.width, 4);
            //Action
            AdvObjectItem Buttons = Form.Items.Add("Buttons", ComponentType.AdvDiv);
            Buttons.Items = new AdvObjectItems();
            Buttons.AddAttribute(ItemAttribute.width, 4);

            AdvObjectItem Save_Item = Buttons.Items.Add("Save", ComponentType.CommonButton_Only, HtmlButtonType.Submit);
            Save_Item.Class.Append(PlatformClass.Button_Darkened);
            Save_Item.Class.Append("sp-btn-save");
            // Save submits the whole form with the "/Save/" action, showing the response in
            // divMessage.
            Save_Item.Action = new ActionResult("/Save/");
            Save_Item.AddAttribute(ItemAttribute.action_result, "divMessage");
            Save_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);
            Save_Item.Title = new AdvObjectPart("[Language.Save]");
            Save_Item.AddAttribute(ItemAttribute.width, 4);


            AdvObjectItem New_Item = Buttons.Items.Add("new", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            New_Item.Title = new AdvObjectPart("[Language.New]");
            New_Item.Class.Append(PlatformClass.Button_Darkened);
            New_Item.Class.Append("sp-btn-new");
            // New leaves out ObjectItemEventId, e.g. ObjectId 3 and detail 9 give
            // "/Enter/?ObjectId=3&ObjectDetailId=9", and the result goes to "divEventValue".
            New_Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Enter/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=" + ObjectDetailId.ToString());
            New_Item.AddAttribute(ItemAttribute.action_result, "divEventValue");
            New_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);


            AdvObjectItem Item = Form.Items.Add("divMessage", ComponentType.CommonDiv);
            AdvObjectItem EventName_Item = Form.Items.Add("EventName", ComponentType.CommonText);
            EventName_Item.Class.Append("sp-html");
            EventName_Item.Value = new ActionResult(BaseDetail.Get("EventName"));
            EventName_Item.Title = new AdvObjectPart(User.Title(Titles.Name));
            EventName_Item.AddAttribute(ItemAttribute.width, 4);
            EventName_Item.Items = new AdvObjectItems();
            AdvObjectItem EventButton_Item = EventName_Item.Items.Add("EventButton", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            EventButton_Item.Title = new AdvObjectPart("...");
            // The "..." button opens the name wizard in a local dialog at 0.6 of the window's
            // width and height, passing Result=EventName, the name of this field.
            EventButton_Item.Action = User.CreateUrl(RunOption, "/admin/studio/design/wizard/name/?Result=EventName");
            EventButton_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Dialog_Local);
            EventButton_Item.AddAttribute(ItemAttribute.window_width, .6);
            EventButton_Item.AddAttribute(ItemAttribute.window_height, .6);

            AdvObjectItem Event_Item = Form.Items.Add("EventRule", ComponentType.CommonSelect);
            Event_Item.Value = new ActionResult(BaseDetail.Get("EventRule"));
            // Rule choices are loaded for the current program and this ObjectId, so they differ
            // between objects.
            Event_Item.Data = ObjectRuleHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId, ObjectId);
            Event_Item.AddAttribute(ItemAttribute.width, 4);

            AdvObjectItem EventCode_Item = Form.Items.Add("EventCode", ComponentType.CommonText);
            EventCode_Item.Title = new AdvObjectPart(User.Title(Titles.Coding));
            EventCode_Item.Class.Append("sp-html");
            // A stored code is kept. A missing or empty one gets a fresh value from
            // Code.GetGuid(0, ""), so a new event never starts without a code. The "..." button
            // asks "/platform/guid/?result=EventCode" for another value and writes it into
            // EventCode.
            if (!BaseDetail.IsNullOrEmpty("EventCode"))
                EventCode_Item.Value = new ActionResult(BaseDetail.Get("EventCode"));
            else
                EventCode_Item.Value = new ActionResult(Code.GetGuid(0, ""));
            EventCode_Item.AddAttribute(ItemAttribute.width, 4);
            EventCode_Item.Items = new AdvObjectItems();
            AdvObjectItem func_Item = EventCode_Item.Items.Add("CodeGen", ComponentType.CommonButton_Only, HtmlButtonType.Button);
            func_Item.Title = new AdvObjectPart("...");
            func_Item.Action = new ActionResult("/platform/guid/?result=EventCode");
            func_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);
            func_Item.AddAttribute(ItemAttribute.action_result, "EventCode");


            AdvObjectItem EventDebug_Item = Form.Items.Add("EventDebug", ComponentType.CommonCheckBox);
            EventDebug_Item.Value = new ActionResult(BaseDetail.Get("EventDebug"));
            EventDebug_Item.Title = new AdvObjectPart(User.Title(Titles.Debug));
            EventDebug_Item.AddAttribute(ItemAttribute.width, 4);


            AdvObjectItem EventSecure_Item = Form.Items.Add("EventSecure", ComponentType.CommonCheckBox);
            EventSecure_Item.Value = new ActionResult(BaseDetail.Get("EventSecure"));
            EventSecure_Item.Title = new AdvObjectPart(User.Title(Titles.Secure));
            EventSecure_Item.AddAttribute(ItemAttribute.width, 4);

            AdvObjectItem EventLog_Item = Form.Items.Add("EventLog", ComponentType.CommonCheckBox);
            EventLog_Item.Value = new ActionResult(BaseDetail.Get("EventLog"));
            EventLog_Item.Title = new AdvObjectPart(User.Title(Titles.Log));
            EventLog_Item.AddAttribute(ItemAttribute.width, 4);

            AdvObjectItem EventNote_Item = Form.Items.Add("EventNote", ComponentType.CommonText);
            EventNote_Item.Title = new AdvObjectPart(User.Title(Titles.Notepad));
            EventNote_Item.Class.Append("sp-html");
            EventNote_Item.Value = new ActionResult(BaseDetail.Get("EventNote"));
            // The note and the event value are the only fields with ItemIsCompiled set to false.
            EventNote_Item.ItemIsCompiled = false;

            AdvObjectItem EventValue_Item;
            // The business is checked for null before its option is read, so a missing business
            // falls back to CommonQuery instead of failing. The full editor is used only when
            // HtmlEditor is on.
            if (User.Business(RunOption) != null && User.Business(RunOption).Option.HtmlEditor)
                EventValue_Item = Form.Items.Add("EventValue", ComponentType.Editor, HtmlEditorType.Full);
            else
                EventValue_Item = Form.Items.Add("EventValue", ComponentType.CommonQuery);
            EventValue_Item.Value = new ActionResult(BaseDetail.Get("EventValue"));
            EventValue_Item.Class.Append("sp-html");
            EventValue_Item.Class.Append("sp-ht-5");
            EventValue_Item.ItemIsCompiled = false;
            return ElementCompiler.Compile(User, RunOption, Display, RunOption.DrawOption, BaseDetail.GetList());
        }

    }
    /// <summary>
    /// The loaded rows feed a List-type section. Each row becomes a link titled with its EventName,
    /// and the bracketed tokens in the URLs take that row's ObjectItemEventId. The data and the
    /// option are disposed once the compiled result is returned.
    /// </summary>
    public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId, int ObjectDetailId)
    {
        using (SqlOption Option = new SqlOption(SqlSource.App))
        {
            using (AdvData Data = ObjectItemEventHandler.Loads(User, RunOption, ObjectId, ObjectDetailId))
            {
                using (AdvObjectItem Display = new AdvObjectItem("SearchResult", ComponentType.CommonDiv))
                {
                    Display.Class.Append("sp-r sp-html [ShowClass]");
                    Display.Items = new AdvObjectItems();
                    AdvObjectItem Data_Section = Display.Items.Add("Section", ComponentType.CommonHtmlSection);
                    Data_Section.Items = new AdvObjectItems();
                    Data_Section.Data = Data;
                    Data_Section.AddAttribute(ItemAttribute.type, HtmlSectionType.List.ToString());
                    AdvObjectItem Link_Item = Data_Section.Items.Add("Link", SystemElementType.Permissions_Option);
                    Link_Item.Image = User.CreateIcon(RunOption, "/images/Option/other.png");
                    Link_Item.Title = new AdvObjectPart("[EventName]");
                    Link_Item.Items = new AdvObjectItems();
                    // Edit loads the chosen event into "divEventValue" in place, while delete
                    // opens a local dialog at half the window's width and height.
                    Link_Item.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=" + ObjectDetailId.ToString() + "&ObjectItemEventId=[ObjectItemEventId]");
                    Link_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Localhost);
                    Link_Item.AddAttribute(ItemAttribute.action_result, "divEventValue");
                    AdvObjectItem Delete_Item = Link_Item.Items.Add("delete", ComponentType.Object);
                    Delete_Item.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?ObjectId=" + ObjectId.ToString() + "&ObjectDetailId=" + ObjectDetailId.ToString() + "&ObjectItemEventId=[ObjectItemEventId]");
                    Delete_Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    Delete_Item.Image = User.CreateIcon(RunOption, "/object/delete.png");
                    Delete_Item.AddAttribute(ItemAttribute.action_target, Ultra_Type.Dialog_Local);
                    Delete_Item.AddAttribute(ItemAttribute.window_width, .5);
                    Delete_Item.AddAttribute(ItemAttribute.window_height, .5);

                    return ElementCompiler.Compile(User, RunOption, Display, RunOption.DrawOption, BaseDetail.GetList());
                }
            }
        }
    }

}

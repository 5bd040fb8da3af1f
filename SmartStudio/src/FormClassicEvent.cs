/// <summary>
/// Builds the entry form for an event attached to an object and compiles it as the response. Every
/// field is prefilled from the request details only when that key is present. The Save button posts
/// the form to BaseUrl with "/save/" and writes the reply into divMessage.
/// </summary>
internal static class FormClassicEvent
{
    static string BaseUrl = "/admin/object/Event/";

    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, Parameters BaseDetail, int ObjectId)
    {
        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            // The form action is the user-prefixed BaseUrl, and the Save button's "/save/" action
            // is combined with it on submit.
            Form.Action = User.CreateUrl(RunOption, BaseUrl);
            Form.Items = new AdvObjectItems();
            AdvObjectItem FormFrame = Form.Items.Add("FormFrame", ComponentType.Frame);
            FormFrame.Items = new AdvObjectItems();
            FormFrame.Class.Append(PlatformClass.sp_f);
            FormFrame.Class.Append(PlatformClass.sp_f_frame);
            AdvObjectItem ObjectEventId = FormFrame.Items.Add("ObjectEventId", ComponentType.Hidden);
            // The hidden event id is filled only when the request supplies one, so a form without
            // it posts an empty id.
            if (BaseDetail["ObjectEventId"] != null)
            {
                ObjectEventId.Value = new ActionResult(BaseDetail["ObjectEventId"].ToString());
            }
            AdvObjectItem ObjectId1 = FormFrame.Items.Add("ObjectId", ComponentType.Hidden);
            // The object id and the studio type always come from the arguments, so every post
            // carries them.
            ObjectId1.Value = new ActionResult(ObjectId.ToString());
            AdvObjectItem StudioType1 = FormFrame.Items.Add("StudioType", ComponentType.Hidden);
            StudioType1.Value = new ActionResult(StudioType.ToString());
            AdvObjectItem EventCode = FormFrame.Items.Add("EventCode", ComponentType.Text);
            EventCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            if (BaseDetail["EventCode"] != null)
            {
                EventCode.Value = new ActionResult(BaseDetail["EventCode"].ToString());
            }
            EventCode.AddAttribute(ItemAttribute.Size, 6);
            AdvObjectItem EventName = FormFrame.Items.Add("EventName", ComponentType.Text);
            EventName.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["EventName"] != null)
            {
                EventName.Value = new ActionResult(BaseDetail["EventName"].ToString());
            }
            // EventName is the only field marked required.
            EventName.ItemIsRequired = true;
            EventName.AddAttribute(ItemAttribute.Size, 6);
            AdvObjectItem EventType1 = FormFrame.Items.Add("EventType", ComponentType.List);
            EventType1.Title = new AdvObjectPart(User.Title(Titles.Type));
            EventType1.Data = new AdvData();
            // One option row is made for each ObjectHistoryType member: Value holds the member's
            // name as a string, and Title holds the boxed enum value itself.
            foreach (object HistoryType in Enum.GetValues(typeof(ObjectHistoryType)))
            {
                AdvDataRow TableRow = new AdvDataRow();
                TableRow.Add("Value", HistoryType.ToString());
                TableRow.Add("Title", HistoryType);
                EventType1.Data.Table.Add(TableRow);
            }
            // The posted EventType is set as the selected value after the options exist; it
            // matches an option only if it equals a member name.
            if (BaseDetail["EventType"] != null)
            {
                EventType1.Value = new ActionResult(BaseDetail["EventType"].ToString());
            }
            EventType1.AddAttribute(ItemAttribute.Size, 6);
            AdvObjectItem EventMessage = FormFrame.Items.Add("EventMessage", ComponentType.TextMulti);
            EventMessage.Title = new AdvObjectPart(User.Title(Titles.Message));
            if (BaseDetail["EventMessage"] != null)
            {
                EventMessage.Value = new ActionResult(BaseDetail["EventMessage"].ToString());
            }
            // The message and result boxes are flagged as not compiled.
            EventMessage.ItemIsCompiled = false;
            AdvObjectItem EventResult = FormFrame.Items.Add("EventResult", ComponentType.TextMulti);
            EventResult.Title = new AdvObjectPart(User.Title(Titles.Result));
            if (BaseDetail["EventResult"] != null)
            {
                EventResult.Value = new ActionResult(BaseDetail["EventResult"].ToString());
            }
            EventResult.Class.Append("sp-html");
            EventResult.Class.Append("sp-hp-4");
            EventResult.ItemIsCompiled = false;
            AdvObjectItem Buttons = FormFrame.Items.Add("Buttons", ComponentType.HButtonPanel);
            Buttons.Items = new AdvObjectItems();
            AdvObjectItem Save = Buttons.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
            Save.Action = new ActionResult("/save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Class.Append(PlatformClass.sp_bt);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Target, "divMessage");
            Save.AddAttribute(ItemAttribute.Complete, Ultra_Type.One);
            // divMessage is added to Form, not FormFrame, so it sits inside the form but outside
            // the framed fields, and it receives the Save reply.
            AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.Box);
            return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}

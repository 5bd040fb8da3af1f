/*
 * Builds the form for adding or editing one parameter of an object. It holds hidden ids, a code
 * field with a button that fetches a generated code, a required name, a value, and a type combo
 * listing every FieldType member, followed by Save and a message division. Each field is prefilled
 * from the BaseDetail entry of the same name only when that entry is not null, and the whole tree
 * is compiled with BaseDetail as data.
 */
using System;

internal static class FormObjectParameter
{
    private static string BaseUrl = "/admin/object/Parameter/";

    public static ActionResult Show(AdvUser User, RunOption RunOption, StudioType StudioType, JsonList BaseDetail, int ObjectId)
    {
        using (var FormObject = new AdvObjectItem("Form", ComponentType.Form))
        {
            FormObject.Items = new AdvObjectItems();
            // The action is built through User.CreateUrl here, whereas the filter form passes its
            // base URL as a plain ActionResult.
            FormObject.Action =  User.CreateUrl(RunOption, BaseUrl);
            FormObject.Class.Append(PlatformClass.Page);
            FormObject.AddAttribute(ItemAttribute.Parameters, "/save/");
            FormObject.AddAttribute(ItemAttribute.DivAttribute, "divObjectMenu");

            var ObjectParameterId = FormObject.Items.Add("ObjectParameterId", ComponentType.Control);
            // Left without a value when BaseDetail has no ObjectParameterId.
            if (BaseDetail["ObjectParameterId"] != null) ObjectParameterId.Value = new ActionResult(BaseDetail["ObjectParameterId"].ToString());

            var ObjectId0 = FormObject.Items.Add("ObjectId", ComponentType.Control);
            ObjectId0.Value = new ActionResult(ObjectId.ToString());

            var StudioType0 = FormObject.Items.Add("StudioType", ComponentType.Control);
            StudioType0.Value = new ActionResult(StudioType.ToString());

            var ParameterCode = FormObject.Items.Add("ParameterCode", ComponentType.Text);
            ParameterCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            if (BaseDetail["ParameterCode"] != null) ParameterCode.Value = new ActionResult(BaseDetail["ParameterCode"].ToString());
            ParameterCode.ItemIsCompiled = false;
            ParameterCode.Items = new AdvObjectItems();

            var CodeGen = ParameterCode.Items.Add("CodeGen", ComponentType.Button, HtmlButtonType.Normal);
            CodeGen.Title = new AdvObjectPart("...");
            // The generated code is written back into ParameterCode, the name used in both result=
            // and DivAttribute.
            CodeGen.Action = new ActionResult("/platform/guid/?result=ParameterCode");
            CodeGen.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);
            CodeGen.AddAttribute(ItemAttribute.DivAttribute, "ParameterCode");

            var ParameterName = FormObject.Items.Add("ParameterName", ComponentType.Text);
            ParameterName.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["ParameterName"] != null) ParameterName.Value = new ActionResult(BaseDetail["ParameterName"].ToString());
            // The name is the only field marked required on this form.
            ParameterName.ItemIsRequired = true;
            ParameterName.ItemIsCompiled = false;
            ParameterName.Class.Append("sp-html");
            ParameterName.AddAttribute(ItemAttribute.Lang, "English");

            var ParameterValue = FormObject.Items.Add("ParameterValue", ComponentType.Text);
            ParameterValue.Title = new AdvObjectPart(User.Title(Titles.Value));
            if (BaseDetail["ParameterValue"] != null) ParameterValue.Value = new ActionResult(BaseDetail["ParameterValue"].ToString());
            ParameterValue.ItemIsCompiled = false;

            var ParameterType = FormObject.Items.Add("ParameterType", ComponentType.Combo);
            ParameterType.Title = new AdvObjectPart(User.Title(Titles.Type));
            ParameterType.Data = new AdvData();

            // One row per FieldType member: Value holds the member's name as a string and Title
            // holds the enum value itself, so option values are member names rather than numbers.
            foreach (FieldType Type in Enum.GetValues(typeof(FieldType)))
            {
                var Row = new AdvDataRow();
                Row.Add("Value", Type.ToString());
                Row.Add("Title", Type);
                ParameterType.Data.Table.Add(Row);
            }

            if (BaseDetail["ParameterType"] != null) ParameterType.Value = new ActionResult(BaseDetail["ParameterType"].ToString());

            var Save = FormObject.Items.Add("Save", ComponentType.Button, HtmlButtonType.Save);
            Save.Action = new ActionResult("/save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Class.Append(PlatformClass.Button);
            Save.Class.Append("sp-btn-save");
            // Save replies are routed to divMessage, added just below.
            Save.AddAttribute(ItemAttribute.DivAttribute, "divMessage");
            Save.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);

            var divMessage = FormObject.Items.Add("divMessage", ComponentType.Division);

            return ElementCompiler.Compile(User, RunOption, FormObject, RunOption.DrawOption, BaseDetail);
        }
    }
}

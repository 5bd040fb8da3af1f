/*
 * Builds the form for one test case of an object. It holds hidden ids, a code, a required name, a
 * type combo over every FieldType member and a value field, followed by Save and a message
 * division. Fields are prefilled from BaseDetail only when the named entry is not null, and the
 * tree is compiled with BaseDetail.GetList() as data.
 */
using System;

internal static class FormObjectTest
{
    public static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ObjectId)
    {
        using (var FormObject = new AdvObjectItem("Form", ComponentType.Form))
        {
            // Unlike the filter and parameter forms, this form sets no Parameters or DivAttribute
            // on itself; only the Save button names divMessage.
            FormObject.Action = User.CreateUrl(RunOption, "/admin/object/Test/");
            FormObject.Items = new AdvObjectItems();
            FormObject.Class.Append(PlatformClass.Page);

            var ObjectTestId = FormObject.Items.Add("ObjectTestId", ComponentType.Control);
            if (BaseDetail["ObjectTestId"] != null) ObjectTestId.Value = new ActionResult(BaseDetail["ObjectTestId"].ToString());

            var ObjectId0 = FormObject.Items.Add("ObjectId", ComponentType.Control);
            ObjectId0.Value = new ActionResult(ObjectId.ToString());

            var TestCode = FormObject.Items.Add("TestCode", ComponentType.Text);
            TestCode.Title = new AdvObjectPart(User.Title(Titles.Code));
            if (BaseDetail["TestCode"] != null) TestCode.Value = new ActionResult(BaseDetail["TestCode"].ToString());
            TestCode.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var TestName = FormObject.Items.Add("TestName", ComponentType.Text);
            TestName.Title = new AdvObjectPart(User.Title(Titles.Name));
            if (BaseDetail["TestName"] != null) TestName.Value = new ActionResult(BaseDetail["TestName"].ToString());
            // TestName is the only required field on this form.
            TestName.ItemIsRequired = true;
            TestName.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var TestType = FormObject.Items.Add("TestType", ComponentType.Combo);
            TestType.Title = new AdvObjectPart(User.Title(Titles.Type));
            TestType.Data = new AdvData();

            // Same option building as the parameter form: each FieldType member becomes a row
            // whose Value is its name and whose Title is the enum value.
            foreach (FieldType Type in Enum.GetValues(typeof(FieldType)))
            {
                var Row = new AdvDataRow();
                Row.Add("Value", Type.ToString());
                Row.Add("Title", Type);
                TestType.Data.Table.Add(Row);
            }

            if (BaseDetail["TestType"] != null) TestType.Value = new ActionResult(BaseDetail["TestType"].ToString());
            TestType.AddAttribute(ItemAttribute.ColumnSpan, 6);

            var TestValue = FormObject.Items.Add("TestValue", ComponentType.Text);
            TestValue.Title = new AdvObjectPart(User.Title(Titles.Value));
            if (BaseDetail["TestValue"] != null) TestValue.Value = new ActionResult(BaseDetail["TestValue"].ToString());
            // Only TestValue clears ItemIsCompiled on this form.
            TestValue.ItemIsCompiled = false;

            var Save = FormObject.Items.Add("Save", ComponentType.Button, HtmlButtonType.Save);
            Save.Action = new ActionResult("/save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Class.Append(PlatformClass.Button);
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.DivAttribute, "divMessage");
            Save.AddAttribute(ItemAttribute.Ultra, Ultra_Type.Default);

            var divMessage = FormObject.Items.Add("divMessage", ComponentType.Division);
            // BaseDetail goes through GetList() here because this method receives a Parameters
            // object rather than the JsonList the other forms pass.
            return ElementCompiler.Compile(User, RunOption, FormObject, RunOption.DrawOption, BaseDetail.GetList());
        }
    }
}

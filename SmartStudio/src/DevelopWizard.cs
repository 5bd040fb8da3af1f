/*
 * Builds the studio development wizard page and returns the compiled result. A root grid holds a
 * top-left tab named WizardBody, and ten divisions are added under it in a fixed order, each with
 * the sp-wizard-list class. Only divUltraCode is left without the Hidden platform class, so it is
 * the one section shown on first render. The tree is then passed to ElementCompiler.Compile with
 * the request parameters.
 */
using SmartPlatform;

public static class DevelopWizard
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The using block disposes the tree only after the Compile call in the return statement
        // has produced its result.
        using (var Data = new AdvObjectItem("Page", ComponentType.Grid))
        {
            Data.Items = new AdvObjectItems();

            // Every container has its Items collection assigned before children are added,
            // including the divisions that stay empty.
            var WizardBody = Data.Items.Add("WizardBody", ComponentType.Tab, HtmlTabListType.TopLeft);
            WizardBody.Items = new AdvObjectItems();



            var divUltraCode = WizardBody.Items.Add("divUltraCode", ComponentType.Division);
            divUltraCode.Class.Append("sp-wizard-list");
            divUltraCode.Items = new AdvObjectItems();


            // The Note grid, with the WizardSectionItems attribute set to ">note" and one TextBox
            // titled Section, is the only content placed in any wizard division.
            var Note = divUltraCode.Items.Add("Note", ComponentType.Grid);
            Note.AddAttribute(ItemAttribute.WizardSectionItems, ">note");
            Note.Items = new AdvObjectItems();
            var NoteLabel = Note.Items.Add("NoteLabel", ComponentType.TextBox);
            NoteLabel.Title = new AdvObjectPart("Section");

            // This division and the eight after it get both sp-wizard-list and Hidden, and their
            // Items stay empty here.
            var divUltraData = WizardBody.Items.Add("divUltraData", ComponentType.Division);
            divUltraData.Class.Append("sp-wizard-list");
            divUltraData.Class.Append(PlatformClass.Hidden);
            divUltraData.Items = new AdvObjectItems();



            var divUltraFunction = WizardBody.Items.Add("divUltraFunction", ComponentType.Division);
            divUltraFunction.Class.Append("sp-wizard-list");
            divUltraFunction.Class.Append(PlatformClass.Hidden);
            divUltraFunction.Items = new AdvObjectItems();


            var divFunction = WizardBody.Items.Add("divFunction", ComponentType.Division);
            divFunction.Class.Append("sp-wizard-list");
            divFunction.Class.Append(PlatformClass.Hidden);
            divFunction.Items = new AdvObjectItems();


            var divDetail = WizardBody.Items.Add("divDetail", ComponentType.Division);
            divDetail.Class.Append("sp-wizard-list");
            divDetail.Class.Append(PlatformClass.Hidden);
            divDetail.Items = new AdvObjectItems();


            var divJavascript = WizardBody.Items.Add("divJavascript", ComponentType.Division);
            divJavascript.Class.Append("sp-wizard-list");
            divJavascript.Class.Append(PlatformClass.Hidden);
            divJavascript.Items = new AdvObjectItems();


            var divHtml = WizardBody.Items.Add("divHtml", ComponentType.Division);
            divHtml.Class.Append("sp-wizard-list");
            divHtml.Class.Append(PlatformClass.Hidden);
            divHtml.Items = new AdvObjectItems();


            var divAction = WizardBody.Items.Add("divAction", ComponentType.Division);
            divAction.Class.Append("sp-wizard-list");
            divAction.Class.Append(PlatformClass.Hidden);
            divAction.Items = new AdvObjectItems();


            var divTable = WizardBody.Items.Add("divTable", ComponentType.Division);
            divTable.Class.Append("sp-wizard-list");
            divTable.Class.Append(PlatformClass.Hidden);
            divTable.Items = new AdvObjectItems();


            var divWebService = WizardBody.Items.Add("divWebService", ComponentType.Division);
            divWebService.Class.Append("sp-wizard-list");
            divWebService.Class.Append(PlatformClass.Hidden);
            divWebService.Items = new AdvObjectItems();


            return ElementCompiler.Compile(User, RunOption, Data, RunOption.DrawOption, (JsonList)BaseDetail.GetList());
        }
    }

}

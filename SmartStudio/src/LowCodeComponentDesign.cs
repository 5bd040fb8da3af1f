/*
 * Renders a component's stored items in designer mode. The element is opened with the flag set to
 * true, and a 404 note is returned when it cannot be found. Its items are copied into a fluid page
 * division and compiled with a client DrawOption set to Designer, which replaces
 * RunOption.DrawOption.
 */
using System;

internal static class LowCodeComponentDesign
{
    internal static ActionResult Show(
        AdvUser User, RunOption RunOption, Parameters baseDetail, int programId, int ObjectElementId)
    {
        using (AdvObjectElement ObjectElement = ObjectElementHandler.Open(User, RunOption, ObjectElementId, true))
        {
            if (ObjectElement == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Stop404,
                    Titles.ManageElement, Messages.ThisComponentNotExist,
                    new Enum[] { Suggestions.ConfirmExistElementId },
                    "", ""
                );
            }
            else
            {
                // This separate draw option leaves RunOption.DrawOption unchanged, and both it and
                // the page item are disposed when Compile returns.
                using (DrawOption DesignerDrawOption = new DrawOption(DrawType.Client))
                {
                    DesignerDrawOption.DesignType = DesignType.Designer;
                    using (AdvObjectItem ObjectItem = new AdvObjectItem("Page", ComponentType.Division, HtmlDivisionType.Fluid))
                    {
                        ObjectItem.Items = new AdvObjectItems(ObjectElement.Items);
                        return ElementCompiler.Compile(User, RunOption, ObjectItem, DesignerDrawOption, baseDetail.GetList());
                    }
                }
            }
        }
    }
}

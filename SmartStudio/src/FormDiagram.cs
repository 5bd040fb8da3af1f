
/// <summary>
/// Creates a page object with a new item collection and returns what ElementCompiler produces from
/// it.
/// </summary>
internal class FormDiagram
{
    public ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (AdvObjectItem RunPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            RunPage.Items = new AdvObjectItems();

            // The using block disposes the page after Compile returns, so the page is only valid
            // during this call.
            return ElementCompiler.Compile(User, RunOption, RunPage, RunOption.DrawOption, BaseDetail.GetList());
        }
    }

}

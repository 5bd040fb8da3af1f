/// <summary>
/// Registers the AppPage design type with the shared DesignObjects registry, offering an empty
/// structure name and Html, and renders objects through one of two builders chosen by structure.
/// Both builders put a single Design element under a Page element and compile it in design mode as
/// FormDetail. Page gives the Design element the object's child items, while Html gives it the
/// object's ObjectValue instead.
/// </summary>
internal class DesignAppPage : DesignObject
{
    public DesignAppPage()
    {
        DesignItem i = DesignObjects.Add(UltraObjectType.AppPage, Draw, "DA3DA692-1506-405D-92AB-B83675D680A6", 2);
        i.Add("", "");
        i.Add("Html", "");
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        ///Draw
        switch (Object.ObjectStructure.ToLower())
        {
            // ToLower makes the match case-insensitive, so HTML and Html both reach Html, while
            // the empty structure and any other name fall to Page; ObjectStructure must not be
            // null, since ToLower is called on it.
            case "html": return Html(User, RunOption, Object, BaseDetail);
            default: return Page(User, RunOption, Object, BaseDetail);
        }
    }

    public ActionResult Page(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        //Run
        using (AdvObjectItem iPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            iPage.Items = new AdvObjectItems();
            AdvObjectItem viewItem = iPage.Items.Add("Design", SystemElementType.Design, HtmlDesignType.Object);
            viewItem.Items = Object.Items;

            using (DrawOption dOption = new DrawOption(RunOption.DrawOption))
            {
                dOption.IsDesign = true;
                dOption.DesignType = DesignType.FormDetail;
                return ElementCompiler.Compile(User, RunOption, iPage, dOption, BaseDetail.GetList());
            }
        }
    }

    public ActionResult Html(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        //Run
        using (AdvObjectItem iPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            iPage.Items = new AdvObjectItems();
            AdvObjectItem viewItem = iPage.Items.Add("Design", SystemElementType.Design, HtmlDesignType.Object);
            viewItem.Value = Object.ObjectValue;

            using (DrawOption dOption = new DrawOption(RunOption.DrawOption))
            {
                dOption.IsDesign = true;
                dOption.DesignType = DesignType.FormDetail;
                return ElementCompiler.Compile(User, RunOption, iPage, dOption, BaseDetail.GetList());
            }
        }
    }
}

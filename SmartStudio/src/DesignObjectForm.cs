/// <summary>
/// Registers the Form design type with four structure names and the PostBack and Compute events,
/// and renders a form object through a builder picked by its structure. Each builder wraps the
/// object's items in one Design element under a Page element and compiles that tree in design mode.
/// All three builders use the FormDetail design type, so the chosen structure does not change the
/// output.
/// </summary>
internal class DesignObjectForm : DesignObject
{
    public DesignObjectForm()
    {
        // Add returns null if Form is already in the registry, and the guard then leaves that
        // entry's structures and events untouched instead of adding duplicates.
        DesignItem i = DesignObjects.Add(UltraObjectType.Form, Draw, "0CCF6512-BA22-4150-9ECB-78D914F98557", 2);
        if (i != null)
        {
            ///Detail
            i.Add("", "");
            // Structure names here must match the lowercased cases in Draw: Master/Detail reaches
            // ShowMasterDetail as master/detail, and the empty name falls to the default case.
            i.Add("Detail", "");
            i.Add("Master/Detail", "");
            i.Add("Detail/List", "");

            ///Attributes
            i.Attributes = [];

            ///Events
            i.Events = [ObjectEvent.PostBack, ObjectEvent.Compute];
        }
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        ///Draw
        switch (Object.ObjectStructure.ToLower())
        {
            // ObjectStructure is lowercased before matching, so it must not be null; any unlisted
            // value, including an empty one, renders as Detail.
            case "detail": return ShowDetail(User, RunOption, Object, BaseDetail);
            case "master/detail": return ShowMasterDetail(User, RunOption, Object, BaseDetail);
            case "detail/list": return ShowDetailList(User, RunOption, Object, BaseDetail);
            default: return ShowDetail(User, RunOption, Object, BaseDetail);
        }
    }

    private ActionResult ShowDetail(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        //Run
        using (AdvObjectItem iPage = new AdvObjectItem("Page", ComponentType.Page))
        {
            iPage.Items = new AdvObjectItems();
            AdvObjectItem viewItem = iPage.Items.Add("Design", SystemElementType.Design, HtmlDesignType.Object);
            // The Design element takes the object's own item collection as its children, so the
            // compiled tree reflects the object's configured items.
            viewItem.Items = Object.Items;

            using (DrawOption dOption = new DrawOption(RunOption.DrawOption))
            {
                dOption.IsDesign = true;
                dOption.DesignType = DesignType.FormDetail;
                return ElementCompiler.Compile(User, RunOption, iPage, dOption, BaseDetail.GetList());
            }
        }
    }

    private ActionResult ShowMasterDetail(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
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

    private ActionResult ShowDetailList(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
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
}

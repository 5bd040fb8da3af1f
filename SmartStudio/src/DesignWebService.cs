/// <summary>
/// Builds the same link portlet as DesignFrameObject.Draw, but from Application.ServiceObjects and
/// under the localized "Mobile" title. Each service object becomes a NavigationItem linking to
/// "/admin/object/?Text=&lt;ObjectName&gt;&amp;Back=Studio", titled with its localized name and
/// shown with its icon. The div is wrapped in a ContextDiv and compiled with the request
/// parameters.
/// </summary>
internal static class DesignWebService 
{

	internal static ActionResult ServiceStudio(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
       using (AdvObjectItem item = new AdvObjectItem("Buttons", ComponentType.Div))
        {     item.Items = new AdvObjectItems();
        foreach (UltraObjectItem Module in Application.ServiceObjects)
        {
            AdvObjectItem ModuleLink = item.Items.Add(Module.ObjectName,SystemElementType.NavigationItem);
            ModuleLink.Action = User.CreateUrl(RunOption, "/admin/object/?Text=" + Module.ObjectName + "&Back=Studio");
            ModuleLink.Title = new AdvObjectPart(User.Language.GetString(Module.ObjectName));
            ModuleLink.Image = new AdvObjectImage(Module.ObjectIcon);
        }

        using (AdvObjectItem NewPortlet = new AdvObjectItem("Portlet", ComponentType.ContextDiv))
        {
            NewPortlet.Title = new AdvObjectPart(User.Language.GetString("Mobile"));
            NewPortlet.Items = new AdvObjectItems();
            NewPortlet.Items.Add(item);

            return ElementCompiler.Compile(User, RunOption, NewPortlet, RunOption.DrawOption, BaseDetail.GetList());
        }}
    }
}

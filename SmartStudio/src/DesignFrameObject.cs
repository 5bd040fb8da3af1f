/// <summary>
/// Renders a portlet titled with the localized "Frame" string that holds one NavigationItem per
/// entry in Application.FrameObjects. Each item links to
/// "/admin/object/?Text=&lt;ObjectName&gt;&amp;Back=Studio", shows the object's localized name and
/// its icon. The link div is wrapped in a ContextDiv and compiled with the request parameters; an
/// empty list yields the titled portlet with no links.
/// </summary>
internal static class DesignFrameObject
{
	/// <summary>
	/// Like DesignWebService.ServiceStudio, for the frame objects: one link per registered frame
	/// object to its object page.
	/// </summary>
	internal static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
	{
		using (AdvObjectItem item = new AdvObjectItem("Buttons", ComponentType.Div))
		{
			item.Items = new AdvObjectItems();
			foreach (UltraObjectItem Module in Application.FrameObjects)
			{
				AdvObjectItem ModuleLink = item.Items.Add(Module.ObjectName, SystemElementType.NavigationItem);
				ModuleLink.Action = User.CreateUrl(RunOption, "/admin/object/?Text=" + Module.ObjectName + "&Back=Studio");
				ModuleLink.Title = new AdvObjectPart(User.Language.GetString(Module.ObjectName));
				ModuleLink.Image = new AdvObjectImage(Module.ObjectIcon);
			}

			using (AdvObjectItem NewPortlet = new AdvObjectItem("Portlet", ComponentType.ContextDiv))
			{
				NewPortlet.Title = new AdvObjectPart(User.Language.GetString("Frame"));
				NewPortlet.Items = new AdvObjectItems();
				NewPortlet.Items.Add(item);

				return ElementCompiler.Compile(User, RunOption, NewPortlet, RunOption.DrawOption, BaseDetail.GetList());
			}
		}
	}
}

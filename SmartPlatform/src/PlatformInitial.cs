/*
 * Serves the platform initialisation page. Draw asks Code.GetActionType which sub-action applies
 * under BaseUrl and sends "object" to Object; any other value gets a page with one link icon to
 * BaseUrl plus "/object/". Object lists as labels each registered application action whose types
 * include ActionType.Systemic. Both pages compile their item tree with ElementCompiler and wrap it
 * through UltraPage.ShowPage with a Back toolbar to "/admin/program/platform/".
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Data.SqlClient;

public class PlatformInitial
{
	private static string BaseUrl = "/admin/platform/initial/";

	public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		// The object link below builds BaseUrl plus "/object/", the sub-path this check routes to
		// Object; anything else shows the default page.
		String ActType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
		//核心
		if (ActType == "object")
		{
			return Object(User, RunOption, BaseDetail);
		}
		
		using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
		{
			Page.Items = new AdvObjectItems();

			//操作
			AdvObjectItem ActionLayout = Page.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
			ActionLayout.Items = new AdvObjectItems();
			
			AdvObjectItem PlatformTitle = ActionLayout.Items.Add("Title", ComponentType.Label);
			PlatformTitle.Title = new AdvObjectPart(User.Title(Titles.Action));
			PlatformTitle.Value = new ActionResult("Initial Platform Actions");
			
			AdvObjectItem Buttons = ActionLayout.Items.Add("Buttons", ComponentType.Buttons);
			Buttons.Items = new AdvObjectItems();

			AdvObjectItem Status = Buttons.Items.Add("object", SystemElementType.LinkIcon);
			Status.Action = User.CreateUrl(RunOption, BaseUrl, "/object/");
			Status.Title = new AdvObjectPart(User.Title(Titles.Object));
			Status.Image = new AdvObjectImage("object.png");
			
			using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
			{
				PageLinks.Items = new AdvObjectItems();
				
				//Back
				AdvObjectItem PlatformPage = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
				PlatformPage.Action = User.CreateUrl(RunOption, "/admin/program/platform/");
				PlatformPage.Title = new AdvObjectPart(User.Title(Titles.Back));
				PlatformPage.Image = new AdvObjectImage("Back.png");
				
				return UltraPage.ShowPage(User, RunOption, "/admin/platform/setting/", User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "Program", "", "", PageLinks, BaseDetail);
			}
		}
	}

	//Object
	public static ActionResult Object(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		// Here the ListView itself is the compiled root, unlike Draw, which compiles a division
		// Page.
		using (AdvObjectItem List = new AdvObjectItem("List", ComponentType.ListView))
		{
			List.Items = new AdvObjectItems();
			//系统操作
			foreach (ActionItem ActionItem in Application.Actions)
			{
				// Array.IndexOf returns -1 when Systemic is absent: an ActType of {Systemic} gives
				// 0 and is listed, while an empty array gives -1 and is skipped. A null ActType
				// makes Array.IndexOf throw.
				if (Array.IndexOf(ActionItem.ActType, ActionType.Systemic) != -1)
				{
					// Each label is keyed by the action's ActAction and shows its ActName, in the
					// order Application.Actions enumerates them.
					AdvObjectItem Label = List.Items.Add(ActionItem.ActAction, ComponentType.Label);
					Label.Value = new ActionResult(ActionItem.ActName);
				}
			}
			
			using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
			{
				PageLinks.Items = new AdvObjectItems();
				
				//Back
				AdvObjectItem PlatformPage = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
				PlatformPage.Action = User.CreateUrl(RunOption, "/admin/program/platform/");
				PlatformPage.Title = new AdvObjectPart(User.Title(Titles.Back));
				PlatformPage.Image = new AdvObjectImage("Back.png");
				
				// List and PageLinks are compiled and rendered inside both using blocks, before
				// either is disposed.
				return UltraPage.ShowPage(User, RunOption, "/admin/platform/setting/", User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, List, RunOption.DrawOption, BaseDetail), "Program", "", "", PageLinks, BaseDetail);
			}
		}
	}
}

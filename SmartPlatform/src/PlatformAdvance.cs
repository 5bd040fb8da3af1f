/*
 * Serves the advanced platform settings page. Draw asks Code.GetActionType which sub-action the
 * request under BaseUrl names and sends "config" to Config. Any other value gets a tree of
 * AdvObjectItem nodes: develop and attack mode switches, then two rows of link icons. That tree is
 * compiled by ElementCompiler and wrapped by UltraPage.ShowPage together with a Back toolbar.
 * Config reads the platform config file and parses it as XML before compiling a page, or shows a
 * warning carrying the open-file message when the read comes back null or empty.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Data.SqlClient;

public class PlatformAdvance
{
	/// <summary>
	/// Route prefix for both the dispatch in Draw and the status and config links, so the config
	/// link (BaseUrl plus "/config/") lands on the sub-path Draw checks for.
	/// </summary>
	private static string BaseUrl = "/admin/platform/advance/";

	public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		// Only "config" is dispatched to another method; every other value, whatever GetActionType
		// returns, renders the main page below.
		String ActType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
		//核心
		if (ActType == "config")
		{
			return Config(User, RunOption, BaseDetail);
		}
		
		// Page is the root of the body tree; each container below is given a fresh Items
		// collection before children are added to it.
		using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
		{
			Page.Items = new AdvObjectItems();

			AdvObjectItem Wrapper = Page.Items.Add("Wrapper", LayoutElementType.NoteLayout);
			Wrapper.Items = new AdvObjectItems();
			
			//开发模式
			AdvObjectItem Develop = Wrapper.Items.AddByDivision("Develop", ComponentType.Card, "sp-c-12");
			Develop.Items = new AdvObjectItems();
			
			AdvObjectItem DevelopPart = Develop.Items.Add("Part", ComponentType.Division);
			DevelopPart.Items = new AdvObjectItems();
			AdvObjectItem DevelopLabel = DevelopPart.Items.AddByDivision("Left", ComponentType.Label, "sp-c-7");
			AdvObjectItem DevelopForm = DevelopPart.Items.AddByDivision("Right", ComponentType.Form, "sp-c-5");
			DevelopForm.Items = new AdvObjectItems();
			// The switch form posts to "/admin/Platform/", not to BaseUrl, so saving the toggle is
			// handled by that route rather than by this class's dispatch.
			DevelopForm.Action = User.CreateUrl(RunOption, "/admin/Platform/");
			
			AdvObjectItem DevelopCheck = DevelopForm.Items.Add("DevelopCheck", ComponentType.CheckBox);
			DevelopCheck.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Switch.ToString());
			// "develop" names the switch, and its initial state is Application.DevelopMode in
			// string form as read at render time; DevelopLabel gets no value.
			DevelopCheck.Action = new ActionResult("develop");
			DevelopCheck.Value = new ActionResult(Application.DevelopMode.ToString());
			
			//攻击模式
			AdvObjectItem Attack = DevelopPart.Items.AddByDivision("Attack", ComponentType.Card, "sp-c-12");
			Attack.Items = new AdvObjectItems();
			
			AdvObjectItem AttackPart = Attack.Items.Add("Part", ComponentType.Division);
			AttackPart.Items = new AdvObjectItems();
			AdvObjectItem AttackLabel = AttackPart.Items.AddByDivision("Left", ComponentType.Label, "sp-c-7");
			AdvObjectItem AttackForm = AttackPart.Items.AddByDivision("Right", ComponentType.Form, "sp-c-5");
			AttackForm.Items = new AdvObjectItems();
			AttackForm.Action = User.CreateUrl(RunOption, "/admin/Platform/");
			
			AdvObjectItem AttackCheck = AttackForm.Items.Add("AttackCheck", ComponentType.CheckBox);
			AttackCheck.AddAttribute(ItemAttribute.Type, HtmlCheckBoxType.Switch.ToString());
			// Same pattern as the develop switch: named "Attack", seeded from
			// Application.AttackMode, posting to the same "/admin/Platform/" target.
			AttackCheck.Action = new ActionResult("Attack");
			AttackCheck.Value = new ActionResult(Application.AttackMode.ToString());
			
			//操作
			AdvObjectItem ActionLayout = Page.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
			ActionLayout.Items = new AdvObjectItems();
			
			AdvObjectItem PlatformTitle = ActionLayout.Items.Add("Title", ComponentType.Label);
			PlatformTitle.Title = new AdvObjectPart(User.Title(Titles.Action));
			PlatformTitle.Value = new ActionResult("Platform Control");
			
			AdvObjectItem Buttons = ActionLayout.Items.Add("Buttons", ComponentType.Buttons);
			Buttons.Items = new AdvObjectItems();
			
			AdvObjectItem Status = Buttons.Items.Add("status", SystemElementType.LinkIcon);
			Status.Action = User.CreateUrl(RunOption, BaseUrl, "/status/");
			Status.Title = new AdvObjectPart(User.Title(Titles.Status));
			Status.Image = new AdvObjectImage("status.png");
			
			// Reusing the Status variable only changes which item the next lines edit; the status
			// icon already added stays in Buttons.
			Status = Buttons.Items.Add("Config", SystemElementType.LinkIcon);
			Status.Action = User.CreateUrl(RunOption, BaseUrl, "/config/");
			Status.Title = new AdvObjectPart(User.Title(Titles.Config));
			Status.Image = new AdvObjectImage("Config.png");
			
			//初始化
			AdvObjectItem ActionLayout2 = Page.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
			ActionLayout2.Items = new AdvObjectItems();
			
			AdvObjectItem CMSTitle = ActionLayout2.Items.Add("Title", ComponentType.Label);
			CMSTitle.Title = new AdvObjectPart(User.Title(Titles.Action));
			CMSTitle.Value = new ActionResult("Initial Platform");
			
			AdvObjectItem Buttons2 = ActionLayout2.Items.Add("Buttons", ComponentType.Buttons);
			Buttons2.Items = new AdvObjectItems();
			
			AdvObjectItem CMSPage = Buttons2.Items.Add("status", SystemElementType.LinkIcon);
			// These links target "/admin/platform/initial/", the path PlatformInitial uses as its
			// BaseUrl.
			CMSPage.Action = User.CreateUrl(RunOption, "/admin/platform/initial/");
			CMSPage.Title = new AdvObjectPart(User.Title(Titles.Status));
			CMSPage.Image = new AdvObjectImage("status.png");
			
			CMSPage = Buttons2.Items.Add("object", SystemElementType.LinkIcon);
			CMSPage.Action = User.CreateUrl(RunOption, "/admin/platform/initial/object/");
			CMSPage.Title = new AdvObjectPart(User.Title(Titles.Object));
			CMSPage.Image = new AdvObjectImage("object.png");
			
			CMSPage = Buttons2.Items.Add("object", SystemElementType.LinkIcon);
			CMSPage.Action = User.CreateUrl(RunOption, "/admin/platform/initial/user/");
			CMSPage.Title = new AdvObjectPart(User.Title(Titles.Object));
			CMSPage.Image = new AdvObjectImage("object.png");
			
			// PageLinks is built apart from Page and handed to ShowPage as the toolbar rather than
			// compiled into the body.
			using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
			{
				PageLinks.Items = new AdvObjectItems();
				
				//Back
				CMSPage = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
				CMSPage.Action = User.CreateUrl(RunOption, "/admin/program/platform/");
				CMSPage.Title = new AdvObjectPart(User.Title(Titles.Back));
				CMSPage.Image = new AdvObjectImage("Back.png");
				
				// Compile and ShowPage both run inside the using blocks, so Page and PageLinks are
				// consumed before they are disposed.
				return UltraPage.ShowPage(User, RunOption, "/admin/platform/setting/", User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "Program", "", "", PageLinks, BaseDetail);
			}
		}
	}

	
	//Config
	public static ActionResult Config(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		using ActionResult ConfigStr = Platform.PlatformFiles.OpenFile(User, RunOption, "/SmartPortal.dll.config", ActionCache.None, out ActionMessage Message);
		//查找
		if (!ConfigStr.IsNullOrEmpty())
		{
			using (DetailList ConfigDetail = new DetailList())
			{
				ConfigDetail.LoadFromXml(ConfigStr.ToString(), false, false);
				using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
				{
					Page.Items = new AdvObjectItems();
					
					// Returns the compiled element directly, without UltraPage.ShowPage, so no
					// page wrapper or Back toolbar is added on this path.
					return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail);
				}
			}
		}
		
		// Reached when OpenFile yields null or empty content; Message, filled through the out
		// parameter, supplies the detail shown in the warning.
		return UltraPage.ShowWarning(User, RunOption, Titles.Config, Messages.ErrorOpenFile, Suggestions.PleaseControlData, Message.ToString());
	}
}

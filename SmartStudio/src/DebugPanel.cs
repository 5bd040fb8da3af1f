/*
 * Renders and serves a developer debug panel. Draw reads the action segment under BaseUrl and
 * dispatches to a handler. With no known action, it draws an iframe whose address is the show
 * action, so a second request builds the panel in Show. Show returns a settings icon that toggles
 * a hidden control body. That body holds Close, Record, Stop and Clear buttons, and their URLs
 * point back to the same dispatcher. Record and Stop set the debug mode on the shared RunOption.
 * Clear empties the current user's console in Application.Consoles.
 */
using SmartPlatform;

internal static class DebugPanel
{
	/// <summary>
	/// The same prefix is passed to Code.GetActionType and used for every URL built here, so the
	/// buttons' links resolve to the cases in Draw.
	/// </summary>
	private static string BaseUrl="/admin/studio/debug/panel/";

	public static ActionResult Draw(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		// Anything not matched, including the bare panel address, falls to the default branch.
		switch(Code.GetActionType(User,RunOption,BaseDetail.GetList(),BaseUrl))
		{
		case "show":
			return Show(User,RunOption,BaseDetail);
		case "record":
			return Record(User,RunOption,BaseDetail);
		case "stop":
			return Stop(User,RunOption,BaseDetail);
		case "clear":
			return Clear(User,RunOption,BaseDetail);
		default:
			// The default branch draws only the frame; its content comes from the later request
			// that the frame's Action sends to Show.
			using(AdvObjectItem Panel=new AdvObjectItem("iframe",ComponentType.Frame,HtmlFrameType.Page))
			{
				Panel.Class.Append("sp-robot");
				if(User.Language.IsRightToLeft)Panel.Class.Append("sp-robot-right");
				Panel.Action=User.CreateUrl(RunOption,BaseUrl,"/show/");
				// This is set on the shared RunOption before compiling, so the Html theme also
				// applies to any later use of that RunOption in this request.
				RunOption.ThemesType=ThemesType.Html;
				return ElementCompiler.Compile(User,RunOption,Panel,RunOption.DrawOption,BaseDetail.GetList());
			}
		}
	}
	public static ActionResult Show(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		using(AdvObjectItem Objects=new AdvObjectItem("Page",ComponentType.Division,HtmlDivisionType.Block))
		{
			Objects.Items=new AdvObjectItems();
			//--Develop--
			AdvObjectItem Develop=Objects.Items.Add("develop",ComponentType.Division,HtmlDivisionType.Center);
			Develop.Items=new AdvObjectItems();
			Develop.Class.Append("sp-develop");
			//---Control---
			AdvObjectItem DevelopCircle=Develop.Items.Add("Circle",ComponentType.Division,HtmlDivisionType.Center);
			DevelopCircle.Items=new AdvObjectItems();
			DevelopCircle.Class.Append("sp-develop-circle");
			DevelopCircle.Title=new AdvObjectPart("Develop Panel");
			// The circle shows or hides its Parent target, the .sp-develop-control body, which
			// starts hidden by sp-none.
			DevelopCircle.AddAttribute(ItemAttribute.ShowType,Ultra_Role.JQuery);
			DevelopCircle.AddAttribute(ItemAttribute.Parent,".sp-develop-control");
			DevelopCircle.AddAttribute(ItemAttribute.ShowTarget,"iframe");
			//----Image----
			AdvObjectItem ImageControl=DevelopCircle.Items.Add("Image",ComponentType.Icon,HtmlIconType.Image);
			ImageControl.Class.Append("sp-icon-large");
			ImageControl.Image=User.CreateIcon(RunOption,"/object/settings.png");
			//---Body---
			AdvObjectItem Body=Develop.Items.Add("DevelopBody",ComponentType.Division,HtmlDivisionType.Center);
			Body.Items=new AdvObjectItems();
			Body.Class.Append("sp-develop-control");
			Body.Class.Append("sp-none");
			//----Row0----
			AdvObjectItem Row0=Body.Items.Add("Row0",ComponentType.Panel);
			Row0.Items=new AdvObjectItems();
			//-Close-
			AdvObjectItem Item=Row0.Items.Add("Close",ComponentType.Icon,HtmlIconType.Image);
			Item.Image=User.CreateIcon(RunOption,"/image/close.png");
			Item.Class.Append("sp-develop-button");
			Item.Title=new AdvObjectPart("Close");
			// Close names the same Parent selector as the circle, so it acts on the body it sits
			// in.
			Item.AddAttribute(ItemAttribute.ShowType,Ultra_Role.Ajax);
			Item.AddAttribute(ItemAttribute.Parent,".sp-develop-control");
			Item.AddAttribute(ItemAttribute.ShowTarget,"iframe");
			//----Row1----
			AdvObjectItem Row1=Body.Items.Add("Row1",ComponentType.Panel);
			Row1.Items=new AdvObjectItems();
			//-Record-
			Item=Row1.Items.Add("Record",ComponentType.Icon,HtmlIconType.Image);
			// The Record, Stop and Clear URLs are built from BaseUrl, and Draw routes each of them
			// to the matching handler.
			Item.Action=User.CreateUrl(RunOption,BaseUrl,"/Record/");
			Item.Image=User.CreateIcon(RunOption,"/object/Record.png");
			Item.Class.Append("sp-develop-button");
			Item.Title=new AdvObjectPart("Record");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Ajax);
			//-Stop-
			Item=Row1.Items.Add("Stop",ComponentType.Icon);
			Item.Action=User.CreateUrl(RunOption,BaseUrl,"/Stop/");
			Item.Image=User.CreateIcon(RunOption,"/object/Stop.png");
			Item.Class.Append("sp-develop-button");
			Item.Title=new AdvObjectPart("Stop");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Destroy);
			//-Clear-
			Item=Row1.Items.Add("Clear",ComponentType.Icon);
			Item.Action=User.CreateUrl(RunOption,BaseUrl,"/Clear/");
			Item.Image=User.CreateIcon(RunOption,"/object/Clear.png");
			Item.Class.Append("sp-develop-button");
			Item.Title=new AdvObjectPart("Clear");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Destroy);

			return ElementCompiler.Compile(User,RunOption,Objects,RunOption.DrawOption,BaseDetail.GetList());
		}
	}
	public static ActionResult Record(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		// Record and Stop only change DebugMode on the RunOption passed in, and they always report
		// success.
		RunOption.DebugMode=DebugMode.Record;
		return new ActionResult(ResultType.Success,"Debug recording started successfully.");
	}
	public static ActionResult Stop(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		RunOption.DebugMode=DebugMode.Stop;
		return new ActionResult(ResultType.Success,"Debug recording stopped successfully.");
	}
	public static ActionResult Clear(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		// Both the console table and this user's entry are checked first, and a user with no
		// console gets a ServerError result instead of a clear.
		if(Application.Consoles!=null&&Application.Consoles[User.UserId]!=null)
		{
			Application.Consoles[User.UserId].Clear();
			return new ActionResult(ResultType.Success,"Debug console cleared successfully.");
		}
		else
		{
			return new ActionResult(ResultType.ServerError,"No debug console to clear.");
		}
	}
}

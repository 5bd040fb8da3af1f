/*
 * Serves the object control screen: a search form over object name and URL, a result grid, and an
 * Excel export of the same filter. ShowObjects reads the action from the request and returns the
 * grid fragment for "search", an Excel file for "export", or the full page otherwise. The full
 * page embeds the same Search output, so the first view already shows results. Search and Export
 * share Condition, so both apply identical filters and the same page index.
 */
using System.Text;
using SmartPlatform;

internal static class ManageControlObject
{
	private static string BaseUrl="/admin/object/control/objects/";
	internal static ActionResult ShowObjects(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		ActionResult Result=null;
		// Any action other than search or export, including an empty one, draws the full page.
		switch(Code.GetActionType(User,RunOption,BaseDetail.GetList(),BaseUrl))
		{
		case "search":
			Result=Search(User,RunOption,BaseDetail);
			break;
		case "export":
			Result=Export(User,RunOption,BaseDetail);
			break;
		default:
			using(AdvObjectItem Objects=new AdvObjectItem("Page",ComponentType.Division))
			{
				Objects.Items=new AdvObjectItems();

				//--Search--
				AdvObjectItem Form=Objects.Items.Add("Form",ComponentType.Form);
				Form.Items=new AdvObjectItems();
				Form.Action=new ActionResult(BaseUrl);
				Form.Class.Append(PlatformClass.ObjectFrame);
				AdvObjectItem Item=Form.Items.Add("ObjectName",ComponentType.TextBox);
				Item.Title=new AdvObjectPart("ObjectName");
				Item.AddAttribute(ItemAttribute.Column,"6");
				Item=Form.Items.Add("ObjectUrl",ComponentType.TextBox);
				Item.Title=new AdvObjectPart("ObjectUrl");
				Item.Class.Append("sp-html");
				Item.AddAttribute(ItemAttribute.Column,"6");

				//---Buttons---
				AdvObjectItem Buttons=Form.Items.Add("Buttons",ComponentType.Panel);
				Buttons.Items=new AdvObjectItems();
				//--Search--
				Item=Buttons.Items.Add("Search",ComponentType.HTML,HtmlButtonType.Button);
				Item.Title=new AdvObjectPart(User.Title(Titles.Search));
				Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Ajax);
				Item.AddAttribute(ItemAttribute.Parent,"divSearchObject");
				Item.Action=new ActionResult("/search/");
				Item.Class.Append(PlatformClass.Button);
				Item.Class.Append("sp-btn-search");
				Item.ItemDataIndex=2;
				Item.ItemTabIndex=2;
				//--Export--
				Item=Buttons.Items.Add("Export",ComponentType.HTML,HtmlButtonType.Button);
				Item.Title=new AdvObjectPart(User.Title(Titles.Export));
				Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Destroy);
				Item.AddAttribute(ItemAttribute.Parent,"divSearchObject");
				Item.Action=new ActionResult("/Export/");
				Item.Class.Append(PlatformClass.Button);
				Item.Class.Append("sp-btn-export");
				Item.ItemDataIndex=2;
				Item.ItemTabIndex=2;

				AdvObjectItem Grid=Objects.Items.Add("divSearchObject",ComponentType.Division,HtmlDivisionType.Center);
				Grid.Value=Search(User,RunOption,BaseDetail);
				//Back
				using(AdvObjectItem Links=new AdvObjectItem("PageLinks",ComponentType.List))
				{
					Links.Items=new AdvObjectItems();
					Item=Links.Items.Add("Back",ComponentType.HTML,HtmlButtonType.Submit);
					Item.Action=User.CreateUrl(RunOption,"/admin/studio/");
					Item.Title=new AdvObjectPart(User.Title(Titles.Back));
					Item.Image=User.CreateIcon(RunOption,"/object/back.png");
					Result=UltraPage.ShowPage(User,RunOption,"ObjectControl",BaseUrl,ElementCompiler.Compile(User,RunOption,Objects,RunOption.DrawOption,BaseDetail.GetList()),"Object","","",Links,BaseDetail);
				}
			}
			break;
		}
		return Result;
	}
	/// <summary>
	/// Builds zero, one or two "and" conditions, one for each non-empty ObjectName and ObjectUrl
	/// value; with both empty, the collection is empty. The LIKE text doubles single quotes, so
	/// "a'b" gives ObjectName like '%a''b%', while the second text keeps the raw value.
	/// </summary>
	private static AdvObjectConditions Condition(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		AdvObjectConditions Conditions=new AdvObjectConditions();
		if(!BaseDetail.IsNullOrEmpty("ObjectName"))
			Conditions.Add(new AdvObjectCondition(null,"ObjectName like '%"+BaseDetail.Get("ObjectName").ToString().Replace("'","''")+"%'","ObjectName ="+BaseDetail.Get("ObjectName"),"","","and"));
		if(!BaseDetail.IsNullOrEmpty("ObjectUrl"))
			Conditions.Add(new AdvObjectCondition(null,"ObjectUrl like '%"+BaseDetail.Get("ObjectUrl").ToString().Replace("'","''")+"%'","ObjectUrl="+BaseDetail.Get("ObjectUrl"),"","","and"));
		return Conditions;
	}
	internal static ActionResult Search(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		AdvObjectConditions Conditions=Condition(User,RunOption,BaseDetail);
		// The loaded data is disposed only after ShowGrid returns, so the grid is compiled while
		// the data is still open.
		using(AdvData Items=ObjectHandler.Loads(User,RunOption,Conditions,Code.GetPageIndex(BaseDetail.GetList())))
		{
			return ObjectSearch.ShowGrid(User,RunOption,Items,UltraUrl.Combine(BaseUrl,"/search/"),BaseDetail.GetList());
		}
	}
	/// <summary>
	/// Builds a fixed table of name, title, URL, type, structure and update date, compiles it to
	/// markup and stores it as sheet "Objects" in an .xls file named after the current action. Rows
	/// are loaded with the page index from the request, so the export reads the same page that
	/// Search would.
	/// </summary>
	internal static ActionResult Export(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		AdvObjectConditions Conditions=Condition(User,RunOption,BaseDetail);
		using(AdvObjectItem Grid=new AdvObjectItem("Grid",ComponentType.Table,HtmlTableType.Standard))
		{
			Grid.Data=ObjectHandler.Loads(User,RunOption,Conditions,Code.GetPageIndex(BaseDetail.GetList()));
			Grid.Items=new AdvObjectItems();
			//--Name--
			AdvObjectItem Item=Grid.Items.Add("Name",ComponentType.Cell);
			Item.ItemWidth=170;
			Item.Title=new AdvObjectPart(User.Language.GetString("name"));
			Item.Value=new ActionResult("[ObjectName]");
			//--Title--
			Item=Grid.Items.Add("Title",ComponentType.Cell);
			Item.ItemWidth=170;
			Item.Title=new AdvObjectPart(User.Language.GetString("Title"));
			Item.Value=new ActionResult("[ObjectTitle]");
			//--Url--
			Item=Grid.Items.Add("Url",ComponentType.Cell);
			Item.ItemWidth=170;
			// The URL cell links to each row's ObjectStudio value, while its text shows ObjectUrl.
			Item.Action=User.CreateUrl(RunOption,"[ObjectStudio]");
			Item.Title=new AdvObjectPart(User.Language.GetString("Url"));
			Item.Value=new ActionResult("[ObjectUrl]");
			//--Type--
			Item=Grid.Items.Add("ObjectTypeName",ComponentType.Label);
			Item.Title=new AdvObjectPart(User.Language.GetString("Type"));
			Item.ItemWidth=60;
			//--Structure--
			Item=Grid.Items.Add("ObjectStructure",ComponentType.Label);
			Item.Title=new AdvObjectPart(User.Language.GetString("Structure"));
			Item.ItemWidth=60;
			//--Update--
			Item=Grid.Items.Add("UpdateDate",ComponentType.Label);
			Item.Title=new AdvObjectPart(User.Language.GetString("Update"));
			Item.ItemWidth=60;
			using(AdvExcel Excel=new AdvExcel())
			{
				Excel.Add("Objects",ElementCompiler.Compile(User,RunOption,Grid,RunOption.DrawOption,BaseDetail.GetList()).ToString());
				return Excel.Create(User,RunOption,RunOption.ActionItem.ActAction+".xls");
			}
		}
	}
}

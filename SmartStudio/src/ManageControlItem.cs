/*
 * Lists the ObjectDetails rows of the current program in a paged, searchable grid and wraps the
 * grid in a full page with a Back link. ShowDetails first turns the request's Text, Deleted, Page
 * and OrderBy values into a SQL where clause, a page number and an order column. It then builds a
 * search form, runs one query through Application.Query.ExecSQL and lays out the grid columns.
 * Most columns link to the detail editor, delete or save endpoints for their row. The request
 * values are the only input state; nothing is kept between calls.
 */
using System.Text;
using System.Text.RegularExpressions;
using SmartPlatform;

internal static class ManageControlItem
{
	private static string BaseUrl="/admin/object/control/details/";
	public static ActionResult ShowDetails(AdvUser User,RunOption RunOption,Parameters BaseDetail)
	{
		// Every query starts restricted to details whose ObjectId belongs to an object of the
		// current program. The search and deleted filters below are appended with "and", so they
		// can only narrow this set.
		StringBuilder Conditions=new StringBuilder(" where (ObjectId in(select ObjectId from Objects where ProgramId="+User.Program(RunOption).ProgramId.ToString()+"))");
		//--Search
		if(BaseDetail["Text"]!=null&&BaseDetail["Text"].ToString()!="")
		{
			// Text is split on '+'. Each piece must match at least one of DetailValue,
			// DetailAction, DetailName or DetailTitle, and all pieces must match. Example:
			// "grid+date" appends two and-groups, one for "%grid%" and one for "%date%".
			string[] Words=BaseDetail["Text"].ToString().Split('+');
			for(int Index=0;Index<Words.Length;Index++)
			{
				// Single quotes are doubled and each piece is wrapped as an N'%…%' literal, so
				// "O'Neil" becomes N'%O''Neil%'. An empty piece, as from "a++b", becomes N'%%' and
				// matches any non-null value.
				string NewWord="N'%"+Words[Index].Replace("'","''")+"%'";
				Conditions.Append("and((DetailValue like "+NewWord+")or(DetailAction like "+NewWord+")or(DetailName like "+NewWord+" )or(DetailTitle like "+NewWord+" ))");
			}
		}
		// Only a non-empty Deleted value adds a filter. "true" in any letter case selects
		// Deleted=1, and any other text selects Deleted=0; with no value, both deleted and live
		// rows are listed.
		if(BaseDetail["Deleted"]!=null&&BaseDetail["Deleted"].ToString()!="")
		{
			string DeletedStatus="";
			if(BaseDetail["Deleted"].ToString().ToLower()=="true")
				DeletedStatus="1";
			else
				DeletedStatus="0";
			Conditions.Append("and(Deleted="+DeletedStatus+")");
		}
		// Page stays 0 when absent, and int.TryParse also leaves it at 0 for text that is not a
		// number.
		int Page=0;
		if(BaseDetail["Page"]!=null)
			int.TryParse(BaseDetail["Page"].ToString(),out Page);
		// OrderBy is placed verbatim after "Order By", so it is checked against letters, digits,
		// underscore, space and comma. Anything else, such as "DetailName;" or "Name desc--",
		// falls back to DetailName; "DetailOrder desc, DetailName" passes.
		string OrderField=BaseDetail["OrderBy"]==null?"DetailName":BaseDetail["OrderBy"].ToString();
		if(!Regex.IsMatch(OrderField,"^[A-Za-z0-9_ ,]+$"))
			OrderField="DetailName";
		using(AdvObjectItem Objects=new AdvObjectItem("Page",ComponentType.Division))
		{
			Objects.Items=new AdvObjectItems();

			//--Search--
			AdvObjectItem Form=Objects.Items.Add("Search",ComponentType.Form);
			Form.Items=new AdvObjectItems();
			Form.Action=User.CreateUrl(RunOption,BaseUrl);
			Form.AddAttribute(ItemAttribute.Type,Ultra_Type.Post);
			Form.Class.Append(PlatformClass.ObjectFrame);
			//--Text--
			AdvObjectItem Item=Form.Items.Add("Text",ComponentType.TextBox);
			Item.Title=new AdvObjectPart(User.Language.GetString("Text"));
			Item.AddAttribute(ItemAttribute.Column,"6");
			Item.ItemDataIndex=0;
			Item.ItemTabIndex=0;
			Item.ItemIsCompiled=false;
			//--Deleted--
			Item=Form.Items.Add("Deleted",ComponentType.CheckBox);
			Item.Title=new AdvObjectPart(User.Language.GetString("Deleted"));
			Item.AddAttribute(ItemAttribute.Column,"6");
			Item.ItemTabIndex=1;
			//--Search--
			Item=Form.Items.Add("Search",ComponentType.HTML,HtmlButtonType.Submit);
			Item.Title=new AdvObjectPart(User.Title(Titles.Search));
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Post);
			Item.AddAttribute(ItemAttribute.Parent,"divMain");
			Item.Action=new ActionResult("/search/");
			Item.Class.Append(PlatformClass.Button);
			Item.Class.Append("sp-btn-search");
			Item.ItemDataIndex=2;
			Item.ItemTabIndex=2;

			//--Grid--
			AdvObjectItem Grid=Objects.Items.Add("Grid",ComponentType.Grid);
			Grid.Items=new AdvObjectItems();
			Grid.AddAttribute(ItemAttribute.Allow,true);
			Grid.AddEvent(ItemEvent.Select,"/admin/object/control/details/");
			Grid.AddEvent(ItemEvent.Double,"[DETAIL]EditorType[DATA][DetailOption][/DATA][/DETAIL]");
			// The grid's page size and the SqlPaging page size both come from
			// Application.MaxRowCount, so the page shown and the page fetched use the same row
			// count.
			Grid.AddAttribute(ItemAttribute.Page,Application.MaxRowCount);
			Grid.ItemName="DetailObject";
			using(SqlOption SqlOption=new SqlOption(SqlSource.Grid))
			{
				using(SqlPaging SqlPaging=new SqlPaging(Page,Application.MaxRowCount))
				{
					// DetailCount is computed per row by dbo.GetDetailCount and fills the "Sub
					// Detail" column; the other columns take their names from ObjectDetails fields
					// selected by "*".
					Grid.Data=Application.Query.ExecSQL(User,RunOption,SqlOption,SqlPaging,"Select *,dbo.GetDetailCount(ObjectDetailId) as DetailCount from ObjectDetails "+Conditions+" Order By "+OrderField);
				}
			}
			//--Row--
			Item=Grid.Items.Add("Row",ComponentType.Label);
			Item.Title=new AdvObjectPart(User.Title(Titles.No));
			// Row number column; its value is the [inc(_Index)] expression rather than a stored
			// field.
			Item.Value=new ActionResult("[inc(_Index)]");
			Item.ItemWidth=35;
			//--ObjectId--
			Item=Grid.Items.Add("ObjectId",ComponentType.Label);
			Item.Title=new AdvObjectPart("ObjectId");
			Item.ItemWidth=50;
			//--DetailIsRequired--
			Item=Grid.Items.Add("DetailIsRequired",ComponentType.CheckBox);
			Item.Title=new AdvObjectPart("Required");
			// Changing the checkbox sends only this one flag, with SpecialSave=True, to the detail
			// save endpoint and sends the output to divScript. DetailIsHidden below follows the
			// same pattern.
			Item.AddEvent(ItemEvent.Change,"ShowRun('/admin/object/detail/Save/?SpecialSave=True&ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&DetailIsRequired=[DetailIsRequired]','divScript');return false");
			Item.ItemWidth=35;
			//--DetailIsHidden--
			Item=Grid.Items.Add("DetailIsHidden",ComponentType.CheckBox);
			Item.Title=new AdvObjectPart("Hidden");
			Item.AddEvent(ItemEvent.Change,"ShowRun('/admin/object/detail/Save/?SpecialSave=True&ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]&DetailIsHidden=[DetailIsHidden]','divScript');return false");
			Item.ItemWidth=35;
			//--DetailCount--
			Item=Grid.Items.Add("DetailCount",ComponentType.Label);
			Item.Title=new AdvObjectPart("Sub Detail");
			Item.ItemWidth=35;
			Item.Class.Append(PlatformClass.UserSetting);
			//--DetailName--
			Item=Grid.Items.Add("DetailName",ComponentType.HTML,HtmlButtonType.Submit);
			Item.ItemWidth=150;
			// DetailName, DetailTitle and the Edit column all open the same editor URL, so a click
			// on the name, the title or the edit icon leads to one page.
			Item.Action=User.CreateUrl(RunOption,"/admin/object/detail/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]");
			Item.Title=new AdvObjectPart("[DetailName]");
			Item.Image=User.CreateIcon(RunOption,"/object/");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Submit);
			Item.AddAttribute(ItemAttribute.Width,0.8);
			Item.AddAttribute(ItemAttribute.Height,0.7);
			Item.ItemIsCompiled=false;
			//--DetailTitle--
			Item=Grid.Items.Add("DetailTitle",ComponentType.HTML,HtmlButtonType.Submit);
			Item.ItemWidth=150;
			Item.Action=User.CreateUrl(RunOption,"/admin/object/detail/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]");
			Item.Title=new AdvObjectPart("[DetailTitle]");
			Item.Image=User.CreateIcon(RunOption,"/object/");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Submit);
			Item.AddAttribute(ItemAttribute.Width,0.8);
			Item.AddAttribute(ItemAttribute.Height,0.7);
			Item.ItemIsCompiled=false;
			//--FieldName--
			Item=Grid.Items.Add("FieldName",ComponentType.Label);
			Item.Title=new AdvObjectPart("FieldName");
			Item.ItemWidth=150;
			Item.ItemIsCompiled=false;
			//--DetailType--
			Item=Grid.Items.Add("DetailType",ComponentType.Label);
			Item.Title=new AdvObjectPart("DetailType");
			Item.ItemWidth=50;
			//--FieldType--
			Item=Grid.Items.Add("FieldType",ComponentType.Label);
			Item.Title=new AdvObjectPart("FieldType");
			Item.ItemWidth=50;
			//--EditorType--
			Item=Grid.Items.Add("EditorType",ComponentType.Label);
			Item.Title=new AdvObjectPart(User.Title(Titles.Editor));
			Item.ItemWidth=50;
			//--DetailMatter--
			Item=Grid.Items.Add("DetailMatter",ComponentType.Label);
			Item.Title=new AdvObjectPart("Matter");
			Item.ItemWidth=50;
			//--DetailOrder--
			Item=Grid.Items.Add("DetailOrder",ComponentType.Label);
			Item.Title=new AdvObjectPart("Order");
			Item.ItemWidth=50;
			//--Edit-
			Item=Grid.Items.Add("Edit",ComponentType.HTML,HtmlButtonType.Submit);
			Item.ItemWidth=35;
			Item.Action=User.CreateUrl(RunOption,"/admin/object/detail/edit/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]");
			Item.Title=new AdvObjectPart(User.Language.GetString("Edit"));
			Item.Image=User.CreateIcon(RunOption,"/object/Edit.png");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Submit);
			Item.AddAttribute(ItemAttribute.Width,0.9);
			Item.AddAttribute(ItemAttribute.Height,0.7);
			//--Delete--
			Item=Grid.Items.Add("Delete",ComponentType.HTML,HtmlButtonType.Submit);
			Item.ItemWidth=35;
			Item.Action=User.CreateUrl(RunOption,"/admin/object/detail/delete/?ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]");
			Item.Title=new AdvObjectPart(User.Title(Titles.Delete));
			Item.Image=User.CreateIcon(RunOption,"/object/Delete.png");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Submit);
			Item.AddAttribute(ItemAttribute.Width,0.6);
			Item.AddAttribute(ItemAttribute.Height,0.6);
			//--Up--
			Item=Grid.Items.Add("Up",ComponentType.HTML,HtmlButtonType.Submit);
			Item.ItemWidth=35;
			// Up and Down reuse the SpecialSave path with Order=Up or Order=Down and are typed
			// Ajax, while the other row links are typed Submit.
			Item.Action=User.CreateUrl(RunOption,"/admin/object/detail/Save/?SpecialSave=true&Order=Up&ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]");
			Item.Title=new AdvObjectPart(User.Language.GetString("Up"));
			Item.Image=User.CreateIcon(RunOption,"/object/UpOrder.png");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Ajax);
			//--Down--
			Item=Grid.Items.Add("Down",ComponentType.HTML,HtmlButtonType.Submit);
			Item.ItemWidth=35;
			Item.Action=User.CreateUrl(RunOption,"/admin/object/detail/Save/?SpecialSave=true&Order=Down&ObjectId=[ObjectId]&ObjectDetailId=[ObjectDetailId]");
			Item.Title=new AdvObjectPart(User.Language.GetString("Down"));
			Item.Image=User.CreateIcon(RunOption,"/object/DownOrder.png");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Ajax);
			//--DesignDetail--
			Item=Grid.Items.Add("Detail",ComponentType.HTML,HtmlButtonType.Submit);
			Item.ItemWidth=35;
			// Detail opens the detail list again and passes this row's ObjectDetailId as ParentId.
			Item.Action=User.CreateUrl(RunOption,"/admin/object/detail/?ObjectId=[ObjectId]&ParentId=[ObjectDetailId]");
			Item.Title=new AdvObjectPart(User.Language.GetString("Detail"));
			Item.Image=User.CreateIcon(RunOption,"/object/Detail.png");
			Item.AddAttribute(ItemAttribute.Type,Ultra_Type.Submit);
			Item.AddAttribute(ItemAttribute.Width,0.9);
			Item.AddAttribute(ItemAttribute.Height,0.7);

			//Back
			using(AdvObjectItem Links=new AdvObjectItem("PageLinks",ComponentType.List))
			{
				Links.Items=new AdvObjectItems();
				Item=Links.Items.Add("Back",ComponentType.HTML,HtmlButtonType.Submit);
				Item.Action=User.CreateUrl(RunOption,"/admin/studio/setting/");
				Item.Title=new AdvObjectPart(User.Title(Titles.Back));
				Item.Image=User.CreateIcon(RunOption,"/object/back.png");
				// The compiled grid page and the Links list are both built before ShowPage runs,
				// and both using blocks dispose their trees only after it returns.
				return UltraPage.ShowPage(User,RunOption,"/admin/object/control/Details/","Details",ElementCompiler.Compile(User,RunOption,Objects,RunOption.DrawOption,BaseDetail.GetList()),"","","",Links,BaseDetail);
			}
		}
	}
}

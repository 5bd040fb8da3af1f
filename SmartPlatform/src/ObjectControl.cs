/*
 * Static helpers built around the object held in RunOption.Object. Some look up objects, groups
 * and categories in the Objects and ObjectsInfo tables. Others turn the object's configured menus
 * and filters into toolbar items, HTML lists and tab panels, and CreateData builds and runs the
 * object's data query with paging, an extra filter and a requested order. RunOption is the shared
 * state: it carries the current Object, Paging, ActionItem and Page. BaseDetail holds the request
 * values that conditions and short codes are compiled against. GetActionCache is meant to be asked
 * before an action renders, and SetCache stores the rendered Html afterwards under the same mode
 * and key.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Data;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Collections.Generic;

public static class ObjectControl {

	/// <summary>
	/// Joins Filter to the query's own where clause, the first one outside parentheses, so a
	/// subquery's where is left as it is; a query without one gets " where " + Filter at its end.
	/// </summary>
	internal static string AddFilter(string Sql,string Filter) {
		int iDepth=0;
		for (int i=0;i<Sql.Length;i++) {
			if (Sql[i]=='(') {
				iDepth++;
			} else if (Sql[i]==')') {
				iDepth--;
			} else if (iDepth==0 && string.Compare(Sql,i,"where ",0,6,StringComparison.OrdinalIgnoreCase)==0 && (i==0 || !(char.IsLetterOrDigit(Sql[i-1]) || Sql[i-1]=='_'))) {
				// Example: Sql "select * from T where A=1" with Filter "B=2" gives "select * from
				// T  where B=2 and A=1". The new condition goes first and the old one follows
				// after " and ".
				return Sql.Substring(0,i) + " where " + Filter + " and " + Sql.Substring(i+6);
			}
		}
		return Sql + " where " + Filter;
	}

	/// <summary>
	/// Searches only platform-level rows (ProgramId=0) and returns at most one row, holding just
	/// the object's ObjectType.
	/// </summary>
	public static AdvData GetData(AdvUser User, RunOption RunOption, int ObjectId) {
		using (SqlOption oOption=new SqlOption()) {
			return User.Business(RunOption).Query().ExecSQL(User,RunOption,oOption,"Select top 1 ObjectType from ObjectsInfo where (ObjectId=" + ObjectId + ")and(Deleted=0)and(ProgramId=0)");
		}
	}

	public static AdvData GetData(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
		// ObjectId takes precedence over ObjectName. If neither is in BaseDetail, sQuery stays
		// empty and the lookup is refused below.
		string sQuery="";
		if (BaseDetail["ObjectId"]!=null) {
			sQuery="and(ObjectId=" + BaseDetail["ObjectId"].ToString(FieldType.Integer) + ")";
		} else if (BaseDetail["ObjectName"]!=null) {
			// The quoted name is lowercased and compared with lower(ObjectName), so the name match
			// ignores case.
			sQuery="and(lower(ObjectName)=" + Code.Quote(BaseDetail["ObjectName"].ToString(FieldType.nvarchar),"'").ToLower() + ")";
		}
		if (string.IsNullOrEmpty(sQuery)) {
			// A missing id and name is logged as a warning along with the detail serialised to
			// JSON. The caller gets an empty AdvData, not null.
			Application.Savelog(User,RunOption,LogType.Warning,ResultType.UnKnown,Titles.Access,Messages.ErrorNotEnoughParam,RunOption.SaveToJson(User,BaseDetail));
			return new AdvData();
		}
		if (User.Business(RunOption)!=null) {
			using (SqlOption oOption=new SqlOption()) {
				// Matches rows of the user's current program or platform rows (ProgramId=0),
				// returning at most one.
				return User.Business(RunOption).Query().ExecSQL(User,RunOption,oOption,"Select top 1 ObjectId,ObjectName,ObjectTitle,ObjectType from ObjectsInfo where ((ProgramId=" + User.Program(RunOption).ProgramId + ")or(ProgramId=0))and(Deleted=0)" + sQuery + "");
			}
		} else {
			return new AdvData();
		}
	}

	public static string GetName(AdvUser User, RunOption RunOption, int ObjectId) {
		// Reads from the platform source. A failed query gives an empty string.
		using (SqlOption oOption=new SqlOption(SqlSource.Platform)) {
			SqlResult oResult=User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,oOption,"Select ObjectName from Objects where ObjectId=" + ObjectId,"ObjectName");
			if (oResult.ResultType==ResultType.Success) {
				return oResult.Result.ToString();
			} else {
				return string.Empty;
			}
		}
	}

	public static string GetUrl(AdvUser User, RunOption RunOption, int ObjectId) {
		using (SqlOption oOption=new SqlOption()) {
			// Uses a default SqlOption. A failed query gives an empty string.
			SqlResult oResult=User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,oOption,"Select ObjectUrl from Objects where ObjectId=" + ObjectId,"ObjectUrl");
			if (oResult.ResultType==ResultType.Success) {
				return oResult.Result.ToString();
			} else {
				return string.Empty;
			}
		}
	}

	/// <summary>
	/// Searches only rows with ProgramId 0 or -1. Message is Success only when the scalar parses as
	/// an int. Every other outcome returns 0: a query failure, a non-numeric result, a missing
	/// business or an empty ObjectName. Message then carries the reason.
	/// </summary>
	public static int GetId(AdvUser User, RunOption RunOption, int ProgramId, string ObjectName, out ActionMessage Message) {
		if (User.Business(RunOption)!=null && !string.IsNullOrEmpty(ObjectName)) {
			using (AdvSql oSql=new AdvSql("Objects")) {
				oSql.Output="ObjectId";
				oSql.AppendQuery("(ProgramId in (0,-1))","and");
				oSql.Append("ObjectName",ObjectName,FieldType.nvarchar);
				oSql.Append("Deleted",false,FieldType.Boolean);
				SqlResult oResult=User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,oSql.SqlOption,oSql.Create(),"ObjectId");
				if (oResult.ResultType==ResultType.Success && int.TryParse(oResult.ToString(),out int iResult)) {
					Message=new ActionMessage(ResultType.Success);
					return iResult;
				} else {
					Message=new ActionMessage(oResult.ResultType,oResult.Message,oResult.ResultMessage);
				}
			}
		} else {
			Message=new ActionMessage(ResultType.Error,Messages.ErrorFindBusiness,"");
		}
		return 0;
	}

	public static AdvData GetObjectGroups(AdvUser User, RunOption RunOption, string ProgramId) {
		string sQuery="";
		// An empty ProgramId returns groups of every program. A non-numeric one leaves iProgramId
		// at 0; for example "abc" filters on ProgramId=0.
		if (!string.IsNullOrEmpty(ProgramId)) {
			int.TryParse(ProgramId,out int iProgramId);
			sQuery="and(ProgramId=" + iProgramId + ")";
		}
		using (SqlOption oOption=new SqlOption()) {
			return Application.Query.ExecSQL(User,RunOption,oOption,"select * from ObjectGroups where (Deleted=0)" + sQuery + " order by GroupOrder");
		}
	}

	public static AdvData GetObjectCategories(AdvUser User, RunOption RunOption, string ProgramId) {
		string sQuery="";
		// Same ProgramId handling as GetObjectGroups: empty means all programs, and a non-numeric
		// value becomes 0. Rows come back ordered by CategoryOrder.
		if (!string.IsNullOrEmpty(ProgramId)) {
			int.TryParse(ProgramId,out int iProgramId);
			sQuery="and(ProgramId=" + iProgramId + ")";
		}
		using (SqlOption oOption=new SqlOption()) {
			return Application.Query.ExecSQL(User,RunOption,oOption,"select * from ObjectCategories where (Deleted=0)" + sQuery + " order by CategoryOrder");
		}
	}

	/// <summary>
	/// Builds the "PageLinks" toolbar from the object's menus. A menu whose MenuVisible is empty is
	/// always shown; otherwise its condition is evaluated against BaseDetail. Items is created only
	/// when the first visible menu is reached, so a toolbar with no visible menus keeps Items null.
	/// </summary>
	public static AdvObjectItem CreateObjectMenu(AdvUser User, RunOption RunOption, DetailList BaseDetail, int[] MenuTypes) {
		AdvObjectItem oItems=new AdvObjectItem("PageLinks",ComponentType.Toolbar);
		bool blnVisible;
		if (RunOption.Object!=null && RunOption.Object.Menus!=null && RunOption.Object.Menus.Count>0) {
			foreach (AdvObjectMenu oItem in RunOption.Object.Menus) {
				blnVisible=true;
				if (!string.IsNullOrEmpty(oItem.MenuVisible)) {
					blnVisible=ConditionCompiler.Parser(User,RunOption,oItem.MenuVisible.Trim(),null,BaseDetail);
				}
				if (blnVisible) {
					if (oItems.Items==null) {
						oItems.Items=new AdvObjectItems();
					}
					string sImage="";
					if (!string.IsNullOrEmpty(oItem.MenuIcon)) {
						sImage=oItem.MenuIcon;
					}
					sImage=Application.DefaultIcon(User,RunOption,sImage,oItem.MenuName,"");
					// MenuValue is compiled as short codes against BaseDetail before it is used as
					// a custom value, an Ultra script or an action.
					string sValue=ShortCodes.Compile(User,RunOption,oItem.MenuValue,null,BaseDetail);
					// Custom menus become a custom component holding only the compiled value and
					// the icon. No title or attributes are added.
					if (oItem.MenuKind==AdvObjectMenuKind.Custom) {
						AdvObjectItem oItem1=oItems.Items.Add(oItem.MenuName,ComponentType.Custom);
						oItem1.Value=new ActionResult(sValue);
						oItem1.Image=new AdvObjectImage(sImage);
					} else {
						string sTitle=oItem.MenuTitle;
						// A title containing both '[' and ']' is compiled as short codes.
						// Otherwise a language title is translated for the user, and any other
						// text is used as written. The same rule is repeated for filter titles
						// below.
						if (sTitle.Contains('[') && sTitle.Contains(']')) {
							sTitle=ShortCodes.Compile(User,RunOption,sTitle,null,BaseDetail);
						} else if (Code.IsLanguageTitle(sTitle)) {
							sTitle=User.Language.GetString(sTitle);
						}
						AdvObjectItem oItem1=oItems.Items.Add(oItem.ObjectMenuId,oItem.MenuName);
						oItem1.ElementId=(int)ComponentType.Menu;
						oItem1.Title=new AdvObjectPart(sTitle);
						oItem1.Image=new AdvObjectImage(sImage);
						oItem1.AddAttribute(ItemAttribute.Type,HtmlMenuType.PopDownButton);
						// A value not starting with "/" but containing parentheses is treated as
						// an Ultra script, for example "Open(3)". Anything else, such as
						// "/platform/x", becomes a plain action.
						if (!sValue.StartsWith("/") && sValue.Contains("(") && sValue.Contains(")")) {
							oItem1.Ultra=new HtmlUltra(sValue.Trim());
						} else {
							oItem1.Action=new ActionResult(sValue.Trim());
						}
						// An explicit Ultra_Type attribute wins. Without one, only MainDialog and
						// TopDialog menus are opened as dialogs.
						if (oItem.CheckAttribute(ItemAttribute.Ultra_Type)) {
							oItem1.AddAttribute(ItemAttribute.Ultra_Type,oItem.GetAttribute(User,RunOption,ItemAttribute.Ultra_Type,null,BaseDetail));
						} else {
							if (oItem.MenuType==AdvObjectMenuType.MainDialog || oItem.MenuType==AdvObjectMenuType.TopDialog) {
								oItem1.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Dialog.ToString());
							}
						}
						// The width, height, target, success and error attributes are copied only
						// when the menu defines them. Each is evaluated against BaseDetail.
						if (oItem.CheckAttribute(ItemAttribute.Ultra_Width)) {
							oItem1.AddAttribute(ItemAttribute.Ultra_Width,oItem.GetAttribute(User,RunOption,ItemAttribute.Ultra_Width,null,BaseDetail));
						}
						if (oItem.CheckAttribute(ItemAttribute.Ultra_Height)) {
							oItem1.AddAttribute(ItemAttribute.Ultra_Height,oItem.GetAttribute(User,RunOption,ItemAttribute.Ultra_Height,null,BaseDetail));
						}
						if (oItem.CheckAttribute(ItemAttribute.Ultra_Target)) {
							oItem1.AddAttribute(ItemAttribute.Ultra_Target,oItem.GetAttribute(User,RunOption,ItemAttribute.Ultra_Target,null,BaseDetail));
						}
						if (oItem.CheckAttribute(ItemAttribute.Ultra_Success)) {
							oItem1.AddAttribute(ItemAttribute.Ultra_Success,oItem.GetAttribute(User,RunOption,ItemAttribute.Ultra_Success,null,BaseDetail));
						}
						if (oItem.CheckAttribute(ItemAttribute.Ultra_Error)) {
							oItem1.AddAttribute(ItemAttribute.Ultra_Error,oItem.GetAttribute(User,RunOption,ItemAttribute.Ultra_Error,null,BaseDetail));
						}
					}
				}
			}
		}
		return oItems;
	}

	/// <summary>
	/// Returns an empty string when the object has no filters. With filters but none of the
	/// requested FilterType, it returns "&lt;ul&gt;&lt;/ul&gt;".
	/// </summary>
	public static string CreateFilter(AdvUser User, RunOption RunOption, string SearchOption, FilterType FilterType, DetailList BaseDetail) {
		if (RunOption.Object.Filters!=null) {
			// Links post to the object's ObjectUrl when set, otherwise to "/platform/" +
			// ObjectName. "/filter/" is added to either.
			string sUrl="/platform/" + RunOption.Object.ObjectName;
			if (!string.IsNullOrEmpty(RunOption.Object.ObjectUrl)) {
				sUrl=RunOption.Object.ObjectUrl;
			}
			using (ActionResult oHtml=new ActionResult("<ul>")) {
				foreach (AdvObjectFilter oFilter in RunOption.Object.Filters) {
					if (oFilter.FilterType==FilterType) {
						string sImg="";
						if (!string.IsNullOrEmpty(oFilter.FilterImg)) {
							sImg=oFilter.FilterImg;
						}
						sImg=Application.DefaultIcon(User,RunOption,sImg,oFilter.FilterImg,"");
						string sTitle=oFilter.FilterTitle;
						if (sTitle.Contains('[') && sTitle.Contains(']')) {
							sTitle=ShortCodes.Compile(User,RunOption,sTitle,null,BaseDetail);
						} else if (Code.IsLanguageTitle(sTitle)) {
							sTitle=User.Language.GetString(sTitle);
						}
						using (HtmlUltra oUltra=new HtmlUltra(Ultra_Model.Ultra,Ultra_Type.Page,JavaScript.SectionMain,"ObjectFilterId=" + oFilter.ObjectFilterId.ToString()+"",0,0)) {
							oUltra.Action=sUrl + "/filter/";
							oUltra.Create(User,RunOption,RunOption.DrawOption,null,BaseDetail);
							// Each link carries only its ObjectFilterId in the Ultra parameters.
							// The href does nothing by itself, so the click is handled through the
							// Ultra attributes.
							oHtml.Append("<li><a href=\"javascript:void(0);\" " + oUltra.Create(User,RunOption,RunOption.DrawOption,null,BaseDetail) + ">" + sTitle + "</a></li>");
						}
					}
				}
				oHtml.Append("</ul>");
				return oHtml.ToString();
			}
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// Draws a div.sp-tab holding a header div with one div.sp-tab-item per filter of the requested
	/// type. With no filters at all it returns a bare Success result and no HTML.
	/// </summary>
	public static ActionResult CreateTagView(AdvUser User, RunOption RunOption, FilterType FilterType, DetailList BaseDetail) {
		if (RunOption.Object.Filters!=null && RunOption.Object.Filters.Count>0) {
			string sUrl="/platform/" + RunOption.Object.ObjectName;
			if (!string.IsNullOrEmpty(RunOption.Object.ObjectUrl)) {
				sUrl=RunOption.Object.ObjectUrl;
			}
			using (AdvObjectItem oItem=new AdvObjectItem("Item",ComponentType.Page)) {
				using (HtmlTag oPanel=new HtmlTag(oItem.Id.ToString(),"div","")) {
					oPanel.Class.Append("sp-tab");
					HtmlTag oTag1=oPanel.Add(oItem.Id.ToString(),"div");
					oTag1.Class.Append("sp-tab-header");
					foreach (AdvObjectFilter oFilter in RunOption.Object.Filters) {
						if (oFilter.FilterType==FilterType) {
							string sImage="";
							if (!string.IsNullOrEmpty(oFilter.FilterImg)) {
								sImage=oFilter.FilterImg;
							}
							sImage=Application.DefaultIcon(User,RunOption,sImage,oFilter.FilterName,"");
							string sTitle=oFilter.FilterTitle;
							if (sTitle.Contains('[') && sTitle.Contains(']')) {
								sTitle=ShortCodes.Compile(User,RunOption,sTitle,null,BaseDetail);
							} else if (Code.IsLanguageTitle(sTitle)) {
								sTitle=User.Language.GetString(sTitle);
							}
							string sTabActive="";
							JsonItem oData=RunOption.SelectDetail("ObjectFilterId",null,BaseDetail);
							// The tab whose ObjectFilterId equals the request's ObjectFilterId,
							// compared as strings, is marked sp-tab-active.
							if (oData!=null && oData.ToString()==oFilter.ObjectFilterId.ToString()) {
								sTabActive+=" sp-tab-active";
							}
							// The condition's filter URL has '?' replaced by '&' so it continues
							// the ObjectFilterId parameter. For example, "?a=1" with filter 5
							// gives "ObjectFilterId=5&a=1".
							using (HtmlUltra oUltra=new HtmlUltra(Ultra_Model.Ultra,Ultra_Type.Page,JavaScript.SectionMain,"ObjectFilterId=" + oFilter.ObjectFilterId + RunOption.Object.Condition.FilterUrl(true).Replace("?","&"),0,0)) {
								oUltra.Action=sUrl + "/filter/";
								HtmlTag oTag=oTag1.Add(oItem.Id.ToString(),"div");
								oTag.Class.Append("sp-tab-item");
								oTag.Class.Append(sTabActive);
								oTag.AddAttribute("href",JavaScript.Void());
								oTag.Ultra=oUltra.Create(User,RunOption,RunOption.DrawOption,null,BaseDetail);
								oTag.InnerHtml.Append(sTitle);
							}
						}
					}
					return new ActionResult(oPanel.Draw(User,RunOption,RunOption.DrawOption,null,BaseDetail));
				}
			}
		} else {
			return new ActionResult(ResultType.Success);
		}
	}

	/// <summary>
	/// Draws one anchor with a no-op href whose text is the user's title for Titles.New. No handler
	/// is attached here.
	/// </summary>
	public static ActionResult CreateFavorite(AdvUser User, RunOption RunOption, string SearchOption, DetailList BaseDetail) {
		using (AdvObjectItem oItem=new AdvObjectItem("Item",ComponentType.LinkLabel)) {
			using (HtmlTag oTag=new HtmlTag(oItem.Id.ToString(),"a","")) {
				oTag.AddAttribute("href","javascript:void(0);");
				oTag.InnerHtml.Append(User.Title(Titles.New));
				return new ActionResult(oTag.Draw(User,RunOption,RunOption.DrawOption,null,BaseDetail));
			}
		}
	}

    public static ActionResult ShowFilter(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
		// BaseDetail is changed in place: ReportId and ReportName are added, and ObjectId and Act
		// are removed. The nested page therefore sees the report identity instead of the object's
		// own keys.
		BaseDetail.Add("ReportId",RunOption.ActionItem.GetActionId(User,RunOption,out ActionMessage oMsg).ToString());
		BaseDetail.Add("ReportName",RunOption.Object.ObjectName);
		BaseDetail.Remove("ObjectId");
		BaseDetail.Remove("Act");
		if (RunOption.Object!=null  && RunOption.CheckAttribute(ObjectAttribute._Filter)) {
			// Falls back to Code.UserProgram when the user has no current program.
			int iProgramId=Code.UserProgram;
			if (User.Program(RunOption)!=null) {
				iProgramId=User.Program(RunOption).ProgramId;
			}
			string sUrl=RunOption.GetAttribute(ObjectAttribute._Filter);
			// The filter page named by the object's _Filter attribute runs as a page inside a
			// nested RunOption, which is disposed once its result is returned.
			using (RunOption oRun=new RunOption(RunOption,iProgramId,sUrl,ActType.Page,RunOption.Variable)) {
				return Application.Run(User,oRun,sUrl,BaseDetail);
			}
		} else {
			// Without a _Filter attribute an error note is shown instead.
			return UltraPage.ShowNote(User,RunOption,ResultType.Error,Titles.Filter,Messages.ErrorFindFilter,Suggestions.TryAgain);
		}
	}

    public static AdvData CreateData(AdvUser User, RunOption RunOption, string QueryStr, int PagingCount, AdvDataRow DataRow, DetailList BaseDetail) {
		int iPageIndex=0;
		// The "Page" detail becomes the page index; a missing or non-numeric value leaves 0.
		JsonItem oData=RunOption.SelectDetail("Page",DataRow,BaseDetail);
		if (oData!=null) {
            int.TryParse(oData.ToString(), out iPageIndex);
        }
		using (SqlOption oOption=new SqlOption()) {
			// RunOption.Paging is replaced here, and the same SqlPaging is disposed when the
			// method returns.
			using (SqlPaging oPaging=RunOption.Paging=new SqlPaging(iPageIndex,PagingCount)) {
				// ObjectQuery is compiled against DataRow and BaseDetail before any of the checks
				// below, so short codes are already expanded.
				ActionResult oSql=UltraCompiler.CompileUltra(User,RunOption,null,null,RunOption.Object.ObjectQuery.Trim(),DataRow,BaseDetail);
				int iObjectSourceId=Code.UserProgram;
				if (RunOption.Object!=null) {
					iObjectSourceId=RunOption.Object.QuerySource;
				}
				// Text wrapped in [SQL]...[/SQL] is run as it stands. QueryStr, the requested
				// order and the object's QuerySource are not applied on this path.
				if (oSql.Contains("[SQL]") && oSql.Contains("[/SQL]")) {
					oSql=new ActionResult(Code.GetTagBetween(oSql.ToString(),"[SQL]","[/SQL]"));
                    if (RunOption.Object.IsPaging) {
                        return UltraData.Compile(User,RunOption,oOption,RunOption.Paging,oSql.ToString(),DataRow,BaseDetail);
                    } else {
                        return UltraData.Compile(User,RunOption,oOption,oSql.ToString(),DataRow,BaseDetail);
                    }
                } else {
					string sOrder="";
					// The "OrderBy" detail selects the sort: a leading '-' means descending. It is
					// accepted only if it is made of word characters, dots, brackets and commas.
					// For example, "-Name" gives " Order by Name desc", while "Name;x" fails the
					// pattern and no order is applied.
					JsonItem oData1=RunOption.SelectDetail("OrderBy",DataRow,BaseDetail);
					if (oData1!=null) {
						string sOrderBy=oData1.ToString().TrimStart('-');
						if (Regex.IsMatch(sOrderBy,@"^[\w\.\[\],]+$")) {
							if (oData1.ToString().StartsWith("-")) {
								sOrder=" Order by " + sOrderBy + " desc";
							} else {
								sOrder=" Order by " + sOrderBy + "";
							}
						}
					}

					// Returns null when the compiled query is empty or the user has no program for
					// the object's QuerySource.
					if (!oSql.IsNullOrEmpty() && User.Program(RunOption,iObjectSourceId)!=null) {
						// Queries containing "exec " run unchanged on the source program. QueryStr
						// and the requested order are skipped.
						if (oSql.Contains("exec ")==true) {
							if (!oSql.IsNullOrEmpty()) {
								if (RunOption.Object.IsPaging) {
									oOption.ProgramId=iObjectSourceId;
									return UltraData.Compile(User,RunOption,oOption,RunOption.Paging,oSql.ToString(),DataRow,BaseDetail);
								} else {
									oOption.ProgramId=iObjectSourceId;
									return UltraData.Compile(User,RunOption,oOption,oSql.ToString(),DataRow,BaseDetail);
								}
							} else {
								return null;
							}
						} else {
							if (!oSql.IsNullOrEmpty()) {
								if (!string.IsNullOrEmpty(QueryStr)) {
									// QueryStr is joined into the query's top-level where through
									// AddFilter.
									oSql=new ActionResult(AddFilter(oSql.ToString(),QueryStr));
								}
								// The requested order only replaces an order by that is already
								// there. Everything from the last "order by" onward is cut, so
								// "select * from T order by Id" with "-Name" ends in "Order by
								// Name desc". A query with no order by is left unsorted by this
								// request.
								if (!string.IsNullOrEmpty(sOrder) && oSql.Contains("order by",StringComparison.OrdinalIgnoreCase)) {
									oSql=new ActionResult(oSql.ToString().Substring(0,oSql.ToString().LastIndexOf("order by",StringComparison.OrdinalIgnoreCase)) + " " + sOrder);
								}
								oOption.ProgramId=iObjectSourceId;
                                if (RunOption.Object.IsPaging) {
                                    return UltraData.Compile(User,RunOption,oOption,RunOption.Paging,oSql.ToString(),DataRow,BaseDetail);
                                } else {
                                    return UltraData.Compile(User,RunOption,oOption,oSql.ToString(),DataRow,BaseDetail);
                                }
                            } else {
								return null;
							}
						}
					} else {
						return null;
					}
				}
			}
		}
	}

	public static string RunActionType(AdvUser User, RunOption RunOption, string[] BaseAction, DetailList BaseDetail, bool Checked) {
		// When the page has a path and the object defines OnSmartUrl, that option runs first with
		// ReplaceDetail set, so it can change BaseDetail before the action type is read.
		if (!string.IsNullOrEmpty(RunOption.Page.Path(RunOption)) && ObjectControl.CheckOption(RunOption,ObjectEvent.OnSmartUrl)) {
			ObjectControl.RunAction(User,RunOption,ObjectEvent.OnSmartUrl,BaseDetail,true);
		}
		// An action type already set on RunOption wins over the one derived from the URL.
		if (!string.IsNullOrEmpty(RunOption.ActionType)) {
			return RunOption.ActionType;
		}
		if (RunOption.Object!=null) {
			string sActionType=Code.GetActionType(User,RunOption,BaseDetail,RunOption.Object.GetObjectUrl(RunOption,false));
			// When Checked is set, a derived type is kept only in three cases: the object has an
			// option of that name, the type is "platform" or "setting", or it appears in
			// BaseAction. BaseAction is compared with the lowercased type, so its entries must be
			// lowercase. Any other type becomes an empty string.
			if (Checked && !string.IsNullOrEmpty(sActionType)) {
				if (ObjectControl.CheckOption(RunOption,sActionType)) {
					return sActionType;
				} else if (Array.IndexOf(new string[] { "platform","setting" },sActionType.ToLower())!=-1)  {
					return sActionType;
				} else if (BaseAction!=null && Array.IndexOf(BaseAction,sActionType.ToLower())!=-1) {
					return sActionType;
				} else {
					return string.Empty;
				}
			} else {
				return sActionType;
			}
		} else {
			return string.Empty;
		}
	}

	/// <summary>
	/// The memory modes read the item stored on ActionItem. Full_Memory returns it as it is;
	/// Hour_Memory returns it only while it is under an hour old, and otherwise falls through to
	/// the key lookup.
	/// </summary>
	public static CacheItem GetActionCache(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
		switch (RunOption.ActionItem.ActionCache) {
		case ActionCache.Full_Memory: {
			return RunOption.ActionItem.Cache;
		}
		case ActionCache.Hour_Memory: {
			if ((DateTime.Now-RunOption.ActionItem.Cache.Date).TotalHours<1) {
				return RunOption.ActionItem.Cache;
			}
			break;
		}
		}
		// The other modes key the cache by the page path and query. An empty key means nothing can
		// be cached and gives null.
		string sKey=RunOption.Page.PathAndQuery(RunOption,BaseDetail);
		if (string.IsNullOrEmpty(sKey)) {
			return null;
		}
		switch (RunOption.ActionItem.ActionCache) {
		case ActionCache.Full_DataBase: {
			if (Application.Cache.Contain(sKey)) {
				return Application.Cache[sKey];
			}
			// Full_DataBase falls back to the database when the in-memory application cache
			// misses. Full_Cache and Hour_Cache only check the application cache.
			return Application.Cache.GetFormDatabase(sKey);
		}
		case ActionCache.Full_Cache: {
			if (Application.Cache.Contain(sKey)) {
				return Application.Cache[sKey];
			}
			break;
		}
		case ActionCache.Hour_Cache: {
			if (Application.Cache.Contain(sKey)) {
				return Application.Cache[sKey];
			}
			break;
		}
		}
		return null;
	}

	public static ActionResult SetCache(AdvUser User, RunOption RunOption, ActionResult Html, DetailList BaseDetail) {
		// Only an Ok run with non-empty Html is stored. Html is always returned unchanged, so
		// callers can wrap their return value with this call.
		if (RunOption.RunStatus==RunStatus.Ok && !Html.IsNullOrEmpty()) {
			switch (RunOption.ActionItem.ActionCache) {
			case ActionCache.Full_Memory:
			case ActionCache.Hour_Memory: {
				RunOption.ActionItem.Cache=new CacheItem(RunOption,RunOption.Page.Header,Html);
				break;
			}
			case ActionCache.Full_DataBase:
			case ActionCache.Full_Cache:
			case ActionCache.Hour_Cache: {
				// Uses the same path-and-query key as GetActionCache. With an empty key nothing is
				// written to the application cache.
				string sKey=RunOption.Page.PathAndQuery(RunOption,BaseDetail);
				if (!string.IsNullOrEmpty(sKey)) {
					Application.Cache.AddReplace(RunOption,RunOption.Page.Header,sKey,Html);
				}
				break;
			}
			}
			// The size and count counters are updated after the switch for every Ok, non-empty
			// Html, whatever the cache mode.
			Application.CachingSize+=Html.Length;
			Application.CachingCount+=1;
		}
		return Html;
	}

	public static bool CheckOption(RunOption RunOption, ObjectEvent OptionName) {
		return CheckOption(RunOption,OptionName.ToString());
	}

	/// <summary>
	/// An option counts only if it exists and has either a non-empty value or a structure other
	/// than None.
	/// </summary>
	public static bool CheckOption(RunOption RunOption, string OptionName) {
		if (RunOption.Object!=null && RunOption.Object.Options!=null) {
			AdvObjectOption oOption=RunOption.Object.Options[OptionName.ToString()];
			return (oOption!=null)&&(!string.IsNullOrEmpty(oOption.ToString()) || oOption.OptionStructure!=ObjectOptionStructure.None);
		} else {
			return false;
		}
	}

	/// <summary>
	/// Only checks that every named option exists, not their content. An empty array gives true
	/// when the object has options.
	/// </summary>
	public static bool CheckOption(RunOption RunOption, string[] OptionNames) {
		if (RunOption.Object!=null && RunOption.Object.Options!=null) {
			for (int i=0;i<OptionNames.Length;i++) {
				if (RunOption.Object.Options[OptionNames[i]]==null) {
					return false;
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both overloads pass the object's options to ObjectCompiler.RunObjectAction. ReplaceDetail is
	/// forwarded as given, so RunOption.Object must not be null.
	/// </summary>
	public static ActionResult RunAction(AdvUser User, RunOption RunOption, ObjectEvent ActionName, DetailList BaseDetail, bool ReplaceDetail=false) {
		return ObjectCompiler.RunObjectAction(User,RunOption,RunOption.Object.Options,ActionName.ToString(),null,BaseDetail,ReplaceDetail,false);
	}

	public static ActionResult RunAction(AdvUser User, RunOption RunOption, string ActionName, DetailList BaseDetail, bool ReplaceDetail=false) {
		return ObjectCompiler.RunObjectAction(User,RunOption,RunOption.Object.Options,ActionName,null,BaseDetail,ReplaceDetail,false);
	}

	public static ActionResult ShowAlert(AdvUser User, RunOption RunOption, DetailList BaseDetail) {
		// OnAlert runs only when CheckOption accepts it; otherwise the result is a plain Success
		// with no output.
		if (CheckOption(RunOption,ObjectEvent.OnAlert)) {
			return ObjectCompiler.RunObjectAction(User,RunOption,RunOption.Object.Options,ObjectEvent.OnAlert,null,BaseDetail,false,false);
		} else {
			return new ActionResult(ResultType.Success);
		}
	}

	/// <summary>
	/// Runs Sql on the user's business query and writes one option per row, using the ValueName and
	/// TitleName columns. EmptyOption adds a blank option with value "0" first.
	/// </summary>
	public static string CreateSelectInput(AdvUser User, RunOption RunOption, string Sql, string ValueName, string TitleName, String SelName, String SelValue, bool EmptyOption) {
		using (ActionResult sHTML=new ActionResult("<select id=\"" + SelName + "\">")) {
			using (SqlOption oOption=new SqlOption()) {
				using (AdvData oData=User.Business(RunOption).Query().ExecSQL(User,RunOption,oOption,Sql)) {
					if (EmptyOption) {
						sHTML.Append("<option value=\"0\"></option>");
					}
					while (oData.Read()) {
						// An option is marked selected only when its value's string form exactly
						// equals SelValue.
						if ((oData[ValueName].ToString())==SelValue) {
							sHTML.Append("<option value=\"" + oData[ValueName] + "\" selected=\"True\">" + oData[TitleName] + "</option>");
						} else {
							sHTML.Append("<option value=\"" + oData[ValueName] + "\">" + oData[TitleName] + "</option>");
						}
					}
				}
			}
			sHTML.Append("</select>");
			return sHTML.ToString();
		}
	}

	/// <summary>
	/// Matches both ObjectCode and ObjectName among non-deleted objects. A Success result that does
	/// not parse returns 0 with a Success message, so 0 has to be checked apart from Message.
	/// </summary>
	internal static int GetByCode(AdvUser User, RunOption RunOption, string ObjectCode, string ObjectName, out ActionMessage Message) {
		if (User.Business(RunOption)!=null && !string.IsNullOrEmpty(ObjectCode)) {
			using (AdvSql oSql=new AdvSql("Objects")) {
				oSql.Output="ObjectId";
				oSql.Append("ObjectCode",ObjectCode,FieldType.nvarchar);
				oSql.Append("ObjectName",ObjectName,FieldType.nvarchar);
				oSql.Append("Deleted",false,FieldType.Boolean);
				SqlResult oResult=User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,oSql.SqlOption,oSql.Create(),"ObjectId");
				if (oResult.ResultType==ResultType.Success) {
					if (int.TryParse(oResult.ToString(),out int iResult)) {
						Message=new ActionMessage(ResultType.Success);
						return iResult;
					} else {
						Message=new ActionMessage(ResultType.Success);
						return 0;
					}
				} else {
					Message=new ActionMessage(oResult.ResultType,oResult.Message,oResult.ResultMessage);
					return 0;
				}
			}
		} else {
			Message=new ActionMessage(ResultType.Error,Messages.ErrorFindBusiness,"");
			return 0;
		}
	}

	/// <summary>
	/// Same as the overload above but matches on ObjectCode alone. It returns 0 in every case
	/// without a usable id.
	/// </summary>
	internal static int GetByCode(AdvUser User, RunOption RunOption, string ObjectCode, out ActionMessage Message) {
		if (User.Business(RunOption)!=null && !string.IsNullOrEmpty(ObjectCode)) {
			using (AdvSql oSql=new AdvSql("Objects")) {
				oSql.Output="ObjectId";
				oSql.Append("ObjectCode",ObjectCode,FieldType.nvarchar);
				oSql.Append("Deleted",false,FieldType.Boolean);
				SqlResult oResult=User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,oSql.SqlOption,oSql.Create(),"ObjectId");
				if (oResult.ResultType==ResultType.Success) {
					if (int.TryParse(oResult.ToString(),out int iResult)) {
						Message=new ActionMessage(ResultType.Success);
						return iResult;
					} else {
						Message=new ActionMessage(ResultType.Success);
						return 0;
					}
				} else {
					Message=new ActionMessage(oResult.ResultType,oResult.Message,oResult.ResultMessage);
					return 0;
				}
			}
		} else {
			Message=new ActionMessage(ResultType.Error,Messages.ErrorFindBusiness,"");
			return 0;
		}
	}

	/// <summary>
	/// Opens a full object through AdvObjectControl.Open for every listed row, one call per row.
	/// Rows whose ObjectId does not parse are skipped.
	/// </summary>
	public static AdvObjects Load(AdvUser User, RunOption RunOption, int ProgramId) {
		using (AdvSql oSql=new AdvSql("ObjectsInfo")) {
			oSql.SqlOption.MaxCount=-1;
			oSql.Output="ObjectId,ObjectName,ObjectTitle,ObjectGroup as ParentId";
			oSql.Append("ProgramId",ProgramId,FieldType.Integer,"=");
			// Only non-deleted objects with ObjectType above 0 and ObjectBase 0 are listed,
			// ordered by title.
			oSql.AppendQuery("(ObjectType>0)and(ObjectBase=0)and(Deleted=0)","and");
			oSql.OrderBy="ObjectTitle";
			using (AdvData oData=Application.Query.ExecSQL(User,RunOption,oSql.SqlOption,oSql.Create())) {
				AdvObjects oObjects=new AdvObjects();
				while (oData.Read()) {
                    if (int.TryParse(oData["ObjectId"].ToString(), out int iObjectId)){
						oObjects.Add(AdvObjectControl.Open(User,RunOption,iObjectId));
					}
				}
				return oObjects;
			}
		}
	}

	/// <summary>
	/// Returns the raw rows instead of opened objects. ObjectGroup is aliased as ParentId, and an
	/// objectGroupId of 0 or less lists every group.
	/// </summary>
	public static AdvData Load(AdvUser User, RunOption RunOption, int ProgramId ,int objectGroupId) {
		using (AdvSql oSql=new AdvSql("ObjectsInfo")) {
			oSql.SqlOption.MaxCount=-1;
			oSql.Output="ObjectId,ObjectName,ObjectTitle,ObjectGroup as ParentId";
			oSql.Append("ProgramId",ProgramId,FieldType.Integer,"=");
			if (objectGroupId>0) {
				oSql.Append("ObjectGroup",objectGroupId,FieldType.Integer,"=");
			}
			oSql.AppendQuery("(ObjectType>0)and(ObjectBase=0)and(Deleted=0)","and");
			oSql.OrderBy="ObjectTitle";
			return Application.Query.ExecSQL(User,RunOption,oSql.SqlOption,oSql.Create());
		}
	}

	/// <summary>
	/// Returns every column of the object's non-deleted row, or no rows if none match.
	/// </summary>
	public static AdvData LoadObject(AdvUser User, RunOption RunOption, int ObjectId) {
		using (AdvSql oSql=new AdvSql("ObjectsInfo")) {
			oSql.Output="*";
			oSql.Append("ObjectId",ObjectId,FieldType.Integer,"=");
			oSql.Append("deleted",false,FieldType.Boolean);
			return Application.Query.ExecSQL(User,RunOption,oSql.SqlOption,oSql.Create());
		}
	}

	internal static string GetCode(AdvUser User, RunOption RunOption, int ObjectId) {
		// Gives an empty string when the user has no business or the lookup does not succeed.
		if (User.Business(RunOption)!=null) {
			using (AdvSql oSql=new AdvSql("Objects")) {
				oSql.Output="ObjectCode";
				oSql.Append("ObjectId",ObjectId,FieldType.Integer,"=");
				oSql.Append("Deleted",false,FieldType.Boolean);
				SqlResult oResult=User.Business(RunOption).Query().ExecSQLScaler(User,RunOption,oSql.SqlOption,oSql.Create(),"ObjectCode");
				if (oResult.ResultType==ResultType.Success) {
					return oResult.ToString();
				} else {
					return string.Empty;
				}
			}
		} else {
			return string.Empty;
		}
	}

}

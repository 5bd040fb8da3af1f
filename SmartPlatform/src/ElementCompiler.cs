/*
 * Turns configured object items into rendered output. It looks each item's element up by ElementId
 * and hands it to the matching entry point: form, page, report, list, skeleton, design, app,
 * event, JSON, condition or validation. Compile chooses design drawing whenever
 * DrawOption.DesignType is not NoDesign, and otherwise branches on DrawOption.Type. When an item
 * has an OnDraw event, OnDrawDetail builds a detail list that is passed down in place of
 * BaseDetail. Form drawing runs in a fixed order: header scripts, hidden fields, visible items
 * laid out on a twelve-column grid through a shared running column sum, then footer scripts. Most
 * single-item methods catch exceptions, log them and return an error value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Web;

public static class ElementCompiler
{
	/// <summary>
	/// Overload for callers without a data row; it forwards null as DataRow.
	/// </summary>
	public static ActionResult Compile(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption, JsonList BaseDetail)
	{
		return Compile(User, RunOption, ObjectItem, DrawOption, null, BaseDetail);
	}
	/// <summary>
	/// Design mode takes priority: any DesignType other than NoDesign ignores DrawOption.Type and
	/// draws the design view.
	/// </summary>
	public static ActionResult Compile(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		if(DrawOption.DesignType != DesignType.NoDesign)
		{
			return ParserDesign(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
		}
		return CompileNoDesign(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
	}
	/// <summary>
	/// DirectDraw draws the item as a form element at depth 0. Any type not listed here, including
	/// future enum values, falls through to the generic ParserObject draw.
	/// </summary>
	public static ActionResult CompileNoDesign(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		switch (DrawOption.Type)
		{
			case DrawType.DirectDraw:
				return FormItem(User,RunOption,ObjectItem,DrawOption,DataRow,0, BaseDetail);
			case DrawType.Page:
				return ParserPage(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			case DrawType.Report:
				return ParserReportItem(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			case DrawType.List:
				return ParserWebList(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			case DrawType.Skeleton:
				return ParserSkeleton(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			default:
				return ParserObject(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
		}
	}
	/// <summary>
	/// Unlike Compile, this never looks at DrawOption.Type, so outside design mode it always takes
	/// the generic ParserObject draw.
	/// </summary>
	public static ActionResult CompileByDesign(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		if(DrawOption.DesignType != DesignType.NoDesign)
		{
			return ParserDesign(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
		}
		return ParserObject(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
	}
	/// <summary>
	/// Overload for callers without a data row; it forwards null as DataRow.
	/// </summary>
	public static ActionResult Compiles(AdvUser User, RunOption RunOption, ObjectItems ObjectItems,DrawOption DrawOption, JsonList BaseDetail)
	{
		return Compiles(User, RunOption, ObjectItems, DrawOption, null, BaseDetail);
	}
	public static ActionResult Compiles(AdvUser User, RunOption RunOption,ObjectItems ObjectItems,DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		// Starting from Success means a null or empty list yields an empty success result; items
		// failing CheckVisible are skipped and the rest are appended in list order.
		ActionResult Value = new ActionResult(ResultType.Success);
		if(ObjectItems != null && ObjectItems.Count > 0)
		{
			foreach(ObjectItem ObjectItem in ObjectItems)
			{
				if(ObjectItem.CheckVisible(User,RunOption,DrawOption,DataRow,BaseDetail))
				{
					Value.Append(Compile(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail));
				}
			}
		}
		return Value;
	}
	/// <summary>
	/// A delegate event of type BaseOnDrawRow or BaseOnDraw builds the list itself. Any other event
	/// is treated as script text, parsed once and run against a fresh list seeded from BaseDetail.
	/// With no event, the result is BaseDetail plus the row's own details.
	/// </summary>
	public static JsonList OnDrawDetail(AdvUser User, RunOption RunOption, ObjectItem ObjectItem, AdvDataRow DataRow, JsonList BaseDetail)
	{
		AdvObjectEvent Event = ObjectItem.GetEvent(ItemEvent.OnDraw);
		if(Event != null)
		{
			// BaseOnDrawRow is tested first, and it receives no ObjectItem; BaseOnDraw also gets
			// the item.
			if(Event.EventValue is BaseOnDrawRow)
			{
				return ((BaseOnDrawRow)Event.EventValue)(User, RunOption, DataRow, BaseDetail);
			}
			if(Event.EventValue is BaseOnDraw)
			{
				return ((BaseOnDraw)Event.EventValue)(User, RunOption, ObjectItem, DataRow, BaseDetail);
			}
			// Unlike OnDrawRow, the row's details are not added to this list before the script
			// runs; the script sees the BaseDetail copy and gets DataRow as a separate argument.
			JsonList Values = new JsonArray(BaseDetail);
			// The parsed script is cached on the event object, so only the first call pays for
			// parsing and later draws of the same item reuse UltraItems.
			if(Event.UltraItems == null)
			{
				Event.UltraItems = UltraCompiler.ParserFunction(User, RunOption, Event.ToString());
			}
			UltraCompiler.CompileFunction(User, RunOption, null, null, Event.UltraItems, DataRow, Values);
			return Values;
		}
		// No OnDraw event: copy BaseDetail and add the row's fields only when the row exists and
		// has at least one column.
		JsonList Result = new JsonArray(BaseDetail);
		if(DataRow != null && DataRow.Count > 0)
		{
			Result.Append(DataRow.ToDetailList());
		}
		return Result;
	}
	/// <summary>
	/// Same idea as OnDrawDetail but for the OnDrawRow event. Only the BaseOnDrawRow delegate form
	/// is recognised here; anything else is run as cached script over BaseDetail plus the row's
	/// details.
	/// </summary>
	public static JsonList OnDrawRow(AdvUser User, RunOption RunOption, ObjectItem ObjectItem, AdvDataRow DataRow, JsonList BaseDetail)
	{
		AdvObjectEvent Event = ObjectItem.GetEvent(ItemEvent.OnDrawRow);
		if(Event != null)
		{
			if(Event.EventValue is BaseOnDrawRow)
			{
				return ((BaseOnDrawRow)Event.EventValue)(User, RunOption, DataRow, BaseDetail);
			}
			JsonList Values = new JsonArray(BaseDetail);
			if(DataRow != null && DataRow.Count > 0)
			{
				Values.Append(DataRow.ToDetailList());
			}
			if(Event.UltraItems == null)
			{
				Event.UltraItems = UltraCompiler.ParserFunction(User, RunOption, Event.ToString());
			}
			UltraCompiler.CompileFunction(User, RunOption, null, null, Event.UltraItems, DataRow, Values);
			return Values;
		}
		JsonList Result = new JsonArray(BaseDetail);
		if(DataRow != null && DataRow.Count > 0)
		{
			Result.Append(DataRow.ToDetailList());
		}
		return Result;
	}

	/// <summary>
	/// Form draw path. ComponentElement instances use DrawForm and every other element kind falls
	/// back to plain Draw; DeepLevel is accepted but not read here.
	/// </summary>
	public static ActionResult FormItem(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow,int DeepLevel, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(ObjectItem.CheckEvent(ObjectEvent.OnDraw))
				{
					// Details is disposed when the using block ends, right after the draw call
					// returns, so this list lives only for the one draw.
					using(JsonList Details = OnDrawDetail(User, RunOption, ObjectItem, DataRow, BaseDetail))
					{
						if(TempCompile is ComponentElement)
						{
							return ((ComponentElement)TempCompile).DrawForm(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
						}
						return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
					}
				}
				else
				{
					if(TempCompile is ComponentElement)
					{
						return ((ComponentElement)TempCompile).DrawForm(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
					}
					return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
				}
			}
			// An ElementId with no registered element yields an ErrorSystem result with the user's
			// message rather than an exception.
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			// Any exception is logged under "Compile" plus the item name and turned into a generic
			// in-process error result; it is not rethrown to the caller.
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName,ex.Message);
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorInProcess));
		}
	}
	/// <summary>
	/// Draws the visible children, except hidden and JavaScript ones, each wrapped in grid columns.
	/// SumCol holds the width already used in the currently open row and is threaded through
	/// DrawFromGroup by ref.
	/// </summary>
	public static ActionResult DrawFromObject(AdvUser User, RunOption RunOption,ObjectItem Item,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		ActionResult Result = new ActionResult(ResultType.Success);
		int SumCol = 0;
		ObjectItems Items = Item.GetItems();
		if(Items != null && Items.Count > 0)
		{
			foreach(ObjectItem ObjectItem in Items)
			{
				// Hidden items are drawn by DrawFromHidden, and JavaScript items by
				// DrawFromScript. Both are skipped here so they are not drawn twice and do not
				// take grid columns.
				if((ObjectItem.ElementId != (int)ComponentType.Hidden && ObjectItem.ElementId != (int)ComponentType.JavaScript) && ObjectItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
				{
					Result.Append(DrawFromGroup(User, RunOption, ObjectItem, Compile(User, RunOption, ObjectItem, DrawOption, DataRow, BaseDetail), DataRow, BaseDetail, ref SumCol));
				}
			}
		}
		// A non-zero SumCol after the loop means DrawFromGroup left a row div open, so it is
		// closed here; with no drawn items no row was ever opened.
		if(SumCol != 0)
		{
			Result.Append("</div>");
		}
		return Result;
	}
	/// <summary>
	/// Wraps one drawn item in a column div on a 12-column grid, closing and opening sp-row divs as
	/// needed. Size comes from the ColCount attribute after short-code expansion; a missing or
	/// unparseable value gives 0, which is drawn full width as sp-c-12. Example: with SumCol 8 and
	/// Size 6, 8 + 6 = 14 &gt; 12, so the row closes, a new row opens, the item gets sp-c-6 and
	/// SumCol becomes 6.
	/// </summary>
	private static ActionResult DrawFromGroup(AdvUser User, RunOption RunOption, ObjectItem Item, ActionResult Value, AdvDataRow DataRow, JsonList BaseDetail, ref int SumCol)
	{
		ActionResult Result = new ActionResult(ResultType.Success);
		int Size = 0;
		if(Item.CheckAttribute(ItemAttribute.ColCount))
		{
			var textColCount = Item.GetAttribute(ItemAttribute.ColCount);
			if(Code.CheckShortCode(textColCount))
			{
				textColCount = ShortCodes.Compile(User, RunOption, textColCount, DataRow, BaseDetail);
			}
			if(!int.TryParse(textColCount, out Size))
			{
				Size = 0;
			}
		}
		// Closes the row when it is exactly full or when this item would overflow it. A Size 0
		// item added to SumCol 4 passes this test (4 + 0 is not over 12), lands in the open row as
		// sp-c-12 and pushes SumCol to 16, so the next item closes the row.
		if(SumCol == 12 || (SumCol + Size) > 12)
		{
			Result.Append("</div>");
			SumCol = 0;
		}
		// Opens a new row whenever none is open, both on the first item and right after a close
		// above.
		if(SumCol == 0)
		{
			Result.Append("<div class=\"sp-row\">");
		}
		if(Size > 0)
		{
			// The column class is sp-c- followed by Size, with any short-code expanded
			// ClassContainer classes appended.
			var tempHtmlClass = new HtmlClass("sp-c-" + Size.ToString());
			if(Item.CheckAttribute(ItemAttribute.ClassContainer))
			{
				tempHtmlClass.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
			}
			Result.Append("<div class=\"" + tempHtmlClass + "\">");
			SumCol = SumCol + Size;
		}
		else
		{
			var tempHtmlClass = new HtmlClass("sp-c-12");
			if(Item.CheckAttribute(ItemAttribute.ClassContainer))
			{
				tempHtmlClass.Append(ShortCodes.Compile(User, RunOption, Item.GetAttribute(ItemAttribute.ClassContainer), DataRow, BaseDetail));
			}
			Result.Append("<div class=\"" + tempHtmlClass + "\">");
			SumCol = SumCol + 12;
		}
		// The item's own output sits between the column open and close tags; the row div is left
		// open for the next item.
		Result.Append(Value);
		Result.Append("</div>");
		return Result;
	}
	
	/// <summary>
	/// Draws the hidden-field children, selected by the element id list passed to Where. A child
	/// that is required or has a note is wrapped in an sp-f-row div holding a note div, a
	/// required-message div and then the component output. Any other child is emitted bare.
	/// </summary>
	public static ActionResult DrawFromHidden(AdvUser User, RunOption RunOption,ObjectItem Item,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		ActionResult Result = new ActionResult(ResultType.Success);
		if(Item != null && Item.GetItems() != null && Item.GetItems().Count > 0)
		{
			ObjectItems Items = Item.GetItems().Where(new int[] { 34 });
			if(Items != null && Items.Count > 0)
			{
				foreach(ObjectItem ObjectItem in Items)
				{
					if(ObjectItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
					{
						// The element is cast straight to ComponentElement and disposed when this
						// using block ends.
						using(ComponentElement TempCompile = (ComponentElement)Elements.getById(ObjectItem.ElementId))
						{
							if(TempCompile != null)
							{
								if(ObjectItem.ItemIsRequired || (ObjectItem.Note != null && !ObjectItem.Note.IsNullOrEmpty()))
								{
									using(HtmlTag TempTag = new HtmlTag(Item.Id.ToString(),"div",""))
									{
										TempTag.Class.Append("sp-f-row");
										// data-container carries the child's item name after
										// short-code expansion against the current row and
										// details.
										TempTag.AddAttribute("data-container",ShortCodes.Compile(User, RunOption, ObjectItem.ItemName, DataRow, BaseDetail));
										if(ObjectItem.Note != null && !ObjectItem.Note.IsNullOrEmpty())
										{
											HtmlTag NoteTag = TempTag.Add(Item.Id.ToString(),"div");
											NoteTag.Class.Append("sp-f-note");
											if(ObjectItem.Note != null)
											{
												var htmlNote = ObjectItem.Note.ToString(User,RunOption,DrawOption,DataRow,BaseDetail);
												// The rendered note is inserted as raw HTML only
												// when its '<' and '>' counts match; otherwise it is
												// HTML-encoded. Example: "a < b" has one '<' and no
												// '>', so it is inserted as "a &lt; b".
												if (Code.CountOccurrences(htmlNote, '<') == Code.CountOccurrences(htmlNote, '>'))
												{
													NoteTag.InnerHtml.Append(htmlNote);
												}
												else
												{
													NoteTag.InnerHtml.Append(HttpUtility.HtmlEncode(htmlNote));
												}
											}
										}
										if(ObjectItem.ItemIsRequired)
										{
											// The message div text is the user's localized
											// IsRequired message.
											HtmlTag MessageTag = TempTag.Add(Item.Id.ToString(),"div");
											MessageTag.Class.Append("sp-f-message");
											MessageTag.InnerHtml.Append(User.Message(Messages.IsRequired));
										}
										// The component output is appended after the note and
										// message divs, so it follows them inside the wrapper.
										TempTag.InnerHtml.Append(TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail));
										Result.Append(TempTag.Draw(User,RunOption,DrawOption,DataRow,BaseDetail));
									}
								}
								else
								{
									Result.Append(TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail));
								}
							}
						}
					}
				}
			}
		}
		return Result;
	}
	/// <summary>
	/// Emits the JavaScript children whose placement type equals Type. Parser calls this once with
	/// Header before the body and once with Footer after it, so each script is drawn in exactly one
	/// of those passes.
	/// </summary>
	public static ActionResult DrawFromScript(AdvUser User, RunOption RunOption,ObjectItem Item,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail,HtmlJavaScriptType Type)
	{
		ActionResult Result = new ActionResult(ResultType.Success);
		if(Item != null && Item.GetItems() != null && Item.GetItems().Count > 0)
		{
			foreach(ObjectItem ObjectItem in Item.GetItems())
			{
				if(ObjectItem.ElementId == (int)ComponentType.JavaScript && ObjectItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
				{
					// Placement defaults to Header. The _TagType check is made on the parent Item
					// while the value is read from the child's Type attribute, so if the parent
					// lacks _TagType every script counts as Header.
					HtmlJavaScriptType Item_Type = HtmlJavaScriptType.Header;
					if(Item.CheckAttribute(ItemAttribute._TagType))
					{
						// A missing or unrecognised Type value falls back to Header through
						// Code.ToEnum.
						Item_Type = Code.ToEnum(ObjectItem.GetAttribute(ItemAttribute.Type),HtmlJavaScriptType.Header);
					}
					if(Type == Item_Type)
					{
						// Scripts go through the generic ParserObject draw, not the form path.
						Result.Append(ParserObject(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail));
					}
				}
			}
		}
		return Result;
	}
	
	
	/// <summary>
	/// Routes event handling to the Event method of whichever element kind matches, tested in
	/// order: Component, Organism, System, Layout. Any other kind, like an unknown id, gets
	/// ErrorFindElement.
	/// </summary>
	public static ActionResult EventItem(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(TempCompile is ComponentElement)
				{
					return ((ComponentElement)TempCompile).Event(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
				if(TempCompile is OrganismElement)
				{
					return ((OrganismElement)TempCompile).Event(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
				if(TempCompile is SystemElement)
				{
					return ((SystemElement)TempCompile).Event(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
				if(TempCompile is LayoutElement)
				{
					return ((LayoutElement)TempCompile).Event(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
				return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorFindElement));
			}
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorInProcess));
		}
	}
	/// <summary>
	/// With DrawForm set, the order is header scripts, hidden fields, grid-laid items, footer
	/// scripts. Otherwise each visible child is compiled in order with no grid wrapping and no
	/// script or hidden-field split.
	/// </summary>
	public static ActionResult Parser(AdvUser User, RunOption RunOption,ObjectItem Item,DrawOption DrawOption,bool DrawForm,AdvDataRow DataRow, JsonList BaseDetail)
	{
		ActionResult Result = new ActionResult(ResultType.Success);
		if(DrawForm)
		{
			Result.Append(DrawFromScript(User,RunOption,Item,DrawOption,DataRow, BaseDetail,HtmlJavaScriptType.Header));
			Result.Append(DrawFromHidden(User,RunOption,Item,DrawOption,DataRow, BaseDetail));
			Result.Append(DrawFromObject(User,RunOption,Item,DrawOption,DataRow, BaseDetail));
			Result.Append(DrawFromScript(User,RunOption,Item,DrawOption,DataRow, BaseDetail,HtmlJavaScriptType.Footer));
		}
		else
		{
			Result.Append(ParserObjects(User,RunOption,Item.GetItems(),DrawOption,DataRow, BaseDetail));
		}
		return Result;
	}
	/// <summary>
	/// Same visibility filter and ordering as Compiles, applied to the given item list.
	/// </summary>
	public static ActionResult ParserObjects(AdvUser User, RunOption RunOption,ObjectItems ObjectItems,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		ActionResult Result = new ActionResult(ResultType.Success);
		if(ObjectItems != null && ObjectItems.Count > 0)
		{
			foreach(ObjectItem Item in ObjectItems)
			{
				if(Item.CheckVisible(User,RunOption,DrawOption,DataRow,BaseDetail)){
					Result.Append(Compile(User,RunOption,Item,DrawOption,DataRow,BaseDetail));
				}
			}
		}
		return Result;
	}
	/// <summary>
	/// Generic draw. RunOption.DrawOption.Item is pointed at this item during the draw so code
	/// reading RunOption sees the current item, then set back, which lets nested ParserObject calls
	/// save and restore in stack order. If Draw throws, the catch returns without restoring the
	/// earlier item.
	/// </summary>
	public static ActionResult ParserObject(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				ObjectItem BeforeItem = RunOption.DrawOption.Item;
				RunOption.DrawOption.Item = ObjectItem;
				ActionResult result;
				if(ObjectItem.CheckEvent(ObjectEvent.OnDraw))
				{
					using(JsonList Details = OnDrawDetail(User, RunOption, ObjectItem, DataRow, BaseDetail))
					{
						result = TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
					}
				}
				else
				{
					result =  TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
				}
				RunOption.DrawOption.Item = BeforeItem;
				return result;
			}
			return new ActionResult(ResultType.ErrorSystem, User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User, RunOption, LogType.Error, ResultType.ErrorSystem, "", "Compile" + ObjectItem.ItemName, ex.Message);
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorInProcess));
		}
	}
	/// <summary>
	/// Collects report rows for each visible item in list order; a null or empty list gives an
	/// empty ReportRows.
	/// </summary>
	public static ReportRows ParserReports(AdvUser User, RunOption RunOption,Report Report,ObjectItems ObjectItems,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		ReportRows Values = new ReportRows();
		if(ObjectItems != null && ObjectItems.Count > 0)
		{
			foreach(ObjectItem ObjectItem in ObjectItems)
			{
				if(ObjectItem.CheckVisible(User,RunOption,DrawOption,DataRow,BaseDetail))
				{
					Values.Append(ParserReport(User,RunOption,Report,ObjectItem,DrawOption,DataRow,BaseDetail));
				}
			}
		}
		return Values;
	}
	/// <summary>
	/// Report-row draw. Components return row lists through DrawReportList; other elements have
	/// their Draw output stringified and wrapped as a single ReportPart. Failures also become a
	/// ReportPart holding the message, so a report keeps rendering around a broken item.
	/// </summary>
	public static ReportRows ParserReport(AdvUser User, RunOption RunOption,Report Report,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		ReportRows Values = new ReportRows();
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(ObjectItem.CheckEvent(ObjectEvent.OnDraw))
				{
					using(JsonList Details = OnDrawDetail(User, RunOption, ObjectItem, DataRow, BaseDetail))
					{
						if(TempCompile is ComponentElement)
						{
							Values.Append(((ComponentElement)TempCompile).DrawReportList(User,RunOption,Report,ObjectItem,DrawOption,DataRow,Details));
						}
						else{
							Values.Append(new ReportPart(TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,Details).ToString()));
						}
					}
				}
				else
				{
					if(TempCompile is ComponentElement)
					{
						Values.Append(((ComponentElement)TempCompile).DrawReportList(User,RunOption,Report,ObjectItem,DrawOption,DataRow,BaseDetail));
					}
					else{
						Values.Append(new ReportPart(TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail).ToString()));
					}
				}
			}
			else
			{
				Values.Append(new ReportPart(User.Message(Messages.ErrorFindElement)));
			}
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
			Values.Append(new ReportPart(User.Message(Messages.ErrorInProcess)));
		}
		return Values;
	}
	/// <summary>
	/// Report path used by DrawType.Report: components draw through DrawReport, other element kinds
	/// through Draw.
	/// </summary>
	public static ActionResult ParserReportItem(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(ObjectItem.CheckEvent(ObjectEvent.OnDraw))
				{
					using(JsonList Details = OnDrawDetail(User, RunOption, ObjectItem, DataRow, BaseDetail))
					{
						if(TempCompile is ComponentElement)
						{
							return ((ComponentElement)TempCompile).DrawReport(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
						}
						return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
					}
				}
				else
				{
					if(TempCompile is ComponentElement)
					{
						return ((ComponentElement)TempCompile).DrawReport(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
					}
					return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
				}
			}
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorInProcess));
		}
	}
	/// <summary>
	/// App draw path: components use DrawApp. The catch builds its result from the message alone,
	/// without the ResultType.ErrorSystem that the other catch blocks pass.
	/// </summary>
	public static ActionResult ParserWebApp(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(ObjectItem.CheckEvent(ObjectEvent.OnDraw))
				{
					using(JsonList Details = OnDrawDetail(User, RunOption, ObjectItem, DataRow, BaseDetail))
					{
						if(TempCompile is ComponentElement)
						{
							return ((ComponentElement)TempCompile).DrawApp(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
						}
						return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
					}
				}
				else
				{
					if(TempCompile is ComponentElement)
					{
						return ((ComponentElement)TempCompile).DrawApp(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
					}
					return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
				}
			}
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
			return new ActionResult(User.Message(Messages.ErrorInProcess));
		}
	}
	/// <summary>
	/// Unlike the other plural methods, this applies no CheckVisible filter, so every item is
	/// drawn; a null or empty list returns an empty success result.
	/// </summary>
	public static ActionResult ParserWebApps(AdvUser User, RunOption RunOption, ObjectItems ObjectItems, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		if(ObjectItems != null && ObjectItems.Count > 0)
		{
			ActionResult display = new ActionResult(ResultType.Success);
			foreach(ObjectItem ObjectItem in ObjectItems)
			{
				display.Append(ParserWebApp(User, RunOption, ObjectItem, DrawOption, DataRow, BaseDetail));
			}
			return display;
		}
		return new ActionResult(ResultType.Success);
	}
	/// <summary>
	/// Draws each visible item through the list path, appending results in order.
	/// </summary>
	public static ActionResult ParserWebLists(AdvUser User, RunOption RunOption,ObjectItems ObjectItems,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		ActionResult Result = new ActionResult(ResultType.Success);
		if(ObjectItems != null && ObjectItems.Count > 0)
		{
			foreach(ObjectItem ObjectItem in ObjectItems)
			{
				if(ObjectItem.CheckVisible(User,RunOption,DrawOption,DataRow, BaseDetail))
				{
					Result.Append(ParserWebList(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail));
				}
			}
		}
		return Result;
	}
	/// <summary>
	/// List draw path: components use DrawList, and other elements fall back to Draw.
	/// </summary>
	public static ActionResult ParserWebList(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(ObjectItem.CheckEvent(ObjectEvent.OnDraw))
				{
					using(JsonList Details = OnDrawDetail(User, RunOption, ObjectItem, DataRow, BaseDetail))
					{
						if(TempCompile is ComponentElement)
						{
							return ((ComponentElement)TempCompile).DrawList(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
						}
						return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,Details);
					}
				}
				else
				{
					if(TempCompile is ComponentElement)
					{
						return ((ComponentElement)TempCompile).DrawList(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
					}
					return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow,BaseDetail);
				}
			}
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorInProcess));
		}
	}
	/// <summary>
	/// Skeleton drawing skips OnDraw event handling and always passes BaseDetail unchanged.
	/// </summary>
	public static ActionResult ParserSkeleton(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(TempCompile is ComponentElement)
				{
					return((ComponentElement)TempCompile).DrawSkeleton(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
				return TempCompile.DrawSkeleton(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			}
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorInProcess));
		}
	}
	
	/// <summary>
	/// Design drawing likewise skips OnDraw handling; Compile and CompileByDesign route here
	/// whenever a design type is set.
	/// </summary>
	public static ActionResult ParserDesign(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(TempCompile is ComponentElement)
				{
					return ((ComponentElement)TempCompile).DrawDesign(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
				return TempCompile.DrawDesign(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			}
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
			return new ActionResult(ResultType.ErrorSystem,User.Message(Messages.ErrorInProcess));
		}
	}
	/// <summary>
	/// JSON form of one item, tried against the same four element kinds as EventItem. It returns
	/// null for an unknown id or any other kind, and it has no try/catch, so exceptions reach the
	/// caller.
	/// </summary>
	public static JsonList ParserJson(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		Element TempCompile = Elements.getById(ObjectItem.ElementId);
		if(TempCompile != null)
		{
			if(TempCompile is ComponentElement)
			{
				return ((ComponentElement)TempCompile).ToJson(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			}
			if(TempCompile is OrganismElement)
			{
				return ((OrganismElement)TempCompile).ToJson(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			}
			if(TempCompile is SystemElement)
			{
				return ((SystemElement)TempCompile).ToJson(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			}
			if(TempCompile is LayoutElement)
			{
				return ((LayoutElement)TempCompile).ToJson(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			}
			return null;
		}
		return null;
	}
	/// <summary>
	/// Each item with a registered element adds one entry with an empty key, typed JsonList,
	/// holding that element's JSON, which can be null. Items with unknown ids are skipped, so
	/// result positions drop out of step with input positions whenever one is skipped.
	/// </summary>
	public static JsonList ParserJsons(AdvUser User, RunOption RunOption,ObjectItems ObjectItems,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		JsonList Result = new JsonArray();
		if(ObjectItems != null && ObjectItems.Count > 0)
		{
			foreach(ObjectItem ObjectItem in ObjectItems)
			{
				if(Elements.getById(ObjectItem.ElementId) != null)
				{
					JsonItem Item = Result.Append("","");
					Item.Type = DataType.JsonList;
					Item.Items =  ParserJson(User, RunOption, ObjectItem, DrawOption, DataRow, BaseDetail);
				}
			}
		}
		return Result;
	}
	/// <summary>
	/// Only ComponentElement items produce a condition, and an OnCondition event takes precedence
	/// over the component's own Condition. It returns null for a null item, other element kinds or
	/// any logged exception.
	/// </summary>
	public static AdvObjectCondition Condition(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			if(ObjectItem != null)
            {
				Element TempCompile = Elements.getById(ObjectItem.ElementId);
				if(TempCompile != null && TempCompile is ComponentElement)
				{
					if(ObjectItem.CheckEvent(ObjectEvent.OnCondition))
                    {
						return UltraCondition.Compile(User, RunOption, ObjectItem, DrawOption, DataRow, BaseDetail);
                    }
					return ((ComponentElement)TempCompile).Condition(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
			}
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
		}
		return null;
	}
	/// <summary>
	/// Returns the component's validation item, or null for a null item, a non-component element or
	/// a logged exception.
	/// </summary>
	public static ValidateItem Validate(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			if(ObjectItem != null)
			{
				Element TempCompile = Elements.getById(ObjectItem.ElementId);
				if(TempCompile != null && TempCompile is ComponentElement)
				{
					return ((ComponentElement)TempCompile).Validate(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
			}
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
		}
		return null;
	}
	/// <summary>
	/// Page draw path used by DrawType.Page: components use DrawPage. Both error results are built
	/// from the message alone, without ResultType.ErrorSystem.
	/// </summary>
	private static ActionResult ParserPage(AdvUser User, RunOption RunOption,ObjectItem ObjectItem,DrawOption DrawOption,AdvDataRow DataRow, JsonList BaseDetail)
	{
		try
		{
			Element TempCompile = Elements.getById(ObjectItem.ElementId);
			if(TempCompile != null)
			{
				if(TempCompile is ComponentElement)
				{
					return((ComponentElement)TempCompile).DrawPage(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
				}
				return TempCompile.Draw(User,RunOption,ObjectItem,DrawOption,DataRow, BaseDetail);
			}
			return new ActionResult(User.Message(Messages.ErrorFindElement));
		}
		catch(System.Exception ex)
		{
			Application.Savelog(User,RunOption,LogType.Error,ResultType.ErrorSystem,"","Compile" + ObjectItem.ItemName, ex.Message);
			return new ActionResult(User.Message(Messages.ErrorInProcess));
		}
	}
	/// <summary>
	/// Sets RealWidth, a percentage, on each visible column in two passes. The first pass
	/// normalises widths and sums them: values of 1 or less are fractions scaled by 1000, larger
	/// values are taken as they are, and 0 becomes an equal share. The second pass divides each
	/// width by the sum. Any rounding overshoot above 100 is taken off the first visible column.
	/// The first pass also rewrites inc(index) tokens in FieldName.
	/// </summary>
	public static void CalculateWidth(AdvUser User, RunOption RunOption, ObjectItems Items, AdvDataRow DataRow, JsonList BaseDetail)
    {
        decimal sumItemWidth = 0;
		if (Items != null && Items.Count > 0){
            foreach (ObjectItem Item in Items)
            {
                bool check = true;
				// ItemShow is evaluated as a condition in each pass separately, against the same
				// row and details.
				if (!string.IsNullOrEmpty(Item.ItemShow))
				{
					check = ConditionCompiler.Parser(User, RunOption, Code.Trim(Item.ItemShow), DataRow, BaseDetail);
				}
				// Hidden items and those whose element is Hidden or GridRow take no width and are
				// excluded from both the sum and RealWidth.
				if (check && !Item.ItemIsHidden && (Item.ElementId != (int)ComponentType.Hidden && Item.ElementId != (int)ComponentType.GridRow))
				{
                    if(Item.ItemWidth == 0)
                    {
						// The default share divides 1000 by the count of all items, hidden ones
						// included. Example: 3 items give 333.33 each.
						Item.ItemWidth = decimal.Round((1000m / Items.Count), 2);
                    }
                    // Example: a width of 0.25 adds 250 to the sum.
                    if (Item.ItemWidth <= 1)
                    {
                        sumItemWidth += decimal.Round(Item.ItemWidth * 1000, 2);
                    }
                    else
                    {
                        sumItemWidth += Item.ItemWidth;
                    }
					// Rewrites an index token in FieldName so it counts from _StartIndex; the
					// comparison ignores case.
					if (Item.FieldName.Contains("[inc(index)]", StringComparison.OrdinalIgnoreCase))
					{
						Item.FieldName = Item.FieldName.Replace("[inc(index)]", "[inc(_Index,[_StartIndex])]", StringComparison.OrdinalIgnoreCase);
					}
					else if (string.Equals(Item.FieldName, "[inc(_index)]", StringComparison.OrdinalIgnoreCase))
					{
						Item.FieldName = Item.FieldName.Replace("[inc(_index)]", "[inc(_Index,[_StartIndex])]", StringComparison.OrdinalIgnoreCase);
					}
					if (Item.Value != null)
                    {
						if (Item.Value.Contains("[inc(index)]", StringComparison.OrdinalIgnoreCase))
						{
							Item.Value.Replace("[inc(index)]", "[inc(_Index,[_StartIndex])]", StringComparison.OrdinalIgnoreCase);
						}
						else if (Item.Value.Contains("[inc(_index)]", StringComparison.OrdinalIgnoreCase))
						{
							Item.Value.Replace("[inc(_index)]", "[inc(_Index,[_StartIndex])]", StringComparison.OrdinalIgnoreCase);
						}
					}
					
				}
            }
			// The first visible item is remembered to absorb any rounding overshoot after the
			// loop.
			ObjectItem tempCalcItem = null;
			decimal sumCalc = 0;
			foreach (ObjectItem Item in Items)
			{
                bool check = true;
				if (!string.IsNullOrEmpty(Item.ItemShow))
				{
					check = ConditionCompiler.Parser(User, RunOption, Code.Trim(Item.ItemShow), DataRow, BaseDetail);
				}

				if(check && !Item.ItemIsHidden && (Item.ElementId != (int)ComponentType.Hidden && Item.ElementId != (int)ComponentType.GridRow))
				{
					if (tempCalcItem == null)
					{
						tempCalcItem = Item;
					}
					// A width of at least 1 also serves as the minimum width when none is set,
					// truncated to an int by Convert.
					if(Item.ItemWidth >= 1 && Item.ItemMinWidth == 0)
					{
						Item.ItemMinWidth = Convert.ToInt32(Item.ItemWidth);
					}
					// Example: widths 250, 250 and 500 sum to 1000 and give 25, 25 and 50. Three
					// defaults of 333.33 sum to 999.99, each gives 33.33 and the total is 99.99.
					Item.RealWidth = decimal.Round(((Item.ItemWidth <= 1 ? decimal.Round(Item.ItemWidth * 1000, 2) : Item.ItemWidth) * 100) / sumItemWidth, 2);
					sumCalc += Item.RealWidth;
				}
			}
			// Only an overshoot is corrected; a shortfall such as 99.99 is left as it is. Example:
			// six default widths of 166.67 sum to 1000.02, each rounds to 16.67 and the total is
			// 100.02, so the first item drops to 16.65.
			if (decimal.Round(sumCalc, 2) > 100 && Items.Count > 0 && tempCalcItem != null)
			{
				tempCalcItem.RealWidth = decimal.Round(tempCalcItem.RealWidth - (decimal.Round(sumCalc, 2) - 100), 2);
				// The minimum width is recomputed from the trimmed percentage. In the example
				// above, 16.65 × 1000.02 / 100 = 166.50, which rounds to 167.
				tempCalcItem.ItemMinWidth = Convert.ToInt32(decimal.Round((tempCalcItem.RealWidth * sumItemWidth) / 100));
			}
		}
    }
	/// <summary>
	/// Returns a new list of the current object's items whose ItemLocation equals DrawPosition, in
	/// their original order; it is empty when there is no object or it has no items.
	/// </summary>
	public static ObjectItems GetByLocation(RunOption RunOption, DrawPosition DrawPosition)
    {
		ObjectItems Items = new AdvObjectItems();
		if(RunOption.Object != null && RunOption.Object.Items != null && RunOption.Object.Items.Count > 0)
        {
			foreach(ObjectItem Item in RunOption.Object.Items)
            {
				if(Item.ItemLocation == DrawPosition)
                {
					Items.Add(Item);
                }
            }
        }
		return Items;
    }
}

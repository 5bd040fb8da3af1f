/*
 * Renders a frame component that wraps child items, an action result or a compiled value in one of
 * several HTML shapes, and renders the same component for list rows and reports. Draw first
 * handles deferred loading modes; otherwise DrawWeb reads the item's Type attribute, falls back to
 * Platform, and picks a renderer. The page renderers nest: Platform wraps NoContainer, which wraps
 * NoTag, and IFrame wraps IFrameNoContainer, so each layer adds one tag around the next. Platform,
 * IFrame, Embed and Object add an outer app-frame or app-iframe tag with data-parent "0" when the
 * draw option reports a container. HtmlFrameReport repeats the type selection for report output,
 * where Object and Embed fall back to the value-only IFrame path.
 */
using System;
using System.Data;
using System.Web;
using S=SmartPlatform.Base;

namespace SmartPlatform {
	public class HtmlFrame: ComponentElement {
		/// <summary>
		/// Registers the component's metadata: the seven frame types offered for the Type
		/// attribute, the four component attributes handed to AddAttribute when tags are built, and
		/// "disabled" as the read-only attribute name passed alongside them.
		/// </summary>
		public HtmlFrame() {
			this._Id = 46;
			this._Name = ComponentType.Frame.ToString();
			this._Category = ComponentCategory.Global;
			this._Icon = Application.DefaultThemesBaseUrl + "/components/Frame.png";
			// Platform is listed first and is also the fallback that every Type lookup in this
			// file uses when the attribute is missing or cannot be parsed.
			this._Types = new String[] { HtmlFrameType.Platform.ToString(), HtmlFrameType.NoContainer.ToString(), HtmlFrameType.NoTag.ToString(), HtmlFrameType.IFrame.ToString(), HtmlFrameType.IFrameNoContainer.ToString(), HtmlFrameType.Embed.ToString(), HtmlFrameType.Object.ToString() };
			this._Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable};
			this._ReadOnlyAttribute = "disabled";
		}
		/// <summary>
		/// When the item is loading for this draw option, the loading mode chooses the renderer;
		/// the Default mode, and any draw where the item is not loading, both fall through to
		/// DrawWeb.
		/// </summary>
		public override ActionResult Draw(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			if (Item.IsLoading(DrawOption) == true) {
				// The loading URL is computed only for non-Default modes and only when it is still
				// empty, so a configured URL is kept and a computed one is stored on the item and
				// reused by later draws.
				if(Item.ItemLoading != DrawLoading.Default && string.IsNullOrEmpty(Item.ItemLoadingUrl)){
					Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User,RunOption,Item,DrawOption,DataRow,BaseDetail);
				}
				switch(Item.ItemLoading) {
					case DrawLoading.None:
						return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail); 
					case DrawLoading.After:
						return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
					case DrawLoading.Continuous:
						return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
					case DrawLoading.Manual:
						return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
					default:
						return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
				}
			} else {
				return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
			}			
		}
		/// <summary>
		/// The Type attribute is evaluated against the current user, row and detail, so one item
		/// can render as different frame types per row. For example, a value of "IFrame" selects
		/// IFrame, while a missing or unparsable value selects Platform. NoTag takes no FrameType
		/// because it emits no tag of its own.
		/// </summary>
		public ActionResult DrawWeb(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			HtmlFrameType FrameType=HtmlFrameType.Platform;
			if(Item.CheckAttribute(ItemAttribute.Type)) FrameType = Code.ToEnum<HtmlFrameType>(Item.GetAttribute(User,RunOption,ItemAttribute.Type,DataRow,BaseDetail), HtmlFrameType.Platform);
			switch (FrameType) {
				case HtmlFrameType.IFrame:
					return IFrame(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
				case HtmlFrameType.IFrameNoContainer:
					return IFrameNoContainer(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
				case HtmlFrameType.NoContainer:
					return NoContainer(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail); 
				case HtmlFrameType.NoTag:
					return NoTag(User, RunOption, Item, DrawOption, DataRow, BaseDetail); 
				case HtmlFrameType.Object:
					return Object(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
				case HtmlFrameType.Embed:
					return Embed(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
				default:
					return Platform(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail); 
			}
		}
		/// <summary>
		/// In container mode the output is app-frame &gt; section &gt; content: the app-frame gets
		/// the id "div" plus the item name, the class sp-d-frame plus the compiled ClassContainer
		/// attribute, and data-parent "0". Outside container mode only the section and its content
		/// are returned.
		/// </summary>
		public ActionResult Platform(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			if(DrawOption.IsContainer(User,RunOption,Item,DrawOption,DataRow,BaseDetail)){
				using(HtmlTag app=new HtmlTag(Item.Id.ToString(),"app-frame","")){
					app.Id = "div" + Item.GetName(User,RunOption,DataRow,BaseDetail);
					app.Class.Append("sp-d-frame");
					if(Item.CheckAttribute(ItemAttribute.ClassContainer)){
						app.Class.Append(ShortCodes.Compile(User,RunOption,Item.GetAttribute(ItemAttribute.ClassContainer),DataRow,BaseDetail));
					}					
					app.InnerHtml.Append(NoContainer( User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail));
					app.AddAttribute("data-parent", "0");
					return new ActionResult(app.Draw(User,RunOption,DrawOption,DataRow,BaseDetail));
				}
			} else {
				return NoContainer( User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
			}		
		}
		public ActionResult NoContainer(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			// The frame type name is passed as the tag's third argument, so the section carries
			// which Type produced it.
			using(HtmlTag html = new HtmlTag(Item.Id.ToString(), "section", FrameType.ToString())){
				html.Id = Item.GetName( User, RunOption, DataRow, BaseDetail); 
									
				// A custom class replaces the default sp-frame class here, whereas the iframe,
				// object and embed renderers keep their base class and append the custom one.
				if(Item.Class.IsNullOrEmpty()==false){
					html.Class.Append(ShortCodes.Compile(User,RunOption,Item.Class+"",DataRow,BaseDetail));
				} 
				else{	
					html.Class.Append("sp-frame");
				}	
				// Class and style strings go through ShortCodes.Compile, so they may hold short
				// codes resolved against the current row.
				if(Item.Style.IsNullOrEmpty()==false){
					html.Style.Append(ShortCodes.Compile(User,RunOption,Item.Style+"",DataRow,BaseDetail));
				}
				html.AddAttribute(	User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);				
				// The section's whole content comes from NoTag, so changes to how children,
				// actions or values are chosen apply to both Platform and NoContainer.
				html.InnerHtml.Append(NoTag(User, RunOption, Item, DrawOption, DataRow, BaseDetail));
				return new ActionResult(html.Draw(User, RunOption, DrawOption, DataRow, BaseDetail)); 
			}		
		}
		/// <summary>
		/// Content is taken from one source in priority order: child items first, then the Action,
		/// then the Value. With none of these the result is an empty success.
		/// </summary>
		public ActionResult NoTag(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			ActionResult Result = new ActionResult(ResultType.Success);
			if (Item.GetItems() != null && Item.GetItems().Count > 0) {
				// Type and Container are changed on a new DrawOption built from the caller's, not
				// on the caller's object itself.
				using (DrawOption NewDrawOption = new DrawOption(DrawOption)) {
					// A Default draw type is raised to Html so child items render as markup; any
					// other type is left as it is.
					if (NewDrawOption.Type == DrawType.Default) {
						NewDrawOption.Type = DrawType.Html;
					}
					// The outermost container is kept: if the caller already has one, children see
					// that container, and only a top-level frame makes itself the container.
					if (DrawOption.Container != null) {
						NewDrawOption.Container = DrawOption.Container;
					} else {
						NewDrawOption.Container = Item;
					}
					Result.Append(ElementCompiler.Parser(User, RunOption, Item, NewDrawOption, true, DataRow, BaseDetail));
				}
			} else {
				// Actions run with a new RunOption whose draw option is adjusted the same way as
				// for child items above.
				if (Item.Action != null && Item.Action.IsNullOrEmpty() == false) {
					using (RunOption NewRunOption = new RunOption(RunOption)) {
						if (NewRunOption.DrawOption.Type == DrawType.Default) {
							NewRunOption.DrawOption.Type = DrawType.Html;
						}
						if (DrawOption.Container != null) {
							NewRunOption.DrawOption.Container = DrawOption.Container;
						} else {
							NewRunOption.DrawOption.Container = Item;
						}
						// Action text containing short codes is compiled inline. Other text is
						// handed to Application.Run, with BaseDetail wrapped as its parameters.
						if (Code.CheckShortCode(Item.Action + "")) {
							Result.Append(UltraCompiler.Compile(User, NewRunOption, Item.Action+"", DataRow, BaseDetail));
						} else {
							Result.Append(Application.Run(User, NewRunOption, Item.Action + "", new Parameters(BaseDetail)));
						}
					}
				} else {
					// The value is compiled with the caller's RunOption, not the adjusted one used
					// for actions.
					if(Item.Value != null){
						Result.Append(UltraCompiler.Compile(User, RunOption, Item.Value + "", DataRow, BaseDetail));
					}
				}
			}
			return Result;
		}
		/// <summary>
		/// Builds a tag named "frame" with the class sp-embed plus any custom class. Unlike the
		/// other renderers, the style is compiled even when it is empty. Outside container mode the
		/// tag is returned on its own.
		/// </summary>
		public ActionResult Embed(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			using(HtmlTag Frame = new HtmlTag(Item.Id.ToString(), "frame", FrameType.ToString())){
				Frame.Id = Item.GetName(User, RunOption, DataRow, BaseDetail);
				
				Frame.Class.Append("sp-embed");			
				if(Item.Class.IsNullOrEmpty()==false){
					Frame.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class+"", DataRow, BaseDetail));
				}
				Frame.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style+"", DataRow, BaseDetail));
				Frame.AddAttribute( User, RunOption, Item, DrawOption, DataRow, BaseDetail, Attributes, _ReadOnlyAttribute);				
				if(Item.Action != null && Item.Action.IsNullOrEmpty()==false){
					// The executed action result is written into Item.Value, so it stays on the
					// item and is seen by anything that later reads the value.
					Item.Value = Application.Execute( User, RunOption, Item.GetAction(User,RunOption,DrawOption,DataRow,BaseDetail), new Parameters(BaseDetail));
				}
				
				// The container wrapper here is the same app-frame shape that Platform builds, but
				// it wraps the frame tag directly instead of a section.
				if(DrawOption.IsContainer(User,RunOption,Item,DrawOption,DataRow,BaseDetail)){
					using(HtmlTag app=new HtmlTag(Item.Id.ToString(),"app-frame","")){
						app.Id = "div" + Item.GetName(User,RunOption,DataRow,BaseDetail);
						app.Class.Append("sp-d-frame");
						if(Item.CheckAttribute(ItemAttribute.ClassContainer)){
							app.Class.Append(ShortCodes.Compile(User,RunOption,Item.GetAttribute(ItemAttribute.ClassContainer),DataRow,BaseDetail));
						}					
						app.InnerHtml.Append(Frame.Draw(User,RunOption,DrawOption,DataRow,BaseDetail));
						app.AddAttribute("data-parent", "0");
						return new ActionResult(app.Draw(User,RunOption,DrawOption,DataRow,BaseDetail));
					}
				} else {	
					return new ActionResult(Frame.Draw(User,RunOption,DrawOption,DataRow,BaseDetail)); 
				}			
			}		
		}
		/// <summary>
		/// Emits a bare iframe whose title comes from the item and whose src is the item's action,
		/// resolved through User.CreateVirtual and trimmed. The classes are sp-iframe plus the
		/// compiled custom class.
		/// </summary>
		public ActionResult IFrameNoContainer(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			using(HtmlTag iframe = new HtmlTag(Item.Id.ToString(), "iframe", FrameType.ToString())){
				iframe.Id = Item.GetName( User, RunOption, DataRow, BaseDetail); 
				iframe.Class.Append("sp-iframe");			
				if(Item.Class.IsNullOrEmpty()==false){
					iframe.Class.Append(ShortCodes.Compile( User, RunOption, Item.Class+"", DataRow, BaseDetail));
				} 
				if(Item.Style.IsNullOrEmpty()==false){
					iframe.Style.Append(ShortCodes.Compile( User, RunOption, Item.Style+"", DataRow, BaseDetail));
				}			
				iframe.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);		
				iframe.AddAttribute("title", Item.GetTitle(User,RunOption,DrawOption,DataRow,BaseDetail));
				iframe.AddAttribute("src", Code.Trim(User.CreateVirtual(RunOption, Item.GetAction(User,RunOption,DrawOption,DataRow,BaseDetail))));			
				return new ActionResult(iframe.Draw(User, RunOption, DrawOption, DataRow, BaseDetail)); 
			}		
		}
		/// <summary>
		/// Same container logic as Platform, but the wrapper tag is app-iframe and the inner
		/// content is the bare iframe.
		/// </summary>
		public ActionResult IFrame(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			if(DrawOption.IsContainer(User,RunOption,Item,DrawOption,DataRow,BaseDetail)){
				using(HtmlTag app=new HtmlTag(Item.Id.ToString(),"app-iframe","")){
					app.Id = "div" + Item.GetName(User,RunOption,DataRow,BaseDetail);
					app.Class.Append("sp-d-frame");
					if(Item.CheckAttribute(ItemAttribute.ClassContainer)){
						app.Class.Append(ShortCodes.Compile(User,RunOption,Item.GetAttribute(ItemAttribute.ClassContainer),DataRow,BaseDetail));
					}					
					app.InnerHtml.Append(IFrameNoContainer( User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail));
					app.AddAttribute("data-parent", "0");
					return new ActionResult(app.Draw(User,RunOption,DrawOption,DataRow,BaseDetail));
				}
			} else {
				return IFrameNoContainer( User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
			}		
		}
		/// <summary>
		/// Emits an object tag with the class sp-object and the same title and src handling as the
		/// iframe. In container mode it is wrapped in app-iframe, just as IFrame wraps its iframe.
		/// </summary>
		public ActionResult Object(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			using(HtmlTag iframe = new HtmlTag(Item.Id.ToString(), "object", FrameType.ToString())){
				iframe.Id = Item.GetName(User, RunOption, DataRow, BaseDetail); 
					
				iframe.Class.Append("sp-object");			
				if(Item.Class.IsNullOrEmpty()==false){
					iframe.Class.Append(ShortCodes.Compile(User, RunOption, Item.Class+"", DataRow, BaseDetail));
				} 
				if(Item.Style.IsNullOrEmpty()==false){
					iframe.Style.Append(ShortCodes.Compile(User, RunOption, Item.Style+"", DataRow, BaseDetail));
				}			
				iframe.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);		
				iframe.AddAttribute("title", Item.GetTitle(User,RunOption,DrawOption,DataRow,BaseDetail));
				iframe.AddAttribute("src", User.CreateVirtual(RunOption, Item.GetAction(User,RunOption,DrawOption,DataRow,BaseDetail)).Trim());

				if(DrawOption.IsContainer(User,RunOption,Item,DrawOption,DataRow,BaseDetail)){
					using(HtmlTag app=new HtmlTag(Item.Id.ToString(),"app-iframe","")){
						app.Id = "div" + Item.GetName(User,RunOption,DataRow,BaseDetail);
						app.Class.Append("sp-d-frame");
						if(Item.CheckAttribute(ItemAttribute.ClassContainer)){
							app.Class.Append(ShortCodes.Compile(User,RunOption,Item.GetAttribute(ItemAttribute.ClassContainer),DataRow,BaseDetail));
						}					
						app.InnerHtml.Append(iframe.Draw(User,RunOption,DrawOption,DataRow,BaseDetail));
						app.AddAttribute("data-parent", "0");
						return new ActionResult(app.Draw(User,RunOption,DrawOption,DataRow,BaseDetail)); 
					}
				} else {	
					return new ActionResult(iframe.Draw(User,RunOption,DrawOption,DataRow,BaseDetail)); 
				}			
			}		
		}
		/// <summary>
		/// Forms render the frame exactly as a normal draw does, loading modes included.
		/// </summary>
		public override ActionResult DrawForm( AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			return Draw(User,RunOption,Item,DrawOption,DataRow,BaseDetail);
		}
		/// <summary>
		/// Returns null, so the frame supplies no condition object.
		/// </summary>
		public override AdvObjectCondition Condition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail){
			return null;
		}
		/// <summary>
		/// Renders the frame inside a list as a div with the class sp-frame. Child cells are added
		/// only for total positions (SumTotal, Total, TotalByReport) and for GroupTotal. For any
		/// other position, only the styled, empty div is returned.
		/// </summary>
		public override ActionResult DrawList(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {			
			// Cells default to div tags, and the CellTag attribute can name a different tag.
			String CellTag = "div";
			if(Item.CheckAttribute(ItemAttribute.CellTag)) CellTag = Item.GetAttribute(ItemAttribute.CellTag);
			using(HtmlTag div = new HtmlTag(Item.Id.ToString(), "div", "" )){
				div.Id = Item.GetName( User, RunOption, DataRow, BaseDetail); 
				div.Class.Append("sp-frame");	
				if(Item.Class.IsNullOrEmpty()==false){
					div.Class.Append(ShortCodes.Compile(User,RunOption,Item.Class+"",DataRow,BaseDetail));
				} 
				if(Item.Style.IsNullOrEmpty()==false){
					div.Style.Append(ShortCodes.Compile(User,RunOption,Item.Style+"",DataRow,BaseDetail));
				}			
				div.AddAttribute(User, RunOption, Item, DrawOption, DataRow, BaseDetail, this.Attributes, _ReadOnlyAttribute);
				if(Item != null && Item.GetItems() != null) {    //container
					// Child widths are computed once per item instance, and the _CalculateWidth
					// flag set on the item records this. The RealWidth values used for the cells
					// below come from this step.
					if (Item.CheckAttribute(ItemAttribute._CalculateWidth) == false && Item.GetItems() != null) {   //calulate width only once in element instance.
						ElementCompiler.CalculateWidth(User, RunOption, Item.GetItems(), DataRow, BaseDetail);
						Item.AddAttribute(ItemAttribute._CalculateWidth, true);
					}
					
					if(DrawOption.Position == DrawPosition.SumTotal || DrawOption.Position == DrawPosition.Total || DrawOption.Position == DrawPosition.TotalByReport) {
						HtmlTag nested=div.Add( Item.Id.ToString(), "div" );
						nested.Class.Append("sp-g-nested");
						foreach(ObjectItem Object in Item.GetItems()){
							// Total rows skip Hidden and JavaScript children and any child that
							// CheckVisible rejects. Each remaining child becomes one cell in a
							// single sp-g-nested row.
							if(Object.ElementId != (int)ComponentType.Hidden && Object.ElementId != (int)ComponentType.JavaScript && Object.CheckVisible(User,RunOption,DrawOption,DataRow,BaseDetail)){
								HtmlTag cell = nested.Add(Item.Id.ToString(), CellTag );
								cell.Class.Append("sp-g-cell");										
								// Each cell gets the frame's own compiled class, not the child's
								// class, while the style comes from the child.
								if(Item.Class.IsNullOrEmpty()==false){
									cell.Class.Append(ShortCodes.Compile(User,RunOption,Item.Class+"",DataRow,BaseDetail));
								}
								cell.Style.Append(Object.Style);
								// The cell width is the child's RealWidth as a percentage,
								// formatted with the user's number format, so its decimal
								// separator follows that format.
								cell.Style.Append("width:" + Object.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%" );
								// Custom children get no data-name attribute; every other child is
								// tagged with its evaluated name.
								if(Object.ElementId != (int)ComponentType.Custom ){
									cell.AddAttribute("data-name", Object.GetName(User,RunOption,DataRow,BaseDetail));
								}
								cell.AddAttribute("data-parent", Object.ParentId.ToString());
								cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Object, DrawOption, DataRow, BaseDetail)); 
							}
						}
					}else if(DrawOption.Position == DrawPosition.GroupTotal) {
						if(Item.GetItems() != null && Item.GetItems().Count>0){
							// This row is created on its own rather than added to div, so it can
							// either go through Compile together with a data row or be attached
							// directly when there is no data.
							HtmlTag nested = new HtmlTag(Item.Id.ToString(), "div", "");
							nested.Class.Append("sp-g-nested");
							foreach(ObjectItem Object in Item.GetItems()){
								Boolean Visible = true;
								if(!String.IsNullOrEmpty(Object.ItemShow)) {
									Visible = ConditionCompiler.Parser(User,RunOption,Object.ItemShow.Trim(),DataRow,BaseDetail);
								}
								if(Visible==true && Object.ItemIsHidden==false && Object.ElementId != (int)ComponentType.Hidden){
									HtmlTag cell = nested.Add( Item.Id.ToString(), CellTag );
									cell.Class.Append("sp-g-cell");
									if(Item.Class.IsNullOrEmpty()==false){
										cell.Class.Append(ShortCodes.Compile(User,RunOption,Item.Class+"",DataRow,BaseDetail));
									}
									cell.Style.Append(Object.Style);											
									cell.Style.Append("width:" + Object.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%" );
									if(Object.ElementId != (int)ComponentType.Custom){
										cell.AddAttribute("data-name", Object.GetName(User,RunOption,DataRow,BaseDetail));
									}
									cell.AddAttribute("data-parent", Object.ParentId.ToString());
									// data-row gets the literal text [inc(_Index)] rather than a
									// computed index.
									cell.AddAttribute("data-row", "[inc(_Index)]");
									// An OnClick event on a child becomes an inline javascript:
									// onclick handler on its cell.
									if(Object.CheckEvent(ObjectEvent.OnClick) ){
										cell.AddAttribute("onclick", "javascript:"+Object.GetEvent(ItemEvent.OnClick));
									}
									cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Object, DrawOption, DataRow, BaseDetail));
								}
							}
							// With data, a second row is built from the same children, drawn at
							// the Subtotal position, and both rows are passed to Compile. Without
							// data, only the header row is attached.
							if(Item.HasData() == true ){
								ActionResult arNestedData;
								// The Subtotal draw option is used for drawing the children and
								// the data row, while the header row keeps the caller's position.
								using(DrawOption NewDrawOption = new DrawOption(DrawOption,DrawPosition.Subtotal)){ 
									HtmlTag nestedData = new HtmlTag(Item.Id.ToString(),"div","");
									nestedData.Class.Append("sp-g-nested");
									foreach(ObjectItem Object in Item.GetItems()){
										Boolean Visible = true;
										if(!String.IsNullOrEmpty(Object.ItemShow)) {
											Visible = ConditionCompiler.Parser(User,RunOption,Object.ItemShow.Trim(),DataRow,BaseDetail);
										}
										if(Visible==true && Object.ItemIsHidden==false && Object.ElementId != (int)ComponentType.Hidden){
											HtmlTag cell = nestedData.Add( Item.Id.ToString(), CellTag );
											cell.Class.Append("sp-g-cell");
											if(Item.Class.IsNullOrEmpty()==false){
												cell.Class.Append(ShortCodes.Compile(User,RunOption,Item.Class+"",DataRow,BaseDetail));
											}
											cell.Style.Append(Object.Style);
											cell.Style.Append("width:" + Object.RealWidth.ToString(User.NumberFormat(RunOption).Format) + "%" );
											if(Object.ElementId != (int)ComponentType.Custom){
												cell.AddAttribute("data-name", Object.GetName(User,RunOption,DataRow,BaseDetail));
											}
											cell.AddAttribute("data-parent", Object.ParentId.ToString());
											cell.AddAttribute("data-row", "[inc(_Index)]");
											cell.InnerHtml.Append(ElementCompiler.ParserWebList(User, RunOption, Object, NewDrawOption, DataRow, BaseDetail));
										}
									}
									arNestedData = new ActionResult( nestedData.Draw(User, RunOption, NewDrawOption, DataRow, BaseDetail) );
								}
								div.InnerHtml.Append(Compile(User, RunOption, Item, nested.Draw(User, RunOption, DrawOption, DataRow, BaseDetail), arNestedData, DataRow, BaseDetail));
							} else {
								div.Add(nested);
							}
						} else if(Item.Value != null ){
							if(Item.HasData() == true ){
								div.InnerHtml.Append(Compile(User, RunOption, Item, Item.Value, new ActionResult(ResultType.Success), DataRow, BaseDetail));
							} else {
								div.InnerHtml.Append(UltraCompiler.Compile(User, RunOption, Item.Value + "", DataRow, BaseDetail)); 
							}
						}
					}
				}
				// Every path ends by drawing the outer div, so its id, classes, style and
				// attributes are present even when no cells were added.
				return new ActionResult(div.Draw(User, RunOption, DrawOption, DataRow, BaseDetail)); 
			}
		}
		/// <summary>
		/// Report output is handled entirely by HtmlFrameReport.
		/// </summary>
		public override ActionResult DrawReport(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail){
			return HtmlFrameReport.Draw(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
		}
		public override ReportRows DrawReportList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail){
			return HtmlFrameReport.DrawList(User, RunOption, Report, Item, DrawOption, DataRow, BaseDetail);
		}
		/// <summary>
		/// Returns null, so the component offers no extra options.
		/// </summary>
		public override JsonList Options() { 
			return null;
		}
		/// <summary>
		/// Marks this instance disposed and always calls the base class with true, whatever the
		/// disposing argument is.
		/// </summary>
		protected override void Dispose(bool disposing) { 
			if (!this.disposed) { 
				this.disposed = true;
			} 
			base.Dispose(true); 
		}		
	}	
	/// <summary>
	/// Report counterpart of the web renderers. IFrame, Object and Embed all compile only the
	/// item's value, and NoTag compiles children or the value. Every other type, NoContainer and
	/// IFrameNoContainer included, goes through Platform, which in reports is the same as NoTag.
	/// </summary>
	internal static class HtmlFrameReport {
		public static ActionResult Draw(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			HtmlFrameType FrameType=HtmlFrameType.Platform;
			if(Item.CheckAttribute(ItemAttribute.Type)) FrameType = Code.ToEnum<HtmlFrameType>(Item.GetAttribute(User,RunOption,ItemAttribute.Type,DataRow,BaseDetail), HtmlFrameType.Platform);
			switch (FrameType) {
				case HtmlFrameType.IFrame:
					return IFrame(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
				case HtmlFrameType.NoTag:
					return NoTag(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail); 
				case HtmlFrameType.Object:
					return IFrame(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
				case HtmlFrameType.Embed:
					return IFrame(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
				default:
					return Platform(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail); 
			}
		}
		/// <summary>
		/// Child items are converted to report rows by ElementCompiler.ParserReports, and no page
		/// is added here in that case. Otherwise the compiled value becomes a row and one new page
		/// is appended, holding these rows even when they are empty.
		/// </summary>
		public static ReportRows NoTagList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			ReportRows rows = new ReportRows();
			if (Item.GetItems() != null && Item.GetItems().Count > 0) {
				rows = ElementCompiler.ParserReports(User, RunOption, Report, Item.GetItems(), DrawOption, DataRow, BaseDetail);
			}else{
				if(Item.Value != null){
					rows.Append(Convert.ToString(UltraCompiler.Compile(User, RunOption, Item.Value + "", DataRow, BaseDetail))); 
				}
				// The page index is the current page count, which places the new page at the next
				// position. For example, with three pages it gets index 3.
				ReportPage page = new ReportPage(Report,Report.Pages.Count, rows);
				Report.Pages.Append(page); 
			}
			return rows;			
		}
		/// <summary>
		/// Children are compiled as a group. Failing that, a non-null value is compiled, and with
		/// neither the result is an empty success.
		/// </summary>
		public static ActionResult NoTag(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			if (Item.GetItems() != null && Item.GetItems().Count > 0) {
				return ElementCompiler.Compiles(User, RunOption, Item.GetItems(), DrawOption, DataRow, BaseDetail);
			}else{
				if(Item.Value != null){
					return UltraCompiler.Compile(User, RunOption, Item.Value + "", DataRow, BaseDetail);
				}
			}
			return new ActionResult(ResultType.Success);
		}
		/// <summary>
		/// Platform lists are built the same way as NoTag lists.
		/// </summary>
		public static ReportRows PlatformList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			return NoTagList(User, RunOption, Report, Item, DrawOption, FrameType, DataRow, BaseDetail); 			
		}
		public static ActionResult Platform(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			return NoTag(User, RunOption, Item, DrawOption, FrameType, DataRow, BaseDetail);
		}
		/// <summary>
		/// The compiled value is wrapped in a ReportPart, unlike NoTagList, which appends the raw
		/// string. A page is appended on every call, even when the value is null and the rows are
		/// empty.
		/// </summary>
		public static ReportRows IFrameList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			ReportRows rows = new ReportRows();
			if(Item.Value != null){
				rows.Append( new ReportPart(Convert.ToString(UltraCompiler.Compile(User, RunOption, Item.Value + "", DataRow, BaseDetail)))); 
			}
			ReportPage page = new ReportPage(Report,Report.Pages.Count, rows);
			Report.Pages.Append(page);
			return rows;
		}
		/// <summary>
		/// Uses the same type lookup and Platform fallback as the web renderer, but the result here
		/// is report rows.
		/// </summary>
		public static ReportRows DrawList(AdvUser User, RunOption RunOption, Report Report, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
			HtmlFrameType FrameType=HtmlFrameType.Platform;
			if(Item.CheckAttribute(ItemAttribute.Type)) FrameType = Code.ToEnum<HtmlFrameType>(Item.GetAttribute(User,RunOption,ItemAttribute.Type,DataRow,BaseDetail), HtmlFrameType.Platform);
			switch (FrameType) {
				case HtmlFrameType.IFrame:
					return IFrameList(User, RunOption, Report, Item, DrawOption, FrameType, DataRow, BaseDetail);
				case HtmlFrameType.NoTag:
					return NoTagList(User, RunOption, Report, Item, DrawOption, FrameType, DataRow, BaseDetail); 
				case HtmlFrameType.Object:
					return IFrameList(User, RunOption, Report, Item, DrawOption, FrameType, DataRow, BaseDetail);
				case HtmlFrameType.Embed:
					return IFrameList(User, RunOption, Report, Item, DrawOption, FrameType, DataRow, BaseDetail);
				default:
					return PlatformList(User, RunOption, Report, Item, DrawOption, FrameType, DataRow, BaseDetail); 
			}
		}
		/// <summary>
		/// In reports no iframe tag is produced, and the action or src is not used: only a non-null
		/// value is compiled, otherwise the result is an empty success.
		/// </summary>
		public static ActionResult IFrame(	AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, HtmlFrameType FrameType, AdvDataRow DataRow, JsonList BaseDetail) {
			if(Item.Value != null){
				return (UltraCompiler.Compile(User, RunOption, Item.Value + "", DataRow, BaseDetail)); 
			}
			return new ActionResult(ResultType.Success);
		}
	}
}

/*
 * Turns a JSON list of widget descriptions into markup, and turns JSON field descriptions into
 * form field objects. Draw walks each entry of the list, builds the entry's data with
 * JsonCompiler.ToData, and dispatches on the lowercased Type to one of the Draw helpers. Each
 * helper opens a fixed .htmll template under Application.DefaultPlatformUrl, expands its short
 * codes, and appends the ElementCompiler output for a one-section Page that carries the entry's
 * data. The whole BaseDetail list, not just the current entry, goes to every helper and on to both
 * compilers. ToObjectItem converts one field description into an AdvObjectItem and recurses into
 * nested Items.
 */
using System;

namespace SmartPlatform.Objects.UltraApp {

	
	/// <summary>
	/// Holds static drawing helpers and one instance method; because the class is abstract,
	/// ToObjectItem can only be called through an instance of a derived class.
	/// </summary>
	abstract class UltraApp {
		
		/// <summary>
		/// Concatenates the output of every drawable entry into one string, so an empty list, or
		/// entries without a Type, add nothing to the Success result.
		/// </summary>
		public static string Draw(AdvUser User,RunOption RunOption,JsonList BaseDetail) {

			ActionResult Result = new ActionResult(ResultType.Success);
			foreach(JsonItem DataDetail in BaseDetail) {
				// Entries with no Items or no Type key are skipped without any message.
				if(DataDetail.Items != null && DataDetail.Items["Type"] != null) {
					// Lowercasing makes the match case-insensitive, so "OneCard" and "onecard"
					// both reach DrawCard.
					string Type = DataDetail.Items["Type"].ToString().ToLower();
					// The data is disposed when this entry is finished, so a helper has to be done
					// with it before it returns; the count passed is the number of keys in the
					// entry.
					using(AdvData Data = JsonCompiler.ToData(User,RunOption,DataDetail.Items,DataDetail.Items.Count)) {
						switch(Type) {
							// All three card variants share one template, and the variant name is
							// not passed on, so any difference between them has to come from
							// BaseDetail or the data.
							case "onecard":
							case "twocard":
							case "threecard":
								Result.Append( DrawCard(User,RunOption,Data,BaseDetail));
								break;
							case "barchart":
								Result.Append(DrawChart(User,RunOption,Data,BaseDetail));
								break;
							case "image":
								Result.Append(DrawImage(User,RunOption,Data,BaseDetail));
								break;
							case "text":
								Result.Append(DrawText(User,RunOption,Data,BaseDetail));
								break;
							case "grid":
								Result.Append(DrawGrid(User,RunOption,Data,BaseDetail));
								break;
							case "menu":
								Result.Append(DrawMenu(User,RunOption,Data,BaseDetail));
								break;
							default:
								// An unknown type does not stop the loop; its text is written into
								// the output, for example "Out of Rangepie" for Type "pie".
								Result.Append("Out of Range" + Type);
								break;
						}
					}
				}
			}
			return Result.ToString();
		}

		/// <summary>
		/// Builds a Page that holds one empty Section bound to Data, then returns the expanded Card
		/// template followed by the compiled Page.
		/// </summary>
		public static ActionResult DrawCard(AdvUser User,RunOption RunOption,AdvData Data,JsonList BaseDetail) {
			// The Page is disposed on return, after ElementCompiler has produced its markup.
			using(AdvObjectItem Page = new AdvObjectItem("Page",ComponentType.Page)) {
				Page.Items = new AdvObjectItems();
				AdvObjectItem Section = Page.Items.Add("Section",ComponentType.Section);
				Section.Items = new AdvObjectItems();
				Section.Data = Data;


				ActionResult ActionResult;
				ActionMessage ActionMessage;
				// The ActionMessage from opening the file is not checked, so whatever ActionResult
				// OpenFile returns is passed straight to ShortCodes.Compile.
				ActionResult =Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Card.htmll",ActionCache.None, out ActionMessage);
				// Short codes are expanded against the full BaseDetail list, not the single entry
				// being drawn.
				ActionResult = ShortCodes.Compile(User,RunOption,ActionResult,null, BaseDetail);
				// The returned markup is the expanded template followed by the compiled Page tree.
				return ActionResult.Append(ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,null, BaseDetail));
			}
		}
		/// <summary>
		/// Follows the same steps as DrawCard, using the BarChart template.
		/// </summary>
		public static ActionResult DrawChart(AdvUser User,RunOption RunOption,AdvData Data,JsonList BaseDetail) {
			using(AdvObjectItem Page = new AdvObjectItem("Page",ComponentType.Page)) {
				Page.Items = new AdvObjectItems();
				AdvObjectItem Section = Page.Items.Add("Section",ComponentType.Section);
				Section.Items = new AdvObjectItems();
				Section.Data = Data;


				ActionResult ActionResult;
				ActionMessage ActionMessage;
				ActionResult =Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl + "/Pages/webApp/Pages/BarChart.htmll",ActionCache.None, out ActionMessage);
				ActionResult = ShortCodes.Compile(User,RunOption,ActionResult,null, BaseDetail);
				return ActionResult.Append(ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,null, BaseDetail));
			}
		}

		/// <summary>
		/// Follows the same steps as DrawCard, using the Image template.
		/// </summary>
		public static ActionResult DrawImage(AdvUser User,RunOption RunOption,AdvData Data,JsonList BaseDetail) {
			using(AdvObjectItem Page = new AdvObjectItem("Page",ComponentType.Page)) {
				Page.Items = new AdvObjectItems();
				AdvObjectItem Section = Page.Items.Add("Section",ComponentType.Section);
				Section.Items = new AdvObjectItems();
				Section.Data = Data;
				ActionResult ActionResult;
				ActionMessage ActionMessage;
				ActionResult =Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Image.htmll",ActionCache.None, out ActionMessage);
				ActionResult = ShortCodes.Compile(User,RunOption,ActionResult,null, BaseDetail);
				return ActionResult.Append(ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,null, BaseDetail));
			}
		}
		/// <summary>
		/// Follows the same steps as DrawCard, using the Text template.
		/// </summary>
		public static ActionResult DrawText(AdvUser User,RunOption RunOption,AdvData Data,JsonList BaseDetail) {
			using(AdvObjectItem Page = new AdvObjectItem("Page",ComponentType.Page)) {
				Page.Items = new AdvObjectItems();
				AdvObjectItem Section = Page.Items.Add("Section",ComponentType.Section);
				Section.Items = new AdvObjectItems();
				Section.Data = Data;
				ActionResult ActionResult;
				ActionMessage ActionMessage;
				ActionResult =Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Text.htmll",ActionCache.None, out ActionMessage);
				ActionResult = ShortCodes.Compile(User,RunOption,ActionResult,null, BaseDetail);
				return ActionResult.Append(ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,null, BaseDetail));
			}
		}

		/// <summary>
		/// Follows the same steps as DrawCard, using the Grid template.
		/// </summary>
		public static ActionResult DrawGrid(AdvUser User,RunOption RunOption,AdvData Data,JsonList BaseDetail) {
			using(AdvObjectItem Page = new AdvObjectItem("Page",ComponentType.Page)) {
				Page.Items = new AdvObjectItems();
				AdvObjectItem Section = Page.Items.Add("Section",ComponentType.Section);
				Section.Items = new AdvObjectItems();
				Section.Data = Data;
				ActionResult ActionResult;
				ActionMessage ActionMessage;
				ActionResult =Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Grid.htmll",ActionCache.None, out ActionMessage);
				ActionResult = ShortCodes.Compile(User,RunOption,ActionResult,null, BaseDetail);
				return ActionResult.Append(ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,null, BaseDetail));
			}
		}
		/// <summary>
		/// Follows the same steps as DrawCard, using the Menu template.
		/// </summary>
		public static ActionResult DrawMenu(AdvUser User,RunOption RunOption,AdvData Data,JsonList BaseDetail) {
			using(AdvObjectItem Page = new AdvObjectItem("Page",ComponentType.Page)) {
				Page.Items = new AdvObjectItems();
				AdvObjectItem Section = Page.Items.Add("Section",ComponentType.Section);
				Section.Items = new AdvObjectItems();
				Section.Data = Data;
				ActionResult ActionResult;
				ActionMessage ActionMessage;
				ActionResult =Application.Files.OpenFile(User,RunOption,Application.DefaultPlatformUrl + "/Pages/webApp/Pages/Menu.htmll",ActionCache.None, out ActionMessage);
				ActionResult = ShortCodes.Compile(User,RunOption,ActionResult,null, BaseDetail);
				return ActionResult.Append(ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,null, BaseDetail));
			}
		}
		

		/// <summary>
		/// Name, Title, Default, Hint, Class, Style, Required, Action, Confirm and Type are read
		/// with ToString and no presence check, while Value, Data, the length limits and the
		/// attribute keys are each set only when IsNullOrEmpty reports them present.
		/// </summary>
		public AdvObjectItem ToObjectItem(AdvUser User,RunOption RunOption,JsonList DataDetail) {
			AdvObjectItem DataField = new AdvObjectItem(DataDetail["Name"].ToString(),ComponentType.Field);
			{
				DataField.Title	        =new AdvObjectPart(DataDetail["Title"].ToString());
				DataField.FieldName     =DataDetail["Name"].ToString();
				// Text is the default field type; only the "number" Type below changes it.
				DataField.FieldType     =FieldType.Text;
				DataField.ItemDefault   =DataDetail["Default"].ToString();
				DataField.Hint          =Code.ParserHint(User,RunOption,DataDetail["Hint"].ToString());
				DataField.Class.Append(DataDetail["Class"].ToString());
				DataField.Style.Append(DataDetail["Style"].ToString());
				DataField.ItemIsRequired=Code.CheckBoolean(DataDetail["Required"].ToString());
				DataField.Action        =new ActionResult(DataDetail["Action"].ToString());
				// Fields start visible, enabled and writable; only the "hidden" Type sets
				// ItemIsHidden back to true.
				DataField.ItemIsHidden  =false;
				DataField.ItemIsDisabled=false;
				DataField.ItemIsReadOnly=false;
				if(!DataDetail.IsNullOrEmpty("Value")) {
					DataField.Value = new ActionResult(DataDetail["Value"].ToString());
				}
				if(!DataDetail.IsNullOrEmpty("Data")) {
					DataField.Data=JsonCompiler.ToData(User,RunOption,DataDetail["Data"].Items,DataDetail["Data"].Items.Count);
				}
				int MaxLength;
				// A non-numeric value such as "ten" fails TryParse and leaves ItemMaxLength
				// unchanged.
				if(!DataDetail.IsNullOrEmpty("maxlength") && Int32.TryParse(DataDetail["maxlength"].ToString(),out MaxLength)) {
					DataField.ItemMaxLength=MaxLength;
				}
				int MinLength;
				if(!DataDetail.IsNullOrEmpty("minlength") &&Int32.TryParse(DataDetail["minlength"].ToString(),out MinLength))
				{
					DataField.ItemMinLength =MinLength;
				}
				if(!DataDetail.IsNullOrEmpty("_Source")) {
					DataField.AddAttribute(ItemAttribute.Source,DataDetail["_source"].ToString());
				}
				if(!DataDetail.IsNullOrEmpty("directory")) {
					DataField.AddAttribute(ItemAttribute.Directory,DataDetail["directory"].ToString());
				}
				if(!DataDetail.IsNullOrEmpty("Column")) {
					DataField.AddAttribute(ItemAttribute.Column,DataDetail["Column"].ToString());
				}
				
				if(!DataDetail.IsNullOrEmpty("Language")) {
					DataField.AddAttribute(ItemAttribute.Language,DataDetail["Language"].ToString());
				}

				// A Confirm value outside the five listed leaves ItemConfirm unchanged.
				string Confirm= DataDetail["Confirm"].ToString().ToLower();
				switch(Confirm) {
					case "text":
						DataField.ItemConfirm = ConfirmType.Text;
						break;
					case "number":
						DataField.ItemConfirm = ConfirmType.Number;
						break;
					case "mobile":
						DataField.ItemConfirm = ConfirmType.mobile;
						break;
					case "email":
						DataField.ItemConfirm = ConfirmType.Email;
						break;
					case "url":
						DataField.ItemConfirm = ConfirmType.Url;
						break;
				}
				// Maps the lowercased Type to an ElementId; a Type not listed leaves ElementId
				// unchanged, and "text" and "number" share one id, differing only in FieldType.
				switch(DataDetail["Type"].ToString().ToLower())
				{
					case "text":
						DataField.ElementId = 1;
						break;
					case "number":
						DataField.FieldType = FieldType.Number;
						DataField.ElementId = 1;
						break;
					case "textarea":
						DataField.ElementId = 5;
						break;
					case "autocomplete":
						DataField.ElementId = 19;
						break;
					case "subdetail":
						DataField.ElementId = -1;
						
						break;
					case "label":
						DataField.ElementId = 0;
						break;
					case "select":
						DataField.ElementId = 2;
						break;
					case "checkbox":
						DataField.ElementId = 3;
						break;
					case "radio":
						DataField.ElementId = 4;
						break;
					case "barcode":
						DataField.ElementId = 16;
						break;
					case "button":
						DataField.ElementId = 7;
						break;
					case "datebox":
						DataField.ElementId = 8;
						break;
					case "timebox":
						DataField.ElementId = 9;
						break;
					case "picture":
						DataField.ElementId = 41;
						// The original-case Type text is kept as an attribute, which is what
						// separates camera from image and choice from choicelist, since each of
						// those pairs shares one id.
						DataField.AddAttribute(ItemAttribute.ApplicationType,DataDetail["Type"].ToString());
						break;
					case "camera":
					case "image":
						DataField.ElementId = 12;
						DataField.AddAttribute(ItemAttribute.ApplicationType,DataDetail["Type"].ToString());
						break;
					case "file":
						DataField.ElementId = 14;
						break;
					case "editor":
						DataField.ElementId = 13;
						break;
					case "choice":
					case "choicelist":
						DataField.ElementId = 17;
						DataField.AddAttribute(ItemAttribute.ChoiceType,DataDetail["Type"].ToString());
						break;
					case "location":
						DataField.ElementId = 18;
						break;
					case "hidden":
						DataField.ElementId = 34;
						DataField.ItemIsHidden = true;
						break;
					case "custom":
						DataField.ElementId = 20;
						break;
					case "grid":
						DataField.ElementId = 25;
						break;
					case "section":
						DataField.ElementId = 32;
						break;

					case "div":
						DataField.ElementId = 10;
						break;

				}
				// Child descriptions are converted recursively; each result is wrapped in a new
				// AdvObjectItem and added in list order.
				if(DataDetail["Items"]!=null && DataDetail["Items"].ToString()!=null) {
					DataField.Items = new AdvObjectItems();
					foreach(var item in DataDetail["Items"].Items) {
						AdvObjectItem Item = new AdvObjectItem(ToObjectItem(User,RunOption,item.Items));
						{
							DataField.Items.Add(Item);
						}
					}
				}
				return DataField;
			}
		}
	}
}

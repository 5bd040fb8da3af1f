/*
 * Declares the enumerations that describe page components and their settings: calendar display
 * mode, clearing period, attributes, category, events, loading moment, model and the large
 * ComponentType set. Each member's number follows its position unless set explicitly, so inserting
 * a member shifts every later stored value while appending at the end keeps earlier ones. Where a
 * member is not set explicitly, zero is the first member, and that is what an unset field of these
 * types holds.
 */
using Microsoft.AspNetCore.Http;
using System.Text.RegularExpressions;

namespace SmartPlatform.BaseScript
{
    /// <summary>
    /// Picker is zero and is the default calendar mode.
    /// </summary>
    public enum CalendarMode
	{
		/// <summary>
		/// Dialog is 1; any other stored number matches no named mode.
		/// </summary>
		Picker, Dialog
	}
	/// <summary>
	/// All is zero, so an unset clear type means everything rather than a period.
	/// </summary>
	public enum ClearType
	{
		All, Week, Month,
		/// <summary>
		/// These follow Month, so Other is 3, Period 4 and Year 5; the numbers do not follow the
		/// length of the period.
		/// </summary>
		Other, Period, Year
	}
	/// <summary>
	/// Readonly is zero and is the default; Autocomplete, the fourteenth member, is 13.
	/// </summary>
	public enum ComponentAttribute
	{
		Readonly, Disable, TabIndex, DataIndex, Required, Maxlength, MinLength, MaxValue, MinValue, Placeholder, Class, Style, Format, Autocomplete
	}
	/// <summary>
	/// Global is zero and is the default category.
	/// </summary>
	public enum ComponentCategory
	{
		Global, Form, Page, Script,
		/// <summary>
		/// LowCode is 4, after Global 0, Form 1, Page 2 and Script 3.
		/// </summary>
		LowCode
	}
	/// <summary>
	/// Focus is zero, so an unset event reads as Focus rather than as no event.
	/// </summary>
	public enum ComponentEvent
	{
		Focus, Blur, Change, Input, Click
	}
	public enum ComponentLoading
	{
		/// <summary>
		/// None is last, not zero, so the default value is Before.
		/// </summary>
		Before, After, Continuous, Manual, None
	}
	/// <summary>
	/// Input is zero and is the default model.
	/// </summary>
	public enum ComponentModel
	{
		/// <summary>
		/// Page and Script hold 2 and 3 here as in ComponentCategory, but the two enums are
		/// separate types, so equal numbers need a cast to compare and mean nothing shared.
		/// </summary>
		Input, Collection, Page, Script
	}
	public enum ComponentType
	{
		/// <summary>
		/// SubDetail is minus one, so Label is zero and the default; later members count upward
		/// from there.
		/// </summary>
		SubDetail = -1, Label, TextBox, Select, CheckBox, Radio, TextArea, Form, Button, DatePicker, TimePicker, Division, Captcha, Image, Editor, File, Range, Barcode, ListBox, Location, Suggest, Custom, Tree, JavaScript, SecurityCode, TabList, Grid, Tab, Chart, Gauge, Board, Buttons, Portlet, Section, Card, Hidden, Link, Banner, Blank, SearchBox, Menu, ListView, Picture, Fieldset, GridRow, Images, Group, Frame, ProgressBar, Table, Comments, ColorBoard, ColorPicker, ColorSelector, Accordion, Video, Counter, TimeBoard, DoubleList, DataSuggest, GridSuggest, Scroll, Tooltip, Carousel, Toolbar, TimeLine, Timer, Clock, Calendar, Icon, Pager, Signature, MultiSuggest, Graph, DateBoard, Audio, Page, TableRow, LabelValue, TextField, LinkBox,
		/// <summary>
		/// These continue the implicit count, so DataSet is 87 and the values 88 through 139 stay
		/// unused before DayGrid.
		/// </summary>
		DateLabel, TextSuggest, ColorLabel, NoSection, SelectLabel, GridGroup, WebFrame, DataSet,
		/// <summary>
		/// These members jump to explicit values, leaving a gap after DataSet; new implicit members
		/// must not reach 140.
		/// </summary>
		DayGrid = 140, Popup = 141, PopOver = 142,
		// The names that pages use beside the element types stand far above 1000 + ObjectElementId,
		// the ids of the program's stored components (HtmlComponent), so that no component takes one's place.
		Action = 1000000, ActionBox, ActionLink, ActionLinks, ActionList, ActionPart, Actions, Activity, AddGrid, AdvBoolean,
		/// <summary>
		/// Each name counts up by one from Action, so AdvBoolean at the end of the previous line is
		/// 1000009 and AdvButton is 1000010.
		/// </summary>
		AdvButton, AdvButtons, AdvCheckBoxColumn, AdvComboboxColumn, AdvControl, AdvData, AdvDiv, AdvDivision, AdvForm, AdvGrid,
		AdvGridColumn, AdvHidden, AdvLabel, AdvLinkBar, AdvListView, AdvNone, AdvObject, AdvPage, AdvPageLinks, AdvSearchBox,
		AdvSelect, AdvTextBox, AdvToolBar, AjaxButton, Anchor, Any, Area, Array, Article, Auto,
		/// <summary>
		/// BUTTON is a separate member from Button, which is 7, because enum names are case
		/// sensitive; the same holds for CAPTCHA, DIVISION, FORM, HIDDEN, IMAGE, LABEL, PAGE, TEXT
		/// and the lower-case names below, so a case-insensitive name lookup cannot tell such pairs
		/// apart.
		/// </summary>
		AutoComplete, BUTTON, Block, Boolean, BootstrapCard, BootstrapSection, Box, BoxPanel, Buttom, ButtonAction,
		ButtonBar, ButtonBoard, ButtonGroup, ButtonItem, ButtonList, ButtonSet, ButtonSubmit, Button_DialogLink, Button_HTML, CAPTCHA,
		CalendarDate, CardPanel, CardTiles, Cell, Cell_Combo, Cell_DateTime, Cell_Text, Charts, Check, CheckBoxGroup,
		CheckBoxList, CheckBoxSwitch, CheckButton, CheckList, CheckValue, Check_Box, Checkbox, Choice, Chooser, ClassicEditor,
		ClickPanel, ClientData, ClientGridData, ClientSource, Col, Collection, CollectionList, Color, Column, ColumnBreakP,
		ColumnSet, Combo, ComboBox, Combobox, CommonButton_Only, CommonCheckBox, CommonDiv, CommonHidden, CommonHtmlSection, CommonQuery,
		CommonSelect, CommonText, ConsoleButton, ConsoleGrid, ConsoleGridRow, ConsoleLinkBar, Container, ContainerGroup, Container_Form, Container_Grid,
		Content, ContentTemplate, ContextDiv, ContextMenu, Control, ControlButton, ControlHidden, Control_Flow_PageLinks, Cookie, CustomControl,
		CustomLink, DBList, DIVISION, Data, DataBox, DataCell, DataCheckbox, DataColumn, DataEditor, DataGrid,
		DataItem, DataList, DataString, DataView, Date, DateBox, DateTime, DeleteConfirmButton, Detail, DetailBox,
		DetailPage, DferedContent, Div, DivArray, DivBox, DivData, DivForm, DivMessage, DivisionButtonGroup, DivisionContainer,
		DivisionDefault, DivisionLine, Document, Download, DrawGroup, DrawItemCommand, DrawItemList, DrawItemPage, DrawItemSelect, DrawItemTree,
		DropDown, DropDownFilter, DropDownLabel, DropDownList, DropDownView, Dropdown, Edit, EditHtml, EditPage, Element,
		FORM, Field, FileUpload, Find, Finder, FixedTable, FlatPage, FlatTable, Footer, FormButton,
		FormButtons, FormCondition, FormHidden, FormHorizontal, FormIcon, FormInput, FormItem, FormPanel, FormPost, FormSelect,
		FormSending, FormView, Frame_Clear, From, GridCard, GridCell, GridColumn, GridIcon, GridItem, GridText,
		GridVertical, GridView, Grids, GroupBox, HButtonPanel, HIDDEN, HTML, HTMLBox, HTMLCheckBox, HTMLCombo,
		HTMLEditor, Header, HeaderForm, Heading, HiddenBox, HiddenField, HiddenInput, HiddenKey, HiddenPart, Hide,
		Horizontal, Html, HtmlArea, HtmlButton, HtmlCell, HtmlCellButton, HtmlCellCheck, HtmlCellDate, HtmlCellGroup, HtmlCellIcon,
		HtmlCombobox, HtmlContentList, HtmlControlGrid, HtmlControlLinks, HtmlDivision, HtmlEditor, HtmlFieldGroup, HtmlFieldSet, HtmlForm, HtmlIcon,
		HtmlInput, HtmlInputHidden, HtmlInputText, HtmlLabel, HtmlLink, HtmlListTabs, HtmlMessage, HtmlPage, HtmlPanel, HtmlPortlet,
		HtmlProgressBar, HtmlSearch, HtmlSearchBox, HtmlSection, HtmlSelect, HtmlTab, HtmlTabControl, HtmlTable, HtmlTabs, HtmlTextBox,
		HtmlTextarea, HtmlTree, HyperLink, Hyperlink, Hypertext, IMAGE, IconLink, ImageBox, ImageMenu, ImageView,
		InProgress, Index, Info, Information, InitialSettingBoard, InitialSettingCard, Input, InputDropDown, InputField, InputFile,
		InputHidden, InputList, InputNumber, InputText, Input_CheckBox, Input_Hidden, Input_Number, Input_Text, Item, ItemBox,
		ItemGroup, ItemHtmlElement, ItemRow, JQueryUITab, JQueryUITabPanel, Js, Json, KanbanColumn, KeyValue, LABEL,
		Lable, Layout, LayoutElement, LayoutGroup, LightBox, Line, Lines, LinkBar, LinkButton, LinkDiv,
		LinkGroup, LinkLabel, LinkList, Links, List, ListButton, ListButtonItem, ListDetail, ListForm, List_Drop,
		List_Navigator, List_Sortable, Listbox, Lister, Literal, LiteralText, LongText, Macro, Matrix, MediaPlayer,
		Memo, MenuContainer, MenuItem, MenuLink, MenuPortrait, Message, MessageBox, MessageDiv, Meta, Methods,
		/// <summary>
		/// This None lies in the high range, not at zero, so default(ComponentType) is Label and an
		/// unset value never reads as None.
		/// </summary>
		Modal, ModelForm, Modul, ModuleLink, MultiLineTextBox, MultiText, Navigation, None, Note, Number,
		Numeric, Object, ObjectAlia, ObjectFooterPage, ObjectFrame, ObjectLink, ObjectPage, ObjectProperty, ObjectRuntime, ObjectTable,
		Option, OptionButtons, OptionList, OptionSwitch, PAGE, PLATFORM_BUTTON, PLATFORM_COMBOBOX, PLATFORM_DIV, PLATFORM_GRID, PLATFORM_ITEM,
		PLATFORM_LABEL, PLATFORM_PAGE, PLATFORM_PAGE_LINKS, PLATFORM_RESULT_PAGE, PLATFORM_TEXTBOX, PageBar, PageCommandButton, PageCorners, PageDetail, PageDivision,
		PageGroup, PageLabel, PageLink, PageLinkBox, PageLinks, PageList, PageSection, PageTab, PageTable, PageTitle,
		Pagelink, Panel, PanelItem, Panel_Link, Panel_Links, Paragraph, Part, PictureBox, PictureMenuItem, Place,
		PlaceHolder, PlainLabel, Plane, PopDownList, PopPageForm, PopUp, PortalHtml, PortalImage, PortalMessage, PortalSection,
		PortalText, PowerGrid, PropertyGrid, RadioButton, RadioOption, Raw, Reader, RecordList, RecordListRowIndex, Redirect,
		Repeater, ResponsivePanel, ResponsiveSection, RichEditBox, Row, RowData, Script, Search, SectionTitle, Section_TextList,
		SelectBox, SelectData, SelectUser, Separator, Sequence, ShowCard, SimpleLink, SiteTable, Small, SmartTitle,
		Span, SpanText, Splited, StackPanel, StackRow, Statusbox, String, Structure, SubmitButton, SubmitLink,
		SuggestText, Switch, SwitchGroupPanel, System, SystemElement, TEXT, TabBar, TabButton, TabControl, TabCtrl,
		TabForm, TabGroup, TabItem, TabPage, TabPanel, Tab_Item, Tabbar, TableCell, TableColumn, Tablist,
		Tabs, Tag, TagLabel, Target, Text, TextBoxLine, TextBoxShow, TextCaptcha, TextChallenge, TextDirectory,
		TextEdit, TextFeild, TextHidden, TextLine, TextList, TextMemo, TextMulti, TextState, TextValue, Text_Area,
		Text_Box, Textarea, Textbox, TilesSection, Time, TimeBox, Title, TitleLabel, ToolBar, TransparentText,
		TreeLinks, TreeView, Ultra, UltraBoard, UltraButton, UltraCard, UltraDivision, UltraMenu, UltraObject, UltraPage,
		UltraPageLink, UltraProperty, UltraSection, UltraValidateButton, UltraViewButton, UltraWebGrid, UploadImage, Url, UrlAction, UserInterface,
		Value, ValueCopy, VideoPlayer, Waiting, WebButton, WebForm, WebPage, WebPageLinks, WorkBench, Wrap,
		/// <summary>
		/// The lower-case names here are separate members from the capitalized ones with the same
		/// letters, such as select beside Select, which is 2.
		/// </summary>
		button, checkbox, div, form, grid, grid_select, label, links, members, select,
		splitter, tab, tab_list, text, textarea,
		/// <summary>
		/// Members from here on were added after textarea; they keep the implicit count going from
		/// there, so none of them reuses a value from the lower range.
		/// </summary>
		ImageUpload, Logo, Types,
		PageFooter,		
		PageMenu, FormBuilder,
		ContentPanel,
		ExplorerControl,
		HtmlComponent,
		InputForm,
		PageLinkSection,
		PageNavigation,
		PanelButtons,
		PanelColumn,
		PanelFrameCell,
		RowField,
		SecurityBox,
		TextPage,
		ListRadio,
		/// <summary>
		/// These are the last implicit members; new names belong after Code, because adding one
		/// earlier moves the number of every following member.
		/// </summary>
		Calculate, Code,
	}
}

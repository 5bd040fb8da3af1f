using Microsoft.AspNetCore.Http;
using System.Text.RegularExpressions;

namespace SmartPlatform.BaseScript
{
    /// <summary>
    /// Picker is zero and is the default calendar mode.
    /// </summary>
    public enum CalendarMode
	{
		Picker, Dialog
	}
	public enum ClearType
	{
		All, Week, Month
	}
	public enum ComponentAttribute
	{
		Readonly, Disable, TabIndex, DataIndex, Required, Maxlength, MinLength, MaxValue, MinValue, Placeholder, Class, Style, Format, Autocomplete
	}
	public enum ComponentCategory
	{
		Global, Form, Page, Script
	}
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
	public enum ComponentModel
	{
		Input, Collection, Page, Script
	}
	public enum ComponentType
	{
		/// <summary>
		/// SubDetail is minus one, so Label is zero and the default; later members count upward
		/// from there.
		/// </summary>
		SubDetail = -1, Label, TextBox, Select, CheckBox, Radio, TextArea, Form, Button, DatePicker, TimePicker, Division, Captcha, Image, Editor, File, Range, Barcode, ListBox, Location, Suggest, Custom, Tree, JavaScript, SecurityCode, TabList, Grid, Tab, Chart, Gauge, Board, Buttons, Portlet, Section, Card, Hidden, Link, Banner, Blank, SearchBox, Menu, ListView, Picture, Fieldset, GridRow, Images, Group, Frame, ProgressBar, Table, Comments, ColorBoard, ColorPicker, ColorSelector, Accordion, Video, Counter, TimeBoard, DoubleList, DataSuggest, GridSuggest, Scroll, Tooltip, Carousel, Toolbar, TimeLine, Timer, Clock, Calendar, Icon, Pager, Signature, MultiSuggest, Graph, DateBoard, Audio, Page, TableRow, LabelValue, TextField, LinkBox,
		DateLabel, TextSuggest, ColorLabel, NoSection, SelectLabel, GridGroup, WebFrame, DataSet,
		/// <summary>
		/// These members jump to explicit values, leaving a gap after DataSet; new implicit members
		/// must not reach 140.
		/// </summary>
		DayGrid = 140, Popup = 141, PopOver = 142,		
	}
}

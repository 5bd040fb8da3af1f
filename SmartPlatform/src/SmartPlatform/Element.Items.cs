using System.Drawing;
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform;
#region 元素枚举集合
/// <summary>
/// 元素对象
/// </summary>
public class ElementItem
{
    public int Id;
    public string Name = "";
    public string Icon = "";
    public ElementItem(int Id, string Name, string Icon)
    {
        this.Id = Id;
        this.Name = Name;
        this.Icon = Icon;
    }
}
/// <summary>
/// 元素合集
/// </summary>
public static class Elements
{
    /// <summary>
    /// Registry keyed by element Id, filled by Initial. Plain Dictionary with no locking, so
    /// Initial should finish before any concurrent reads.
    /// </summary>
    static Dictionary<int, Element> Items = new Dictionary<int, Element>();

    /// <summary>
    /// 初始化元素
    /// </summary>
    public static void Initial()
    {
        #region 代码片段
        Add(new HtmlDataSuggest()); //数据搜索框
        Add(new HtmlGridSuggest()); //表格搜索框
        Add(new HtmlMultiSuggest()); //多选搜索框
        Add(new HtmlSuggest()); //智能搜索框
        #endregion
        #region Html元素
        Add(new HtmlBarcode()); //条码
        Add(new HtmlCalendar()); //日历
        Add(new HtmlCaptcha()); //验证码
        Add(new HtmlClock()); //时钟
        Add(new HtmlCounter()); //计数器
        Add(new HtmlCustom()); //自定义
        Add(new HtmlDateBoard()); //日历
        Add(new HtmlDoubleList()); //列表选取组件
        Add(new HtmlEditor()); //富文本框
        Add(new HtmlLocation()); //定位
        Add(new HtmlProgress()); //进度条
        Add(new HtmlRange()); //进度区间
        Add(new HtmlSearchBox()); //搜索框
        Add(new HtmlTimer()); //计时器
        Add(new HtmlTextSuggest()); //智能搜索
        Add(new HtmlSignature()); //签名
        #endregion
        #region Html容器
        Add(new HtmlAccordion()); //Accordion
        Add(new HtmlBanner()); //Banner
        Add(new HtmlButtons()); //按钮容器
        Add(new HtmlCard()); //Card容器
        Add(new HtmlCarousel()); //Carousel容器
        Add(new HtmlDivision()); //组 容器
        Add(new HtmlFieldset()); //组集容器
        Add(new HtmlFrame()); //Frame容器
        Add(new HtmlWebFrame()); //Frame编辑器
        Add(new HtmlGrid()); //网格容器
        Add(new global::GD.Base.HtmlGridRow()); //行容器
        Add(new HtmlGroup()); //分组容器
        Add(new HtmlMenu()); //菜单容器
        Add(new HtmlPortlet()); //Portlet容器
        Add(new HtmlSection()); //屏幕容器
        Add(new HtmlNoSection()); //屏幕容器
        Add(new HtmlTabList()); //表格分组
        Add(new HtmlTab()); //表格分组
        Add(new HtmlTable()); //表格容器
        Add(new HtmlTableRow()); //行容器
        Add(new HtmlDayGrid()); //天容器
        #endregion
        #region Html输入框
        Add(new HtmlBlank()); //空白表单
        Add(new HtmlButton()); //按钮
        Add(new HtmlCheckBox()); //多选框
        Add(new HtmlDateBoard()); //日期墙
        Add(new HtmlDateLabel()); //日期标签
        Add(new HtmlDatePicker()); //日期选取器
        Add(new HtmlForm()); //表单
        Add(new HtmlHidden()); //隐藏
        Add(new HtmlLabel()); //标签
        Add(new HtmlLinkBox()); //内容连接
        Add(new HtmlRadio()); //单选框
        Add(new HtmlSelect()); //下拉框
        Add(new HtmlSelectLabel()); //标签
        Add(new HtmlTextArea()); //文本框
        Add(new HtmlTextBox()); //输入框
        Add(new HtmlTimePicker()); //时间选取器
        Add(new HtmlTimeBoard()); //时间墙
        Add(new HtmlListBox()); //多选下拉框
        Add(new HtmlColorBoard()); //颜色选取器
        Add(new HtmlColorLabel()); //颜色标签
        Add(new HtmlColorPicker()); //颜色选取器
        Add(new HtmlColorSelector()); //颜色选择器
        Add(new HtmlTooltip()); //提示器
        #endregion
        #region Html值元素
        Add(new HtmlFile()); //文件
        Add(new HtmlImage()); //图片
        Add(new HtmlJavaScript()); //脚本
        Add(new HtmlPicture()); //图片(复杂)
        Add(new HtmlPopup()); //单元弹窗
        Add(new HtmlPopOver()); //注意弹窗
        Add(new HtmlLabelValue()); //标签值
        Add(new HtmlTextField()); //标签值
        #endregion
        #region Html有机体
        Add(new HtmlAudio()); //语音
        Add(new HtmlBoard()); //面板
        Add(new HtmlChart());//Chart表
        Add(new HtmlComments()); //评论有机体
        Add(new HtmlDataset()); //数据分析有机体
        Add(new HtmlGauge()); //电表有机体
        Add(new HtmlGraph()); //链接图有机体
        Add(new HtmlScroll()); //图片滑动
        Add(new HtmlTimeLine()); //开放时间轴
        Add(new HtmlToolbar()); //工具条有机体
        Add(new HtmlTree()); //树有机体
        Add(new HtmlVideo()); //视频播放器
        #endregion
        #region 频道元素
        Add(new HtmlIcon()); //图标
        Add(new HtmlLinkLabel()); //内容连接
        Add(new HtmlPage()); //内容分页
        Add(new HtmlPager()); //带表头分页
        Add(new HtmlListView()); //数据列表有机体
        #endregion
        #region 对象元素
        Add(new HtmlObjectForm()); //对象表单
        Add(new HtmlObjectDetail()); //明细组
        Add(new HtmlObjectChat()); //表格图表
        Add(new HtmlObjectDiagram()); //图表
        Add(new HtmlObjectFilter()); //对象过滤器
        Add(new HtmlObjectGantt()); //甘特图有机体
        Add(new HtmlObjectKanban()); //看板有机体
        Add(new HtmlObjectLink()); //关联组
        Add(new HtmlObjectPivot()); //数据透视表有机体
        Add(new HtmlObjectScheduler()); //事件规划器有机体
        Add(new HtmlObjectSearch()); //指定搜索
        Add(new HtmlObjectSheet()); //工作表有机体
        Add(new HtmlObjectTransfer()); //穿梭框有机体
        #endregion
        #region 拉取元素
        Add(new HtmlDesign()); //设计元素
        Add(new HtmlDirectory()); //目录有机体
        Add(new HtmlLinkIcon()); //单元组有机体
        Add(new HtmlProfile()); //用户信息有机体
        Add(new HtmlPropertySheet()); //属性表有机体
        Add(new HtmlSidebar()); //侧栏Bar
        Add(new HtmlSideMenu()); //侧栏菜单有机体
        Add(new HtmlToggle()); //开关
        #endregion
        #region 特殊元素
        Add(new HtmlLabelError()); //内容错误Br标签
        Add(new HtmlResource()); //频道资源有机体
        Add(new HtmlKanban()); //看板元素
        Add(new HtmlKanbanColumn()); //看板列元素
        #endregion
        #region 其它元素
        Add(new HtmlPanel()); //面板
        Add(new HtmlNotification()); //提示消息
        Add(new HtmlErrorPage()); //错误消息
        Add(new HtmlWarningPage()); //警告消息
        Add(new HtmlNotePage()); //提示消息
        Add(new HtmlEmptyState()); //空数据提示器
        #endregion
        #region 布局元素
        Add(new HtmlHorizontalLayout());
        Add(new HtmlVerticalLayout());
        Add(new HtmlSplit());
        #endregion
    }

    #region Get
    /// <summary>
    /// 获得元素
    /// </summary>
    /// <param name="Id">编号</param>
    /// <returns>元素</returns>
    public static Element getById(int Id)
    {
        // Value, Text and Area items (the install, upgrade and verification pages) draw as a label,
        // a text area and a title-value pair; the Panel, PlaceHolder and HtmlProgressBar of their
        // steps (PortalPage.ShowStep) as a division and a progress bar; the Information columns and
        // the TilesSection of the users page (ManageUser) as labels and a section; the Sequence
        // columns of a row (the studio's data wizard and object analysis) as labels of its fields.
        Id = Id == (int)ComponentType.Value || Id == (int)ComponentType.Information || Id == (int)ComponentType.Sequence ? (int)ComponentType.Label : Id == (int)ComponentType.Text ? (int)ComponentType.TextArea : Id == (int)ComponentType.Area ? (int)ComponentType.LabelValue : Id;
        Id = Id == (int)ComponentType.Panel || Id == (int)ComponentType.PlaceHolder ? (int)ComponentType.Division : Id == (int)ComponentType.HtmlProgressBar ? (int)ComponentType.ProgressBar : Id == (int)ComponentType.TilesSection ? (int)ComponentType.Section : Id;
        // The media manager's list of folder and file rows (SystemElementType.List) is the directory
        // browser; a file's Property (title-value rows) the property sheet.
        Id = Id == (int)SystemElementType.List ? (int)SystemElementType.Directory : Id == (int)SystemElementType.Property ? (int)SystemElementType.PropertySheet : Id;
        // A SystemElementType.Menu entry (the backup page's: a title and an action) is a link, as
        // an Item (the studio wizards' entries, a title that sets a field) and a Select (the object
        // wizard's steps).
        Id = Id == (int)SystemElementType.Menu || Id == (int)SystemElementType.Item || Id == (int)SystemElementType.Select ? (int)ComponentType.Link : Id;
        // The short link form (an InputForm of fields and a submit) draws as a form; the object
        // designer's pickers (MenuPortrait with a value and a display field) as a select.
        Id = Id == (int)ComponentType.InputForm ? (int)ComponentType.Form : Id == (int)ComponentType.MenuPortrait ? (int)ComponentType.Select : Id;
        // The program menu's form (ManageProgramMenu.FormMenu): a PortalSection of PortalText and
        // PortalHtml fields draws as a form of text boxes; its Ultra items are its buttons.
        Id = Id == (int)ComponentType.PortalSection ? (int)ComponentType.Form : Id == (int)ComponentType.PortalText || Id == (int)ComponentType.PortalHtml ? (int)ComponentType.TextBox : Id == (int)ComponentType.Ultra ? (int)ComponentType.Button : Id;
        // An Auto field (the studio's function form) is a text box, whose Type names its input;
        // a ResponsivePanel (the trash board, the monitor, typed HtmlCardType) and a ButtonItem (the
        // themes' cards, with their Footer) are cards.
        Id = Id == (int)ComponentType.Auto ? (int)ComponentType.TextBox : Id == (int)ComponentType.ResponsivePanel || Id == (int)ComponentType.ButtonItem ? (int)ComponentType.Card : Id;
        if (Items.ContainsKey(Id))
            return Items[Id];
        Id = ElementOfName(Id);
        if (Items.ContainsKey(Id))
            return Items[Id];
        return null;
    }
    /// <summary>
    /// The item types that the pages name beside the element types (ComponentType.HtmlButton, Div,
    /// PageLinks, Column, SystemElementType.Link, LayoutElementType.Group ...) have no element of
    /// their own: each draws with the element whose work its name says (a button, a link, an input,
    /// a label ...), the first part found in this order (a part with ^ begins the name); one of any
    /// other name is a container and draws as a division. An Id that no type names stays as it is.
    /// </summary>
    static readonly (string Part, ComponentType Element)[] NameParts =
    {
        ("hidden", ComponentType.Hidden), ("hide", ComponentType.Hidden), ("clientsource", ComponentType.Hidden), ("captcha", ComponentType.Captcha), ("button", ComponentType.Button), ("array", ComponentType.ListView),
        ("submit", ComponentType.Button), ("links", ComponentType.Division),
        ("linkgroup", ComponentType.Division), ("link", ComponentType.Link), ("url", ComponentType.Link),
        ("check", ComponentType.CheckBox), ("switch", ComponentType.CheckBox), ("bool", ComponentType.CheckBox),
        ("listradio", ComponentType.Select), ("radio", ComponentType.Radio), ("combo", ComponentType.Select),
        ("dropdown", ComponentType.Select), ("select", ComponentType.Select),
        ("htmlbox", ComponentType.Editor), ("htmleditor", ComponentType.Editor),
        ("date", ComponentType.DatePicker), ("time", ComponentType.TimePicker),
        ("area", ComponentType.TextArea), ("memo", ComponentType.TextArea), ("multiline", ComponentType.TextArea), ("^text", ComponentType.TextBox),
        ("inputfile", ComponentType.File), ("input", ComponentType.TextBox), ("textbox", ComponentType.TextBox), ("alia", ComponentType.TextBox),
        ("text_box", ComponentType.TextBox), ("edit", ComponentType.TextBox), ("image", ComponentType.Image),
        ("picture", ComponentType.Image), ("logo", ComponentType.Image), ("upload", ComponentType.File),
        ("file", ComponentType.File), ("column", ComponentType.Division), ("cell", ComponentType.Division),
        ("row", ComponentType.Division), ("tablist", ComponentType.TabList),
        ("tab_list", ComponentType.TabList), ("tabcontrol", ComponentType.TabList),
        ("tabs", ComponentType.TabList), ("sortable", ComponentType.Grid), ("table", ComponentType.Table),
        ("tab", ComponentType.Tab), ("recordlist", ComponentType.Grid), ("collectionlist", ComponentType.Grid),
        ("datalist", ComponentType.Grid), ("list", ComponentType.Select), ("menuitem", ComponentType.Link),
        ("menu", ComponentType.Menu), ("tree", ComponentType.Tree), ("grid", ComponentType.Grid),
        ("form", ComponentType.Form), ("progress", ComponentType.ProgressBar), ("card", ComponentType.Card),
        ("section", ComponentType.Section), ("chart", ComponentType.Chart), ("label", ComponentType.Label),
        ("title", ComponentType.Label), ("text", ComponentType.Label), ("string", ComponentType.Label),
        ("span", ComponentType.Label), ("info", ComponentType.Label), ("message", ComponentType.Label),
        ("value", ComponentType.Label), ("tag", ComponentType.Label), ("none", ComponentType.Label)
    };
    static int ElementOfName(int Id)
    {
        string Name = Enum.GetName(typeof(ComponentType), Id) ?? Enum.GetName(typeof(LayoutElementType), Id) ?? Enum.GetName(typeof(SystemElementType), Id) ?? Enum.GetName(typeof(OrganismType), Id);
        if (Name == null)
            return Id;
        // The PLATFORM_ types (PLATFORM_LABEL, PLATFORM_DIV ...) are read by what follows the prefix.
        Name = Name.ToLowerInvariant().Replace("platform_", "");
        foreach ((string Part, ComponentType Element) in NameParts)
        {
            if (Part[0] == '^' ? Name.StartsWith(Part.Substring(1)) : Name.Contains(Part))
                return (int)Element;
        }
        return (int)ComponentType.Division;
    }
    /// <summary>
    /// 获得元素
    /// </summary>
    /// <param name="Name">名称</param>
    /// <returns>元素</returns>
    public static Element getByName(string Name)
    {
        foreach (Element element in Items.Values)
        {
            if (string.Equals(element.Name, Name, StringComparison.OrdinalIgnoreCase))
                return element;
        }
        return null;
    }
    /// <summary>
    /// 获得名称集合
    /// </summary>
    /// <returns>名称集合</returns>
    public static List<ElementItem> Names()
    {
        List<ElementItem> list = new List<ElementItem>();
        foreach (int Key in Items.Keys.ToList())
        {
            list.Add(new ElementItem(Items[Key].Id, Items[Key].Name, Items[Key].Icon));
        }
        return list.OrderBy(i => i.Name).ToList();
    }
    #endregion
    #region 添加
    /// <summary>
    /// 添加对象
    /// </summary>
    /// <param name="Base">对象</param>
    public static void Add(Element Base)
    {
        if (!Items.ContainsKey(Base.Id))
        {
            Items.Add(Base.Id, Base);
            return;
        }
        Items[Base.Id] = Base;
    }
    #endregion
    #region 转换
    /// <summary>
    /// 转换数据表格
    /// </summary>
    /// <param name="User">用户</param>
    /// <param name="RunOption">运行选项</param>
    public static AdvData ToData(AdvUser User, RunOption RunOption, ComponentCategory[] Categories)
    {
        AdvData data = new AdvData();
        try
        {
            // ToList copies the values first, so sorting works on a snapshot of the registry
            // rather than the live collection.
            foreach (Element element in Items.Values.ToList().OrderBy(i => i.Name).ToList())
            {
                if (Categories.Length == 0 || Array.IndexOf(Categories, element.Category) >= 0)
                {
                    AdvDataRow dataRow = new AdvDataRow();
                    dataRow.Add("Id", element.Id);
                    dataRow.Add("Name", element.Name);
                    dataRow.Add("Icon", User.GetIcon(RunOption, element.Icon));
                    // The category is emitted as its unsigned numeric value in text form, not its
                    // enum name.
                    dataRow.Add("Category", System.Convert.ToUInt32(element.Category).ToString());
                    data.Table.Add(dataRow);
                }
            }
            data.SqlResult.ResultType = ResultType.True;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.ConvertData, ResultType.FalseOrError, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            data.SqlResult = new SqlResult(ResultType.WarningUpdatePrompt, -1, ex.Message);
        }
        return data;
    }
    #endregion
}
#endregion

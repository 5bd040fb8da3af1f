/*
 * Declares two mutable records with no behaviour of their own. ApplicationBeginDto carries an
 * application's start-up settings: a code and id, a set of bool flags named after page tags and
 * browser compatibility options, and text values for theme, title, page, description, keywords and
 * similar metadata. ClassDto carries a class code, name, title and id. Every property is a plain
 * get/set over its own private field with no validation, so any value, including null or empty,
 * passes through unchanged. Record equality compares these fields, so two instances holding the
 * same values are equal.
 */
namespace SmartPlatform.Models.DTOs.ApplicationConfigure
{
    /// <summary>
    /// 应用程序接收的数据对象
    /// </summary>
    public record ApplicationBeginDto
    {
        /// <summary>
        /// BeginCode is a non-nullable string with no initializer, so it holds null until set, and
        /// nothing here checks it.
        /// </summary>
        private string _BeginCode;
        /// <summary>
        /// 管理代码
        /// </summary>
        public string BeginCode { get => _BeginCode; set => _BeginCode = value; }
        /// <summary>
        /// This id defaults to 0 when not assigned, so a fresh instance cannot be told apart from
        /// one explicitly given id 0.
        /// </summary>
        private int _ApplicationBeginId;
        /// <summary>
        /// 应用程序的开始编号
        /// </summary>
        public int ApplicationBeginId { get => _ApplicationBeginId; set => _ApplicationBeginId = value; }
        /// <summary>
        /// LanguageActive and Language are stored separately and nothing here ties them together,
        /// so Language may be null while LanguageActive is true, or the other way round.
        /// </summary>
        private bool _LanguageActive;
        /// <summary>
        /// 多语言
        /// </summary>
        public bool LanguageActive { get => _LanguageActive; set => _LanguageActive = value; }
        private string? _Language;
        /// <summary>
        /// 语言
        /// </summary>
        public string? Language { get => _Language; set => _Language = value; }
        /// <summary>
        /// This flag and every bool flag down to IsTwitterTag starts false, so a new instance has
        /// all of them switched off until each one is set.
        /// </summary>
        private bool _IsViewPortTag;
        /// <summary>
        /// 是否创建View Port Tag
        /// </summary>
        public bool IsViewPortTag { get => _IsViewPortTag; set => _IsViewPortTag = value; }
        private bool _IsCompatibleEdge;
        /// <summary>
        /// 是否兼容微软的浏览器
        /// </summary>
        public bool IsCompatibleEdge { get => _IsCompatibleEdge; set => _IsCompatibleEdge = value; }
        private bool _IsBaseTag;
        /// <summary>
        /// 是否强制更新页面
        /// </summary>
        public bool IsBaseTag { get => _IsBaseTag; set => _IsBaseTag = value; }
        private bool _IsCanonicalTag;
        /// <summary>
        /// Enabled Canonical tag.
        /// </summary>
        public bool IsCanonicalTag { get => _IsCanonicalTag; set => _IsCanonicalTag = value; }
        private bool _IsShortLinkTag;
        /// <summary>
        /// 是否创建短链接标签
        /// </summary>
        public bool IsShortLinkTag { get => _IsShortLinkTag; set => _IsShortLinkTag = value; }
        private bool _IsKeywordTag;
        /// <summary>
        /// 是否创建关键字标签
        /// </summary>
        public bool IsKeywordTag { get => _IsKeywordTag; set => _IsKeywordTag = value; }
        private bool _IsLanguageTag;
        /// <summary>
        /// 是否创建语言
        /// </summary>
        public bool IsLanguageTag { get => _IsLanguageTag; set => _IsLanguageTag = value; }
        private bool _IsRssTag;
        /// <summary>
        /// 是否创建RSS标签
        /// </summary>
        public bool IsRssTag { get => _IsRssTag; set => _IsRssTag = value; }
        private bool _IsCompatibleHTML5;
        /// <summary>
        /// 是否兼容HTML5
        /// </summary>
        public bool IsCompatibleHTML5 { get => _IsCompatibleHTML5; set => _IsCompatibleHTML5 = value; }
        private bool _IsSearchTag;
        /// <summary>
        /// 是否启用搜索标签
        /// </summary>
        public bool IsSearchTag { get => _IsSearchTag; set => _IsSearchTag = value; }
        private bool _IsShowOtherLanguage;
        /// <summary>
        /// 显示其他语言
        /// </summary>
        public bool IsShowOtherLanguage { get => _IsShowOtherLanguage; set => _IsShowOtherLanguage = value; }
        private bool _IsOpenGraphTag;
        /// <summary>
        /// 是否创建OpenGraph标签
        /// </summary>
        public bool IsOpenGraphTag { get => _IsOpenGraphTag; set => _IsOpenGraphTag = value; }
        private bool _IsTwitterTag;
        /// <summary>
        /// 是否创建Twitter标签
        /// </summary>
        public bool IsTwitterTag { get => _IsTwitterTag; set => _IsTwitterTag = value; }
        /// <summary>
        /// BeginProgram is an int, so it holds a number rather than a name or code, and it defaults
        /// to 0.
        /// </summary>
        private int _BeginProgram;
        /// <summary>
        /// 引用的应用程序
        /// </summary>
        public int BeginProgram { get => _BeginProgram; set => _BeginProgram = value; }
        /// <summary>
        /// These text fields are declared non-nullable but have no initializer, so each one is null
        /// until assigned, and callers cannot rely on a value being present.
        /// </summary>
        private string _BeginThemes;
        /// <summary>
        /// 主题名称
        /// </summary>
        public string BeginThemes { get => _BeginThemes; set => _BeginThemes = value; }
        private string _BeginName;
        /// <summary>
        /// 程序的名称
        /// </summary>
        public string BeginName { get => _BeginName; set => _BeginName = value; }
        private string _BeginTitle;
        /// <summary>
        /// 开始的标题
        /// </summary>
        public string BeginTitle { get => _BeginTitle; set => _BeginTitle = value; }
        private string _BeginPage;
        /// <summary>
        /// 启动的页面
        /// </summary>
        public string BeginPage { get => _BeginPage; set => _BeginPage = value; }
        private string _BeginDescription;
        /// <summary>
        /// 主页的说明
        /// </summary>
        public string BeginDescription { get => _BeginDescription; set => _BeginDescription = value; }
        private string _BeginKeywords;
        /// <summary>
        /// 开始的关键字
        /// </summary>
        public string BeginKeywords { get => _BeginKeywords; set => _BeginKeywords = value; }
        /// <summary>
        /// Robots, generator, statistics and editor are marked nullable, so the compiler's nullable
        /// analysis accepts null for them, unlike the text fields above.
        /// </summary>
        private string? _BeginRobots;
        /// <summary>
        /// Robots标记
        /// </summary>
        public string? BeginRobots { get => _BeginRobots; set => _BeginRobots = value; }
        private string? _BeginGenerator;
        /// <summary>
        /// 生成Generator
        /// </summary>
        public string? BeginGenerator { get => _BeginGenerator; set => _BeginGenerator = value; }
        private string? _BeginStatistics;
        /// <summary>
        /// 统计代码
        /// </summary>
        public string? BeginStatistics { get => _BeginStatistics; set => _BeginStatistics = value; }
        private string? _BeginEditor;
        /// <summary>
        /// 应用程序的谁编辑的
        /// </summary>
        public string? BeginEditor { get => _BeginEditor; set => _BeginEditor = value; }
        /// <summary>
        /// BeginAccess is non-nullable like the earlier text fields, so it also starts as null
        /// despite its annotation.
        /// </summary>
        private string _BeginAccess;
        /// <summary>
        /// 开始
        /// </summary>
        public string BeginAccess { get => _BeginAccess; set => _BeginAccess = value; }
        /// <summary>
        /// Status is free text rather than an enum, so any string or null is accepted.
        /// </summary>
        private string? _Status;
        /// <summary>
        /// 状态
        /// </summary>
        public string? Status { get => _Status; set => _Status = value; }
        /// <summary>
        /// SmartKeyword and SmartDescription default to false, like the other flags.
        /// </summary>
        private bool _SmartKeyword;
        /// <summary>
        /// 操作页中包含智能关键字
        /// </summary>
        public bool SmartKeyword { get => _SmartKeyword; set => _SmartKeyword = value; }
        private bool _SmartDescription;
        /// <summary>
        /// 操作页中包含智能描述
        /// </summary>
        public bool SmartDescription { get => _SmartDescription; set => _SmartDescription = value; }
    }
    /// <summary>
    /// ClassDto is a separate record in the same namespace and shares no state with
    /// ApplicationBeginDto. Its strings start as null and its id starts at 0.
    /// </summary>
    public record ClassDto
    {
        private string _ClassCode;
        /// <summary>
        /// ClassCode
        /// </summary>
        public string ClassCode { get => _ClassCode; set => _ClassCode = value; }
        private string _ClassName;
        /// <summary>
        /// Class Name
        /// </summary>
        public string ClassName { get => _ClassName; set => _ClassName = value; }
        private string _ClassTitle;
        /// <summary>
        /// Class Title
        /// </summary>
        public string ClassTitle { get => _ClassTitle; set => _ClassTitle = value; }
        /// <summary>
        /// Because record equality covers this field, two ClassDto values with the same code, name
        /// and title but different ids are not equal.
        /// </summary>
        private int _ApplicationClassId;
        /// <summary>
        /// Application Class Id
        /// </summary>
        public int ApplicationClassId { get => _ApplicationClassId; set => _ApplicationClassId = value; }
    }
}

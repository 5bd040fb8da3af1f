using System;
using System.Text;
using System.Collections.Generic;
using System.Web;
using System.IO.Compression;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Linq;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Http;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using Microsoft.AspNetCore.Http.Extensions;
using System.Net.Mail;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Management;
using System.DirectoryServices;
using Microsoft.IdentityModel.Logging;
using Smart;

/// <summary>
/// 对象信息
/// </summary>
public class ObjectInfo : Disposable
{
    #region 对象信息

    /// <summary>
    /// 对象Id/权限Id
    /// </summary>
    [JsonIgnore()]
    public int ObjectId { get; set; } = -1;
    /// <summary>
    /// 程序Id
    /// </summary>
    [JsonIgnore()]
    public int ProgramId { get; set; } = Code.UserProgram;
    /// <summary>
    /// 上级对象
    /// </summary>
    [Equal()]
    public int ObjectParent { get; set; }

    /// <summary>
    /// 编码
    /// </summary>
    [Equal()]
    public string ObjectCode { get; set; }

    /// <summary>
    /// 哈希
    /// </summary>
    [Equal()]
    public string ObjectHash { get; set; }

    /// <summary>
    /// OptionId
    /// </summary>
    [Equal()]
    public int ObjectOptionId { get; set; }

    /// <summary>
    ///  特别
    /// </summary>
    [Equal()]
    public int ObjectSpecial { get; set; }

    /// <summary>
    /// 类别
    /// </summary>
    [Equal()]
    public int ObjectCategory { get; set; }

    /// <summary>
    /// Tag
    /// </summary>
    [Equal()]
    public int ObjectTag { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    [Equal()]
    public string ObjectName { get; set; }

    /// <summary>
    /// 标题
    /// </summary>
    [Equal()]
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectPart ObjectTitle { get; set; }


    /// <summary>
    /// 查询
    /// </summary>
    [Equal()]
    public string ObjectQuery { get; set; }

    /// <summary>
    /// 参数
    /// </summary>
    [Equal()]
    public string ObjectParam { get; set; }

    /// <summary>
    /// 图像
    /// </summary>
    [Equal()]
    public string ObjectImg { get; set; }

    /// <summary>
    /// This field holds the raw stored URL. ObjectUrl reads through it and adds the name-based
    /// fallback.
    /// </summary>
    public string _ObjectUrl;
    /// <summary>
    /// 接口
    /// </summary>
    [Equal()]
    public string ObjectUrl
    {
        get
        {
            if (string.IsNullOrEmpty(_ObjectUrl))
            {
                // An empty or null stored URL falls back to a path built from the name, so
                // "Orders" yields "/platform/Orders". The getter never returns an empty string,
                // and a null ObjectName yields "/platform/".
                return "/platform/" + ObjectName;
            }
            return _ObjectUrl;
        }
        set
        {
            // Storing null or "" here brings back the name-based fallback on the next read. The
            // stored value is kept as given.
            _ObjectUrl = value;
        }
    }

    /// <summary>
    /// 备注
    /// </summary>
    [Equal()]
    public string ObjectNote { get; set; }

    /// <summary>
    /// JSON内容
    /// </summary>
    [Equal()]
    [LoadIgnore()]
    public ActionResult ObjectValue { get; set; }

    /// <summary>
    /// 缓存设置
    /// </summary>
    [Equal()]
    public ActionCache ObjectCache { get; set; }

    /// <summary>
    /// 类型
    /// </summary>
    [Equal()]
    public int ObjectType { get; set; }

    /// <summary>
    /// 大类型
    /// </summary>
    [JsonIgnore()]
    public UltraObjectType UltraObjectType { get; set; }


    /// <summary>
    /// 对象模型
    /// </summary>
    [Equal()]
    public int ObjectModel { get; set; }


    /// <summary>
    /// 对象结构
    /// </summary>
    [Equal()]
    public string ObjectStructure { get; set; }


    /// <summary>
    /// 访问代码
    /// </summary>
    [Equal()]
    public string ObjectJava { get; set; }


    /// <summary>
    /// 样式代码 
    /// </summary>
    [Equal()]
    public string ObjectCss { get; set; }


    /// <summary>
    /// 样式主题 
    /// </summary>
    [Equal()]
    public int ObjectThemes { get; set; }


    /// <summary>
    /// 样式主题 
    /// </summary>
    [Equal()]
    public string ObjectTheme { get; set; }

    /// <summary>
    /// 内容
    /// </summary>
    [Equal()]
    public string ObjectContent { get; set; }

    /// <summary>
    /// 更新时间
    /// </summary>
    [Equal()]
    public DateTime UpdateDate { get; set; }

    /// <summary>
    /// 调试模式
    /// </summary>
    [Equal()]
    public bool ObjectDebug { get; set; }

    /// <summary>
    /// 对象状态
    /// </summary>
    [Equal()]
    public int ObjectStatus { get; set; } = 1;

    /// <summary>
    /// 对象锁定
    /// </summary>
    [Equal()]
    public bool ObjectLock { get; set; }

    /// <summary>
    /// 对象平台
    /// </summary>
    [Equal()]
    public ObjectPlatform ObjectPlatform { get; set; }

    /// <summary>
    /// 全局对象
    /// </summary>
    [Equal()]
    public bool ObjectGlobal { get; set; }

    /// <summary>
    /// 加密对象
    /// </summary>
    [Equal()]
    public bool ObjectSecure { get; set; }

    /// <summary>
    /// 信任对象
    /// </summary>
    [Equal()]
    public bool ObjectTrust { get; set; }

    /// <summary>
    /// 排序
    /// </summary>
    [Equal()]
    public int ObjectOrder { get; set; }

    /// <summary>
    /// 系统对象
    /// </summary>
    [Equal()]
    public bool ObjectSystem { get; set; }

    /// <summary>
    /// 基础对象
    /// </summary>
    [Equal()]
    public bool ObjectBase { get; set; }


    /// <summary>
    /// 内部对象
    /// </summary>
    [Equal()]
    public bool ObjectInternal { get; set; }


    /// <summary>
    /// 开发对象
    /// </summary>
    [Equal()]
    public bool ObjectDevelop { get; set; }

    /// <summary>
    /// 管理对象
    /// </summary>
    [Equal()]
    public bool ObjectAdmin { get; set; }

    /// <summary>
    /// 隐藏对象
    /// </summary>
    [Equal()]
    public bool ObjectHidden { get; set; }

    /// <summary>
    /// 工具对象
    /// </summary>
    [Equal()]
    public bool ObjectTools { get; set; }

    /// <summary>
    /// 对象对象
    /// </summary>
    [Equal()]
    public bool ObjectObject { get; set; }

    /// <summary>
    /// 通告对象
    /// </summary>
    [Equal()]
    public bool ObjectNotification { get; set; }

    /// <summary>
    /// 检索对象
    /// </summary>
    [Equal()]
    public bool ObjectSearch { get; set; }

    /// <summary>
    /// 网站地图
    /// </summary>
    [Equal()]
    public bool ObjectSiteMap { get; set; }

    /// <summary>
    /// 设置对象
    /// </summary>
    [Equal()]
    public bool ObjectSetting { get; set; }


    /// <summary>
    /// 部件对象
    /// </summary>
    [Equal()]
    public bool ObjectWidget { get; set; }


    /// <summary>
    /// 报表设置
    /// </summary>
    [Equal()]
    public bool ObjectReport { get; set; }

    /// <summary>
    /// 普通功能
    /// </summary>
    [Equal()]
    public bool ObjectNormal { get; set; } = true;

    /// <summary>
    /// 帮助界面类型 0 - 不显示帮助对象 1 - 帮助对象 2 Help 链接
    /// </summary>
    [Equal()]
    public int ObjectHelpType { get; set; }

    /// <summary>
    /// 帮助对象名称
    /// </summary>
    [Equal()]
    public string ObjectHelp { get; set; }
    /// <summary>
    /// 介绍界面类型 0 - 不显示介绍对象 1 - 对象对象 2 Help 链接
    /// </summary>
    [Equal()]
    public int ObjectBoardingType { get; set; }
    /// <summary>
    /// 介绍对象名称
    /// </summary>
    [Equal()]
    public string ObjectBoarding { get; set; }


    /// <summary>
    /// 显示页面的方式  0- Dialog 1 - Page
    /// </summary>
    [Equal()]
    public bool ShowPage { get; set; } = true;



    /// <summary>
    /// 安全状态
    /// </summary>
    [Equal()]
    public SecurityType ObjectSecurity { get; set; } = SecurityType.High;
    #endregion


}

/// <summary>
/// 对象信息
/// </summary>
public class AdvObjectOrganism : Disposable
{
    #region 对象信息

    /// <summary>
    /// WebOrganism - Platform.WebOrganism
    /// </summary>
    public int ElementId { get; set; } = 99;


    /// <summary>
    /// WebOrganism - Platform.WebOrganism
    /// </summary>
    public JsonList Attributes { get; set; } = new JsonArray();

    /// <summary>
    /// OrganismTypeId
    /// </summary>
    public int ObjectDetailId { get; set; }

    /// <summary>
    /// DetailName
    /// </summary>
    public string DetailName { get; set; } = "";

    /// <summary>
    /// DetailTitle
    /// </summary>
    public string DetailTitle { get; set; } = "";

    /// <summary>
    /// FieldName
    /// </summary>
    public string FieldName { get; set; } = "";

    /// <summary>
    /// DetailAction
    /// </summary>
    public string DetailAction { get; set; } = "";

    /// <summary>
    /// DetailValue
    /// </summary>
    public string DetailValue { get; set; } = "";

    /// <summary>
    /// DetailImage
    /// </summary>

    public string DetailImage { get; set; } = "";

    /// <summary>
    /// ObjectId
    /// </summary>
    public int ObjectId { get; set; }

    /// <summary>
    /// ParentId
    /// </summary>
    public int ParentId { get; set; }


    /// <summary>
    /// 内容对象
    /// </summary>
    public AdvObjectItems Items { get; set; }


    /// <summary>
    /// 数据内容
    /// </summary>
    public AdvData Data { get; set; }

    #endregion
    /// <summary>
    /// 初始化对象
    /// </summary>
    public AdvObjectOrganism()
    {

    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base">对象</param>
    public AdvObjectOrganism(JsonList Base)
    {
        // A null Base leaves every property at its initializer value.
        if (Base != null)
        {
            Load(Base);
        }
    }

    /// <summary>
    /// 初始化对象类型
    /// </summary>
    /// <param name="StrType">类型</param>
    public void SetOrganismType(string StrType)
    {
        // A value that does not parse as an integer, or a null one, leaves ElementId unchanged.
        // Before any call, ElementId keeps its default of 99.
        int intOrgType = 0;
        // 类型转换
        if (int.TryParse(StrType, out intOrgType))
        {
            ElementId = intOrgType;
        }
    }


    #region 释放对象

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    // The collections are cleared before they are released. Other holders of the
                    // same Items or Attributes instance see them emptied.
                    Items.Clear();
                }
                Items = null;

                if (Attributes != null)
                {
                    Attributes.Clear();
                }
                Attributes = null;
            }
            disposed = true;
        }
        // base.Dispose is called on every call, even when this instance was already disposed.
        base.Dispose(true);
    }
    #endregion
}
/// <summary>
/// 属性
/// </summary>
public static class ObjectProperties
{
    static Dictionary<string, ObjectProperty> Items = new Dictionary<string, ObjectProperty>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// 初始化处理
    /// </summary>
    public static void Initial()
    {
        // Calling Initial again re-adds nothing, because Add skips names that are already
        // registered. Entries prefixed with "_" and the others differ only by name here; all
        // non-event entries use OptionKind.Base and the default FieldType.Char.
        Add("OnLoad", OptionKind.Event);
        Add("OnLoadError", OptionKind.Event);
        Add("OnAlert", OptionKind.Event);
        Add("OnEnter", OptionKind.Event);
        Add("OnExit", OptionKind.Event);
        Add("OnError", OptionKind.Event);
        Add("OnTitle", OptionKind.Event);
        Add("OnPaging", OptionKind.Event);
        Add("OnSmartUrl", OptionKind.Event);
        Add("OnBeforeSave", OptionKind.Event);
        Add("OnBeforeError", OptionKind.Event);
        Add("OnSave", OptionKind.Event);
        Add("OnBeforeDelete", OptionKind.Event);
        Add("OnDelete", OptionKind.Event);
        Add("OnCancel", OptionKind.Event);
        Add("OnShow", OptionKind.Event);
        Add("HeaderTag", OptionKind.Base);
        Add("Title", OptionKind.Base);
        Add("Keywords", OptionKind.Base);
        Add("Description", OptionKind.Base);
        Add("Image", OptionKind.Base);
        Add("Robot", OptionKind.Base);
        Add("url", OptionKind.Base);
        Add("Twitter", OptionKind.Base);
        Add("GooglePlus", OptionKind.Base);
        Add("MetaTag", OptionKind.Base);
        Add("PagingCount", OptionKind.Base);
        Add("IsPaging", OptionKind.Base);
        Add("RowCount", OptionKind.Base);
        Add("ColCount", OptionKind.Base);
        Add("RowOption", OptionKind.Base);
        Add("RowStyle", OptionKind.Base);
        Add("QuerySource", OptionKind.Base);
        Add("_Filter", OptionKind.Base);
        Add("_FilterTitle", OptionKind.Base);
        Add("_IsCache", OptionKind.Base);
        Add("_PageType", OptionKind.Base);
        Add("_IsFilterTitle", OptionKind.Base);
        Add("_IsFilter", OptionKind.Base);
        Add("_IsSearch", OptionKind.Base);
        Add("_IsExport", OptionKind.Base);
        Add("_IsFavorites", OptionKind.Base);
        Add("_IsFilter", OptionKind.Base);
        Add("_IsGroupBy", OptionKind.Base);
        Add("_IsGroupData", OptionKind.Base);
        Add("_IsPrint", OptionKind.Base);
        Add("_ObjectSearch", OptionKind.Base);
        Add("_IsConfigure", OptionKind.Base);
        Add("_SearchType", OptionKind.Base);
        Add("_IsMultiLine", OptionKind.Base);
        Add("_ListType", OptionKind.Base);
        Add("_ResponsiveType", OptionKind.Base);
        Add("_TagType", OptionKind.Base);
    }


    #region 初始化处理 - Add(string OptionName, OptionKind OptionKind, FieldType OptionType = FieldType.Char)
    /// <summary>
    /// 初始化处理
    /// </summary>
    /// <param name="OptionName">属性的名称</param>
    /// <param name="OptionKind">属性的类型</param>
    /// <param name="OptionType">字段类型</param>
    /// <returns></returns>
    public static ObjectProperty Add(string OptionName, OptionKind OptionKind, FieldType OptionType = FieldType.Char)
    {
        // Keys ignore case, so a second Add of a name already present, in any case, is skipped and
        // returns null. "_IsFilter" is added twice in Initial; the second call returns null and
        // the first entry stays. A null OptionName throws from ContainsKey.
        if (Items != null && !Items.ContainsKey(OptionName))
        {
            ObjectProperty Option = new ObjectProperty(OptionName, OptionKind, OptionType);
            Items.Add(OptionName, Option);
            return Option;
        }

        return null;
    }
    #endregion

    #region  字符串 - string ToString(OptionKind)
    /// <summary>
    /// 字符串
    /// </summary>
    /// <param name="OptionKind">对象定义属性</param>
    /// <returns></returns>
    public static string ToString(OptionKind OptionKind)
    {
        // The list starts with the literal '' so the result is never empty, even with no matches.
        // With only OnLoad and OnLoadError registered as events, ToString(OptionKind.Event) gives
        // "'','OnLoad','OnLoadError'". Names are inserted between single quotes exactly as
        // registered.
        ActionResult SQL = new ActionResult("''");
        if (Items != null && Items.Count > 0)
        {
            foreach (ObjectProperty Option in Items.Values)
            {
                // 判断对象属性
                if (Option.OptionKind == OptionKind)
                {
                    // Each matching name is prefixed with a comma. Entries come out in dictionary
                    // enumeration order.
                    SQL.Append(",'" + Option.OptionName + "'");
                }
            }
        }

        return SQL.ToString();
    }
    #endregion






}


/// <summary>
/// 对象定义
/// </summary>
public class ObjectProperty : Disposable
{
    #region 对象信息
    /// <summary>
    /// 对象属性
    /// </summary>
    public string OptionName { get; set; } = "";

    /// <summary>
    /// 对象类型
    /// </summary>
    public OptionKind OptionKind { get; set; }

    /// <summary>
    /// 字典类型
    /// </summary>
    public FieldType OptionType { get; set; } = FieldType.Char;
    #endregion

    #region 初始化

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="OptionName">属性的名称</param>
    /// <param name="OptionKind">属性的类型</param>
    /// <param name="OptionType">字段类型</param>
    public ObjectProperty(string OptionName, OptionKind OptionKind, FieldType OptionType)
    {
        this.OptionName = OptionName;
        this.OptionKind = OptionKind;
        this.OptionType = OptionType;
    }
    #endregion

    #region 释放对象

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}




/// <summary>
/// 规则信息
/// </summary>
public class AdvObjectRule : Disposable
{
    #region 规则信息

    /// <summary>
    /// 规则Id
    /// </summary>
    [JsonIgnore()]
    public int ObjectRuleId { get; set; }

    /// <summary>
    /// 对象Id
    /// </summary>
    [JsonIgnore()]
    public int ObjectId { get; set; }

    /// <summary>
    /// 程序Id
    /// </summary>
    [JsonIgnore()]
    public int ProgramId { get; set; }

    /// <summary>
    /// 代码
    /// </summary>
    [Equal()]
    public string RuleCode { get; set; } = "";

    /// <summary>
    /// 规则类型
    /// </summary>
    [Equal()]
    public AdvObjectRuleType RuleType { get; set; } = AdvObjectRuleType.Access;

    /// <summary>
    /// 名称
    /// </summary>
    [Equal()]
    public string RuleName { get; set; } = "";

    /// <summary>
    /// 标题
    /// </summary>
    [Equal()]
    public string RuleTitle { get; set; } = "";

    /// <summary>
    /// 功能
    /// </summary>
    [Equal()]
    public string RuleValue { get; set; } = "";

    /// <summary>
    /// 操作类型 (缺省授权)
    /// </summary>
    [Equal()]
    public bool RuleDefault { get; set; }


    /// <summary>
    /// 备注
    /// </summary>
    [Equal()]
    public string RuleNote { get; set; } = "";

    /// <summary>
    /// 内容
    /// </summary>
    [Equal()]
    public AdvRules Rules { get; set; }
    #endregion

    #region 初始化

    /// <summary>
    /// 初始化对象
    /// </summary>
    public AdvObjectRule()
    {

    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base">对象</param>
    public AdvObjectRule(AdvObjectRule Base)
    {
        if (Base != null)
        {
            Copy(Base);
            if (Base.Rules != null)
            {
                // Copy runs first for the scalar fields. Rules is then replaced with a new
                // AdvRules built from Base.Rules, so the copy does not hold Base's container. When
                // Base.Rules is null, Rules keeps whatever Copy left.
                Rules = new AdvRules(Base.Rules);
            }
        }
    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base">对象</param>
    public AdvObjectRule(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Id">获取编号</param>
    /// <param name="Name">获取名称</param>
    /// <param name="Value">获取功能</param>
    /// <param name="Default">缺省授权</param>
    /// <param name="Type">获取类型</param>
    /// <param name="Note">备注</param>
    /// <param name="ObjectId">对象Id</param>
    /// <param name="ProgramId">程序Id</param>
    public AdvObjectRule(int Id, string Name, string Value, bool Default, AdvObjectRuleType Type, string Note, int ObjectId, int ProgramId = 0)
    {
        // 对象赋值
        this.ObjectRuleId = Id;
        this.ObjectId = ObjectId;
        this.RuleName = Name;
        this.RuleValue = Value;
        this.RuleDefault = Default;
        this.RuleType = Type;
        this.RuleNote = Note;
        this.ProgramId = ProgramId;
    }

    /// <summary>
    /// 获取JSON对象
    /// </summary>
    /// <returns></returns>
    public override Json ToJson()
    {
        return new Json(this);
    }

    /// <summary>
    /// 获取内容
    /// </summary>
    /// <param name="Index">索引</param>
    /// <returns>数据</returns>
    public override AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }

    #endregion

    #region 释放对象

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Rules != null)
                {
                    // The rule set is disposed, not just dropped. A Rules instance shared with
                    // another object becomes unusable for that object too.
                    Rules.Dispose();
                }
                Rules = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}



/// <summary>
/// 对象规则
/// </summary>
public class AdvObjectRules : Disposable
{
    #region 字段定义

    /// <summary>
    /// 对象规则
    /// </summary>
    private DisposableList<AdvObjectRule> Items;
    #endregion

    #region 属性定义

    /// <summary>
    /// 数量
    /// </summary>
    /// <returns></returns>
    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// 单列信息
    /// </summary>
    /// <param name="index">索引</param>
    /// <returns></returns>
    public AdvObjectRule this[int index]
    {
        get
        {
            // Only the upper bound is checked, so callers must pass an index of 0 or more. An
            // index at or past Count returns null.
            if (Items != null && index < this.Count)
            {
                return Items[index];
            }
            else
            {
                return null;
            }
        }
        set
        {
            // An index at or past Count is silently ignored. This includes every index while Items
            // is still null, since Count is then 0. The setter never appends.
            if (index < this.Count)
            {
                Items[index] = value;
            }
        }
    }

    /// <summary>
    /// 单列信息
    /// </summary>
    /// <param name="name">名称</param>
    /// <returns></returns>
    public AdvObjectRule this[string name]
    {
        get
        {
            if (Items != null && Items.Count > 0)
            {
                name = name.ToLower();
                // Find returns the first rule whose name matches while ignoring case. Rules that
                // share a name after the first are unreachable by name.
                return Items.Find(x =>
                {
                    return x != null && x.RuleName != null && string.Equals(x.RuleName, name, StringComparison.OrdinalIgnoreCase);
                });

            }
            else
            {
                return null;
            }
        }
    }

    #endregion

    #region 索引信息

    /// <summary>
    /// 按编号查找
    /// </summary>
    /// <param name="ObjectRuleId">规则Id</param>
    /// <returns></returns>
    public AdvObjectRule GetById(int ObjectRuleId)
    {
        // 存在元素，判断编号
        if (Items != null && Items.Count > 0)
        {
            // Find returns the first rule with this id. Null entries are skipped.
            return Items.Find(x =>
            {
                return x != null && x.ObjectRuleId == ObjectRuleId;
            });
        }
        return null;
    }
    #endregion

    #region 数据遍历

    /// <summary>
    /// 遍历数据
    /// </summary>
    /// <returns>枚举数</returns>
    public IEnumerator<AdvObjectRule> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<AdvObjectRule>().GetEnumerator();
        }
    }
    #endregion


    #region 初始化处理

    /// <summary>
    /// 初始化对象
    /// </summary>
    public AdvObjectRules()
    {

    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base"></param>
    public AdvObjectRules(AdvObjectRules Base)
    {
        // Items stays null when Base is null or empty. Count and the enumerator handle that state.
        // Each rule is copied from Base, so the copy does not share rule instances with Base.
        if (Base != null && Base.Count > 0)
        {
            Items = new DisposableList<AdvObjectRule>();
            foreach (AdvObjectRule Local in Base)
            {
                Items.Add(Local != null ? new AdvObjectRule(Local) : null);
            }
        }
    }

    #endregion

    #region 添加信息

    /// <summary>
    /// 添加信息
    /// </summary>
    /// <returns>对象</returns>
    public AdvObjectRule Add(AdvObjectRule Base)
    {
        if (Items == null)
        {
            Items = new DisposableList<AdvObjectRule>();
        }
        // Each added rule is a copy of Base, including its own AdvRules. The list never holds the
        // caller's instance, so later changes to Base do not reach it.
        AdvObjectRule Local = new AdvObjectRule(Base);
        Items.Add(Local);
        return Local;
    }

    /// <summary>
    /// 添加信息
    /// </summary>
    /// <param name="Id">获取编号</param>
    /// <param name="Name">获取名称</param>
    /// <param name="Value">获取功能</param>
    /// <param name="Default">缺省授权</param>
    /// <param name="Type">获取类型</param>
    /// <param name="Note">备注</param>
    /// <param name="ObjectId">对象Id</param>
    /// <param name="ProgramId">程序Id</param>
    /// <returns></returns>
    public AdvObjectRule Add(int Id, string Name, string Value, bool Default, AdvObjectRuleType Type, string Note, int ObjectId, int ProgramId = 0)
    {
        if (Items == null)
        {
            Items = new DisposableList<AdvObjectRule>();
        }
        AdvObjectRule Local = new AdvObjectRule(Id, Name, Value, Default, Type, Note, ObjectId, ProgramId);

        Items.Add(Local);
        return Local;
    }
    #endregion

    #region 清空列表

    /// <summary>
    /// 清空列表中所有信息
    /// </summary>
    public void Clear()
    {
        if (Items != null)
        {
            Items.Clear();
        }
    }
    #endregion


    #region 获取数据

    /// <summary>
    /// 获取数据
    /// </summary>
    /// <param name="User">用户信息</param>
    /// <param name="RunOption">运行选项</param>
    /// <returns>数据信息</returns>
    internal AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData Data = new AdvData();
        try
        {
            if (Items != null && Items.Count > 0)
            {
                int Index = 0;
                foreach (AdvObjectRule Local in this.Items)
                {
                    // Row indexes run from 0 in list order. The first rule becomes row 0, the
                    // second row 1, and so on.
                    Data.Table.Add(Local.ToData(Index++));
                }
            }
            // 返回
            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            // 错误处理
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Initialize, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            // On failure the rows added before the exception stay in Data.Table. The error result
            // replaces the success state, and the failure is logged first.
            Data.SqlResult = new SqlResult(ResultType.Error, -1, ex.Message);
        }
        return Data;
    }

    #endregion

    #region 释放信息

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    // Disposing the list disposes the contained rules as well. The copy
                    // constructor holds its own rule instances, so the Base collection is not
                    // affected.
                    Items.Dispose();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}

/// <summary>
/// 工程对象列表
/// </summary>
public class AdvObjects : Disposable
{
    /// <summary>
    /// 找到对象，用户获取授权对象
    /// </summary>
    /// <param name="Name">名称</param>
    /// <returns>对象</returns>
    public AdvObject this[string Name]
    {
        get
        {
            // The lookup ignores case. A missing name returns null, but a null Name throws.
            if (Items.ContainsKey(Name))
            {
                return Items[Name];
            }
            return null;
        }
    }
    Dictionary<string, AdvObject> Items = new Dictionary<string, AdvObject>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// 数量
    /// </summary>
    /// <returns></returns>
    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            else
            {
                return 0;
            }
        }
    }


    // 索引位置  Path
    public AdvObject GetByUrl(string Path)
    {
        Path = Path.ToLower();
        // 查找对象定义
        return Items.FirstOrDefault(x => string.Equals(x.Value.ObjectUrl, Path, StringComparison.OrdinalIgnoreCase)).Value;
    }

    // 添加对象
    public void Add(AdvObject Object)
    {
        if (Object != null)
        {
            // The first object added under a name wins, and later ones with the same name in any
            // case are ignored. Use AddReplace to overwrite.
            if (!Items.ContainsKey(Object.ObjectName))
            {
                Items.Add(Object.ObjectName, Object);
            }
        }
    }


    // 添加对象
    public void AddReplace(AdvObject Object)
    {
        if (Object != null)
        {
            if (Items.ContainsKey(Object.ObjectName))
            {
                // Replacing keeps the original key spelling and swaps only the stored object. The
                // old object is not disposed here.
                Items[Object.ObjectName] = Object;
                return;
            }
            else
            {
                Add(Object);
            }
        }
    }
    #region 遍历数据

    /// <summary>
    /// 遍历数据
    /// </summary>
    /// <returns>枚举数</returns>
    public IEnumerator<AdvObject> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.Values.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<AdvObject>().GetEnumerator();
        }
    }
    #endregion


    #region 获取JSON对象

    /// <summary>
    /// 获取结果
    /// </summary>
    /// <returns></returns>
    public Json ToJson(AdvUser User, RunOption RunOption, out ActionMessage message)
    {
        // 存在数据
        Json JSON = new Json();
        JSON.Type = DataType.Array;
        if (Items != null && Items.Count > 0)
        {
            foreach (AdvObject Object in Items.Values)
            {
                // Each object becomes an unnamed element of the array. Its fields are filled from
                // the sub-JSON.
                JsonItem Item = JSON.Add("", "");
                Item.Type = DataType.Object;

                // SaveToJson sets message. When it returns null, the loop stops at once and
                // returns null, with that message intact. Objects after the failing one are not
                // written. On full success, message is replaced with Success below.
                Json SubJSON = ObjectHandler.SaveToJson(User, RunOption, Object, out message);
                if (SubJSON != null)
                {
                    Item.Items = SubJSON.ToArray();
                }
                else
                {
                    return null;
                }
            }
        }
        // message is assigned here as well so the out parameter is set when Items is empty and the
        // loop never runs.
        message = new ActionMessage(ResultType.Success, Messages.Success);
        return JSON;
    }
    #endregion



    #region 释放信息

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    // Only the dictionary reference is dropped. The AdvObject instances it held
                    // are not disposed by this class.
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}
/// <summary>
/// 布局类型
/// </summary>
public class ObjectStructure : Disposable
{
    #region 对象信息

    /// <summary>
    /// 名称
    /// </summary>
    public string StructureName { get; set; }

    /// <summary>
    /// 图标
    /// </summary>
    public string StructureIcon { get; set; }
    #endregion

    #region 初始化

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="StructureName">名称</param>
    /// <param name="StructureIcon">图标</param>
    public ObjectStructure(string StructureName, string StructureIcon)
    {
        this.StructureName = StructureName;
        this.StructureIcon = StructureIcon;
    }
    #endregion

    #region 释放对象

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}




/// <summary>
/// 键值对临时信息
/// </summary>
public class AdvObjectTag : Disposable, ICompare<AdvObjectTag>
{
    #region 对象信息

    /// <summary>
    /// 标签编号
    /// </summary>
    [JsonIgnore()]
    public int ObjectTagId { get; set; }

    /// <summary>
    /// 程序Id
    /// </summary>
    [JsonIgnore()]
    public int ProgramId { get; set; }

    /// <summary>
    /// 编码
    /// </summary>
    [Equal()]
    public string TagCode { get; set; } = "";

    /// <summary>
    /// 状态
    /// </summary>
    [Equal()]
    public int TagStatus { get; private set; }

    /// <summary>
    /// 类型
    /// </summary>
    [Equal()]
    public int TagType { get; private set; }


    /// <summary>
    /// 名称
    /// </summary>
    [Equal()]
    public string TagName { get; private set; } = "";

    /// <summary>
    /// 标题
    /// </summary>
    [Equal()]
    public string TagTitle { get; private set; } = "";

    /// <summary>
    /// 接口
    /// </summary>
    [Equal()]
    public string TagUrl { get; private set; } = "";

    /// <summary>
    /// 备注
    /// </summary>
    [Equal()]
    public string TagNote { get; private set; } = "";

    /// <summary>
    /// 排序
    /// </summary>
    [Equal()]
    public string TagOrder { get; private set; } = "";


    /// <summary>
    /// 更新时间
    /// </summary>
    [Equal()]
    public DateTime UpdateDate { get; set; }
    #endregion

    #region 初始化

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base">对象</param>
    public AdvObjectTag(AdvObjectTag Base)
    {
        if (Base != null)
        {
            Copy(Base);
        }
    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base">对象</param>
    public AdvObjectTag(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Id">编号</param>
    /// <param name="ProgramId">程序Id</param>
    /// <param name="Type">类型</param>
    /// <param name="Name">名称</param>
    /// <param name="Title">标题</param>
    /// <param name="Url">接口</param>
    /// <param name="Note">备注</param>
    /// <param name="Order">排序</param>
    /// <param name="Status">状态</param>
    /// <param name="Code">编码</param>
    /// <param name="UpdateDate">更新时间</param>
    public AdvObjectTag(int Id, int ProgramId, int Type, string Name, string Title, string Url, string Note, string Order, int Status, string Code, DateTime UpdateDate)
    {
        // 对象赋值
        this.ObjectTagId = Id;
        this.ProgramId = ProgramId;
        this.UpdateDate = UpdateDate;
        this.TagStatus = Status;
        this.TagType = Type;
        this.TagName = Name;
        this.TagTitle = Title;
        this.TagUrl = Url;
        this.TagNote = Note;
        this.TagCode = Code;
        this.TagOrder = Order;
    }
    #endregion

    #region 获取列表

    /// <summary>
    /// 获取列表
    /// </summary>
    /// <returns></returns>
    public JsonList GetDetailList()
    {
        // 获取参数
        JsonArray Parameters = new JsonArray();
        // An id of 0 is sent as an empty string rather than "0". A tag that has no id yet
        // therefore carries an empty ObjectTagId.
        Parameters.Add("ObjectTagId", this.ObjectTagId == 0 ? "" : this.ObjectTagId.ToString());
        Parameters.Add("ProgramId", this.ProgramId);
        Parameters.Add("TagCode", this.TagCode);
        Parameters.Add("TagStatus", this.TagStatus);
        Parameters.Add("TagType", TagType);
        Parameters.Add("TagName", TagName);
        Parameters.Add("TagTitle", TagTitle);
        Parameters.Add("TagUrl", TagUrl);
        Parameters.Add("TagNote", TagNote);
        Parameters.Add("TagOrder", TagOrder);
        Parameters.Add("UpdateDate", UpdateDate);
        // 返回结果
        return Parameters;
    }
    #endregion

    #region 比较对象

    /// <summary>
    /// 比较系统功能是否一致 
    /// </summary>
    /// <param name="Other">其它对象</param>
    public AdvCompare Equals(AdvObjectTag Other)
    {
        return new AdvCompare(this, Other);
    }
    #endregion

    #region 获取对象

    /// <summary>
    /// 获取JSON对象
    /// </summary>
    /// <returns></returns>
    public override Json ToJson()
    {
        Json JSON = new Json(this);
        // When the program id is unknown, ProgramCode is still written, as "". The JSON always has
        // the key, whether or not the program was found.
        ProgramInfo Info = Application.Programs[this.ProgramId];
        if (Info != null)
        {
            JSON.Add("ProgramCode", Info.ProgramCode);
        }
        else
        {
            JSON.Add("ProgramCode", "");
        }
        return JSON;
    }
    #endregion

    #region 释放对象

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}

/// <summary>
/// 键值对临时集合
/// </summary>
public class AdvObjectTags : Disposable, ICompare<AdvObjectTags>
{
    #region 字段定义

    /// <summary>
    /// 名称定义
    /// </summary>
    Dictionary<string, AdvObjectTag> Items = new Dictionary<string, AdvObjectTag>(StringComparer.OrdinalIgnoreCase);
    #endregion 

    #region 属性定义

    /// <summary>
    /// 数量
    /// </summary>
    /// <returns></returns>
    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// 单列信息
    /// </summary>
    /// <param name="name">名称</param>
    /// <returns></returns>
    public AdvObjectTag this[string name]
    {
        get
        {
            // The lookup ignores case through the dictionary comparer, so the ToLower calls do not
            // change which entry is found. A null name throws.
            if (Items.ContainsKey(name.ToLower()))
            {
                return Items[name.ToLower()];
            }
            else
            {
                return null;
            }

        }
    }
    #endregion


    #region 遍历数据

    /// <summary>
    /// 遍历数据
    /// </summary>
    /// <returns>枚举数</returns>
    public IEnumerator<AdvObjectTag> GetEnumerator()
    {
        if (Items != null && Items.Values != null)
        {
            return Items.Values.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<AdvObjectTag>().GetEnumerator();
        }
    }
    #endregion

    #region 初始化方式

    /// <summary>
    /// 初始化
    /// </summary>
    public AdvObjectTags()
    {

    }

    /// <summary>
    /// 初始化
    /// </summary>
    public AdvObjectTags(AdvObjectTags Base)
    {
        if (Base != null && Base.Count > 0)
        {
            foreach (AdvObjectTag Local in Base)
            {
                // The same tag instances are shared with Base, not copied. Two tags whose names
                // differ only by case cannot both come from Base, because Base's dictionary
                // already ignores case.
                Items.Add(Local.TagName.ToLower(), Local);
            }
        }
    }
    #endregion


    #region 添加信息

    /// <summary>
    /// 添加信息
    /// </summary>
    /// <param name="Base">参数</param>
    /// <returns></returns>
    public AdvObjectTag Add(AdvObjectTag Base)
    {
        // 判断信息
        if (Base != null && !Items.ContainsKey(Base.TagName))
        { // 创建对象
            // The stored tag is a new AdvObjectTag built from Base through Copy. Later changes to
            // Base through its public setters do not reach the stored entry.
            AdvObjectTag Local = new AdvObjectTag(Base);
            Items.Add(Local.TagName.ToLower(), Local);
            return Local;
        }
        return null;
    }

    /// <summary>
    /// 添加信息
    /// </summary>
    /// <param name="Id">编号</param>
    /// <param name="ProgramId">程序Id</param>
    /// <param name="Type">类型</param>
    /// <param name="Status">状态</param>
    /// <param name="Name">名称</param>
    /// <param name="Title">标题</param>
    /// <param name="Url">接口</param>
    /// <param name="Note">备注</param>
    /// <param name="Order">排序</param>
    /// <param name="Code">编码</param>
    /// <param name="UpdateDate">更新时间</param>
    /// <returns></returns>
    public AdvObjectTag Add(int Id, int ProgramId, int Type, int Status, string Name, string Title, string Url, string Note, string Order, string Code, DateTime UpdateDate)
    {

        AdvObjectTag Local = new AdvObjectTag(Id, ProgramId, Type, Name, Title, Url, Note, Order, Status, Code, UpdateDate);
        // Unlike the other Add overload, this one uses Dictionary.Add with no prior check, so a
        // duplicate name in any case throws ArgumentException. A null Name throws when ToLower is
        // called.
        Items.Add(Name.ToLower(), Local);

        return Local;
    }
    #endregion

    #region 清空列表

    /// <summary>
    /// 清空列表中所有信息
    /// </summary>
    public void Clear()
    {
        Items.Clear();
    }
    #endregion

    #region 获取对象

    /// <summary>
    /// 名称列表
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        // 选择单项
        StringBuilder SQL = new StringBuilder();
        if (Items != null && Items.Count > 0)
        {
            foreach (string Key in Items.Keys)
            {
                // Keys are appended with no separator, so tags "a" and "bc" give "abc". The keys
                // are the lowercased names stored by Add.
                SQL.Append(Key);
            }
        }
        return SQL.ToString();
    }
    #endregion

    #region 比较对象

    /// <summary>
    /// 比较系统功能是否一致 
    /// </summary>
    /// <param name="Other">其它对象</param>
    public AdvCompare Equals(AdvObjectTags Other)
    {
        AdvCompare List = new AdvCompare();
        foreach (AdvObjectTag Local in Items.Values)
        {
            // Tags present here and in Other are compared field by field. Tags found only here are
            // recorded as Extra.
            AdvObjectTag OtherObject = Other[Local.TagName];
            if (OtherObject != null)
            {
                List.Append(new AdvCompare(Local, OtherObject));
            }
            else
            {
                List.Extra(new AdvCompareItem(Local.TagName, Local, null));
            }
        }

        // The second pass records tags that exist only in Other as Deficit. Tags found in both are
        // not compared again. A null Other throws.
        foreach (AdvObjectTag OtherObject in Other.Items.Values)
        {
            if (this[OtherObject.TagName] == null)
            {
                List.Deficit(new AdvCompareItem(OtherObject.TagName, OtherObject, null));
            }
        }
        // 返回列表
        return List;
    }
    #endregion

    #region 释放对象

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Clear();
                }
                // Only the dictionary is cleared. The tag instances are not disposed, so other
                // collections that share them can still use them.
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}

/// <summary>
/// 测试对象
/// </summary>
public class AdvObjectTest : Disposable
{
    #region 对象信息

    /// <summary>
    /// Id
    /// </summary>
    [JsonIgnore()]
    public int ObjectId { get; set; }

    /// <summary>
    /// Id
    /// </summary>
    [JsonIgnore()]
    public int ObjectTestId { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string TestName { get; set; }

    /// <summary>
    /// 标题
    /// </summary>
    public string TestTitle { get; set; }

    /// <summary>
    /// 选项
    /// </summary>
    public string TestValue { get; set; }

    /// <summary>
    /// 备注
    /// </summary>
    public string TestNote { get; set; }

    /// <summary>
    /// 结果
    /// </summary>
    public string TestResult { get; set; }

    /// <summary>
    /// 初始化对象
    /// </summary>
    public AdvObjectTest()
    {

    }

    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base">对象</param>
    public AdvObjectTest(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
    #endregion
    #region 释放对象

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}

/// <summary>
/// 工程对象类型
/// </summary>
public class AdvObjectType : Disposable
{
    #region 属性信息

    /// <summary>
    /// 对象Id
    /// </summary>
    [JsonIgnore()]
    public int ObjectTypeId { get; set; }

    /// <summary>
    /// 名称
    /// </summary>
    public string ObjectTypeName { get; set; } = "";

    /// <summary>
    /// 平台
    /// </summary>
    public ObjectPlatform ObjectPlatform { get; set; }

    /// <summary>
    /// 类型
    /// </summary>
    public string ObjectTypeOption { get; set; } = "";

    /// <summary>
    /// 编码
    /// </summary>
    public string ObjectTypeCode { get; set; } = "";

    /// <summary>
    /// 状态
    /// </summary>
    public int ObjectTypeStatus { get; set; }

    /// <summary>
    /// 排序
    /// </summary>
    public int ObjectTypeOrder { get; set; }

    /// <summary>
    /// 更新时间
    /// </summary>
    public DateTime UpdateDate { get; set; }
    #endregion

    #region 初始化处理 - AdvObjectType()
    /// <summary>
    /// 初始化对象
    /// </summary>
    public AdvObjectType()
    {
    }
    #endregion

    #region 初始化处理 - AdvObjectType(JsonList Base)
    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base"></param>
    public AdvObjectType(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
    #endregion

    #region 初始化处理 - AdvObjectType(AdvObjectType Base)
    /// <summary>
    /// 初始化对象
    /// </summary>
    /// <param name="Base"></param>
    public AdvObjectType(AdvObjectType Base)
    {
        if (Base != null)
        {
            Copy(Base);
        }
    }
    #endregion

    #region 初始化处理 - AdvObjectType(string Id, ObjectPlatform Platform, string TypeStatus, string TypeName, string TypeOption, int TypeOrder, string TypeCode, DateTime UpdateDate)
    /// <summary>
    ///初始化对象
    /// </summary>
    /// <param name="Id">对象Id</param>
    /// <param name="Platform">对象平台</param>
    /// <param name="TypeStatus">对象状态</param>
    /// <param name="TypeName">名称</param>
    /// <param name="TypeOption">选项</param>
    /// <param name="TypeOrder">排序</param>
    /// <param name="TypeCode">编码</param>
    /// <param name="UpdateDate">更新时间</param>
    public AdvObjectType(string Id, ObjectPlatform Platform, string TypeStatus, string TypeName, string TypeOption, int TypeOrder, string TypeCode, DateTime UpdateDate)
    {
        // 对象赋值
        int intValue = 0;
        // An Id or TypeStatus that does not parse leaves the field at 0. No exception is raised
        // for non-numeric input.
        if (int.TryParse(Id, out intValue))
        {
            ObjectTypeId = intValue;
        }
        int intStatus = 0;
        if (int.TryParse(TypeStatus, out intStatus))
        {
            ObjectTypeStatus = intStatus;
        }

        this.UpdateDate = UpdateDate;
        this.ObjectPlatform = Platform;
        this.ObjectTypeName = TypeName;
        this.ObjectTypeOption = TypeOption;
        this.ObjectTypeOrder = TypeOrder;
        this.ObjectTypeCode = TypeCode;

    }
    #endregion

    #region 获取列表 - GetDetailList()
    /// <summary>
    /// 获取列表
    /// </summary>
    /// <returns>参数选项</returns>
    public static Parameters GetDetailList(AdvObjectType ObjectType)
    {
        // 获取参数
        Parameters Parameters = new Parameters();
        // ObjectType and each of its string members must be non-null, because ToString is called
        // on every one. UpdateDate is not included in the parameter list.
        Parameters.Add("ObjectTypeId", ObjectType.ObjectTypeId.ToString());
        Parameters.Add("ObjectPlatform", ObjectType.ObjectPlatform.ToString());
        Parameters.Add("ObjectTypeCode", ObjectType.ObjectTypeCode.ToString());
        Parameters.Add("ObjectTypeName", ObjectType.ObjectTypeName.ToString());
        Parameters.Add("ObjectTypeOption", ObjectType.ObjectTypeOption.ToString());
        Parameters.Add("ObjectTypeStatus", ObjectType.ObjectTypeStatus.ToString());
        Parameters.Add("ObjectTypeOrder", ObjectType.ObjectTypeOrder.ToString());
        // 返回列表
        return Parameters;
    }
    #endregion

    #region 释放对象

    /// <summary>
    /// 释放对象
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
    #endregion
}

/*
 * Holds the per-request execution context: the current page, action, target object, access rights,
 * variables, parameters and datasets, plus flags for output, debug and form modes. The copy
 * constructors start from a parent RunOption and then retarget the program, action, act type or
 * variables, which gives nested actions their own context. Access, DrawOption, Variable,
 * Parameters and Data are rebuilt as new instances, while Page, ActionItem, Object and ItemRoot
 * are assigned by reference. Names are resolved through SelectDetail and LookupDetail, which
 * search the row, caller list, variables, parameters and request items in a fixed priority.
 * SaveToJson snapshots the context, and Dispose releases the rebuilt members.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.IO.Compression;
using System.Linq;
using Microsoft.AspNetCore.Http;

/// <summary>
/// 実行情報管理クラス
/// </summary>
public class RunOption : BaseOption
{
#nullable disable
    /// <summary>
    /// 出力用バイナリーを取得します。
    /// </summary>
    [LoadIgnoreAttribute]
    public byte[] bytes = null;

    /// <summary>
    /// Fallback action name set by the constructors. ActionName returns it only while no ActionItem
    /// is attached.
    /// </summary>
    private string _ActionName = null;

    /// <summary>
    /// アクションを実行する場合に定義します。
    /// </summary>
    [LoadIgnoreAttribute]
    public ActionItem ActionItem { get; set; } = null;

    /// <summary>
    /// 対象オブジェクトを取得します。
    /// </summary>
    [LoadIgnoreAttribute]
    public AdvObject Object { get; set; } = null;

    /// <summary>
    /// アクションのルートオブジェクトを定義します。
    /// </summary>
    [LoadIgnoreAttribute]
    public ObjectItem ItemRoot { get; set; } = null;

    /// <summary>
    /// リンク処理を行った場合に、履歴済みの入力ディテールを保持します。
    /// </summary>
    [LoadIgnoreAttribute]
    public AdvObjectItem Links { get; set; } = null;

    /// <summary>
    /// 対象テーブル情報を保持します。
    /// </summary>
    [LoadIgnoreAttribute]
    public SqlPaging Paging { get; set; } = null;

    /// <summary>
    /// プログラムのアクセス権を保持します。
    /// </summary>
    [LoadIgnoreAttribute]
    public ProgramAccess Access { get; set; } = null;

    /// <summary>
    /// 変数情報ディテールを保持します。
    /// </summary>
    [LoadIgnoreAttribute]
    public JsonObject Variable { get; set; } = null;

    /// <summary>
    /// パラメータを保持します。
    /// </summary>
    [LoadIgnoreAttribute]
    public JsonObject Parameters { get; set; } = null;

    /// <summary>
    /// 対象データ処理を行う場合に定義します。
    /// </summary>
    [LoadIgnoreAttribute]
    public AdvDataset Data { get; set; } = null;
#nullable restore

    /// <summary>
    /// スキンディレクトリー情報を定義します。
    /// </summary>
    public string Themes { get; set; }

    /// <summary>
    /// 出力方式を定義します。
    /// </summary>
    public OutputType OutputType { get; set; }

    /// <summary>
    /// ページ情報をデフォルト表示する場合は、「true」します。
    /// </summary>
    public bool ShowPage { get; set; } = false;

    /// <summary>
    /// 描画情報を定義します。
    /// </summary>
    public DrawOption DrawOption { get; set; } = null;

    /// <summary>
    /// プログラムIDを定義します。
    /// </summary>
    public int ProgramId { get; set; } = Code.UserProgram;

    /// <summary>
    /// テーマ種別を定義します。
    /// </summary>
    public ThemesType ThemesType { get; set; } = ThemesType.UserThemes;

    /// <summary>
    /// デバッグモードを定義します。
    /// </summary>
    public DebugMode DebugMode { get; set; } = DebugMode.None;

    /// <summary>
    /// 開発モードを定義します。
    /// </summary>
    public DevelopMode DevelopMode { get; private set; } = DevelopMode.None;

    /// <summary>
    /// 実行種別を定義します。
    /// </summary>
    public RunType RunType { get; set; } = RunType.RunUser;

    /// <summary>
    /// リンク解析の階層数を制限します。
    /// </summary>
    public int DeepLevel { get; set; } = 0;

    /// <summary>
    /// 出力データを最適化を行います。
    /// </summary>
    public bool ResultMinify { get; set; } = false;

    /// <summary>
    /// フォームの接続先情報を定義します。
    /// </summary>
    public string ObjectAction { get; set; } = string.Empty;

    /// <summary>
    /// フォーム制御の動作情報を定義します。
    /// </summary>
    public FormMode FormMode { get; set; }

    /// <summary>
    /// プログラム実行の動作状態を定義します。
    /// </summary>
    public RunStatus RunStatus { get; set; } = RunStatus.None;

    /// <summary>
    /// プログラムの実行状態を定義します。
    /// </summary>
    public ActType ActType { get; set; } = ActType.None;

    /// <summary>
    /// 実行しているアクション種別を取得します。
    /// </summary>
    public string ActionType { get; internal set; } = null;

    /// <summary>
    /// ローカルネットワークのアクセスの場合は「true」になります。
    /// </summary>
    public bool IsLocalNetwork { get; set; } = false;

    /// <summary>
    /// 書込履歴情報を保持します。
    /// </summary>
    [LoadIgnoreAttribute]
    public AdvLogItem LogItem { get; internal set; } = null;

    /// <summary>
    /// ページ情報種別を取得します。
    /// </summary>
    [LoadIgnoreAttribute]
    public PageType PageType(AdvUser User)
    {
        // JSON output or a web-service platform always yields JsonPage, whatever the ActType.
        // Otherwise the switch maps the act type: ActType.Search gives Search, ActType.Invoke
        // gives Master, and any unlisted type falls back to JsonPage.
        if (OutputType == OutputType.Json || User.PlatformType == PlatformType.WebService)
        {
            return global::PageType.JsonPage;
        }
        switch (ActType)
        {
            case ActType.Master:
                return global::PageType.JsonPage;
            case ActType.None:
                return global::PageType.Input;
            case ActType.Init:
            case ActType.Search:
                return global::PageType.Search;
            case ActType.Invoke:
            case ActType.Void:
                return global::PageType.Master;
            case ActType.Options:
            case ActType.Agreement:
                return global::PageType.Information;
            default:
                return global::PageType.JsonPage;
        }
    }

    /// <summary>
    /// 出力結果のコンテントタイプを取得します。
    /// </summary>
    [LoadIgnoreAttribute] public string ContentType
    {
        get
        {
            // The content type comes only from the target object. Null means a normal page, which
            // IsShowHeader and IsPage test for.
            if (Object != null)
            {
                return Object.ObjectContent;
            }
            return null;
        }
    }

    /// <summary>
    /// 実行しているアクション名を取得します。
    /// </summary>
    [LoadIgnoreAttribute] public string ActionName
    {
        get
        {
            // A resolved ActionItem takes precedence over the name given to a constructor, so
            // ActionName can differ from _ActionName.
            if (ActionItem != null)
            {
                return ActionItem.ActAction;
            }
            return _ActionName;
        }
    }

    /// <summary>
    /// 既定のHTML情報を設定します。
    /// </summary>
    /// <param name="Page"></param>
    /// <param name="ActionName"></param>
    /// <param name="ActType"></param>
    public RunOption(AdvPage Page, string ActionName, ActType ActType)
    {
        this.Page = Page;
        this._ActionName = ActionName;
        this.ActType = ActType;
        // A fresh DrawOption of DrawType.None is created so that SetDrawType, which dereferences
        // it, has a target on a new context.
        DrawOption = new DrawOption(DrawType.None);
    }

    /// <summary>
    /// 既定のHTML情報を設定します。
    /// </summary>
    /// <param name="ActionName"></param>
    /// <param name="ActType"></param>
    public RunOption(string ActionName, ActType ActType)
    {
        // Unlike the constructor above, no Page is attached, so members that dereference Page,
        // such as SetSystemKey and LoadState, need one assigned later.
        this._ActionName = ActionName;
        this.ActType = ActType;
        this.DrawOption = new DrawOption(DrawType.None);
    }

    /// <summary>
    /// 実行情報をコピーします。
    /// </summary>
    /// <param name="Base"></param>
    public RunOption(RunOption Base)
    {
        // A null Base leaves every member at its initializer value. Copy runs first, so the
        // explicit assignments below take precedence over anything it sets for the same members.
        if (Base != null)
        {
            Copy(Base);
            if (Base.Page != null)
            {
                Page = Base.Page;
            }
            if (Base.ActionItem != null)
            {
                ActionItem = Base.ActionItem;
            }
            if (Base.Object != null)
            {
                Object = Base.Object;
            }
            if (Base.ItemRoot != null)
            {
                ItemRoot = Base.ItemRoot;
            }
            if (Base.Access != null)
            {
                // Access, DrawOption, Variable, Parameters and Data are rebuilt through their copy
                // constructors. The page, action, object and root above are assigned by reference
                // and so stay shared with the parent.
                Access = new ProgramAccess(Base.Access);
            }
            if (Base.DrawOption != null)
            {
                DrawOption = new DrawOption(Base.DrawOption);
            }
            if (Base.Variable != null)
            {
                Variable = new JsonObject(Base.Variable);
            }
            if (Base.Parameters != null)
            {
                Parameters = new JsonObject(Base.Parameters);
            }
            if (Base.Data != null)
            {
                Data = new AdvDataset(Base.Data);
            }
            // RunStatus is taken over only when the parent has moved past None.
            if (Base.RunStatus != RunStatus.None)
            {
                RunStatus = Base.RunStatus;
            }
        }
    }

    /// <summary>
    /// 実行情報をコピーをして処理を行います。
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="ProgramId"></param>
    /// <param name="ActionName"></param>
    /// <param name="ActType"></param>
    public RunOption(RunOption Base, int ProgramId, string ActionName, ActType ActType) : this(Base)
    {
        this.ProgramId = ProgramId;
        _ActionName = ActionName;
        // When no action is registered under this program and name, ActionItem keeps the value
        // inherited from the parent through this(Base).
        ActionItem Action = Application.Actions[ProgramId, ActionName];
        if (Action != null)
        {
            ActionItem = Action;
        }
        // Path-like names set BasePath to their directory without a trailing slash. For example,
        // "/shop/cart" gives "/shop" and "/cart" gives "".
        if (ActionName.StartsWith('/'))
        {
            BasePath = ActionName.Substring(0, (ActionName.LastIndexOf('/')));
        }
        this.ActType = ActType;
    }

    /// <summary>
    /// 実行情報をコピーをして処理を行います。
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="ActType"></param>
    public RunOption(RunOption Base, ActType ActType) : this(Base)
    {
        // Keeps the whole copied context and changes only the act type, for example to rerun the
        // same action as a search.
        this.ActType = ActType;
    }

    /// <summary>
    /// 実行情報をコピーをして処理を行います。
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="ProgramId"></param>
    /// <param name="ActionName"></param>
    /// <param name="ActType"></param>
    /// <param name="Variable"></param>
    public RunOption(RunOption Base, int ProgramId, string ActionName, ActType ActType, JsonList Variable) : this(Base)
    {
        this.ProgramId = ProgramId;
        this.ActType = ActType;
        // The lookup happens after the ProgramId is set. A missing action leaves the parent's
        // ActionItem in place.
        ActionItem Action = Application.Actions[ProgramId, ActionName];
        if (Action != null)
        {
            ActionItem = Action;
        }
        _ActionName = ActionName;
        if (_ActionName.StartsWith('/'))
        {
            // Here BasePath keeps the trailing slash: "/shop/cart" gives "/shop/" and "/cart"
            // gives "/".
            BasePath = ActionName.Substring(0, (ActionName.LastIndexOf('/') + 1));
        }
        if (Variable != null)
        {
            // The supplied list replaces the copied parent variables entirely instead of merging
            // with them.
            this.Variable = new JsonObject(Variable);
        }
    }

    /// <summary>
    /// 実行情報をコピーをして処理を行います。
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="ProgramId"></param>
    /// <param name="ActionName"></param>
    /// <param name="Variable"></param>
    public RunOption(RunOption Base, int ProgramId, string ActionName, JsonList Variable) : this(Base)
    {
        this.ProgramId = ProgramId;
        ActionItem Action = Application.Actions[ProgramId, ActionName];
        if (Action != null)
        {
            ActionItem = Action;
        }
        _ActionName = ActionName;
        if (_ActionName.StartsWith('/'))
        {
            // Same directory rule as above without the trailing slash. ActType stays whatever the
            // parent had.
            BasePath = ActionName.Substring(0, (ActionName.LastIndexOf('/')));
        }
        if (Variable != null)
        {
            this.Variable = new JsonObject(Variable);
        }
    }

    /// <summary>
    /// 実行情報をコピーをして処理を行います。
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Action"></param>
    /// <param name="ActType"></param>
    /// <param name="Variable"></param>
    public RunOption(RunOption Base, ActionItem Action, ActType ActType, JsonList Variable) : this(Base)
    {
        // The action's ActName becomes the fallback name and the action replaces the inherited
        // ActionItem, so ActionName then reports its ActAction.
        _ActionName = Action.ActName;
        if (Action != null)
        {
            this.ActionItem = Action;
        }
        this.ActType = ActType;
        if (Variable != null)
        {
            this.Variable = new JsonObject(Variable);
        }
    }

    /// <summary>
    /// 変数ディテールを追加します。
    /// </summary>
    /// <param name="Item"></param>
    /// <returns></returns>
    public JsonItem AddVariable(JsonItem Item)
    {
        // Variable is created lazily. Each add and replace helper below does the same, so callers
        // never need to check for null.
        if (Variable == null)
        {
            Variable = new JsonObject();
        }
        // The stored and returned item is a new JsonItem built from Item, not Item itself, so
        // later edits must go through the returned instance.
        JsonItem Detail = new JsonItem(Item);
        Variable.Add(Detail);
        return Detail;
    }

    /// <summary>
    /// 変数ディテールを追加します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="DetailValue"></param>
    /// <param name="FieldType"></param>
    /// <returns></returns>
    public JsonItem AddVariable(string DetailName, string DetailValue, FieldType FieldType)
    {
        if (Variable == null)
        {
            Variable = new JsonObject();
        }
        return Variable.Add(DetailName, DetailValue, FieldType);
    }

    /// <summary>
    /// 変数ディテールを追加します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="DetailValue"></param>
    /// <param name="FieldType"></param>
    /// <returns></returns>
    public JsonItem AppendVariable(string DetailName, string DetailValue, FieldType FieldType)
    {
        if (Variable == null)
        {
            Variable = new JsonObject();
        }
        // Append takes only a name and a value, so the field type is set on the returned item
        // afterwards.
        JsonItem Item = Variable.Append(DetailName, DetailValue);
        Item.FieldType = FieldType;
        return Item;
    }

    /// <summary>
    /// 変数ディテールを置換します。
    /// </summary>
    /// <param name="Base"></param>
    /// <returns></returns>
    public JsonItem ReplaceVariable(JsonItem Base)
    {
        if (Variable == null)
        {
            Variable = new JsonObject();
        }
        // Update calls this once per parent variable to merge a parent's variables into this
        // context.
        return Variable.AddReplace(Base);
    }

    /// <summary>
    /// 変数ディテールを置換します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="DetailValue"></param>
    /// <param name="FieldType"></param>
    /// <returns></returns>
    public JsonItem ReplaceVariable(string DetailName, string DetailValue, FieldType FieldType)
    {
        if (Variable == null)
        {
            Variable = new JsonObject();
        }
        return Variable.AddReplace(DetailName, DetailValue, FieldType);
    }

    /// <summary>
    /// 変数/引数のパラメータを選択します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <param name="Value"></param>
    /// <param name="DefaultValue"></param>
    /// <returns></returns>
    public string SelectVariable(string DetailName, AdvDataRow DataRow, JsonList BaseDetail, string Value, string DefaultValue)
    {
        // The result is chosen in a fixed order: a resolved detail, then a non-empty Value, then
        // DefaultValue. For example, an unresolved name with Value "" returns DefaultValue.
        JsonItem Item = SelectDetail(DetailName, DataRow, BaseDetail);
        if (Item != null)
        {
            return Item.ToString();
        }
        if (!string.IsNullOrEmpty(Value))
        {
            return Value;
        }
        return DefaultValue;
    }

    /// <summary>
    /// パラメータディテールを追加します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="DetailValue"></param>
    /// <param name="FieldType"></param>
    public JsonItem AddParameter(string DetailName, string DetailValue, FieldType FieldType)
    {
        // Parameters is created lazily, mirroring the variable helpers.
        if (Parameters == null)
        {
            Parameters = new JsonObject();
        }
        return Parameters.Add(DetailName, DetailValue, FieldType);
    }

    /// <summary>
    /// パラメータディテールを置換します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="DetailValue"></param>
    /// <param name="FieldType"></param>
    public JsonItem ReplaceParameter(string DetailName, string DetailValue, FieldType FieldType)
    {
        if (Parameters == null)
        {
            Parameters = new JsonObject();
        }
        return Parameters.AddReplace(DetailName, DetailValue, FieldType);
    }

    /// <summary>
    /// パラメータディテールを置換します。
    /// </summary>
    /// <param name="Base"></param>
    public JsonItem ReplaceParameter(JsonItem Base)
    {
        if (Parameters == null)
        {
            Parameters = new JsonObject();
        }
        return Parameters.AddReplace(Base);
    }

    /// <summary>
    /// データテーブルを追加します。
    /// </summary>
    /// <param name="name"></param>
    /// <param name="advData"></param>
    public void AddData(string name, AdvData advData)
    {
        if (Data == null)
        {
            // The dataset is created on first use, and each table is registered under the given
            // name.
            Data = new AdvDataset();
        }
        Data.Add(name, advData);
    }

    /// <summary>
    /// ディテールを更新します。
    /// </summary>
    /// <param name="ActionOption"></param>
    public void UpdateParameter(RunOption ActionOption)
    {
        // Each incoming parameter is merged through ReplaceParameter, and a null or empty list
        // leaves this context unchanged. ActionOption itself must not be null.
        if ((ActionOption.Parameters != null) && (ActionOption.Parameters.Count > 0))
        {
            foreach (JsonItem Item in ActionOption.Parameters)
            {
                ReplaceParameter(Item);
            }
        }
    }

    /// <summary>
    /// データテーブルから、ディテールを選択します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public JsonItem SelectDetail(string DetailName, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Names rejected by Code.CheckName resolve to nothing. Sources are searched in order and
        // the first hit wins: row column, BaseDetail, Variable, Parameters, page context items,
        // row pseudo-names, then row attributes. So a column named "price" shadows a variable of
        // the same name.
        if (!Code.CheckName(DetailName))
        {
            return null;
        }
        if ((DataRow != null) && (DataRow.ContainsKey(DetailName)))
        {
            // A column that exists with a null value still ends the search, returning a
            // null-valued item. Every later source needs a non-null entry before it matches.
            if (DataRow[DetailName] == null)
            {
                return new JsonItem(DetailName, null);
            }
            else if (DataRow[DetailName] is AdvDataTable)
            {
                // Nested tables and rows become TjTable and TjRow items carrying child lists, so
                // consumers can iterate them like any detail.
                return new JsonItem(DetailName, "") { Items = ((AdvDataTable)DataRow[DetailName]).ToDetail(), Type = DataType.TjTable };
            }
            else if (DataRow[DetailName] is AdvDataRow)
            {
                return new JsonItem(DetailName, "") { Items = ((AdvDataRow)DataRow[DetailName]).ToDetailList(), Type = DataType.TjRow };
            }
            return new JsonItem(DetailName, DataRow[DetailName].ToString());
        }
        if ((BaseDetail != null) && (BaseDetail[DetailName] != null))
        {
            return BaseDetail[DetailName];
        }
        if ((Variable != null) && (Variable[DetailName] != null))
        {
            return Variable[DetailName];
        }
        if ((Parameters != null) && (Parameters[DetailName] != null))
        {
            return Parameters[DetailName];
        }
        // Page and Context are both optional here. The raw context item is wrapped in a new
        // JsonItem under the requested name.
        if ((Page?.Context?.Items[DetailName]) != null)
        {
            return new JsonItem(DetailName, Page.Context.Items[DetailName]);
        }
        if (DataRow != null)
        {
            // Pseudo-names are matched after lowercasing and only after every real source has
            // missed. For example, "_Index" returns the row's Index as text unless a column or
            // variable already uses that name.
            switch (DetailName.ToLower())
            {
                case "_index":
                case "index":
                    return new JsonItem(DetailName, DataRow.Index.ToString());
                case "_page":
                    return new JsonItem(DetailName, DataRow.Page.ToString());
                case "_count":
                case "_currentcount":
                    return new JsonItem(DetailName, DataRow.ParentCount.ToString());
                case "datacount":
                case "_datacount":
                    return new JsonItem(DetailName, DataRow.DataCount.ToString());
                case "_name":
                    return new JsonItem(DetailName, DataRow.RowName);
                case "_startindex":
                    return new JsonItem(DetailName, DataRow.StartIndex.ToString());
                case "_pagingcount":
                    return new JsonItem(DetailName, DataRow.PagingCount.ToString());
            }
            // Row attributes are the last source. As with columns, a present key with a null value
            // yields a null-valued item.
            if ((DataRow.Attributes != null) && (DataRow.Attributes.ContainsKey(DetailName)))
            {
                if (DataRow.Attributes[DetailName] == null)
                {
                    return new JsonItem(DetailName, null);
                }
                return new JsonItem(DetailName, DataRow.Attributes[DetailName].ToString());
            }
        }
        return null;
    }

    /// <summary>
    /// ディテールを削除します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="BaseDetail"></param>
    public void RemoveDetail(string DetailName, JsonList BaseDetail)
    {
        // Removal checks Variable first and touches BaseDetail only when the name is absent there,
        // so a name held in both lists needs two calls. BaseDetail must not be null whenever the
        // variable is missing.
        if ((DetailName.StartsWith("#")) && (Variable != null && (Variable[DetailName] != null)))
        {
            Variable.Remove(DetailName);
        }
        else if ((Variable != null) && (Variable[DetailName] != null))
        {
            Variable.Remove(DetailName);
        }
        else if (BaseDetail[DetailName] != null)
        {
            BaseDetail.Remove(DetailName);
        }
    }

    /// <summary>
    /// データテーブルから、ディテールを選択します。
    /// </summary>
    /// <param name="DetailName"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public JsonItem LookupDetail(string DetailName, AdvDataRow DataRow, JsonList BaseDetail)
    {
        // Unlike SelectDetail, names starting with "_" come only from Variable by exact index.
        // Other names try the row (which needs a non-null value), then Variable.Lookup, then
        // BaseDetail.Lookup. Parameters and context items are never consulted, and BaseDetail
        // ranks after Variable here.
        if (!Code.CheckName(DetailName))
        {
            return null;
        }
        if (DetailName.StartsWith("_"))
        {
            if ((Variable != null) && (Variable[DetailName] != null))
            {
                return Variable[DetailName];
            }
        }
        else
        {
            if ((DataRow != null) && (DataRow[DetailName] != null))
            {
                if (DataRow[DetailName] is AdvDataTable)
                {
                    return new JsonItem(DetailName, "") { Items = ((AdvDataTable)DataRow[DetailName]).ToDetail(), Type = DataType.TjTable };
                }
                else if (DataRow[DetailName] is AdvDataRow)
                {
                    return new JsonItem(DetailName, "") { Items = ((AdvDataRow)DataRow[DetailName]).ToDetailList(), Type = DataType.TjRow };
                }
                return new JsonItem(DetailName, DataRow[DetailName].ToString());
            }
            if ((Variable != null) && (Variable.Lookup(DetailName) != null))
            {
                return Variable.Lookup(DetailName);
            }
            if ((BaseDetail != null) && (BaseDetail.Lookup(DetailName) != null))
            {
                return BaseDetail.Lookup(DetailName);
            }
        }
        return null;
    }

    /// <summary>
    /// オブジェクトの属性があるか確認します。
    /// </summary>
    /// <param name="OptionName"></param>
    /// <returns></returns>
    public bool CheckAttribute(ObjectAttribute OptionName)
    {
        // With no target object every attribute check is false, and the string getters below
        // return string.Empty.
        if (Object != null)
        {
            return Object.CheckAttribute(OptionName);
        }
        return false;
    }

    /// <summary>
    /// オブジェクトの属性があるか確認します。
    /// </summary>
    /// <param name="OptionName"></param>
    /// <returns></returns>
    public bool CheckAttribute(ItemAttribute OptionName)
    {
        if (Object != null)
        {
            return Object.CheckAttribute(OptionName);
        }
        return false;
    }

    /// <summary>
    /// オブジェクトに設定されている属性を取得します。
    /// </summary>
    /// <param name="OptionName"></param>
    /// <returns></returns>
    public string GetAttribute(ItemAttribute OptionName)
    {
        if (Object != null)
        {
            return Object.GetAttribute(OptionName);
        }
        return string.Empty;
    }

    /// <summary>
    /// オブジェクトに設定されている属性を取得します。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="OptionName"></param>
    /// <returns></returns>
    public string GetAttribute(AdvUser User, RunOption RunOption, ObjectAttribute OptionName)
    {
        if (Object != null)
        {
            // A per-user setting keyed by the object's ObjectId and the attribute's enum name
            // overrides the object's own value. Any non-success result falls back to the object's
            // attribute.
            SqlResult sqlResult = UserSettingHandler.GetUserSetting(User, RunOption, RunOption.Object.ObjectId, OptionName.ToString());
            if (sqlResult.ResultType == ResultType.Success)
            {
                return sqlResult.Result.ToString();
            }
            return Object.GetAttribute(OptionName);
        }
        return string.Empty;
    }

    /// <summary>
    /// オブジェクトに設定されている属性を取得します。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Attribute"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public string GetAttribute(AdvUser User, RunOption RunOption, ItemAttribute Attribute, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Object != null)
        {
            // The attribute text is expanded by ShortCodes.Compile against the row and list, then
            // trimmed, so surrounding whitespace never reaches the caller.
            return (ShortCodes.Compile(User, RunOption, Object.GetAttribute(Attribute), DataRow, BaseDetail)).Trim();
        }
        return string.Empty;
    }

    /// <summary>
    /// オブジェクトに設定されている属性を取得します。
    /// </summary>
    /// <param name="OptionName"></param>
    /// <returns></returns>
    public string GetAttribute(ObjectAttribute OptionName)
    {
        if (Object != null)
        {
            return Object.GetAttribute(OptionName);
        }
        return string.Empty;
    }

    /// <summary>
    /// オブジェクトに設定されている属性を選択します。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="Attribute"></param>
    /// <param name="DataRow"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public string GetAttribute(AdvUser User, RunOption RunOption, ObjectAttribute Attribute, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Object != null)
        {
            return (ShortCodes.Compile(User, RunOption, Object.GetAttribute(Attribute), DataRow, BaseDetail)).Trim();
        }
        return string.Empty;
    }

    internal bool CheckEvent(ObjectEvent EventName)
    {
        // Event checks delegate to the target object and return false when none is set.
        if (Object != null)
        {
            return Object.CheckEvent(EventName);
        }
        return false;
    }

    internal string GetEvent(ObjectEvent EventName)
    {
        if (Object != null)
        {
            // The event value is returned as text, or string.Empty when no object is set.
            return Object.GetEvent(EventName).ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// タグの出力を判定して、処理を行います。
    /// </summary>
    /// <param name="Object"></param>
    /// <returns></returns>
    public bool IsShowHeader(AdvObject Object)
    {
        // An explicit HeaderTag attribute decides first. Otherwise act types listed in HeaderTypes
        // suppress the header, and remaining types show it only when no content type is set. For
        // example, ActType.Fetch without HeaderTag gives false.
        if ((Object != null) && (Object.CheckAttribute(ObjectAttribute.HeaderTag)))
        {
            return Code.CheckBoolean(Object.GetAttribute(ObjectAttribute.HeaderTag));
        }
        if (Array.IndexOf(HeaderTypes, ActType) != -1)
        {
            return false;
        }
        return (string.IsNullOrEmpty(ContentType));
    }

    /// <summary>
    /// ページをするか確認します。
    /// </summary>
    /// <returns></returns>
    public bool IsPage()
    {
        // Same rule as IsShowHeader but without the HeaderTag override. A listed act type or any
        // content type means the output is not a page.
        if (Array.IndexOf(HeaderTypes, ActType) != -1)
        {
            return false;
        }
        return (string.IsNullOrEmpty(ContentType));
    }

    /// <summary>
    /// A static array shared by IsShowHeader and IsPage. Adding an act type here suppresses headers
    /// and page output for it in both checks.
    /// </summary>
    private static ActType[] HeaderTypes = { ActType.Script, ActType.JsPath, ActType.Combobox, ActType.AutoComplete, ActType.Auto, ActType.TreeExplorer, ActType.ScrollChange, ActType.Fetch, ActType.ChildYear, ActType.Chat, ActType.TreeStyleUrl, ActType.SpotInfo, ActType.History, ActType.Regist, ActType.ChildSpot };

    /// <summary>
    /// 実行状態を更新します。
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="ReplaceDetail"></param>
    public void Update(RunOption Base, bool ReplaceDetail)
    {
        // Variables and FormMode are taken from Base only when ReplaceDetail is true. Parameters
        // are always merged, and a non-null Base.Data replaces this context's Data with a new
        // dataset built from it.
        if (ReplaceDetail)
        {
            if ((Base.Variable != null) && (Base.Variable.Count > 0))
            {
                foreach (JsonItem Item in Base.Variable)
                {
                    ReplaceVariable(Item);
                }
            }
            if (FormMode != Base.FormMode)
            {
                FormMode = Base.FormMode;
            }
        }
        UpdateParameter(Base);
        if (Base.Data != null)
        {
            Data = new AdvDataset(Base.Data);
        }
    }

    /// <summary>
    /// プログラム情報をJson形式で出力を行います。
    /// </summary>
    /// <param name="User"></param>
    /// <returns></returns>
    public Json SaveToJson(AdvUser User)
    {
        // Delegates with an empty detail list, so only the context sections carry data.
        return SaveToJson(User, new JsonObject());
    }

    /// <summary>
    /// プログラム情報をJson形式で出力を行います。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="Message"></param>
    /// <returns></returns>
    public Json SaveToJson(AdvUser User, ActionMessage Message)
    {
        // The message's result type, text and optional note become name/value rows in the
        // Parameters section of the output.
        using (JsonObject BaseDetail = new JsonObject())
        {
            if (Message != null)
            {
                BaseDetail.Add("ResultType", Message.ResultType.ToString());
                BaseDetail.Add("Message", Message.Message.ToString());
                if (Message.Note != null)
                {
                    BaseDetail.Add("Note", Message.Note.ToString());
                }
            }
            return SaveToJson(User, BaseDetail);
        }
    }
    /// <summary>
    /// プログラム情報をJson形式で出力を行います。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="Note"></param>
    /// <returns></returns>
    public Json SaveToJson(AdvUser User, string Note)
    {
        using (JsonObject BaseDetail = new JsonObject())
        {
            if (!string.IsNullOrEmpty(Note))
            {
                // An empty or null note adds nothing, so the output then carries no Message row.
                BaseDetail.Add("Message", Note);
            }
            return SaveToJson(User, BaseDetail);
        }
    }

    /// <summary>
    /// プログラム情報をJson形式で出力を行います。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public Json SaveToJson(AdvUser User, Parameters BaseDetail)
    {
        return SaveToJson(User, BaseDetail.GetList());
    }

    public Json SaveToJson(AdvUser User, DetailList BaseDetail)
    {
        return SaveToJson(User, (JsonList)BaseDetail);
    }

    /// <summary>
    /// プログラム情報をJson形式で出力を行います。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="BaseDetail"></param>
    /// <returns></returns>
    public Json SaveToJson(AdvUser User, JsonList BaseDetail)
    {
        // Each section (Option, Request, User, Object, Action, Variables, Parameters) is added
        // only when its source exists. Any exception during assembly returns null instead of
        // partial JSON.
        try
        {
            Json Json = new Json();
            if (Page != null)
            {
                Json.Add("Option", "").Type = DataType.TjRow;
                Json["Option"].Items = new JsonArray()
                {
                    { "Type",Page.PageType.ToString() },
                    { "Root",Page.PageRoot },
                { "Target",Page.PageTarget },
                { "Element",Page.PageElement },
                { "Referrer",Page.PageReferrer },
                { "Version",Page.PageVersion },
                { "Width",Page.PageWidth },
                { "Height",Page.PageHeight }
            };
                if (Page.Context != null)
                {
                    // Request details need the page's context. The host comes from the request and
                    // the IP address from the user for this context.
                    Json.Add("Request", "").Type = DataType.TjRow;
                    Json["Request"].Items = new JsonArray
                {
                    { "Host",Page.Context.Request.Host.Host.ToString() },
                    { "IpAddress",User.IpAddress(this) },
                };
                }
            }
            // The User section appears only for a user with a positive UserId. Class, group and
            // program entries are appended only when each one resolves.
            if ((User != null) && (User.UserId > 0))
            {
                Json.Add("User", "").Type = DataType.TjRow;
                Json["User"].Items = new JsonArray
                {
                    { "UserId",User.UserId },
                { "ParentId",User.ParentId },
                { "ParentName",User.ParentName },
                { "BusinessId",User.BusinessId }
            };
                if (User.UserClasses != null)
                {
                    Json["User"].Items.Add("UserClass", User.UserClasses.ToString());
                }
                UserGroup userGroup = User.GetGroup(this);
                if (userGroup != null)
                {
                    if (userGroup.GroupRoles != null)
                    {
                        Json["User"].Items.Add("GroupRoles", userGroup.GroupRoles.ToString());
                    }
                    if (userGroup.GroupClass != null)
                    {
                        Json["User"].Items.Add("GroupClass", userGroup.GroupClass.ToString());
                    }
                }
                if (User.Program(this) != null)
                {
                    Json["User"].Items.Add("ProgramId", User.Program(this).ProgramId);
                }
            }
            if (Object != null)
            {
                Json.Add("Object", "").Type = DataType.TjRow;
                Json["Object"].Items = new JsonArray()
                {
                    { "ObjectName",Object.ObjectName },
                    { "ObjectProgram",Object.ProgramId }
                };
            }
            if (ActionItem != null)
            {
                Json.Add("Action", "").Type = DataType.TjRow;
                Json["Action"].Items = new JsonArray()
                {
                    { "ActionName",ActionItem.ActName },
                { "ActionProgram",ActionItem.ActProgram }
            };
            }
            if (Variable != null)
            {
                Json.Add("Variables", "").Type = DataType.TjTable;
                Json["Variables"].Items = new JsonArray();
                foreach (JsonItem Item in Variable)
                {
                    // Append("", "") creates an unnamed row slot whose Items hold the pair. For
                    // example, a variable x with value 1 becomes the row {Name: "x", Value: "1"}
                    // in the Variables table.
                    JsonItem Row = Json["Variables"].Items.Append("", "");
                    Row.Type = DataType.TjRow;
                    Row.Items = new JsonArray
                    {
                        { "Name",Item.Name },
                        { "Value",Item.Value }
                    };
                }
            }
            if (BaseDetail != null)
            {
                Json.Add("Parameters", "").Type = DataType.TjTable;
                Json["Parameters"].Items = new JsonArray();
                foreach (JsonItem Item in BaseDetail)
                {
                    // Caller-supplied details are written in the same Name/Value row shape as the
                    // variables.
                    JsonItem Row = Json["Parameters"].Items.Append("", "");
                    Row.Type = DataType.TjRow;
                    Row.Items = new JsonArray
                    {
                        { "Name",Item.Name },
                        { "Value",Item.Value }
                    };
                }
            }
            return Json;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// 処理種別を変更します。
    /// </summary>
    /// <param name="ActType"></param>
    public void SetType(ActType ActType)
    {
        this.ActType = ActType;
    }

    /// <summary>
    /// 描画状態を変更します。
    /// </summary>
    /// <param name="DrawType"></param>
    public void SetDrawType(DrawType DrawType)
    {
        // Requires DrawOption to be non-null. The constructors create it, but Dispose sets it to
        // null.
        this.DrawOption.Type = DrawType;
    }

    /// <summary>
    /// プログラム対象を設定します。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="ProgramId"></param>
    /// <param name="Note"></param>
    /// <returns></returns>
    public bool SetProgram(AdvUser User, int ProgramId, out ActionMessage Note)
    {
        // The requested program is kept when the user's list contains it. Otherwise the program at
        // index 0 is chosen and success is still reported, so true does not mean the requested id
        // was used. Only a null or empty list fails.
        ProgramList Programs = UserHandler.GetPrograms(User, this, User.UserId, User.ParentId);

        if ((Programs != null) && (Programs.Count > 0))
        {
            if (Programs[ProgramId] != null)
            {
                Note = new ActionMessage(ResultType.Success, Messages.Success);
                this.ProgramId = ProgramId;
                return true;
            }
            else
            {
                Note = new ActionMessage(ResultType.Success, Messages.Success);
                this.ProgramId = Programs.GetIndex(0).ProgramId;
                return true;
            }
        }
        else
        {
            Note = new ActionMessage(ResultType.ServerError, Messages.ErrorFindListOfProgram, User.Message(Messages.ErrorFindListOfProgram), null);
            return false;
        }
    }

    /// <summary>
    /// Applies incoming system keys to the attached Page, which must be non-null. Listed keys such
    /// as _Width and _Url are accepted without effect.
    /// </summary>
    internal void SetSystemKey(AdvUser User, SystemKey Key, string Value)
    {
        switch (Key)
        {
            case SystemKey._ActType:
                if (string.IsNullOrEmpty(Value))
                {
                    // An empty value resets the act type to None. Otherwise the text is parsed
                    // with ActType.Void as the fallback, and SetType then mirrors the page type
                    // into ActType so PageType and the header checks see it.
                    Page.PageType = ActType.None;
                }
                else
                {
                    Page.PageType = Code.ToEnum(Value, ActType.Void);
                }
                SetType(Page.PageType);
                break;
            case SystemKey._Target:
                Page.PageTarget = Value;
                break;
            case SystemKey._Root:
                Page.PageRoot = Value;
                break;
            case SystemKey._Element:
                Page.PageElement = Value;
                break;
            case SystemKey._Referer:
                Page.PageReferrer = Value;
                break;
            case SystemKey._Version:
                Page.PageVersion = Value;
                break;
            case SystemKey._Loading:
                Page.PageLoading = Code.ToEnum(Value, DrawLoading.Loading);
                break;
            case SystemKey._State:
                // The state text is parsed and appended to Page.State by LoadState below.
                LoadState(User, this, Value);
                break;
            case SystemKey._Rndval:
            case SystemKey._Browser:
            case SystemKey._Level:
            case SystemKey._Width:
            case SystemKey._Height:
            case SystemKey._Url:
            case SystemKey._History:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// ページ状態を復帰させます。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="RunOption"></param>
    /// <param name="stringValues"></param>
    public void LoadState(AdvUser User, RunOption RunOption, string stringValues)
    {
        if (!string.IsNullOrEmpty(stringValues))
        {
            // Expects a JSON array of objects with name and value members. For example,
            // [{"name":"tab","value":"2"}] adds tab=2 to Page.State. A parse failure or a row
            // missing either member is skipped silently, and the parser's note is not used.
            using (JsonList BaseDetail = JsonParser.Parser(stringValues, User.NumberFormat(RunOption), out var Note))
            {
                if (BaseDetail != null)
                {
                    foreach (JsonItem Row in BaseDetail)
                    {
                        if ((Row.Items["name"] != null) && (Row.Items["value"] != null))
                        {
                            // Page.State is created on the first valid pair, so it stays null when
                            // nothing was restored.
                            if (Page.State == null)
                            {
                                Page.State = new JsonArray();
                            }
                            Page.State.Add(Row.Items["name"].ToString(), Row.Items["value"].ToString());
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// デバッグモードを取得します。
    /// </summary>
    /// <returns></returns>
    public bool IsDebugMode()
    {
        // Any mode other than None counts as debugging.
        return DebugMode != DebugMode.None;
    }

    /// <summary>
    /// 開発モードを変更します。
    /// </summary>
    /// <param name="DevelopMode"></param>
    public void SetDevelopMode(DevelopMode DevelopMode)
    {
        // DevelopMode has a private setter, so this is the only way for outside code to change it.
        this.DevelopMode = DevelopMode;
    }

    /// <summary>
    /// デバッグモードを変更します。
    /// </summary>
    /// <param name="DebugMode"></param>
    public void SetDebugMode(DebugMode DebugMode)
    {
        this.DebugMode = DebugMode;
    }

    /// <summary>
    /// アクセス権を確認します。
    /// </summary>
    /// <param name="User"></param>
    /// <param name="AccessRole"></param>
    /// <returns></returns>
    public bool CheckAccess(AdvUser User, AccessRole AccessRole)
    {
        // Administrators pass every role. Other users read the matching flag from Access, where an
        // unset flag means denied, and unlisted roles are checked against CanView. Access must be
        // non-null for non-administrators.
        if (!User.IsAdministrator)
        {
            switch (AccessRole)
            {
                case AccessRole.CanEdit:
                    return (Access.CanEdit ?? false);
                case AccessRole.CanDelete:
                    return (Access.CanDelete ?? false);
                case AccessRole.CanInsert:
                    return (Access.CanInsert ?? false);
                default:
                    return (Access.CanView ?? false);
            }
        }
        return true;
    }

    /// <summary>
    /// 領域を開放します。
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        // Releases the members the constructors rebuild (Variable, Access, DrawOption, Data) once,
        // setting each to null. Parameters and the shared Page, ActionItem and Object references
        // are not disposed here.
        if (!disposed)
        {
            if (disposing)
            {
                if (Variable != null)
                {
                    Variable.Dispose();
                    Variable = null;
                }
                if (Access != null)
                {
                    Access.Dispose();
                    Access = null;
                }
                if (DrawOption != null)
                {
                    DrawOption.Dispose();
                    DrawOption = null;
                }
                if (Data != null)
                {
                    Data.Dispose();
                    Data = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}

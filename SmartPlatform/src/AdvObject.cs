/*
 * Holds one loaded platform object and builds a per-request view of it. Its scalar definition
 * comes from ObjectInfo, and its child collections are declared here. The request constructor
 * resolves the object through the running action item, opens it once and caches it there, then
 * Fetch copies the definition. Fetch keeps only the items, options, menus, filters, settings and
 * parameters whose rule is zero or passes the user's access check. Paging, row, column and
 * query-source values are read lazily from the Options collection and cached in private fields, so
 * Options must be filled before they are first read. Equals reports which sections differ from
 * another object, and Dispose releases the owned collections.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

/// <summary>
/// Of the public properties declared here, only ObjectGroup lacks JsonIgnore, so by default it is
/// the only one of them that Newtonsoft.Json writes; inherited ObjectInfo members are not affected
/// by these attributes.
/// </summary>
public class AdvObject : ObjectInfo, ICompare<AdvObject>
{
    #region Variables

    // Main
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObject Parent { get; set; }
    /// <summary>
    /// Filled by Fetch with copies of the base object's items that pass the rule check, or by Copy
    /// with a full copy; stays null when no item passes.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectItems Items { get; set; }
    // Id of the object's group (ObjectGroups), saved and exported as GroupCode.
    public int ObjectGroup { get; set; }
    /// <summary>
    /// Keyed store behind CheckAttribute, GetAttribute, CheckEvent, GetEvent and CheckOption. While
    /// it is null every check returns false and every get returns an empty string.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectOptions Options { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectSettings Settings { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectMenus Menus { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectFilters Filters { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectRules Rules { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectParameters Parameters { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectHelps Helps { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public AdvObjectConditions Condition { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public UserSettings UserSetting { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public ProgramPermissionItems Permissions { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public ProgramAccesses Accesses { get; set; }
    [LoadIgnore()]
    [JsonIgnore()]
    public Ultra Ultra { get; set; }
    /// <summary>
    /// Set from outside only through SetUltraItems; CopyBase replaces it with a copy of the base
    /// object's list when that list exists.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    public UltraItems UltraItems { get; private set; } 


    /// <summary>
    /// Cache behind Paging. CopyBase copies it, so a copied object reuses the base's already built
    /// pager instead of building a new one.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    private UltraPaging _Paging;
    [LoadIgnore()]
    [JsonIgnore()]
    public UltraPaging Paging
    {
        get
        {            
            // Built once on first read from IsPaging, PagingCount and MaxDataCount, so later
            // changes to Options do not reach an existing pager.
            if (_Paging == null)
            {
                _Paging = new UltraPaging(IsPaging, PagingCount, "", "", "", MaxDataCount);
                // The OnPaging callback is attached only when Options holds an OnPaging event
                // entry; otherwise the pager has no handler.
                if (CheckEvent(ObjectEvent.OnPaging))
                {
                    _Paging.OnPaging = OnPaging;
                }
            }
            return _Paging;
        }
    }

    //Performance
    [LoadIgnore()]
    [JsonIgnore()]
    public bool IsPaging
    {
        get
        {
            // Paging is on by default. The result is true when there is no non-empty IsPaging
            // option; otherwise Code.CheckBoolean decides from the option's text.
            return (CheckOption(ObjectAttribute.IsPaging) == false || Code.CheckBoolean(GetAttribute(ObjectAttribute.IsPaging)));
        }
    }
    /// <summary>
    /// Zero marks the page size as not yet computed; any non-zero value is returned as is on later
    /// reads.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    private int _PagingCount;
    [LoadIgnore()]
    [JsonIgnore()]
    public int PagingCount
    {
        get
        {
            if (_PagingCount == 0)
            {
                if (IsPaging)
                {
                    // With paging on, the size comes from the PagingCount option; without that
                    // option it is Application.MaxRowCount.
                    if (CheckAttribute(ObjectAttribute.PagingCount))
                    {
                        int iCount;
                        if (int.TryParse(GetAttribute(ObjectAttribute.PagingCount), out iCount))
                        {
                            _PagingCount = iCount;
                        }
                        // A missing, unparsable or non-positive value falls back to
                        // Application.MaxRowCount, and a value above a limited MaxDataCount is
                        // capped. Example: "50" with MaxDataCount 20 gives 20; with MaxDataCount
                        // -1 it stays 50; "abc" gives Application.MaxRowCount.
                        if (_PagingCount <= 0)
                        {
                            _PagingCount = Application.MaxRowCount;
                        } else if (MaxDataCount != -1 && _PagingCount > MaxDataCount)
                        {
                            _PagingCount = MaxDataCount;
                        }
                    } else
                    {
                        _PagingCount = Application.MaxRowCount;
                    }
                } else
                {
                    // Without paging one page holds the whole data limit, which is -1 when the
                    // limit option is "max".
                    _PagingCount = MaxDataCount;
                }
            }
            return _PagingCount;
        }
    }
    /// <summary>
    /// Zero marks the limit as not computed; -1 comes from the "max" option, and PagingCount skips
    /// its cap for that value.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    private int _MaxDataCount;
    [LoadIgnore()]
    [JsonIgnore()]
    public int MaxDataCount
    {
        get
        {
            if (_MaxDataCount == 0)
            {
                if (CheckAttribute(ObjectAttribute._MaxDataCount))
                {
                    // The text "max" in any letter case gives -1.
                    if (string.Equals(GetAttribute(ObjectAttribute._MaxDataCount), "max", StringComparison.OrdinalIgnoreCase))
                    {
                        _MaxDataCount = -1;
                    } else
                    {
                        int iCount;
                        // Any other parsable number is kept as written; unparsable text falls back
                        // to Application.MaxDataCount.
                        if (int.TryParse(GetAttribute(ObjectAttribute._MaxDataCount), out iCount))
                        {
                            _MaxDataCount = iCount;
                        } else
                        {
                            _MaxDataCount = Application.MaxDataCount;
                        }
                    }
                }
                // Catches both a missing option and a parsed zero, so each ends at
                // Application.MaxDataCount.
                if (_MaxDataCount == 0)
                {
                    _MaxDataCount = Application.MaxDataCount;
                }
            }
            return _MaxDataCount;
        }
    }
    /// <summary>
    /// These three load flags default to true, and CopyBase carries them over to copies.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    public bool IsLoadObjectFilter { get; set; } = true;

    //Advanced
    [LoadIgnore()]
    [JsonIgnore()]
    public bool IsLoadUserSetting { get; set; } = true;
    [LoadIgnore()]
    [JsonIgnore()]
    public bool IsLoadUserAccess { get; set; } = true;
    /// <summary>
    /// Read once from the RowCount option. A missing, unparsable, zero or negative value becomes 1,
    /// so the result is at least 1. Example: "3" gives 3 and "-2" gives 1.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    public int RowCount
    {
        get
        {
            if (_RowCount == 0)
            {
                int _Implement;
                if (CheckAttribute(ObjectAttribute.RowCount) && int.TryParse(GetAttribute(ObjectAttribute.RowCount), out _Implement))
                {
                    _RowCount = _Implement;
                }
                if (_RowCount <= 0)
                {
                    _RowCount = 1;
                }
            }
            return _RowCount;
        }
    }
    /// <summary>
    /// Follows the same rules as RowCount but reads the ColCount option, so it is also at least 1.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    public int ColCount
    {
        get
        {
            if (_ColCount == 0)
            {
                int _Implement;
                if (CheckAttribute(ObjectAttribute.ColCount) && int.TryParse(GetAttribute(ObjectAttribute.ColCount), out _Implement))
                {
                    _ColCount = _Implement;
                }
                if (_ColCount <= 0)
                {
                    _ColCount = 1;
                }
            }
            return _ColCount;
        }
    }
    /// <summary>
    /// Starts at -3 as the not-computed marker. The getter keeps any parsed value above -3, so -2,
    /// -1 and 0 are valid cached results.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    private int _QuerySource = -3;
    /// <summary>
    /// Caches for RowCount and ColCount, where zero means not computed. CopyBase copies them, so a
    /// copy keeps the base's computed values even if its own Options differ.
    /// </summary>
    [LoadIgnore()]
    [JsonIgnore()]
    private int _RowCount;
    [LoadIgnore()]
    [JsonIgnore()]
    private int _ColCount;

    [LoadIgnore()]
    [JsonIgnore()]
    public int QuerySource
    {
        get
        {
            if (_QuerySource == -3)
            {
                int _Implement;
                if (CheckAttribute(ObjectAttribute.QuerySource) && int.TryParse(GetAttribute(ObjectAttribute.QuerySource), out _Implement))
                {
                    _QuerySource = _Implement;
                }
                // A missing option, an unparsable value or any value at or below -3 falls back to
                // Code.UserProgram. Example: "-5" gives Code.UserProgram and "-1" gives -1.
                if (_QuerySource <= -3)
                {
                    _QuerySource = Code.UserProgram;
                }
            }
            return _QuerySource;
        }
    }

    #endregion Variables
    #region Constructor

    public AdvObject()
    {
    }
    /// <summary>
    /// A null Base gives an object with default values; otherwise Copy brings in the definition and
    /// the copied collections.
    /// </summary>
    public AdvObject(AdvObject Base)
    {
        if (Base != null)
        {
            Copy(Base);
        }
    }
    /// <summary>
    /// Builds the request view of the object tied to the running action item.
    /// </summary>
    public AdvObject(AdvUser User, RunOption RunOption, JsonList BaseDetail)
    {
        // Counts the fetch on the user's business request counters even when the load below fails.
        User.Business(RunOption).RequestCount.FetchObject++;
        // Without an action item the failure is logged, and the object keeps its default values.
        if (RunOption.ActionItem == null)
        {
            Application.Savelog(User, RunOption, LogType.Application, ResultType.GeneralError, Application.Message(Messages.ErrorInLoadObject), Application.Message(Messages.ErrorInActionItem), Application.Message(Messages.ErrorEmptyAction));
        } else if (RunOption.ActionItem.Object == null)
        {
            ActionMessage _Implement;
            // The id comes from the action first. The ObjectId field of BaseDetail is used only
            // when that id is 0 and the field parses as an integer.
            ObjectId = RunOption.ActionItem.GetActionId(User, RunOption, out _Implement);
            if (ObjectId == 0 && BaseDetail["ObjectId"] != null && int.TryParse(BaseDetail["ObjectId"].ToString(), out int iObjectId))
            {
                ObjectId = iObjectId;
            }
            // The opened object is stored on the action item, so later constructions for the same
            // action take the last branch and do not reopen it.
            RunOption.ActionItem.Object = ObjectHandler.Open(User, RunOption, ObjectId, true, true);
            Fetch(User, RunOption, RunOption.ActionItem.Object);
        } else
        {
            Fetch(User, RunOption, RunOption.ActionItem.Object);
        }
    }

    #endregion Constructor
    #region Functions

    /// <summary>
    /// Copies the scalar definition, the load flags and the cached layout and paging values.
    /// UserSetting, the pager, Ultra and UltraItems are copied through their copy constructors when
    /// present. The child collections are left for Copy or Fetch, and Base must not be null.
    /// </summary>
    public void CopyBase(AdvObject Base)
    {
        ObjectId = Base.ObjectId;
        ObjectPlatform = Base.ObjectPlatform;
        ProgramId = Base.ProgramId;
        ObjectParent = Base.ObjectParent;
        ObjectCode = Base.ObjectCode;
        ObjectHash = Base.ObjectHash;
        ObjectOptionId = Base.ObjectOptionId;
        ObjectSpecial = Base.ObjectSpecial;
        ObjectCategory = Base.ObjectCategory;
        ObjectParam = Base.ObjectParam;
        ObjectTag = Base.ObjectTag;
        ObjectName = Base.ObjectName;
        ObjectTitle = Base.ObjectTitle;
        ObjectQuery = Base.ObjectQuery;
        ObjectImg = Base.ObjectImg;
        _ObjectUrl = Base._ObjectUrl;
        ObjectNote = Base.ObjectNote;
        ObjectValue = Base.ObjectValue;
        ObjectCache = Base.ObjectCache;
        ObjectType = Base.ObjectType;
        ObjectModel = Base.ObjectModel;
        ObjectStructure = Base.ObjectStructure;
        ObjectJava = Base.ObjectJava;
        ObjectCss = Base.ObjectCss;
        ObjectThemes = Base.ObjectThemes;
        ObjectTheme = Base.ObjectTheme;
        ObjectContent = Base.ObjectContent;
        ObjectLock = Base.ObjectLock;
        ObjectDebug = Base.ObjectDebug;
        ShowPage = Base.ShowPage;
        if (Base.UserSetting != null)
        {
            UserSetting = new UserSettings(Base.UserSetting);
        }
        ObjectSecurity = Base.ObjectSecurity;
        ObjectGlobal = Base.ObjectGlobal;
        ObjectSecure = Base.ObjectSecure;
        ObjectTrust = Base.ObjectTrust;
        ObjectOrder = Base.ObjectOrder;
        ObjectNormal = Base.ObjectNormal;
        ObjectSystem = Base.ObjectSystem;
        ObjectBase = Base.ObjectBase;
        ObjectDevelop = Base.ObjectDevelop;
        ObjectAdmin = Base.ObjectAdmin;
        ObjectHidden = Base.ObjectHidden;
        ObjectTools = Base.ObjectTools;
        ObjectInternal = Base.ObjectInternal;
        ObjectObject = Base.ObjectObject;
        ObjectNotification = Base.ObjectNotification;
        ObjectSearch = Base.ObjectSearch;
        ObjectSiteMap = Base.ObjectSiteMap;
        ObjectSetting = Base.ObjectSetting;
        ObjectWidget = Base.ObjectWidget;
        ObjectReport = Base.ObjectReport;
        ObjectHelpType = Base.ObjectHelpType;
        ObjectHelp = Base.ObjectHelp;
        ObjectBoardingType = Base.ObjectBoardingType;
        ObjectBoarding = Base.ObjectBoarding;
        IsLoadObjectFilter = Base.IsLoadObjectFilter;
        IsLoadUserSetting = Base.IsLoadUserSetting;
        IsLoadUserAccess = Base.IsLoadUserAccess;
        _ColCount = Base._ColCount;
        _RowCount = Base._RowCount;
        if (Base._Paging != null)
        {
            _Paging = new UltraPaging(Base._Paging);
        }
        _PagingCount = Base._PagingCount;
        _MaxDataCount = Base._MaxDataCount;
        if (Base.Ultra != null)
        {
            Ultra = new Ultra(Base.Ultra);
        }
        if (Base.UltraItems != null)
        {
            UltraItems = new UltraItems(Base.UltraItems);
        }
    }
    /// <summary>
    /// Adds copies of Items, Options, Menus, Filters, Rules and Parameters on top of CopyBase. A
    /// null source collection leaves the target as it was, and Settings and Helps are not copied
    /// here.
    /// </summary>
    public void Copy(AdvObject Base)
    {
        if (Base != null)
        {
            CopyBase(Base);
            if (Base.Items != null)
            {
                Items = new AdvObjectItems(Base.Items);
            }
            if (Base.Options != null)
            {
                Options = new AdvObjectOptions(Base.Options);
            }
            if (Base.Menus != null)
            {
                Menus = new AdvObjectMenus(Base.Menus);
            }
            if (Base.Filters != null)
            {
                Filters = new AdvObjectFilters(Base.Filters);
            }
            if (Base.Rules != null)
            {
                Rules = new AdvObjectRules(Base.Rules);
            }
            if (Base.Parameters != null)
            {
                Parameters = new AdvObjectParameters(Base.Parameters);
            }
        }
    }
    /// <summary>
    /// Rules are copied in full, and each other collection keeps only entries whose rule is 0 or
    /// passes the user's program CheckAccess. Each section runs in its own try block, so a failure
    /// is logged and the next section still runs, keeping whatever the failed one had added.
    /// </summary>
    private void Fetch(AdvUser User, RunOption RunOption, AdvObject Base)
    {
        if (Base != null)
        {
            CopyBase(Base);
            #region Rules

            try
            {
                Rules = new AdvObjectRules(Base.Rules);
                // Access rules for the object are loaded only when it has rules and the request
                // carries an access object.
                if (Rules.Count > 0 && RunOption.Access != null)
                {
                    RunOption.Access.LoadRules(User, RunOption, Base.ObjectId);
                }
            } catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Application, ResultType.GeneralError, Application.Message(Messages.ErrorInFetch), Application.Message(Messages.ErrorInRules), ex.Message);
            }

            #endregion Rules
            #region Items

            try
            {
                if (Base.Items != null && Base.Items.Count > 0)
                {
                    foreach (AdvObjectItem _itemAccess in Base.Items)
                    {
                        // Rule 0 keeps the entry without an access check. The collection is
                        // created only on the first kept entry, so it stays null when nothing
                        // passes.
                        if (_itemAccess.ItemRule == 0)
                        {
                            if (Items == null)
                            {
                                Items = new AdvObjectItems();
                            }
                            Items.Add(new AdvObjectItem(_itemAccess));
                        } else if (User.Program(RunOption).CheckAccess(User, RunOption, _itemAccess.ItemRule))
                        {
                            if (Items == null)
                            {
                                Items = new AdvObjectItems();
                            }
                            Items.Add(new AdvObjectItem(_itemAccess));
                        }
                    }
                }
            } catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Application, ResultType.GeneralError, Application.Message(Messages.ErrorInFetch), Application.Message(Messages.ErrorInItems), ex.Message);
            }

            #endregion Items
            #region Options

            try
            {
                if (Base.Options != null && Base.Options.Count > 0)
                {
                    foreach (AdvObjectOption _itemAccess in Base.Options)
                    {
                        // Options are filtered the same way on OptionRule, so attributes stored in
                        // options the user cannot access are invisible to GetAttribute and to the
                        // lazy counts above.
                        if (_itemAccess.OptionRule == 0)
                        {
                            if (Options == null)
                            {
                                Options = new AdvObjectOptions();
                            }
                            Options.Add(new AdvObjectOption(_itemAccess));
                        } else if (User.Program(RunOption).CheckAccess(User, RunOption, _itemAccess.OptionRule))
                        {
                            if (Options == null)
                            {
                                Options = new AdvObjectOptions();
                            }
                            Options.Add(new AdvObjectOption(_itemAccess));
                        }
                    }
                }
            } catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Application, ResultType.GeneralError, Application.Message(Messages.ErrorInFetch), Application.Message(Messages.ErrorInOption), ex.Message);
            }

            #endregion Options
            #region Menus

            try
            {
                if (Base.Menus != null && Base.Menus.Count > 0)
                {
                    foreach (AdvObjectMenu _itemAccess in Base.Menus)
                    {
                        // Menus use the same rule filter on MenuRule.
                        if (_itemAccess.MenuRule == 0)
                        {
                            if (Menus == null)
                            {
                                Menus = new AdvObjectMenus();
                            }
                            Menus.Add(new AdvObjectMenu(_itemAccess));
                        } else if (User.Program(RunOption).CheckAccess(User, RunOption, _itemAccess.MenuRule))
                        {
                            if (Menus == null)
                            {
                                Menus = new AdvObjectMenus();
                            }
                            Menus.Add(new AdvObjectMenu(_itemAccess));
                        }
                    }
                }
            } catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Application, ResultType.GeneralError, Application.Message(Messages.ErrorInFetch), Application.Message(Messages.ErrorInMenu), ex.Message);
            }

            #endregion Menus
            #region Filters

            try
            {
                if (Base.Filters != null && Base.Filters.Count > 0)
                {
                    foreach (AdvObjectFilter _itemAccess in Base.Filters)
                    {
                        // Filters use the same rule filter on FilterRule.
                        if (_itemAccess.FilterRule == 0)
                        {
                            if (Filters == null)
                            {
                                Filters = new AdvObjectFilters();
                            }
                            Filters.Add(new AdvObjectFilter(_itemAccess));
                        } else if (User.Program(RunOption).CheckAccess(User, RunOption, _itemAccess.FilterRule))
                        {
                            if (Filters == null)
                            {
                                Filters = new AdvObjectFilters();
                            }
                            Filters.Add(new AdvObjectFilter(_itemAccess));
                        }
                    }
                }
            } catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Application, ResultType.GeneralError, Application.Message(Messages.ErrorInFetch), Application.Message(Messages.ErrorInFilter), ex.Message);
            }

            #endregion Filters
            #region Settings

            try
            {
                if (Base.Settings != null && Base.Settings.Count > 0)
                {
                    foreach (AdvObjectSetting _itemAccess in Base.Settings)
                    {
                        // Settings use the same rule filter on SettingRule.
                        if (_itemAccess.SettingRule == 0)
                        {
                            if (Settings == null)
                            {
                                Settings = new AdvObjectSettings();
                            }
                            Settings.Add(new AdvObjectSetting(_itemAccess));
                        } else if (User.Program(RunOption).CheckAccess(User, RunOption, _itemAccess.SettingRule))
                        {
                            if (Settings == null)
                            {
                                Settings = new AdvObjectSettings();
                            }
                            Settings.Add(new AdvObjectSetting(_itemAccess));
                        }
                    }
                }
            } catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Application, ResultType.GeneralError, Application.Message(Messages.ErrorInFetch), Application.Message(Messages.ErrorInSetting), ex.Message);
            }

            #endregion Settings
            #region Parameters

            try
            {
                if (Base.Parameters != null && Base.Parameters.Count > 0)
                {
                    foreach (AdvObjectParameter _itemAccess in Base.Parameters)
                    {
                        // Parameters use the same rule filter on their Rule value.
                        if (_itemAccess.Rule == 0)
                        {
                            if (Parameters == null)
                            {
                                Parameters = new AdvObjectParameters();
                            }
                            Parameters.Add(new AdvObjectParameter(_itemAccess));
                        } else if (User.Program(RunOption).CheckAccess(User, RunOption, _itemAccess.Rule))
                        {
                            if (Parameters == null)
                            {
                                Parameters = new AdvObjectParameters();
                            }
                            Parameters.Add(new AdvObjectParameter(_itemAccess));
                        }
                    }
                }
            } catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Application, ResultType.GeneralError, Application.Message(Messages.ErrorInFetch), Application.Message(Messages.ErrorInParameter), ex.Message);
            }

            #endregion Parameters
            #region Advanced

            // ObjectCache is copied onto the action item only when it is ActionCache.None; any
            // other value leaves the action's own cache setting unchanged.
            if (ObjectCache == ActionCache.None)
            {
                RunOption.ActionItem.ActionCache = ObjectCache;
            }
            // A debug object switches the whole request into debug mode; a false flag leaves the
            // mode as it was.
            if (ObjectDebug == true)
            {
                RunOption.DebugMode = DebugMode.Debug;
            }

            #endregion Advanced
        }
    }
    public bool SaveUserData(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        return false;
    }
    #endregion Functions
    #region Controls

    /// <summary>
    /// Looks up the option by the enum member name. It returns true for any present entry, even an
    /// empty one, unlike CheckOption.
    /// </summary>
    public bool CheckAttribute(ObjectAttribute OptionName)
    {
        return (Options != null && Options[OptionName.ToString()] != null);
    }
    /// <summary>
    /// ItemAttribute keys are mapped through Code.AttributeToString instead of using the enum name.
    /// </summary>
    public bool CheckAttribute(ItemAttribute OptionName)
    {
        return (Options != null && Options[Code.AttributeToString(OptionName)] != null);
    }
    /// <summary>
    /// Returns an empty string when Options or the entry is missing, so only CheckAttribute can
    /// tell a missing entry from an empty one.
    /// </summary>
    public string GetAttribute(ObjectAttribute OptionName)
    {
        if (Options != null && Options[OptionName.ToString()] != null)
        {
            return Options[OptionName.ToString()].ToString();
        }
        return string.Empty;
    }
    public string GetAttribute(ItemAttribute OptionName)
    {
        if (Options != null && Options[Code.AttributeToString(OptionName)] != null)
        {
            return Options[Code.AttributeToString(OptionName)].ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Events share the Options store with attributes and are keyed by the event name.
    /// </summary>
    internal bool CheckEvent(ObjectEvent EventName)
    {
        return (Options != null && Options[EventName.ToString()] != null);
    }
    internal string GetEvent(ObjectEvent EventName)
    {
        if (Options != null && Options[EventName.ToString()] != null)
        {
            return Options[EventName.ToString()].ToString();
        }
        return string.Empty;
    }
    /// <summary>
    /// Runs the named action from the request's current object options rather than this object's,
    /// passes the name in lowercase, and returns the result as text. It returns "0" when the
    /// request has no object or no such option.
    /// </summary>
    public string OnPaging(AdvUser User, RunOption RunOption, string ActionName, JsonList BaseDetail)
    {
        if (RunOption.Object != null && RunOption.Object.Options != null && RunOption.Object.Options[ActionName] != null)
        {
            return ObjectCompiler.RunObjectAction(User, RunOption, RunOption.Object.Options, ActionName.ToLower(), null, BaseDetail, false).ToString();
        }
        return "0";
    }
    /// <summary>
    /// A WebFrame object with a parent resolves to the parent's URL. With IsContainer and a drawing
    /// container, the container's item name is added as a path segment, for example the parent URL
    /// combined with "/grid/" for a container named grid. Any other object returns its own
    /// ObjectUrl.
    /// </summary>
    public string GetObjectUrl(RunOption RunOption, bool IsContainer = false)
    {
        if (ObjectPlatform == ObjectPlatform.WebFrame && Parent != null)
        {
            if (IsContainer && RunOption.DrawOption.Container != null)
            {
                return UltraUrl.Combine(Parent.ObjectUrl, "/" + RunOption.DrawOption.Container.ItemName + "/");
            }
            return Parent.ObjectUrl;
        }
        return ObjectUrl;
    }
    public bool CheckOption(ObjectAttribute Attribute)
    {
        return CheckOption(Attribute.ToString());
    }
    public bool CheckOption(ObjectEvent Event)
    {
        return CheckOption(Event.ToString());
    }
    /// <summary>
    /// Returns true only for a present entry with non-empty text; IsPaging relies on this to treat
    /// an empty IsPaging option as absent.
    /// </summary>
    public bool CheckOption(string name)
    {
        return (Options != null && Options[name] != null && !string.IsNullOrEmpty(Options[name].ToString()));
    }
    public override string ToString()
    {
        return ObjectName.ToString();
    }
    /// <summary>
    /// Compares nine sections: the object's own fields and its Items, Menus, Options, Filters,
    /// Rules, Settings, Parameters and Helps. For each section that differs it adds one entry named
    /// after that section, with two empty strings. A null Desc returns null, and each comparer is
    /// disposed right after its check.
    /// </summary>
    public AdvCompare Equals(AdvObject Desc)
    {
        if (Desc != null)
        {
            AdvCompare _Implement = new AdvCompare();
            using (AdvCompare _Result = new ObjectCompare(this, Desc, false))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Object", "", ""));
                }
            }
            using (AdvCompare _Result = new ObjectCompareItems(Items, Desc.Items))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Items", "", ""));
                }
            }
            using (AdvCompare _Result = new ObjectCompareMenus(Menus, Desc.Menus))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Menus", "", ""));
                }
            }
            using (AdvCompare _Result = new ObjectCompareOptions(Options, Desc.Options))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Options", "", ""));
                }
            }
            using (AdvCompare _Result = new ObjectCompareFilters(Filters, Desc.Filters))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Filters", "", ""));
                }
            }
            using (AdvCompare _Result = new ObjectCompareRules(Rules, Desc.Rules))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Rules", "", ""));
                }
            }
            using (AdvCompare _Result = new ObjectCompareSettings(Settings, Desc.Settings))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Settings", "", ""));
                }
            }
            using (AdvCompare _Result = new ObjectCompareParameters(Parameters, Desc.Parameters))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Parameters", "", ""));
                }
            }
            using (AdvCompare _Result = new ObjectCompareHelps(Helps, Desc.Helps))
            {
                if (_Result.HasEqual() == false)
                {
                    _Implement.Modifies.Add(new AdvCompareItem("Helps", "", ""));
                }
            }
            return _Implement;
        }
        return null;
    }

    /// <summary>
    /// Stores the list here and seeds the action item's cached object with a copy only when that
    /// object has none. The first list set for an action is therefore the one later requests
    /// receive through CopyBase in Fetch.
    /// </summary>
    internal void SetUltraItems(RunOption runOption, UltraItems ultraItems)
    {
        UltraItems = ultraItems; 
        if (runOption.ActionItem != null && runOption.ActionItem.Object != null)
        {
            if (runOption.ActionItem.Object.UltraItems == null)
            {
                runOption.ActionItem.Object.UltraItems = new UltraItems(ultraItems);
            }
        }
    }

    /// <summary>
    /// Follows the same rule as SetUltraItems: the action item's cached object gets a copy only
    /// when its Ultra is still null.
    /// </summary>
    internal void SetUltra(RunOption runOption, Ultra ultra)
    {
        Ultra = ultra;
        if (runOption.ActionItem != null && runOption.ActionItem.Object != null)
        {
            if (runOption.ActionItem.Object.Ultra == null)
            {
                runOption.ActionItem.Object.Ultra = new Ultra(ultra);
            }
        }
    }

    #endregion Controls
    #region Protected

    /// <summary>
    /// Disposes the owned collections, UserSetting, ObjectTitle and UltraItems, then sets each to
    /// null so later reads see null rather than a disposed object. The disposed flag limits this
    /// work to the first call.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposed == false)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
                if (Options != null)
                {
                    Options.Dispose();
                    Options = null;
                }
                if (Settings != null)
                {
                    Settings.Dispose();
                    Settings = null;
                }
                if (Menus != null)
                {
                    Menus.Dispose();
                    Menus = null;
                }
                if (Filters != null)
                {
                    Filters.Dispose();
                    Filters = null;
                }
                if (Rules != null)
                {
                    Rules.Dispose();
                    Rules = null;
                }
                if (Parameters != null)
                {
                    Parameters.Dispose();
                    Parameters = null;
                }
                if (Permissions != null)
                {
                    Permissions.Dispose();
                    Permissions = null;
                }
                if (UserSetting != null)
                {
                    UserSetting.Dispose();
                    UserSetting = null;
                }
                if (ObjectTitle != null)
                {
                    ObjectTitle.Dispose();
                    ObjectTitle = null;
                }
                if (UltraItems != null)
                {
                    UltraItems.Dispose();
                    UltraItems = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }

    #endregion Protected
}

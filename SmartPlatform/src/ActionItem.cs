/*
 * Describes one registered platform action: its name, action key, URL, icon, types, security and
 * theme settings, plus help and boarding text that SetHelp sets afterwards. Its numeric id is
 * fetched lazily from ObjectHandler and cached in the item. Three constructors cover a bare lookup
 * key, a full registration and a copy used when a list is filtered by program. Disposing releases
 * the option, object, access, cache, title, parameter and extra-item members the item holds.
 */
using System;

public class ActionItem : Disposable
{
    /// <summary>
    /// -1 marks an id that is not yet resolved; GetActionId replaces it with the looked-up value
    /// and afterwards returns it without another lookup.
    /// </summary>
    public int ActionId{get;set;} = -1;
    public bool ActGlobal {get;set;}
    public int ActProgram {get;set;}
    public string ActName {get;set;}
    public string ActAction{get;set;}
    public string ActUrl {get;set;}
    public string ActIcon {get;set;}
    public AdvObjectPart ActTitle {get;set;}
    public string ActHelp {get;set;} = string.Empty;
    public HelpType ActHelpType {get;set;}
    public string ActBoarding {get;set;} = string.Empty;
    public BoardingType ActBoardingType {get;set;}
    public ProgramAccesses Accesses {get;set;}
    public BaseOnPage ActRun {get;set;}
    public ActionCategory ActionCategory {get;set;}
    public ActionType[] ActType {get;set;}
    public SecurityType SecurityType {get;set;} = SecurityType.High;
    public string Themes {get;set;}
    public ThemesType ThemesType {get;set;} 
    public JsonList Option {get;set;}
    public AdvObject Object{get;set;}
    public CacheItem Cache {get;set;}
    public bool ActionCapture{get;set;}
    public JsonList Parameters {get;set;}
    public UltraItems UltraItems{get;set;}
    public ActionCache ActionCache;
    /// <summary>
    /// Sets only program, name and action key; ActType, ActTitle and ActUrl stay null, so the
    /// ActionType property appends nothing for such an item.
    /// </summary>
    public ActionItem(int ActProgram, string ActName,string ActAction) {
        this.ActProgram = ActProgram;
        this.ActName = ActName;
        this.ActAction = ActAction;
    }
    /// <summary>
    /// Leaves ActProgram at 0 and keeps a reference to the caller's ActType array rather than a
    /// copy, so later changes to that array show in this item; ActTitle is built from ActAction,
    /// not ActName.
    /// </summary>
    public ActionItem(string ActName,string ActAction, BaseOnPage ActRun, ActionType[] ActType,SecurityType SecurityType,ThemesType ThemesType,string ActUrl, string ActIcon) {
        this.ActType = new ActionType[ActType.Length];
        this.ActType = ActType;
        this.ActName = ActName;
        this.ActAction = ActAction;
        this.ActTitle = new(ActAction);
        this.ActUrl = ActUrl;
        this.ActIcon = ActIcon;
        this.ActRun = ActRun;
        this.ActIcon = ActIcon;
        this.ActRun = ActRun;
        this.ThemesType = ThemesType;
        this.SecurityType = SecurityType;
    }
    /// <summary>
    /// Copies only the display and typing fields. The ActType array is cloned so edits to the copy
    /// do not reach Base, and Base.ActType must not be null. ActProgram, ActionId, help, boarding,
    /// options and cache come back at their defaults, and a title is rebuilt from ActAction only
    /// when Base had one.
    /// </summary>
    public ActionItem(ActionItem Base) {
        this.ActType = (ActionType[])Base.ActType.Clone();
        this.ActName = Base.ActName;
        this.ActAction = Base.ActAction;
        if (Base.ActTitle != null)
            this.ActTitle = new(Base.ActAction);
        this.ActUrl = Base.ActUrl;
        this.ActIcon = Base.ActIcon;
        this.ActRun = Base.ActRun;
        this.ActIcon = Base.ActIcon;
        this.ActRun = Base.ActRun;
        this.ThemesType = Base.ThemesType;
        this.SecurityType = Base.SecurityType;
    }
    public void SetHelp(HelpType ActHelpType,string ActHelp = "", BoardingType ActBoardingType = BoardingType.None,string ActBoarding = "") {
        this.ActHelpType = ActHelpType;
        this.ActHelp = ActHelp;
        this.ActBoardingType = ActBoardingType;
        this.ActBoarding = ActBoarding;
    }
    /// <summary>
    /// Resolves the id on first use through ObjectHandler.GetId and caches it; if that lookup
    /// returns -1, the next call tries again. A cached id always comes with a success message.
    /// </summary>
    public int GetActionId(AdvUser User,RunOption RunOption,out ActionMessage Message)
    {
        if (ActionId == -1)
        {
            ActionId = ObjectHandler.GetId(User,RunOption,ActProgram,ActAction,out Message);
            return ActionId;
        } else {
            Message = new ActionMessage(ResultType.Success,Messages.Success);
            return ActionId;
        }
    }
    /// <summary>
    /// Puts a bar after each type, so [A, B] gives "A|B|"; a null array appends nothing, and any
    /// exception while appending is swallowed.
    /// </summary>
    public string ActionType {
        get {
            ActionResult Types = new(ResultType.Success);
            try {
                if (ActType != null)
                {
                    for (int i = 0; i < ActType.Length; i++) {
                        Types.Append(ActType[i] + "|");
                    }
                }
            } catch {
            }
            return Types.ToString();
        }
    }
    public ObjectPlatform Platform {get;set;}
    public override string ToString() {
        return ActAction;
    }

    /// <summary>
    /// Owned members are disposed only on the Dispose() path, while the plain references are
    /// cleared either way; the disposed flag stops a second call from repeating that work.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (!disposed) {
            if (disposing)
            {
                if (Option != null) {
                    Option.Dispose();
                    Option = null;
                }
                if (Object != null) {
                    Object.Dispose();
                    Object = null;
                }
                if (Accesses != null) {
                    Accesses.Dispose();
                    Accesses = null;
                }
                if (Cache != null) {
                    Cache.Dispose();
                    Cache = null;
                }
                if (ActTitle != null) {
                    ActTitle.Dispose();
                    ActTitle = null;
                }
                if (Parameters != null) {
                    Parameters.Dispose();
                    Parameters = null;
                }
                if (UltraItems != null) {
                    UltraItems.Dispose();
                    UltraItems = null;
                }
            }
            ActRun = null;
            ActType = null;
            ActUrl = null;
            ActAction = null;
            disposed = true;
        }
        base.Dispose(true);
    }
}

/*
 * Keeps the registry of ActionItem objects and resolves them by action key, display name, numeric
 * id or URL. Name lookups accept items from the requested program, from program 0 or marked
 * global, and then fall back to any program. URL lookups try the exact URL, a trailing-slash form,
 * the same without the program filter, and then a pattern where each path segment after the first
 * becomes '*'. CheckUrl walks a path upwards one segment at a time until a pattern matches, and
 * Add replaces an item with the same name in scope.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;

public class ActionList : Disposable
{
    /// <summary>
    /// Count and GetEnumerator treat a null list, which Dispose leaves behind, as empty.
    /// </summary>
    DisposableList<ActionItem> ActList = new();
    public IEnumerator<ActionItem> GetEnumerator()
    {
        if (ActList != null)
            return ActList.GetEnumerator();
        else
            return Enumerable.Empty<ActionItem>().GetEnumerator();
    }
    public int Count {
        get {
            if (ActList != null) 
                return ActList.Count;
            else
                return 0;
        }
    }
    /// <summary>
    /// Out-of-range reads give null. The setter never inserts: it only copies ActAction and ActRun
    /// onto the item already at that index and ignores an out-of-range index.
    /// </summary>
    public ActionItem this[int Index] {
        get {
            if (Index >= 0 && Index < ActList.Count)
                return ActList[Index];
            else
                return null;
        }
        set {
            ActionItem T = this[Index];
            if (T != null)
            {
                T.ActAction = value.ActAction;
                T.ActRun = value.ActRun;
            }
        }
    }
    /// <summary>
    /// A name beginning with '/' is looked up as a URL without wildcard matching. Otherwise
    /// GetAction runs with the program, which also accepts program 0 and global items, then with 0,
    /// which accepts any program. Name must not be null, and the setter only updates ActAction and
    /// ActRun on the item found.
    /// </summary>
    public ActionItem this[int ProgramId,string Name] {
        get {
            if (Name.StartsWith('/'))
                return GetUrl(ProgramId,Name);
            ActionItem RCode = GetAction(ProgramId,Name);
            if (RCode == null)
                RCode = GetAction(0,Name);  
            return RCode;          
        }
        set {
            ActionItem T = this[ProgramId,Name];
            if (T != null)
            {
                T.ActAction = value.ActAction;
                T.ActRun = value.ActRun;
            }
        }
    }

    /// <summary>
    /// Compares action keys ignoring case, across every program.
    /// </summary>
    public bool ContainsKey (string Name)
    {
        return ActList.Exists(x => x != null && x.ActAction != null && string.Equals(x.ActAction, Name, StringComparison.OrdinalIgnoreCase));
    }
    
    public ActionItem GetUrl(int ProgramId, string ActUrl)
    {
        return GetUrl(ProgramId, ActUrl,false,false);
    }
    /// <summary>
    /// Lowercases the URL first. EndSplash stays on only for a URL without a trailing '/' for which
    /// Code.GetExtension returns empty, and then each step is also retried with '/' appended.
    /// </summary>
    private ActionItem GetUrl(int ProgramId, string ActUrl,bool EndSplash = false, bool WithStar = false) {
        ActUrl = ActUrl.ToLower();
        if (EndSplash && ActUrl.EndsWith('/'))
            EndSplash = false;
        if (EndSplash)
            EndSplash = string.IsNullOrEmpty(Code.GetExtension(ActUrl)); 
        // Search order: exact match in this program, then with '/' when EndSplash is on, then
        // exact match in any program, then with '/'.
        ActionItem Row = ActList.Find(x => x != null && !string.IsNullOrEmpty(x.ActUrl) && (x.ActProgram == ProgramId) && string.Equals(x.ActUrl, ActUrl, StringComparison.OrdinalIgnoreCase));
        if (Row != null)
            return Row;
        else {
            if (EndSplash)
            {
                Row = ActList.Find(x => x != null && !string.IsNullOrEmpty(x.ActUrl) && (x.ActProgram == ProgramId) && string.Equals(x.ActUrl, ActUrl + "/", StringComparison.OrdinalIgnoreCase));
                if (Row != null)
                return Row;
            }
                Row = ActList.Find(x => x != null && !string.IsNullOrEmpty(x.ActUrl) && string.Equals(x.ActUrl, ActUrl, StringComparison.OrdinalIgnoreCase));
            if (Row != null)
                return Row;
            else {
                if (EndSplash)
                {
                    Row = ActList.Find(x => x != null && !string.IsNullOrEmpty(x.ActUrl) && string.Equals(x.ActUrl, ActUrl + "/", StringComparison.OrdinalIgnoreCase));
                    if (Row != null)
                        return Row;
                }
                if (WithStar)
                {
                    StringBuilder ActStar = new(47);
                    if (WithStar)
                    {
                        string[] S = ActUrl.Split('/');
                        ActStar = new("/" + S[1]);
                        if (S.Length >= 3) {
                            for (int i = 2; i< S.Length; i++) {
                                if (!string.IsNullOrEmpty(Code.Trim(S[i])))
                                    ActStar.Append("/*");
                            }
                        }
                    }
                    // The pattern is tried in the same order as the plain URL: this program, with
                    // '/', any program, with '/'.
                    Row = ActList.Find(x => x != null && !string.IsNullOrEmpty(x.ActUrl) && (x.ActProgram == ProgramId) && string.Equals(x.ActUrl, ActStar.ToString(), StringComparison.OrdinalIgnoreCase));
                    if (Row != null)
                        return Row;
                    if (EndSplash)
                    {
                        Row = ActList.Find(x => x != null && !string.IsNullOrEmpty(x.ActUrl) && (x.ActProgram == ProgramId) && string.Equals(x.ActUrl, ActStar + "/", StringComparison.OrdinalIgnoreCase));
                        if (Row != null)
                            return Row;
                    }
                    Row = ActList.Find(x => x != null && !string.IsNullOrEmpty(x.ActUrl) && string.Equals(x.ActUrl, ActStar.ToString(), StringComparison.OrdinalIgnoreCase));
                    if (Row != null)
                        return Row;
                    if (EndSplash)
                        return ActList.Find(x => x != null && !string.IsNullOrEmpty(x.ActUrl) && string.Equals(x.ActUrl, ActStar + "/", StringComparison.OrdinalIgnoreCase));
                } 
            }
        }
        return null;
    }
    /// <summary>
    /// With a positive ProgramId, an item matches when it belongs to that program or to program 0
    /// or is global; with 0 or less the program is ignored. The first match in list order wins.
    /// </summary>
    public ActionItem GetAction(int ProgramId,string ActAction)
    {
        if (ProgramId > 0)
            return ActList.Find(x => x != null && x.ActAction != null && (ProgramId == 0 || x.ActProgram == 0 || x.ActProgram == ProgramId || x.ActGlobal) && string.Equals(x.ActAction, ActAction, StringComparison.OrdinalIgnoreCase));
        else
            return ActList.Find(x => x != null && x.ActAction != null && string.Equals(x.ActAction, ActAction, StringComparison.OrdinalIgnoreCase));
    }
    /// <summary>
    /// Same scoping as GetAction but keyed on ActName; Add uses it to find the item it replaces.
    /// </summary>
    private ActionItem GetName(int ProgramId,string ActName) {
        if (ProgramId > 0)
            return ActList.Find(x => x != null && x.ActName != null && (ProgramId == 0 || x.ActProgram == 0 || x.ActProgram == ProgramId || x.ActGlobal) && string.Equals(x.ActName, ActName, StringComparison.OrdinalIgnoreCase));
        else
            return ActList.Find(x => x != null && x.ActName != null && string.Equals(x.ActName, ActName, StringComparison.OrdinalIgnoreCase));
    }
    /// <summary>
    /// Compares against ActionId as stored on the item, which stays -1 until resolved, so passing
    /// -1 returns the first unresolved item.
    /// </summary>
    public ActionItem GetByObjectId(int ActionId) {
        return ActList.Find(x => x != null && (x.ActionId == ActionId));
    }
    public ActionItem CheckUrl(int ProgramId, string ActUrl) {
        ActionItem ActItem = GetUrl(ProgramId,ActUrl,false,true);
        if (ActItem == null && ActUrl.Contains('/'))
        {
            while (ActUrl.Contains('/') && ActUrl.LastIndexOf('/') > 1) 
            {
                if (ActUrl.LastIndexOf('/') + 1 != ActUrl.Length)
                    ActUrl = ActUrl[..(ActUrl.LastIndexOf('/') + 1)] + "*";
                else
                {
                    ActUrl = ActUrl[..(ActUrl.Length - 1)];
                    ActUrl = ActUrl[..(ActUrl.LastIndexOf('/') + 1)] + "*";
                }
                ActItem = GetUrl(ProgramId,ActUrl,true,true);
                if (ActItem != null)
                    return ActItem;
                else if (ActUrl.EndsWith('*'))
                {
                    ActItem = GetUrl(ProgramId,ActUrl[..(ActUrl.LastIndexOf('/') + 1)],true,true);
                    if (ActItem != null)
                        return ActItem;
                    ActUrl = ActUrl[..(ActUrl.LastIndexOf('/'))];
                }
            }
        }
        return ActItem;
    }
    /// <summary>
    /// Returns the first item whose URL starts with BaseUrl, compared case-sensitively, and whose
    /// lowercased URL occurs anywhere in the lowercased request. List order decides between
    /// candidates: "/docs" and "/docs/api" both match "/docs/api/x".
    /// </summary>
    public ActionItem CheckUrl(string BaseUrl,string ActUrl)
    {
        ActUrl = ActUrl.ToLower();
        return ActList.Find(x => x != null && x.ActUrl.StartsWith(BaseUrl) && ActUrl.Contains(x.ActUrl.ToLower()));
    }
    /// <summary>
    /// Shifts the later elements left inside the given array, then Array.Resize hands back a
    /// shorter copy; the caller's original array keeps the shifted contents.
    /// </summary>
    private ActionType[] RemoveAt(ActionType[] arr, int index)
    {
        for (int i = index; i < arr.Length - 1; i++)
            arr[i] = arr[i + 1];
        Array.Resize(ref arr, arr.Length - 1);
        return arr;        
    }
    /// <summary>
    /// A null item adds nothing and returns null. Only the first same-name item is removed, and
    /// GetName's scoping applies: an item of program 5 can replace one of program 0 or a global
    /// one, and an item of program 0 can replace one of any program.
    /// </summary>
    public ActionItem Add(ActionItem Base) {
        if (Base != null)
        {
            // An item with the same name in the same scope is removed first, so Add replaces
            // rather than duplicates.
            ActionItem Old = GetName(Base.ActProgram,Base.ActName);
            if (Old != null)
                ActList.Remove(Old);
            ActList.Add(Base);
            return Base;   
        } else
            return null;   
    }
    public ActionItem Add(string ActName, string ActAction, BaseOnPage ActRun,ActionType[] ActType,SecurityType SecurityType,ThemesType ThemesType,string ActUrl, string ActIcon) {
        // Outside Develop and Upgrade modes, an item typed Develop is refused, written to the
        // initial log as a warning and reported as null.
        if (ActType != null && Array.IndexOf<ActionType>(ActType, ActionType.Develop) > -1 && Application.ApplicationMode != ApplicationMode.Develop && Application.ApplicationMode != ApplicationMode.Upgrade)
        {
            Application.InitialLog.Append(global::LogType.Warning, "Add Action", "don't Add Object:" + ActAction + " Because Application Mode :" + Application.ApplicationMode.ToString());
            return null;
        }
        // Only the first Tools entry is dropped, and only when Application.IsObject rejects the
        // action key.
        if (ActType != null && Array.IndexOf<ActionType>(ActType, ActionType.Tools) > -1 && !Application.IsObject(ActAction))
        {
            ActType = RemoveAt(ActType, Array.IndexOf<ActionType>(ActType, ActionType.Tools));
        }
        // One Replace pass turns each "//" pair into "/", so "///x" becomes "//x".
        if (!string.IsNullOrEmpty(ActUrl))
            ActUrl = ActUrl.Replace("//","/");
        // The new item gets ActProgram 0, which GetAction and GetName accept for every program.
        return Add(new (ActName,ActAction,ActRun,ActType,SecurityType,ThemesType,ActUrl,ActIcon));
    }

    /// <summary>
    /// Goes through the two-key indexer, so the name may be a URL and the program fallback applies;
    /// only the one item found is removed.
    /// </summary>
    public void Remove(int ProgramId,string ActName) {
        ActionItem Base = this[ProgramId,ActName];
        if (Base != null)
            ActList.Remove(Base);
    }
    public void Clear() {
        ActList.Clear();
    }
    /// <summary>
    /// The found item stays in the list: its object is disposed, its options are cleared and
    /// dropped, and its cache reference is dropped.
    /// </summary>
    public void Renew(int ProgramId,string ActName)
    {
        ActionItem Base = this[ProgramId,ActName];
        if (Base != null)
        {
            if (Base.Object != null) {
                Base.Object.Dispose();
            }
            if (Base.Option != null) {
                Base.Option.Clear();
                Base.Option = null;
            }
            Base.Cache = null;
        }
    }
    
    /// <summary>
    /// ObjectValue is the lowercased URL when one is set; otherwise it is the action key, and
    /// ObjectUrl becomes "/platform/" plus the key. Each action type adds a column named after it
    /// holding "true".
    /// </summary>
    public AdvDataRow GetItem(AdvUser User, ActionItem ActionItem) {
        AdvDataRow Row = new();
        Row.Add("ObjectName",ActionItem.ActAction);
        if (!ActionItem.ActTitle.IsNullOrEmpty()) {
            Row.Add("ObjectTitle",User.Language.GetString(ActionItem.ActAction));
        } else {
            Row.Add("ObjectTitle",User.Language.GetString(ActionItem.ActAction));
        }
        if (!string.IsNullOrEmpty(ActionItem.ActUrl)) {
            Row.Add("ObjectValue",ActionItem.ActUrl.ToLower());
            Row.Add("ObjectUrl",ActionItem.ActUrl);
        } else {
            Row.Add("ObjectValue",ActionItem.ActAction);
            Row.Add("ObjectUrl","/platform/" + ActionItem.ActAction);
        }

        if (!string.IsNullOrEmpty(ActionItem.ActIcon))
            Row.Add("ObjectImg",ActionItem.ActIcon);
        if (ActionItem.ActType != null)
        {
            for (int i = 0; i < ActionItem.ActType.Length; i++)
                Row.Add(ActionItem.ActType[i].ToString(),"true");
        } 
        return Row; 
    }
    /// <summary>
    /// Orders by action key with null keys first; string.CompareTo uses the current culture.
    /// </summary>
    public void Sort() {
        ActList.Sort(
            delegate(ActionItem x, ActionItem y) {
            if (x.ActAction == null && y.ActAction == null) return 0;
            else if (x.ActAction == null) return -1;
            else if (y.ActAction == null) return 1; 
            else return x.ActAction.CompareTo(y.ActAction); }
        );
    }
    /// <summary>
    /// Copies the items of exactly this program through the copy constructor, so the copies carry
    /// ActProgram 0 and ActionId -1. As a result, Add in the new list keeps only the last copy of
    /// each name. An exception is logged, and the items copied so far are returned.
    /// </summary>
    public ActionList Select(AdvUser User, RunOption RunOption, int ProgramId) {
        ActionList ActReturn = new();
        try {
            foreach (ActionItem ActionItem in this)
            {
                if (ActionItem.ActProgram == ProgramId)
                {
                    ActReturn.Add(new(ActionItem));
                }
            }

        } catch (Exception e) {
            Application.Savelog(User,RunOption,global::LogType.Error,ResultType.UnKnown,Titles.Actions,Messages.ErrorInGetData,e.Message);
        }
        return ActReturn;
    }
    /// <summary>
    /// Takes each item whose type list contains Selected; on an exception the rows gathered so far
    /// stay in the table and the result type becomes Error.
    /// </summary>
    public AdvData ToData(AdvUser User,RunOption RunOption,ActionType Selected) {
        AdvData Data = new();
        try {
            foreach (ActionItem ActionItem in ActList)
            {
                if (ActionItem.ActType != null && Array.IndexOf<ActionType>(ActionItem.ActType, Selected) > -1)
                {
                    Data.Table.Add(ActionCompiler.ToDataRow(ActionItem));
                }
            }
            Data.SqlResult.ResultType = ResultType.Success;
        } catch (Exception e) {
            Application.Savelog(User,RunOption,global::LogType.Error,ResultType.UnKnown,Titles.Actions,Messages.ErrorInGetData,e.Message);
            Data.SqlResult.ResultType = ResultType.Error;
        }
        return Data;
    }
    /// <summary>
    /// Takes the rows of exactly this program. With HasAccess, each row is extended with the access
    /// row loaded for that action, and the loaded access is disposed right after.
    /// </summary>
    public AdvData ToData(AdvUser User, RunOption RunOption, int ProgramId, bool HasAccess) {
        AdvData Data = new();
        try {
            foreach (ActionItem Action in this)
            {
                if (Action.ActProgram == ProgramId)
                {
                    AdvDataRow Row = ActionCompiler.ToDataRow(Action);
                    if (HasAccess)
                    {
                        using(ProgramAccess AccessData = ProgramAccessHandler.Load(User,RunOption,Action))
                            Row.Append(AccessData.ToDataRow());
                    }
                    Data.Table.Add(Row);
                }
            }
            Data.SqlResult.ResultType = ResultType.Success;
        } catch (Exception e) {
            Application.Savelog(User,RunOption,global::LogType.Error,ResultType.UnKnown,Titles.Actions,Messages.ErrorInGetData,e.Message);
            Data.SqlResult.ResultType = ResultType.Error;
        }
        return Data;
    }

    protected override void Dispose(bool disposing) {
        if (!disposed) {
            if (disposing) {
                if (ActList != null) {
                    ActList.Dispose();
                    ActList = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}

/*
 * Describes plugins. PluginInfo holds a plugin's code, name, version and display fields, fills the
 * first three from a JSON list, and can carry the plugin's file list. Plugins collects PluginInfo
 * objects produced by PluginHandler, finds them by name and flattens them into an AdvData table.
 * Properties marked JsonIgnore stay out of System.Text.Json output, so only code, name and version
 * are serialized. Each class disposes what it holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;






public class PluginInfo : Disposable
{

    public string PluginCode{get;set;}
    public string PluginName{get;set;}
    public string PluginVersion{get;set;}
    [System.Text.Json.Serialization.JsonIgnoreAttribute]
    public System.DateTime PluginDate{get;set;}
    [System.Text.Json.Serialization.JsonIgnoreAttribute]
    public string PluginStatus{get;set;}
    [System.Text.Json.Serialization.JsonIgnoreAttribute]
    public string PluginLogo{get;set;}

    [System.Text.Json.Serialization.JsonIgnoreAttribute]
    public bool PluginActive{ get; set; }

    [System.Text.Json.Serialization.JsonIgnoreAttribute]
    public AdvFiles Files {get;set;}

    /// <summary>
    /// Only the name is set; Files stays null.
    /// </summary>
    public PluginInfo(string PluginName)
    {
        this.PluginName = PluginName;
    }

    public PluginInfo(JsonList Base)
    {
        // A null list leaves every property at its default.
        if(Base!=null)
        {
            Load(Base);
            // Files is created only when the list has a non-null "Files" entry with items. Null
            // entries and entries without children are skipped.
            if(!Base.IsNull("Files") && Base["Files"].Items!=null)
            {
                Files=new AdvFiles();
                foreach (JsonItem item in Base["Files"].Items)
                {
                    if(item!=null && item.Items!=null)
                    {
                        Files.Add(new AdvFile(item.Items));
                    }
                }
            }
        }
    }



    /// <summary>
    /// The status is appended with no separator, so name "Blog" and status "Off" give "BlogOff"; an
    /// empty name gives an empty string even if a status is set.
    /// </summary>
    public override string ToString()
    {
        if (string.IsNullOrEmpty(PluginName))
        {
            return string.Empty;
        }
        if (string.IsNullOrEmpty(PluginStatus))
        {
            return PluginName;
        }
        return PluginName + PluginStatus;
    }
    /// <summary>
    /// Returns false for a null list or when reading throws; properties set before the exception
    /// keep their new values. A repeated key overwrites the earlier value.
    /// </summary>
    public bool Load(Parameters File)
    {
        try
        {
            if (File != null)
            {
                foreach (JsonItem item in File)
                {
                    // Key matching is case-sensitive and the keys differ in case
                    // ("pluginCode", "pluginName", "pluginversion"); other keys are ignored.
                    switch (item.Name.ToString())
                    {
                        case "pluginCode":PluginCode=item.Value.ToString();break;
                        case "pluginName":PluginName=item.Value.ToString();break;
                        case "pluginversion":PluginVersion= item.Value.ToString();break;
                    }
                }
                return true;
            }
            return false;
        }
        catch
        {
            return false;
        }
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if(Files!=null)
                {
                    Files.Dispose();
                    // Files is set to null after disposal, so code reading it later sees no file
                    // list.
                    Files=null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}


public class Plugins : Disposable
{
    /// <summary>
    /// Dispose sets Items to null. Count and GetEnumerator handle that; the indexer, Add, ToData's
    /// loop and ToString expect a live list.
    /// </summary>
    private DisposableList<PluginInfo> Items = new DisposableList<PluginInfo>();
    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }
    public PluginInfo this[string PluginName]
    {
        get
        {
            // The comparison ignores case and returns the first match when names repeat, or null
            // when none matches.
            return Items.Find(x => x != null && x.PluginName!=null && string.Equals(x.PluginName, PluginName, StringComparison.OrdinalIgnoreCase));
        }
    }
    public Plugins()
    {

    }

    


    public PluginInfo Add(AdvUser User,RunOption RunOption,string plugin)
    {
        // The detail from PluginHandler is stored as returned, with no duplicate or null check.
        PluginInfo Result = PluginHandler.GetDetail(User,RunOption, Platform.PlatformFiles, "/", plugin);
        Items.Add(Result);
        return Result;
    }

    public AdvData ToData(AdvUser User,RunOption RunOption)
    {
        // Row counts from 0 and is written as each record's "index".
        int Row=0;
        AdvData  Data=new AdvData();
        try
        {

            if (Items != null && Items.Count > 0)
            {
                foreach (PluginInfo Plugin in Items)
                {
                    AdvDataRow Record=new AdvDataRow();
                    Record.Add("index",Row);
                    Record.Add("PluginCode",Plugin.PluginCode);
                    Record.Add("PluginName",Plugin.PluginName);
                    // A plugin has no title of its own; the cards and lists that show PluginTitle show its name.
                    Record.Add("PluginTitle",Plugin.PluginName);
                    Record.Add("PluginVersion",Plugin.PluginVersion);
                    Record.Add("PluginDate",Plugin.PluginDate);
                    Record.Add("PluginLogo",Plugin.PluginLogo);
                    Record.Add("PluginStatus",Plugin.PluginStatus);
                    Data.Table.Add(Record);
                    Row++;
                }
            }
            // An empty collection still gives a successful, empty table; any exception is logged
            // and reported with -1 as the count.
            Data.SqlResult.ResultType=ResultType.Success;
        }
        catch (System.Exception ex)
        {
            Application.Savelog(User,RunOption,LogType.Error,ResultType.Failed,"",Application.Message(Messages.ErrorConvertData),ex.Message);
            Data.SqlResult=new SqlResult(ResultType.Error,-1,ex.Message);
        }
        return Data;
    }

    public IEnumerator<PluginInfo> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        List<PluginInfo> Result = new List<PluginInfo>();
        return Result.GetEnumerator();
    }
    public override string ToString()
    {
        StringBuilder Result = new StringBuilder();
        // Every name is followed by " | ", including the last, so two plugins give "A | B | ".
        foreach (PluginInfo Plugin in Items)
        {
            Result.Append(Plugin.ToString() + " | ");
        }
        return Result.ToString();
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if(Items!=null)
                {
                    Items.Dispose();
                    Items=null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}
public class PluginSyncs: Syncs
{

    public PluginSyncs():base()
    {
        
    }
}

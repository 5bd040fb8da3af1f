/*
 * Describes a scheduled task for a business: its days, time and date range are held as strings,
 * and its items are kept in a disposable list exposed through enumeration and Count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

public class BusinessTask : BaseTask
{
    #region Declarations

    /// <summary>
    /// Defaults to -1 until the task gets an id; BusinessId defaults to Code.UserProgram.
    /// </summary>
    [JsonIgnore]
    public int BusinessTaskId { get; set; } = -1;

    [JsonIgnore]
    public int BusinessId { get; set; } = Code.UserProgram;
    [Equal]
    public string OccurDay { get; set; }
    [Equal]
    public string OccurTime { get; set; }
    [Equal]
    public string StartDate { get; set; }
    [Equal]
    public string EndDate { get; set; }
    [Equal]
    public string LastDate { get; set; }

    /// <summary>
    /// Kept out of JSON output.
    /// </summary>
    [JsonIgnore]
    [LoadIgnore]
    public DisposableList<BusinessTaskItem> Items = new DisposableList<BusinessTaskItem>();
    


    #endregion

    #region Constructors

    public BusinessTask()
    {
    }
    public BusinessTask(JsonList Base)
    {
        if (Base != null)
            Load(Base);
    }

    #endregion

    #region IDisposable

    protected override void Dispose(bool disposing)
    {
        if (disposed != true)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

    #endregion

    #region Method

    /// <summary>
    /// Falls back to an empty enumerator if Items has been set to null.
    /// </summary>
    public override IEnumerator<BaseTaskItem> GetEnumerator()
    {
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<BaseTaskItem>().GetEnumerator();
    }
    [JsonIgnore]
    [LoadIgnore]
    public override int Count
    {
        get
        {
            return Items.Count;
        }
    }

    #endregion

}
public class BusinessTaskItem:BaseTaskItem
{
    #region Constructors

    public BusinessTaskItem()
    {
    }
    #endregion
}

/*
 * Defines the task model. BaseTaskInfo holds the shared fields, all marked [Equal]. BaseTask adds
 * the program, start and end times, a status and a run result, and can be loaded from a JsonList.
 * BaseTaskItem exposes the same fields under Item-prefixed names and adds its own parameter,
 * status and times, while BaseTaskItems and BaseTasks are abstract countable, enumerable
 * collections.
 */
using System;
using System.Threading.Tasks;
using System.Text.Json.Serialization;

public abstract class BaseTask : BaseTaskInfo
{
    [JsonIgnore]
    [LoadIgnore]
    public abstract int Count { get; }
    [Equal]
    public string TaskProgram { get; set; }
    [Equal]
    public DateTime? TaskStart { get; set; }
    [Equal]
    public DateTime? TaskEnd { get; set; }
    [Equal]
    public TaskStatus TaskStatus { get; set; }
    [LoadIgnore]
    [JsonIgnore]
    public TaskResult Result { get; set; }
    public abstract System.Collections.Generic.IEnumerator<BaseTaskItem> GetEnumerator();
    public BaseTask() : base()
    {

    }
    /// <summary>
    /// Load is called only for a non-null JsonList; a null source leaves every property at its
    /// default.
    /// </summary>
    public BaseTask(JsonList Base) : base()
    {
        if (Base != null)
        {
            Load(Base);
        }
    }
}
public class BaseTaskInfo : Disposable
{
    [Equal]
    public string TaskCode { get; set; }
    [Equal]
    public DateTime TaskDate { get; set; }
    [Equal]
    public string TaskName { get; set; }
    [Equal]
    public string TaskTitle { get; set; }
    [Equal]
    public string TaskValue { get; set; }
    [Equal]
    public string TaskUrl { get; set; }
    [Equal]
    public TaskType TaskType { get; set; }
    [Equal]
    public string TaskOption { get; set; }
    [Equal]
    public string TaskAction { get; set; }
}
public abstract class BaseTaskItem : BaseTaskInfo
{
    /// <summary>
    /// Each Item-named property below reads and writes the matching Task-named field of
    /// BaseTaskInfo, so setting ItemCode also changes TaskCode and the two can never differ.
    /// </summary>
    public string ItemCode
    {
        get
        {
            return TaskCode;
        }
        set
        {
            TaskCode = value;
        }
    }
    public string ItemTitle
    {
        get
        {
            return TaskTitle;
        }
        set
        {
            TaskTitle = value;
        }
    }
    public string ItemName
    {
        get
        {
            return TaskName;
        }
        set
        {
            TaskName = value;
        }
    }
    public TaskType ItemType
    {
        get
        {
            return TaskType;
        }
        set
        {
            TaskType = value;
        }
    }
    public string ItemAction
    {
        get
        {
            return TaskAction;
        }
        set
        {
            TaskAction = value;
        }
    }
    public string ItemOption
    {
        get
        {
            return TaskOption;
        }
        set
        {
            TaskOption = value;
        }
    }
    public string ItemUrl
    {
        get
        {
            return TaskUrl;
        }
        set
        {
            TaskUrl = value;
        }
    }
    public string ItemValue
    {
        get
        {
            return TaskValue;
        }
        set
        {
            TaskValue = value;
        }
    }
    /// <summary>
    /// These four are stored on the item itself, with no Task-named counterpart; ItemStatus is a
    /// plain int.
    /// </summary>
    public string ItemParam { get; set; }
    public int ItemStatus { get; set; }
    public DateTime? ItemStart { get; set; }
    public DateTime? ItemEnd { get; set; }
}
public abstract class BaseTaskItems : Disposable
{
    public abstract int Count { get; }
    public abstract System.Collections.Generic.IEnumerator<BaseTaskItem> GetEnumerator();
}
public abstract class BaseTasks : Disposable
{
    public abstract int Count { get; }
    public abstract System.Collections.Generic.IEnumerator<BaseTask> GetEnumerator();
}

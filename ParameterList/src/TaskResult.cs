/*
 * Records a task outcome: status, message enum, note, redirect, restart flag, and start and end
 * times. The default constructor stamps TaskStart, and a Finish overload sets the status and
 * stamps TaskEnd. TaskResults collects several outcomes and folds them into one overall status and
 * one joined note.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

public class TaskResult : Disposable
{
    public DateTime TaskStart { get; set; }
    public DateTime TaskEnd { get; private set; }
    public TaskStatus TaskStatus { get; set; }
    public Enum Message { get; set; }
    public string Note { get; set; } = "";
    public string Redirect { get; set; } = "";
    public bool NeedRestart { get; set; }
    public TaskResult()
    {
        TaskStart = DateTime.Now;
    }
    /// <summary>
    /// This constructor sets neither time, so TaskStart and TaskEnd stay at DateTime.MinValue until
    /// Finish stamps TaskEnd.
    /// </summary>
    public TaskResult(TaskStatus TaskStatus, Enum Message, string Note)
    {
        this.TaskStatus = TaskStatus;
        this.Message = Message;
        this.Note = Note;
    }
    /// <summary>
    /// Returns the same instance so a method can end with return result.Finish(...).
    /// </summary>
    public TaskResult Finish(TaskStatus TaskStatus)
    {
        this.TaskStatus = TaskStatus;
        TaskEnd = DateTime.Now;
        return this;
    }
    public TaskResult Finish(TaskStatus TaskStatus, Enum Message)
    {
        this.TaskStatus = TaskStatus;
        this.Message = Message;
        TaskEnd = DateTime.Now;
        return this;
    }
    public TaskResult Finish(TaskStatus TaskStatus, Enum Message, string Note)
    {
        this.TaskStatus = TaskStatus;
        this.Message = Message;
        this.Note = Note;
        TaskEnd = DateTime.Now;
        return this;
    }

    /// <summary>
    /// Formats the status, then the message and the note, each after a space when present, as in
    /// "RanToCompletion SuccessSave Saved".
    /// </summary>
    public override string ToString()
    {
        StringBuilder _Result = new StringBuilder();
        _Result.Append(TaskStatus.ToString());
        if (Message != null)
        {
            _Result.Append(" " + Message.ToString());
        }
        if (!string.IsNullOrEmpty(Note))
        {
            _Result.Append(" " + Note);
        }
        return _Result.ToString();
    }
}
public class TaskResults : Disposable
{
    private List<TaskResult> Items = new List<TaskResult>();
    /// <summary>
    /// Error as soon as any item did not run to completion; Success when the list is empty.
    /// </summary>
    public ResultType ResultType
    {
        get
        {
            foreach (TaskResult Item in Items)
            {
                if (Item.TaskStatus != TaskStatus.RanToCompletion)
                {
                    return ResultType.Error;
                }
            }
            return ResultType.Success;
        }
    }
    /// <summary>
    /// Gives the status of the first item that did not complete, so [RanToCompletion, Faulted,
    /// Canceled] gives Faulted; an empty list gives RanToCompletion.
    /// </summary>
    public TaskStatus TaskStatus
    {
        get
        {
            foreach (TaskResult Item in Items)
            {
                if (Item.TaskStatus != TaskStatus.RanToCompletion)
                {
                    return Item.TaskStatus;
                }
            }
            return TaskStatus.RanToCompletion;
        }
    }
    public void Append(TaskResult item)
    {
        Items.Add(item);
    }
    /// <summary>
    /// Makes a new result stamped with the current TaskStart, carrying the overall status and all
    /// notes joined with no separator ("A" and "B" give "AB"). The items' messages, redirects and
    /// restart flags are not copied.
    /// </summary>
    public TaskResult ToResult()
    {
        TaskResult _Result = new TaskResult();
        _Result.TaskStatus = TaskStatus;
        foreach (TaskResult Item in Items)
        {
            if (!string.IsNullOrEmpty(Item.Note))
            {
                _Result.Note += Item.Note;
            }
        }
        return _Result;
    }
    public override string ToString()
    {
        StringBuilder _Result = new StringBuilder();
        foreach (TaskResult Item in Items)
        {
            // Item strings are joined with no separator between them.
            _Result.Append(Item.ToString());
        }
        return _Result.ToString();
    }
}

/*
 * Ordered collection of ApplicationTask objects with a public TaskIndex cursor. LastTask returns
 * the task at that cursor, or null once the cursor reaches the end of the list. Dispose releases
 * the list and sets it to null, after which the enumerator yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ApplicationTasks : BaseTasks
{
    /// <summary>
    /// Position read by LastTask; it starts at the first task, and only callers move it.
    /// </summary>
    public int TaskIndex = 0;

    private DisposableList<ApplicationTask> Items = new DisposableList<ApplicationTask>();

    public override int Count
    {
        get
        {
            return Items.Count;
        }
    }

    public void Add(ApplicationTask Task)
    {
        Items.Add(Task);
    }

    public override IEnumerator<BaseTask> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseTask>().GetEnumerator();
    }

    public ApplicationTask LastTask()
    {
        // Example: with three tasks, TaskIndex 0 to 2 each return a task, and 3 returns null.
        if (TaskIndex < Items.Count)
        {
            return Items[TaskIndex];
        }
        return null;
    }

    /// <summary>
    /// 釋放資源
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                    Items = null;
                }
            }
            disposed = true;
        }
        base.Dispose(true);
    }
}

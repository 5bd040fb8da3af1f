/*
 * A task built from a JSON list: when that list has an "Items" entry with a non-null Items list,
 * it becomes the task's ApplicationTaskItems. Otherwise Items stays null, and Count and the
 * enumerator then report an empty task.
 */
using System.Collections.Generic;
using System.Linq;

public class ApplicationTask : BaseTask
{
    public ApplicationTaskItems Items;

    public ApplicationTask()
    {
    }

    public ApplicationTask(JsonList Base) : base(Base)
    {
        if (Base != null
            && Base["Items"] != null
            && Base["Items"].Items != null)
        {
            Items = new ApplicationTaskItems(Base["Items"].Items);
        }
    }

    public override int Count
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

    public override IEnumerator<BaseTaskItem> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseTaskItem>().GetEnumerator();
    }
}

/*
 * Holds the sub-task items of an application task, filled by Load from a JSON list; a null list
 * leaves the collection empty with Count 0.
 */
using System.Collections.Generic;

/// <summary>
/// 應用程式執行工作列集合
/// </summary>
public class ApplicationTaskItems : BaseTaskItems
{
    /// <summary>
    /// 工作列項目集合
    /// </summary>
    public DisposableList<ApplicationTaskItem> Items = new DisposableList<ApplicationTaskItem>();

    public ApplicationTaskItems(JsonList Base)
    {
        if (Base != null)
        {
            Load(Base);
        }
    }

    /// <summary>
    /// 目前集合項目數
    /// </summary>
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
        // Hands out the list's own enumerator, so items come out in list order.
        return Items.GetEnumerator();
    }
}

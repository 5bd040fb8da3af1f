/*
 * Ordered list of ApplicationWaterMark entries exposed as BaseWaterMarks. Add appends without
 * checking for duplicates, and Count and the enumerator treat a null list as empty.
 */
using System.Collections.Generic;
using System.Linq;

public class ApplicationWaterMarks : BaseWaterMarks
{
    private DisposableList<ApplicationWaterMark> Items = new DisposableList<ApplicationWaterMark>();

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

    public void Add(ApplicationWaterMark applicationWaterMark)
    {
        Items.Add(applicationWaterMark);
    }

    public override IEnumerator<BaseWaterMark> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<BaseWaterMark>().GetEnumerator();
    }
}

/*
 * A list that, when disposed, disposes each element in order but keeps them in the list.
 */
using System;
using System.Collections.Generic;

//پاک سازی یک لیست
public class DisposeList<T> : List<T>, IDisposable where T : IDisposable
{
    public void Dispose()
    {
        foreach (T Item in this)
        {
            Item.Dispose();
        }
    }
}

/*
 * Base for objects that turn themselves into an AdvDataRow at a given index.
 */
using System;

public abstract class DisposableObject : Disposable
{

    public virtual AdvDataRow ToData(int Index)
    {
        return new AdvDataRow(this, Index);
    }
}

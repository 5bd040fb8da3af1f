/*
 * Gives derived types the dispose pattern: Dispose() runs the virtual Dispose(true) and suppresses
 * finalization, the finalizer runs Dispose(false), and Clone makes a shallow copy.
 */
using System;

/// <summary>
/// کلاس برای تخریب برنامه
/// </summary>
public class AdvBase : IDisposable
{
    public object Clone()
    {
        return MemberwiseClone();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region Dispose
    protected virtual void Dispose(bool disposing)
    {
    }

    ~AdvBase()
    {
        Dispose(false);
    }
    #endregion
}

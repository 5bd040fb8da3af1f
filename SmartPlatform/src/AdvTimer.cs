/*
 * Wraps a System.Timers.Timer that starts as soon as the object is constructed and calls the
 * supplied handler each time the interval elapses. Stop halts the timer and drops it, and Dispose
 * also releases it, so after either call Time is null.
 */
using System;
using System.Net.Mail;
using System.Threading;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;

public class AdvTimer : Disposable
{
    public System.Timers.Timer Time;

    public String ThreadAction = "";

    public DateTime ThreadUpdate;

    public int TimerCount;

    public Boolean AutoReset = true;

    public AdvTimer(int Timer, System.Timers.ElapsedEventHandler Time_Elapsed)
    {
        Time = new System.Timers.Timer(Timer);
        Time.Elapsed += new System.Timers.ElapsedEventHandler(Time_Elapsed);
        // AutoReset is read while the constructor runs, so the default of true makes the timer
        // fire repeatedly; System.Timers.Timer raises Elapsed on a thread-pool thread.
        Time.AutoReset = AutoReset;
        Time.Enabled = true;
    }

    public void Stop()
    {
        // The null checks let Stop run more than once, or after Dispose, without throwing.
        if (Time != null) Time.Stop();
        if (Time != null) Time.Enabled = false;
        Time = null;
    }

    protected override void Dispose(Boolean disposing)
    {
        if (!disposed)
        {
            if (Time != null)
            {
                Time.Stop();
                Time.Dispose();
                Time = null;
            }
            disposed = true;
        }
        base.Dispose(true);
    }

}

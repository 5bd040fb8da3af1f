/*
 * Tracks the status of each startup step and unlocks the next step when one succeeds. Set records
 * a status and, on Success, marks step + 1 Available. Status reports a missing, NotAvailable or
 * Error step as Available once the step before it has succeeded. Reset re-arms the Setting step
 * unless it already succeeded.
 */
using System.Collections.Generic;
using System.Linq;

public class ApplicationInitialStep
{
    private Dictionary<InitialStep, InitialStatus> Items = new Dictionary<InitialStep, InitialStatus>();

    public bool InitialDatabase = false;  // برای زمانی که نیاز به به روز رسانی بانک اطلاعاتی است

    public ApplicationInitialStep()
    {

    }

    /// <summary>
    /// خواندن تنظیمات اولیه برنامه
    /// </summary>
    public bool Reset(bool IsReadSetting)
    {
        if (Items.Count == 0)
        {
            Set(InitialStep.Setting, InitialStatus.Available);
        }
        else
        {
            if (Status(InitialStep.Setting) != InitialStatus.Success)
            {
                Set(InitialStep.Setting, InitialStatus.Available);
            }
        }

        return true;
    }

    /// <summary>
    /// For example, with Setting at Success, the step after it reports Available even if it was
    /// recorded as Error, so a failed step can be retried.
    /// </summary>
    public InitialStatus Status(InitialStep InitialStep)
    {
        if (Items.ContainsKey(InitialStep))
        {
            if (Items[InitialStep] == InitialStatus.NotAvailable || Items[InitialStep] == InitialStatus.Error)
            {
                if (Items.ContainsKey(InitialStep - 1) && Items[InitialStep - 1] == InitialStatus.Success)
                {
                    return InitialStatus.Available;
                }
                else
                {
                    return InitialStatus.NotAvailable;
                }
            }
            else
            {
                return Items[InitialStep];
            }
        }
        else if (Items.ContainsKey(InitialStep - 1) && Items[InitialStep - 1] == InitialStatus.Success)
        {
            return InitialStatus.Available;
        }
        return InitialStatus.NotAvailable;
    }
    /// <summary>
    /// Marking a step Success overwrites whatever the next step held with Available. The recursion
    /// stops there because Available is not Success.
    /// </summary>
    internal void Set(InitialStep InitialStep, InitialStatus success)
    {
        if (Items.ContainsKey(InitialStep))
        {
            Items[InitialStep] = success;
        }
        else
        {
            Items.Add(InitialStep, success);
        }

        if (success == InitialStatus.Success)
        {
            Set(InitialStep + 1, InitialStatus.Available);
        }
    }

    /// <summary>
    /// Reports the status of the last entry the dictionary enumerates, or "Empty" before any Set.
    /// </summary>
    public string LastStatus()
    {
        if (Items.Count > 0)
        {
            InitialStatus Status = Items.Last().Value;

            return Status.ToString();
        }
        return "Empty";
    }
}

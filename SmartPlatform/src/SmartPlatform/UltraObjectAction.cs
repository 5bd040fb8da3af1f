/*
 * Keeps a registry of named actions, each with a flag saying whether it runs on enter. Names are
 * looked up without regard to case.
 */
using System.Collections.Generic;
namespace SmartPlatform;

public class UltraObjectAction : Disposable
{
    public string Action
    {
        get;
        set;
    }

    public bool RunOnEnter
    {
        get;
        set;
    }

    public UltraObjectAction(string action, bool runOnEnter)
    {
        Action = action;
        RunOnEnter = runOnEnter;
    }
}

public class UltraObjectActions : Disposable
{
    public void Add(string Action, bool RunOnEnter)
    {
        // A name that is already present is ignored, so adding "Design" after "design" keeps the
        // first flag.
        if (!Items.ContainsKey(Action))
        {
            Items.Add(Action, new UltraObjectAction(Action, RunOnEnter));
        }
    }

    public bool Check(string Action)
    {
        return Items.ContainsKey(Action);
    }

    public bool RunOnEnter(string Action)
    {
        // An unregistered name yields false rather than throwing.
        return Items.ContainsKey(Action) && Items[Action].RunOnEnter;
    }

    private Dictionary<string, UltraObjectAction> Items = new Dictionary<string, UltraObjectAction>(StringComparer.OrdinalIgnoreCase);
}

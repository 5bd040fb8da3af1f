/*
 * Keeps option events in a name-keyed dictionary that ignores case, so "OnClick" and "onclick" are
 * one entry. The events are exposed through the AdvObjectEvents lookup, count and enumeration
 * members. Add keeps the first event stored under a name and hands back that stored event on a
 * repeat. AddReplace drops any old entry and stores a fresh script event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AdvObjectOptionEvents : AdvObjectEvents
{
    private DisposableDictionary<string, AdvObjectOptionEvent> Items = new DisposableDictionary<string, AdvObjectOptionEvent>(StringComparer.OrdinalIgnoreCase);
    public override AdvObjectEvent this[string EventName]
    {
        get
        {
            if (Items != null && Items.ContainsKey(EventName))
            {
                return ((Dictionary<string, AdvObjectOptionEvent>)Items)[EventName];
            }
            return null;
        }
    }
    public override int Count
    {
        get
        {
            return ((Dictionary<string, AdvObjectOptionEvent>)Items).Count;
        }
    }

    #region Constructors
    public AdvObjectOptionEvents() : base() { }
    /// <summary>
    /// Each source event is wrapped in a new AdvObjectOptionEvent copy. Names must be distinct
    /// ignoring case, since Dictionary.Add throws on a repeated key.
    /// </summary>
    public AdvObjectOptionEvents(AdvObjectEvents Base) : this()
    {
        if (Base != null)
        {
            foreach (AdvObjectEvent advObjectEvent in Base)
                Items.Add(advObjectEvent.EventName, new AdvObjectOptionEvent(advObjectEvent));
        }
    }
    #endregion

    #region Methods
    public override bool ContainsKey(string EventName)
    {
        return Items != null && Items.ContainsKey(EventName);
    }
    public override IEnumerator<AdvObjectEvent> GetEnumerator()
    {
        if (Items != null)
        {
            return ((Dictionary<string, AdvObjectOptionEvent>)Items).Values.GetEnumerator();
        }
        return Enumerable.Empty<AdvObjectEvent>().GetEnumerator();
    }

    /// <summary>
    /// A second call with the same name leaves the stored value untouched and returns the existing
    /// event, so Add("x","1") then Add("x","2") still yields value "1".
    /// </summary>
    public AdvObjectOptionEvent Add(string EventName, string Value)
    {
        if (!((Dictionary<string, AdvObjectOptionEvent>)Items).ContainsKey(EventName))
        {
            AdvObjectOptionEvent ObjectOptionEvent = new AdvObjectOptionEvent(EventName, Value, ObjectOptionType.Event, ObjectOptionStructure.Script);
            ((Dictionary<string, AdvObjectOptionEvent>)Items).Add(EventName, ObjectOptionEvent);
            return ObjectOptionEvent;
        }

        return ((Dictionary<string, AdvObjectOptionEvent>)Items)[EventName];
    }
    /// <summary>
    /// Base itself is stored, not a copy. When its name is already taken, Base is discarded and the
    /// stored event is returned.
    /// </summary>
    public AdvObjectOptionEvent Add(AdvObjectOptionEvent Base)
    {
        if (!string.IsNullOrEmpty(Base.EventName) && !((Dictionary<string, AdvObjectOptionEvent>)Items).ContainsKey(Base.EventName))
        {
            ((Dictionary<string, AdvObjectOptionEvent>)Items).Add(Base.EventName, Base);
            return Base;
        }

        return ((Dictionary<string, AdvObjectOptionEvent>)Items)[Base.EventName];
    }
    // Adds or Replaces the EventName value
    internal AdvObjectOptionEvent AddReplace(string EventName, string Value)
    {
        // Removing first lets the new event take the key; the old event's rule, ids and other
        // fields are not carried over.
        if (((Dictionary<string, AdvObjectOptionEvent>)Items).ContainsKey(EventName))
        {
            ((Dictionary<string, AdvObjectOptionEvent>)Items).Remove(EventName);
        }

        AdvObjectOptionEvent ObjectOptionEvent = new AdvObjectOptionEvent(EventName, Value, ObjectOptionType.Event, ObjectOptionStructure.Script);

        ((Dictionary<string, AdvObjectOptionEvent>)Items).Add(EventName, ObjectOptionEvent);
        return ObjectOptionEvent;
    }
    #endregion
}

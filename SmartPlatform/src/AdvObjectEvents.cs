/*
 * Abstract collection of object events, giving lookup and membership tests by event name, a count
 * and enumeration.
 */
using System;
using System.Collections.Generic;

public abstract class AdvObjectEvents : Disposable
{
    public abstract AdvObjectEvent this[String EventName] { get; }
    public abstract Int32 Count{get;}
    public abstract IEnumerator<AdvObjectEvent> GetEnumerator();
    public abstract bool ContainsKey(String EventName);
}

/*
 * Abstract base for an event attached to an object, holding its code, name, title, value, note,
 * result, option type and structure, rule number, and debug, log and secure flags. UltraItems and
 * Sync can only be assigned from within the assembly and are left out of loading and JSON output.
 * ToJson serializes the event and, when the event refers to a rule, adds that rule's code;
 * ToString shows the event value.
 */
using System;
using System.Text.Json.Serialization;

public abstract class AdvObjectEvent : Disposable
{
    [JsonIgnore]
    public Int32 Id
    {
        get;
        set;
    }
    // Id of the object the event belongs to.
    public int ObjectId { get; set; }
    public String EventCode { get; set; }
    [Equal]
    public String EventName { get; set; }
    [Equal]
    public String EventTitle
    {
        get;
        set;
    }
    [Equal]
    public Object EventValue
    {
        get;
        set;
    }
    [Equal]
    public String EventNote
    {
        get;
        set;
    }
    [Equal]
    public String EventResult { get; set; }
    [Equal]
    public ObjectOptionType EventType
    {
        get;
        set;
    }
    [Equal]
    public Int32 EventRule
    {
        get;
        set;
    }
    [Equal]
    public ObjectOptionStructure EventStructure
    {
        get;
        set;
    }
    [Equal]
    public Boolean EventDebug
    {
        get;
        set;
    }
    [Equal]
    public Boolean EventLog
    {
        get;
        set;
    }
    [Equal]
    public Boolean EventSecure
    {
        get;
        set;
    }
    [LoadIgnore]
    [JsonIgnore]
    public UltraItems UltraItems
    {
        get;
        internal set;
    }
    [LoadIgnore]
    [JsonIgnore]
    public Sync Sync
    {
        get;
        internal set;
    }
    public Json ToJson(AdvUser User, RunOption RunOption, ObjectItemType ItemType, out ActionMessage Message)
    {
        Json Json = new Json(this);

        // A rule number of zero or less means no rule, so no RuleCode key is added; for example,
        // EventRule 7 adds RuleCode from ObjectRuleHandler.GetCode(User, RunOption, 7).
        if (EventRule > 0)
        {
            Json.Add("RuleCode", ObjectRuleHandler.GetCode(User, RunOption, EventRule));
        }
        
        Message = new ActionMessage(ResultType.SUCCESS, Messages.Success);
        return Json;
    }
    public override string ToString()
    {
        // Returns an empty string when EventValue is null.
        return EventValue?.ToString() ?? String.Empty;
    }
}

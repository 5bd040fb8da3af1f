/// <summary>
/// Holds one option event together with its option, item and event ids. It can be built empty, from
/// a name, value, type and structure, as a copy of any AdvObjectEvent, or from a JSON list whose
/// optional "RuleCode" is resolved through ObjectRuleHandler into EventRule.
/// </summary>
public class AdvObjectOptionEvent : AdvObjectEvent
{
    public int ObjectOptionEventId { get; set; }
    public int ObjectOptionItemId { get; set; }
    public int ObjectOptionId { get; set; }

    #region Constructors
    public AdvObjectOptionEvent() : base() { }
    public AdvObjectOptionEvent(string Name, string Value, ObjectOptionType EventType, ObjectOptionStructure EventStructure) : base()
    {
        this.EventName = Name;
        this.EventValue = Value;
        this.EventType = EventType;
        this.EventStructure = EventStructure;
    }
    public AdvObjectOptionEvent(AdvObjectEvent Base) : base()
    {
        if (Base != null)
        {
            this.Copy(Base);
        }
    }
    public AdvObjectOptionEvent(AdvUser User, RunOption RunOption, JsonList Base) : base()
    {
        if (Base != null)
        {
            this.Load(Base);
            // Without a RuleCode key, EventRule is left as Load set it.
            if (Base["RuleCode"] != null)
                this.EventRule = ObjectRuleHandler.GetByCode(User, RunOption, Base["RuleCode"].ToString());
        }
    }
    #endregion
}

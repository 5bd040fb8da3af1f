/*
 * Holds one permission entry that grants or denies (CanUse) a rule code to a user or group id;
 * only the code and flag carry Equal, and both ids are left out of JSON.
 */
using System.Xml.XPath;
using System.Text.Json.Serialization;

public class AdvRule : Disposable {
    [JsonIgnore]
    public int ObjectRuleId {get;set;}
    [JsonIgnore]
    public long UserId {get;set;}

    [Equal]
    public string RuleCode {get;set;}
    [Equal]
    public bool CanUse {get;set;}

    public AdvRule(int ObjectRuleId, string RuleCode, long UserId,bool CanUse) {
        this.ObjectRuleId = ObjectRuleId;
        this.RuleCode = RuleCode;
        this.UserId = UserId;
        this.CanUse = CanUse;
    }

    protected override void Dispose(bool disposing) {
        if (!disposed) {
            disposed = true;
        }
        base.Dispose(true);
    }
}

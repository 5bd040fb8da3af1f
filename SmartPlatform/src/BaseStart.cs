/*
 * Base start settings whose [Equal] properties describe start pages, programs, login, security,
 * service and notification values. Equals returns an AdvCompare built from both instances rather
 * than a bool. BaseStarts is the abstract collection of these settings.
 */
using System.Text.Json.Serialization;

public abstract class BaseStart : Disposable, ICompare<BaseStart>
{
    [Equal]
    public string StartCode { get; set; }

    [Equal]
    public string ClassCode { get; set; }

    [Equal]
    public string StartAction { get; set; }

    [Equal]
    public string StartLogin { get; set; }

    [Equal]
    public bool StartKeyActive { get; set; }

    [Equal]
    public int StartKeyTime { get; set; }

    [Equal]
    public string StartProgramPage { get; set; }

    [Equal]
    public string StartAppProgramPage { get; set; }

    [Equal]
    public string StartBusinessPage { get; set; }

    [Equal]
    public string StartAppBusinessPage { get; set; }

    /// <summary>
    /// Program and business ids for both web and app starts default to Code.UserProgram and
    /// Code.UserBusiness until they are set.
    /// </summary>
    [Equal]
    public int StartProgram { get; set; } = Code.UserProgram;

    [Equal]
    public int StartAppProgram { get; set; } = Code.UserProgram;

    [Equal]
    public int StartBusiness { get; set; } = Code.UserBusiness;

    [Equal]
    public int StartAppBusiness { get; set; } = Code.UserBusiness;

    [Equal]
    public string StartService { get; set; }

    [Equal]
    public string StartBegin { get; set; }

    [Equal]
    public UserSecurity StartSecurity { get; set; }

    [Equal]
    public string StartNotification { get; set; }

    public AdvCompare Equals(BaseStart Other)
    {
        return new AdvCompare(this, Other);
    }

    /// <summary>
    /// The text form is StartAction alone and is null while no action is set.
    /// </summary>
    public override string ToString()
    {
        return StartAction;
    }
}

public abstract class BaseStarts : Disposable
{
    /// <summary>
    /// Count is left out of System.Text.Json output.
    /// </summary>
    [JsonIgnore]
    [LoadIgnore]
    public abstract int Count { get; }

    public abstract System.Collections.Generic.IEnumerator<BaseStart> GetEnumerator();
}

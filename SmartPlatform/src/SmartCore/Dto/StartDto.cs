/*
 * Record with the start settings under ApplicationStartId: login, key flag and time, program and
 * business ids each paired with an App variant and a page string, plus service, begin,
 * notification and class code strings and a UserSecurity value. Record equality compares
 * StartSecurity through its own Equals.
 */
namespace SmartCore.Dto;

public record StartDto
{
    public int ApplicationStartId { get; set; }
    public string StartCode { get; set; }
    public string StartLogin { get; set; }
    public bool StartKeyActive { get; set; }
    public int StartKeyTime { get; set; }
    public int StartProgram { get; set; }
    public int StartAppProgram { get; set; }
    public string StartProgramPage { get; set; }
    public string StartAppProgramPage { get; set; }
    public int StartBusiness { get; set; }
    public int StartAppBusiness { get; set; }
    public string StartBusinessPage { get; set; }
    public string StartAppBusinessPage { get; set; }
    public string StartService { get; set; }
    public string StartBegin { get; set; }
    public UserSecurity StartSecurity { get; set; }
    public string StartNotification { get; set; }
    public string ClassCode { get; set; }
}

/// <summary>
/// 應用程式狀態 ApplicationStatus 類
/// </summary>
using System;

/// <summary>
/// Holds one status record of the application: its type, when it was set, and an error count.
/// </summary>
public class ApplicationStatus : BaseStatus
{
    public int ApplicationStatusId { get; internal set; }
    public ApplicationStatusType StatusType { get; set; }
    public DateTime StatusDate { get; set; }
    public int Error { get; set; }

    /// <summary>
    /// 初始化應用程式狀態類的新實例
    /// </summary>
    public ApplicationStatus()
    {

    }
}

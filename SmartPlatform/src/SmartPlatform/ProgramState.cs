using System;

namespace SmartPlatform;

/// <summary>
/// A named, switchable state of a program, with the time of its creation and of its last change.
/// </summary>
public class ProgramState : Disposable
{
    public int ProgramStateId { get; set; }          // شناسه عددی حالت
    public string StateCode { get; set; }            // کد حالت
    public string StateName { get; set; }            // عنوان حالت
    public string StateValue { get; set; }           // مقدار حالت
    public bool StateIsActive { get; set; }          // بودن حالت فعال
    public DateTime StateCreated { get; set; }       // تاریخ ایجاد حالت
    /// <summary>
    /// Null until the first change through one of the methods below.
    /// </summary>
    public DateTime? StateModified { get; set; }      // تاریخ تغییرات حالت

    public ProgramState()
    {

    }

    public ProgramState(JsonList Base)
    {
        if (Base != null) Load(Base);
    }

    /// <summary>
    /// Each change stamps StateModified in UTC, so times are comparable across servers.
    /// </summary>
    public void Activate()
    {
        StateIsActive = true;
        StateModified = DateTime.UtcNow; // به روز رسانی زمان تغییرات
    }

    public void Deactivate()
    {
        StateIsActive = false;
        StateModified = DateTime.UtcNow; // به روز رسانی زمان تغییرات
    }

    public void UpdateStateValue(string newValue)
    {
        StateValue = newValue;
        StateModified = DateTime.UtcNow; // به روز رسانی زمان تغییرات
    }
}

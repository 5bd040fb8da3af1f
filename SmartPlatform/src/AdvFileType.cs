using System;
#pragma warning disable

/// <summary>
/// نوع مسیر فایل
/// <para>File Folder Type</para>
/// </summary>
public enum AdvFileType
{
    /// <summary>
    /// پلت فورم
    /// <para>Platform</para>
    /// </summary>
    Platform = 1,
    /// <summary>
    /// زمینه ها
    /// <para>Themes</para>
    /// </summary>
    Themes = 2,
    /// <summary>
    /// جاوا اسکریپت
    /// <para>JavaScript</para>
    /// </summary>
    JavaScript = 3,
    /// <summary>
    /// کاربر
    /// <para>User</para>
    /// </summary>
    User = 4
}

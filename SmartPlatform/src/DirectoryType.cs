using System;
#pragma warning disable
/// <summary>
/// نوع مسیر های پایه
/// <para>Fildder Type</para>
/// </summary>
public enum DirectoryType
{
    /// <summary>
    /// پرونده ها
    /// <para>Files</para>
    /// </summary>
    Files,
    /// <summary>
    /// زمینه ها
    /// <para>Themes</para>
    /// </summary>
    Themes,
    /// <summary>
    /// امن
    /// <para>Secure</para>
    /// </summary>
    Secure
}

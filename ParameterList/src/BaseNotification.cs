/*
 * Defines a member-less attribute, LoadIgnore, usable on any target, together with abstract bases
 * for a notification and for a countable, enumerable notification collection.
 */
using System;

[AttributeUsage(AttributeTargets.All)]
public class LoadIgnoreAttribute : System.Attribute
{
    public LoadIgnoreAttribute()
    {
    }
}
public abstract class BaseNotification : Disposable
{
    public NotificationType NotificationType { get; set; }
    public string NotificationTitle { get; set; }
    public string NotificationText { get; set; }
    public string NotificationImage { get; set; }
    public string NotificationUrl { get; set; }
    /// <summary>
    /// Defaults to the moment the instance is created.
    /// </summary>
    public DateTime NotificationDate { get; set; } = DateTime.Now;
    public bool NotificationForce { get; set; }
}
public abstract class BaseNotifications : Disposable
{
    public abstract int Count { get; }
    public abstract System.Collections.Generic.IEnumerator<BaseNotification> GetEnumerator();
}

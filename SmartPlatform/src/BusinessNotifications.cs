/*
 * Builds ApplicationNotification entries from separate arguments and keeps them in a disposable
 * list. Callers reach them through the BaseNotifications count and enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml.Serialization;


public class BusinessNotifications : BaseNotifications
{
    #region Span Attribute Database"

    DisposableList<ApplicationNotification> Items = new DisposableList<ApplicationNotification>();

    #endregion Span Attribute"
    #region Span Constructor"

    public BusinessNotifications()
    {
        
    }

    #endregion

    #region Span Property"

    public override int Count
    {
        get
        {
            return Items.Count;
        }
    }

    #endregion

    #region Span Function getter"
    public override IEnumerator<BaseNotification> GetEnumerator()
    {
        // An empty list returns the shared empty sequence instead of the list's own enumerator.
        // Either way the caller sees no elements.
        if (Items != null && Items.Count > 0)
        {
            return Items.GetEnumerator();
        }
        else
        {
            return Enumerable.Empty<BaseNotification>().GetEnumerator();
        }
    }
    #endregion

    #region Span Function setter"

    /// <summary>
    /// Each call creates a new entry, even when an identical one already exists. All six arguments
    /// are copied onto it, it is appended last, and the created notification is returned so the
    /// caller keeps a reference.
    /// </summary>
    public ApplicationNotification Add(NotificationType Type, string Title, string Text, string Image, DateTime Date, bool Force)
    {
        ApplicationNotification Item = new ApplicationNotification();
        Item.NotificationType = Type;
        Item.NotificationTitle = Title;
        Item.NotificationText = Text;
        Item.NotificationImage = Image;
        Item.NotificationDate = Date;
        Item.NotificationForce = Force;

        Items.Add(Item);
        return Item;
    }
    #endregion
}

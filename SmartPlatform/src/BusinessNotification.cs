/*
 * Holds a notification record whose two identifier keys are left out of JSON output, while
 * SaveDate is serialized and marked Equal.
 */
using System;
using System.Text.Json.Serialization;

public class BusinessNotification : BaseNotification
{
    #region Span Properties"
    
    [JsonIgnore]
    public int BusinessNotificationUserId { get; set; }
    
    [JsonIgnore]
    public int BusinessNotificationServerId { get; set; }
    
    [Equal]
    public DateTime SaveDate { get; set; }

    #endregion

    #region Span Constructor"

    public BusinessNotification(JsonObject Base)
    {
        // A null Base skips Load, leaving every property at its default.
        if (Base != null)
        {
            Load(Base);
        }
    }

    #endregion
}

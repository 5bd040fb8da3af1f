/// <summary>
/// Six numbered notification kinds, starting at one with Alert.
/// </summary>
public enum NotificationType
{
    Alert = 1,
    Push = 2,
    Toast = 3,
    FullScreen = 4,
    Error = 5,
    Information = 6
}

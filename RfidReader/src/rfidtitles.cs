/// <summary>
/// The RFID plugin's own captions; User.Title turns each member's name into the current language's
/// word (the plugin's words come from its language/&lt;language&gt;.ini files).
/// </summary>
public enum RfidTitles
{
    Connect = 0,
    Disconnect = 1,
    Stop = 2,
    Scan = 3,
    Read = 4
}

/// <summary>
/// The RFID plugin's own messages, turned into words by User.Message like RfidTitles.
/// </summary>
public enum RfidMessages
{
    SuccessFindDevice = 0,
    ErrorFindDevice = 1,
    SuccessConnectDevice = 2,
    ErrorConnectDevice = 3,
    ConnectedDevice = 4,
    SuccessDisconnectDevice = 5,
    ErrorDisconnectDevice = 6,
    DisconnectedDevice = 7
}

/// <summary>
/// Four numbered setting origins, from Systemic at zero to Mandatory at three.
/// </summary>
public enum SettingSource
{
    Systemic = 0, Platform = 1, User = 2,
    Mandatory = 3
}

#pragma warning disable


 /// <summary>
 /// نوع تغییر
 /// </summary>
public enum ChangeType
{
    /// <summary>
    /// سر بگیری از دیگری
    /// </summary>
    Depended,
    /// <summary>
    /// False and True follow Depended and take 1 and 2.
    /// </summary>
    False,
    True
}

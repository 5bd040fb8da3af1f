/// <summary>
/// Copies the application code, name and title from a DetailList, leaving a field null when its key
/// yields null.
/// </summary>
public class ApplicationDetail
{
    public string ApplicationCode;
    public string ApplicationName;
    public string ApplicationTitle;
    public ApplicationDetail(DetailList Base)
    {
        if (Base["ApplicationCode"] != null)
        {
            ApplicationCode = Base["ApplicationCode"].ToString();
        }

        if (Base["ApplicationName"] != null)
        {
            ApplicationName = Base["ApplicationName"].ToString();
        }

        if (Base["ApplicationTitle"] != null)
        {
            ApplicationTitle = Base["ApplicationTitle"].ToString();
        }
    }
}

public partial class AppObject : AdvForm, IWebApp
{
}
public partial class WebObject : AdvForm, IWebApp
{
}

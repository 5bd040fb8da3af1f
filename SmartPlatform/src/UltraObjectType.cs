/// <summary>
/// Kind of an ultra object, read by name from its object type (Code.ToEnum); Page is 0 and the
/// default.
/// </summary>
public enum UltraObjectType
{
    Page,
    Advance,
    AppBase,
    AppForm,
    AppList,
    AppPage,
    AppProfile,
    Design,
    Filter,
    Form,
    FrameBase,
    FrameList,
    FramePage,
    Graphic,
    List,
    Profile,
    Send,
    ServiceBase,
    ServiceEnter,
    ServiceHtml,
    ServiceList,
    ServiceMaster,
    ServicePage,
    Transfer,
    AppTransfer
}

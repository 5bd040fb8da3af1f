/*
 * Names fourteen initialisation outcomes; None is zero, so an unset status reads as None rather
 * than any result.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum InitialStatus
    {
        None,

        Success,

        Warning,

        Error,
        Added,
        Available,
        Exception,
        False,
        NotAvailable,
        Ok,
        Successful,
        True,
        Update,
        ApplicationMenu,
    }
}

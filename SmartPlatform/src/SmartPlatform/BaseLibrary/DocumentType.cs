/*
 * Names five document categories, implicitly numbered zero through four in order.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DocumentType
    {
        Database,
        Object,
        Maintenance,
        Bussiness,
        Program
    }
}

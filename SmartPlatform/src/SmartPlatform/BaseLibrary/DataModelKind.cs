/*
 * Names four data model member kinds, numbered implicitly from zero in declaration order.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DataModelKind
    {
        Column,
        Index,
        Trigger,
        Field
    }
}

/*
 * Names ten function categories with implicit values; appending a member keeps existing numbers
 * unchanged.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum FunctionType
    {
        String,

        NumericMath,

        DateTime,

        Conversion,

        Media,

        Other,
        Code,
        Converter,
        Performing,
        Text,
    }
}

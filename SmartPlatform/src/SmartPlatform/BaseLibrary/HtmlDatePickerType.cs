/*
 * Names three date picker styles: Picker at zero, the default, then Range and Board.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HtmlDatePickerType
    {
        Picker,

        Range,

        Board
    }
}

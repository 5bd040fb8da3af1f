/*
 * Gives each kind of form input a fixed integer code, from a sub-detail marker through grids,
 * charts and tables.
 */
namespace Smartstudio.App_Code
{
    public enum InputType1s
    {
        /// <summary>
        /// SubDetail is the only negative member; Label, at zero, is what default(InputType1s)
        /// yields.
        /// </summary>
        SubDetail = -1,
        Label = 0,
        TextBox = 1,
        Select = 2,
        CheckBox = 3,
        Radio = 4,
        Textarea = 5,
        Form = 6,
        Button = 7,
        DateBox = 8,
        TimeBox = 9,
        Division = 10,
        Captcha = 11,
        Image = 12,
        Editor = 13,
        File = 14,
        Range = 15,
        Barcode = 16,
        Choice = 17,
        Location = 18,
        AutoComplete = 19,
        Custom = 20,
        Tree = 21,
        SelectTree = 22,
        SecurityCode = 23,
        CheckSum = 24,
        Grid = 25,
        Tab = 26,
        Chart = 27,
        Gauge = 28,
        Board = 29,
        Buttons = 30,
        Portlet = 31,
        Section = 32,
        Card = 33,
        Hidden = 34,
        /// <summary>
        /// Codes run without gaps from -1 to 35; casting any other int still compiles but yields an
        /// unnamed value.
        /// </summary>
        Table = 35,
    }
}

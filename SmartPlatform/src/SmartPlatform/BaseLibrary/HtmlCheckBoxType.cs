/*
 * Declares checkbox kinds as implicit values from 0, so toggledButton is 26.
 */
namespace SmartPlatform.BaseLibrary
{
    /// <summary>
    /// Normal is 0 and the default checkbox kind.
    /// </summary>
    public enum HtmlCheckBoxType
    {
        Normal,

        NoTitle,

        Switch,

        Triple,

        Icon,
        /// <summary>
        /// CheckBox, Checkbox and checkbox differ only in case but are separate members, values 5,
        /// 7 and 23.
        /// </summary>
        CheckBox,
        CheckBoxReadOnly,
        Checkbox,
        Disable,
        Disabled,
        Edit,
        Full,
        Image,
        OnOff,
        OptionCombo,
        Readonly,
        Send,
        Single_Box,
        Square,
        Swicth,
        Text,
        Toggle,
        Toogle,
        checkbox,
        onoff,
        text,
        toggledButton
    }
}

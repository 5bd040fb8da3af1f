/*
 * Names sixteen input modes explicitly numbered one to sixteen, with None at one, so the zero
 * default matches no member.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum InputMode
    {
        None = 1,

        Editable = 2,

        Changeable = 3,
        Add = 4,
        Edit = 5,
        FixData = 6,
        Grid = 7,
        Manegement = 8,
        Part = 9,
        Read = 10,
        ReadOnly = 11,
        ReadWrite = 12,
        Updatable = 13,
        Update = 14,
        View = 15,
        ViewOnly = 16
    }
}

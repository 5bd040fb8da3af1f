/*
 * Names eight form modes with explicit values zero to seven; View is zero and so the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum FormMode
    {
        View = 0,

        New = 1,

        Edit = 2,

        Delete = 3,

        Print = 4,

        Develop = 5,
        None = 6,
        Preview = 7
    }
}

/*
 * Names three log modes, explicitly numbered zero to two; SaveSend is the default.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum LogMode
    {
        SaveSend = 0,
        Save = 1,
        NoSave = 2
    }
}

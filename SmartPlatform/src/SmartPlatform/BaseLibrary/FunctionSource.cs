/*
 * Names three places a function can come from, numbered zero to two.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum FunctionSource
    {
        Platform,

        Plugin,

        Database
    }
}

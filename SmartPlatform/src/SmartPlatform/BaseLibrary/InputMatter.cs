/*
 * Names three input kinds with explicit values one to three; zero matches no member.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum InputMatter
    {
        Data = 1,

        Calculator = 2,

        SecurityCode = 3
    }
}

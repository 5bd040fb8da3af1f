/*
 * Declares AcceptSever, a delegate type that takes no arguments and returns nothing.
 */
namespace SmartPlatform.BaseScript
{
    public delegate void AcceptSever();
}

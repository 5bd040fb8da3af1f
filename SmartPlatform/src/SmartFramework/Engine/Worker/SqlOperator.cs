/*
 * One member, GreaterThanEqual, at 0, which is also the default value.
 */
namespace SmartFramework.Engine.Worker
{
    public enum SqlOperator
    {
        GreaterThanEqual = 0
    }
}

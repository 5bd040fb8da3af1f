/*
 * Names four hashing levels over int, explicitly numbered from Auto at zero to High at three.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum HashingOption : int
    {
        Auto = 0,
        Base = 1,
        Normal = 2,
        High = 3
    }
}

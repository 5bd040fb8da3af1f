/*
 * Fifteen names, each starting with an underscore, carry fixed codes 0 to 14 in declaration order,
 * with _ActType at zero as the default.
 */
namespace SmartFramework.Engine.FuncHelps
{
    public enum SystemKey
    {
        _ActType = 0,
        _Rndval = 1,
        _Element = 2,
        _Root = 3,
        _Target = 4,
        _Browser = 5,
        _Version = 6,
        _Level = 7,
        _Width = 8,
        _Height = 9,
        _Referer = 10,
        _Url = 11,
        _History = 12,
        _State = 13,
        _Loading = 14
    }
}

/*
 * Four codes, 0 to 3; Platform, at zero, is the default.
 */
using System.Runtime.CompilerServices;

namespace SmartFramework.Engine.SmartPlatform
{
    public enum UltraDataSource
    {
        Platform = 0,
        Repository = 1,
        DataSet = 2,
        DataBase = 3,
    }
}

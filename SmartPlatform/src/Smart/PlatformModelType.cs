/*
 * Levels of platform model, from Application (0) to Log.
 */
using System;

namespace Smart;

public enum PlatformModelType
{
    Application,
    Business,
    Program,
    Object,
    User,
    Log
}

/*
 * Five naming choices with no explicit numbers, so values run from Random at zero.
 */
using System;

public enum FileNaming
{
    Random,
    Time,
    Original,
    Unique,
    CreateFunction
}

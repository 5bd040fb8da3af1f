/*
 * Numbers the kinds of task, from None at zero through Program at eight.
 */
using System;
#pragma warning disable

/// <summary>
/// نوع وظیفه
/// </summary>
public enum TaskType
{
    None = 0,
    Application = 1,
    Business = 2,
    Platform = 3,
    Plugin = 4,
    Static = 5,
    DataBase = 6,
    Object = 7,
    Program = 8,
}

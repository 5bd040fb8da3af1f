/*
 * Defines a delegate taking a CalendarType and a DateTime and returning a string.
 */
using System;

namespace SmartPlatform.BaseLibrary
{
    public delegate string DateAction(CalendarType Type, DateTime Date);
}

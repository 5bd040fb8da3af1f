/*
 * Lists twenty-five date part format tokens from dw at zero to q at twenty-four; values are
 * implicit, so reordering or inserting a member changes every later number.
 */
namespace SmartPlatform.BaseLibrary
{
    public enum DateFormat
    {
        dw,
        wy,
        dy,
        dddd,
        ddd,
        dd,
        d,
        day,
        yyyy,
        year,
        yy,
        y,
        week3,
        week,
        ww,
        w,
        mmmm,
        mmm,
        mm,
        month3,
        month,
        m,
        quarter,
        qq,
        q,
    }
}

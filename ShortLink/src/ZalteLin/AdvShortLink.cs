/*
 * Carries one short link row between the database, the forms and the handlers, either filled from
 * a JsonList through Load or set field by field.
 */
using System;
using SmartPlatform;

namespace ZalteLin;

class AdvShortLink : Disposable
{
    public int BusinessShortLinkId { get; set; }
    public int BusinessId { get; set; }
    public int UserId { get; set; }
    public string? LinkCode { get; set; }
    public string? LinkUrl { get; set; }
    public string? LinkTitle { get; set; }
    public DateTime LinkCreate { get; set; }
    public DateTime LinkExpire { get; set; }
    public int LinkVisit { get; set; }
    public DateTime LinkLastVisit { get; set; }

    public AdvShortLink()
    {
    }

    public AdvShortLink(JsonList? Base)
    {
        // A null source leaves every field at its default, so BusinessShortLinkId stays 0 and a
        // later save inserts.
        if(Base != null)
        {
            this.Load(Base);
        }
    }
}

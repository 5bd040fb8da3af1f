/*
 * Carries a flat set of nullable page-start settings: tag switches as bool?, text fields as
 * string?, and two numeric ids, all readable and writable after construction.
 */
namespace SmartPlatform.Common.Repository.Application.ApplicationCompareDto
{
    /// <summary>
    /// As a record, its equality and hash code cover every property listed here, so a new property
    /// joins comparisons automatically; changing a property after an instance is stored as a
    /// dictionary key or set element breaks later lookups.
    /// </summary>
    public record ApplicationBeginDto
    {
        public string? BeginCode { get; set; }
        public int? ApplicationBeginId { get; set; }
        /// <summary>
        /// Each bool? has three states, true, false and null, and under record equality null
        /// matches only null.
        /// </summary>
        public bool? LanguageActive { get; set; }
        public string? Language { get; set; }
        public bool? IsViewPortTag { get; set; }
        public bool? IsCompatibleEdge { get; set; }
        public bool? IsBaseTag { get; set; }
        public bool? IsCanonicalTag { get; set; }
        public bool? IsShortLinkTag { get; set; }
        public bool? IsKeywordTag { get; set; }
        public bool? IsLanguageTag { get; set; }
        public bool? IsRssTag { get; set; }
        public bool? IsCompatibleHTML5 { get; set; }
        public bool? IsSearchTag { get; set; }
        public bool? IsShowOtherLanguage { get; set; }
        public bool? IsOpenGraphTag { get; set; }
        public bool? IsTwitterTag { get; set; }
        public int? BeginProgram { get; set; }
        public string? BeginThemes { get; set; }
        public string? BeginName { get; set; }
        public string? BeginTitle { get; set; }
        public string? BeginPage { get; set; }
        public string? BeginDescription { get; set; }
        public string? BeginKeywords { get; set; }
        public string? BeginRobots { get; set; }
        public string? BeginGenerator { get; set; }
        public string? BeginStatistics { get; set; }
        public string? BeginEditor { get; set; }
        public string? BeginAccess { get; set; }
        public string? Status { get; set; }
        public bool? SmartKeyword { get; set; }
        public bool? SmartDescription { get; set; }
    }
}

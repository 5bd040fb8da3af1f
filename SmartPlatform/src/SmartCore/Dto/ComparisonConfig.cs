/*
 * Holds the comparison options and their defaults; CompareLogic creates one per instance and reads
 * its MembersToIgnore.
 */
using System.Collections.Generic;

namespace SmartCore.Dto;

public class ComparisonConfig
{
    public string ActualName { get; set; } = "BaseValue";
    public string ExpectedName { get; set; } = "DescValue";
    /// <summary>
    /// Entries must equal the property name exactly, because the check is a List.Contains on the
    /// name.
    /// </summary>
    public List<string> MembersToIgnore { get; set; } = new List<string>();
    public bool CaseSensitive { get; set; }
    public bool IgnoreMissingFields { get; set; }
    public bool IgnoreMissingProperties { get; set; }
    public bool Caching { get; set; } = true;
    public bool AutoClearCache { get; set; } = true;
    public bool CompareChildren { get; set; } = true;
    public int MaxDifferences { get; set; } = int.MaxValue;
}

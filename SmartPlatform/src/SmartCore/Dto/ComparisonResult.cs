/*
 * Holds the outcome of one comparison. DifferencesString renders each difference as "Name: x vs
 * y", one per line, and is empty when there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartCore.Dto;

public class ComparisonResult
{
    public bool AreEqual { get; set; }

    public string DifferencesString
    {
        get
        {
            return string.Join(Environment.NewLine, Differences.Select(d => $"{d.PropertyName}: {d.Object1Value} vs {d.Object2Value}"));
        }
    }

    public List<Difference> Differences { get; set; } = new List<Difference>();
}

/*
 * Compares two objects property by property through reflection, pairing public properties by name
 * and recording each mismatch as a Difference in a new ComparisonResult. Each result is also
 * appended to a private list that keeps growing until ClearCache empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartCore.Dto;

public class CompareLogic
{
    public ComparisonConfig Config { get; set; }
    private List<ComparisonResult> Cache { get; set; } = new List<ComparisonResult>();

    public CompareLogic()
    {
        Config = new ComparisonConfig();
    }

    public ComparisonResult Compare(object? baseObject, object? descObject)
    {
        if (baseObject == null || descObject == null)
        {
            throw new ArgumentNullException("Both objects must be non-null for comparison.");
        }

        var comparisonResult = new ComparisonResult
        {
            AreEqual = true,
            Differences = new List<Difference>()
        };

        var baseProperties = baseObject.GetType().GetProperties();
        var descProperties = descObject.GetType().GetProperties();

        foreach (var baseProperty in baseProperties)
        {
            // Names are matched with ordinal ==, so letter case must agree. Properties found only
            // on the second object are never visited, and those found only on the first are
            // skipped.
            var descProperty = descProperties.FirstOrDefault(p => p.Name == baseProperty.Name);
            if (descProperty == null || Config.MembersToIgnore.Contains(baseProperty.Name))
            {
                continue;
            }

            var baseValue = baseProperty.GetValue(baseObject);
            var descValue = descProperty.GetValue(descObject);

            // Static Equals treats two nulls as equal and otherwise calls baseValue.Equals. A
            // class without an override, such as a List, therefore differs whenever the two
            // instances differ, even if their contents match.
            if (!Equals(baseValue, descValue))
            {
                comparisonResult.AreEqual = false;
                comparisonResult.Differences.Add(new Difference
                {
                    PropertyName = baseProperty.Name,
                    Object1Value = baseValue?.ToString() ?? "null",
                    Object2Value = descValue?.ToString() ?? "null",
                    ParentPropertyName = baseObject.GetType().Name,
                    ParentObject1 = baseObject,
                    ParentObject2 = descObject
                });
            }
        }

        // The cached result is the same instance that is returned, so later edits by the caller
        // show up in the cache too.
        Cache.Add(comparisonResult);
        return comparisonResult;
    }

    public void ClearCache()
    {
        Cache.Clear();
    }
}

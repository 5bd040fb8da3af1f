/*
 * Declares the GROUP BY tag and the attribute that matches it. Both classes return the same three
 * constants, so changing a constant updates the tag and its matcher together.
 */
namespace Parser
{
  [
  TagType(cTagName),
  MatchGroupByTag
  ]
  internal class GroupByTag : SimpleTwoWordTag
  {
    /// <summary>
    /// The name uses an underscore, while the two words are given separately as FirstWord and
    /// SecondWord.
    /// </summary>
    public const string cTagName = "GROUP_BY";
    public const string cTagFirstPart = "GROUP";
    public const string cTagSecondPart = "BY";

    protected override string Name
    { get { return GroupByTag.cTagName; } }
    protected override string FirstWord
    { get { return GroupByTag.cTagFirstPart; } }
    protected override string SecondWord
    { get { return GroupByTag.cTagSecondPart; } }
  }

  internal class MatchGroupByTagAttribute : MatchSimpleTwoWordTagAttribute
  {
    protected override string Name
    { get { return GroupByTag.cTagName; } }
    protected override string FirstWord
    { get { return GroupByTag.cTagFirstPart; } }
    protected override string SecondWord
    { get { return GroupByTag.cTagSecondPart; } }
  }
}

/*
 * Declares the ORDER BY tag and the attribute that matches it. Both classes return the same three
 * constants, so changing a constant updates the tag and its matcher together.
 */
namespace Parser
{
  [
  TagType(cTagName),
  MatchOrderByTag
  ]
  internal class OrderByTag : SimpleTwoWordTag
  {
    /// <summary>
    /// The name uses an underscore, while the two words are given separately as FirstWord and
    /// SecondWord.
    /// </summary>
    public const string cTagName = "ORDER_BY";
    public const string cTagFirstPart = "ORDER";
    public const string cTagSecondPart = "BY";

    protected override string Name
    { get { return OrderByTag.cTagName; } }
    protected override string FirstWord
    { get { return OrderByTag.cTagFirstPart; } }
    protected override string SecondWord
    { get { return OrderByTag.cTagSecondPart; } }
  }

  internal class MatchOrderByTagAttribute : MatchSimpleTwoWordTagAttribute
  {
    protected override string Name
    { get { return OrderByTag.cTagName; } }
    protected override string FirstWord
    { get { return OrderByTag.cTagFirstPart; } }
    protected override string SecondWord
    { get { return OrderByTag.cTagSecondPart; } }
  }
}

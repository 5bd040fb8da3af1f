/*
 * Declares the FOR UPDATE tag and the attribute that matches it. Both classes return the same
 * constants, so the tag name and the two words stay identical in the tag type and in its matcher.
 */
namespace Parser
{
  [
  TagType(cTagName),
  MatchForUpdateTag
  ]
  internal class ForUpdateTag : SimpleTwoWordTag
  {
    /// <summary>
    /// The name joins both words with an underscore; the words themselves are given separately
    /// below.
    /// </summary>
    public const string cTagName = "FOR_UPDATE";
    public const string cTagFirstPart = "FOR";
    public const string cTagSecondPart = "UPDATE";

    protected override string Name
    { get { return ForUpdateTag.cTagName; } }
    protected override string FirstWord
    { get { return ForUpdateTag.cTagFirstPart; } }
    protected override string SecondWord
    { get { return ForUpdateTag.cTagSecondPart; } }
  }

  internal class MatchForUpdateTagAttribute : MatchSimpleTwoWordTagAttribute
  {
    protected override string Name
    { get { return ForUpdateTag.cTagName; } }
    protected override string FirstWord
    { get { return ForUpdateTag.cTagFirstPart; } }
    protected override string SecondWord
    { get { return ForUpdateTag.cTagSecondPart; } }
  }
}

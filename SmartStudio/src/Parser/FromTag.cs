/*
 * Declares the one-word FROM tag; its match attribute reads FromTag.cTagName, so tag and matcher
 * share one name.
 */
namespace Parser
{
  [
  TagType(cTagName),
  MatchFromTag
  ]
  internal class FromTag : SimpleOneWordTag
  {
    public const string cTagName = "FROM";

    protected override string Name
    { get { return FromTag.cTagName; } }
  }

  internal class MatchFromTagAttribute : MatchSimpleOneWordTagAttribute
  {
    protected override string Name
    { get { return FromTag.cTagName; } }
  }
}

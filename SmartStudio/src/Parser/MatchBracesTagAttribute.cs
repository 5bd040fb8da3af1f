/*
 * Reports a match whenever BracesTag.MatchStartStatic returns a non-negative result.
 */
namespace Parser
{
  internal class MatchBracesTagAttribute : MatchTagAttributeBase
  {
    public override bool Match(string sql, int position)
    {
      return BracesTag.MatchStartStatic(sql, position) >= 0;
    }
  }
}

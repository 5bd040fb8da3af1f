/*
 * Chooses between two stored results by testing a condition string, and builds a condition
 * descriptor from the tagged text of an item's OnCondition event. Draw tests Condition with
 * ConditionCompiler.Parser, then expands the chosen result's text with ShortCodes.Compile. The
 * static Compile pulls tagged sections out of the event text and expands most of them with
 * UltraCompiler. Dispose releases both stored results.
 */
namespace SmartPlatform
{
    public class UltraCondition : Disposable
    {
        public ActionResult TrueValue { get; set; }
        public ActionResult FalseValue { get; set; }
        public string Condition = "";

        public UltraCondition(string condition)
        {
            Condition = condition;
        }

        /// <summary>
        /// TrueValue and FalseValue must be set before this is called. Only the branch that Parser
        /// picks is turned into text with ToString and compiled, so a null value on the branch not
        /// taken does no harm.
        /// </summary>
        public ActionResult Draw(AdvUser User, RunOption RunOption, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            if (ConditionCompiler.Parser(User, RunOption, Condition, DataRow, BaseDetail))
            {
                return new ActionResult(ShortCodes.Compile(User, RunOption, TrueValue.ToString(), DataRow, BaseDetail));
            }
            else
            {
                return new ActionResult(ShortCodes.Compile(User, RunOption, FalseValue.ToString(), DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Returns null in two cases: the item has no OnCondition event, or the event text holds no
        /// [CONDITION] block.
        /// </summary>
        public static AdvObjectCondition Compile(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            AdvObjectEvent Behavior = Item.GetEvent(ItemEvent.OnCondition);

            if (Behavior != null)
            {
                string Block = Code.GetTagBetween(Behavior.ToString(), "[CONDITION]", "[/CONDITION]", 0);

                if (!string.IsNullOrEmpty(Block))
                {
                    // Each section is compiled only when it is non-empty, so an absent tag passes
                    // into the descriptor as returned by GetTagBetween.
                    string SnippetSource = Code.GetTagBetween(Block, "[QUERY]", "[/QUERY]", 0);

                    if (!string.IsNullOrEmpty(SnippetSource))
                    {
                        SnippetSource = UltraCompiler.Compile(User, RunOption, SnippetSource, DataRow, BaseDetail, 0, false).ToString();
                    }

                    string Token = Code.GetTagBetween(Block, "[URL]", "[/URL]", 0);

                    if (!string.IsNullOrEmpty(Token))
                    {
                        Token = UltraCompiler.Compile(User, RunOption, Token, DataRow, BaseDetail, 0, false).ToString();
                    }

                    string Title = Code.GetTagBetween(Block, "[TITLE]", "[/TITLE]", 0);

                    if (!string.IsNullOrEmpty(Title))
                    {
                        Title = UltraCompiler.Compile(User, RunOption, Title, DataRow, BaseDetail, 0, false).ToString();
                    }

                    string Value = Code.GetTagBetween(Block, "[VALUE]", "[/VALUE]", 0);

                    if (!string.IsNullOrEmpty(Value))
                    {
                        Value = UltraCompiler.Compile(User, RunOption, Value, DataRow, BaseDetail, 0, false).ToString();
                    }

                    // The operation text goes into the descriptor raw; it is the only section not
                    // run through UltraCompiler.
                    string EventType = Code.GetTagBetween(Block, "[OPERATION]", "[/OPERATION]", 0);

                    return new AdvObjectCondition(Item, SnippetSource, Token, Title, Value, EventType);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
        protected override void Dispose(bool disposing)
        {
            // The disposed flag keeps repeated calls from disposing the values again, but
            // base.Dispose still runs on every call.
            if (!disposed)
            {
                if (disposing)
                {
                    if (TrueValue != null)
                    {
                        TrueValue.Dispose();
                        // Clearing the reference means a later Draw that reaches this branch
                        // throws.
                        TrueValue = null;
                    }

                    if (FalseValue != null)
                    {
                        FalseValue.Dispose();
                        FalseValue = null;
                    }
                }

                disposed = true;
            }

            base.Dispose(true);
        }
    }
}

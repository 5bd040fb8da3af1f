/*
 * Helpers that turn database results and script-call arguments into FunctionResult values and
 * plain strings for the registered script functions. ToResult and Result build FunctionResult
 * objects, and Result also marks the run as failed for any non-OK type. ParserFunction splits
 * action text into a JsonList tree of named calls and bare arguments, recursing into nested
 * parentheses. GetParam, GetItem and GetValue read argument Index of a parsed Detail list, strip
 * one pair of matching quotes, and then resolve the text through ShortCodes or
 * RunOption.SelectDetail.
 */
using System;

public static class FunctionBase
{
	public static FunctionResult ToResult(AdvUser User, RunOption RunOption, SqlResult result)
	{
		// Admin-group users get the result's Note appended after the translated message; other
		// users see only the message.
		if (User.IsAdminGroup)
			return new FunctionResult(result.ResultType, User.Message(Code.Message(result.ResultType)) + " " + result.Note.ToString());
		else
			return new FunctionResult(result.ResultType, User.Message(Code.Message(result.ResultType)));

	}
	public static FunctionResult Result(AdvUser User, RunOption RunOption, ResultType ResultType, string Text)
	{
		// Any non-OK type sets RunStatus to Error so later steps can see the failure; an OK result
		// leaves RunStatus as it was.
		if (ResultType != ResultType.OK)
			RunOption.RunStatus = RunStatus.Error;
		return new FunctionResult(ResultType, Text);
	}
	/// <summary>
	/// Parse function calls from action text
	/// </summary>
	/// <param name="Action">Action Code</param>
	/// <returns></returns>
	private static JsonList ParserFunction(string Action)
	{
		JsonList result = new JsonArray();
		int i = 0;
		// Text without both '(' and ')' returns the empty list.
		if (Action.Contains("(") && Action.Contains(")"))
		{
			// Each pass consumes a leading piece of Action; the MaxActionRun cap also ends the
			// loop when a pass consumes nothing, for example when no matching ')' is found.
			for (; !string.IsNullOrEmpty(Action) && (i < Application.MaxActionRun); i++)
			{
				if (Action.Contains("("))
				{
					// A comma before the first '(' means a plain argument comes first, e.g.
					// "a,f(b)" appends "a" and continues with "f(b)".
					if (Action.Contains(",") && (Action.IndexOf(",") < Action.IndexOf("(")))
					{
						string[] Items = Action.Substring(0, Action.IndexOf(",")).Split(',');
						for (int j = 0; j < Items.Length; j++)
							result.Append("", Items[j]);
						Action = Action.Substring(Action.IndexOf(",") + 1);
					}
					else if (Action.Contains("[") && Action.Contains("]") && (Action.IndexOf("[") < Action.IndexOf("(")))
					{
						// A bracketed shortcode before the first '(' is kept whole, brackets
						// included, as an unnamed item ending at its matching ']'.
						int k = 0;
						int kEnd;
						Code.GetTagBetween(Action, '[', ']', k, out kEnd);
						string item = Action.Substring(0, kEnd + 1);
						Action = Action.Substring(kEnd + 1);
						string name = "";
						result.Append(name, item);
					}
					else
					{
						int i1 = 0;
						int i1End;
						// Takes one call up to its matching ')', e.g. "f(a,b),g()" gives item
						// "f(a,b)" and leaves "g()" once the separating comma is dropped.
						Code.GetTagBetween(Action, '(', ')', i1, out i1End);
						if (i1End != -1)
						{
							string item = Action.Substring(0, i1End + 1);
							Action = Action.Substring(i1End + 1);
							if ((Action != "") && (Action.Substring(0, 1) == ","))
								Action = Action.Substring(1);
							string name = item.Substring(0, item.IndexOf('('));
							i1 = 0;
							int i2End;
							string subText = Code.GetTagBetween(item, '(', ')', i1, out i2End);
							if (i2End != -1)
							{
								JsonItem Detail = result.Append(name, subText);
								// The full call text is kept in the _Title attribute, the name is
								// the text before '(' and the value is the text between the
								// parentheses.
								Detail.AddAttribute("_Title", item);
								Detail.Items = new JsonArray();
								// Arguments that contain calls are parsed recursively; otherwise
								// they are split on commas, so "f(a,b)" gets unnamed children "a"
								// and "b".
								if (subText.Contains("(") && subText.Contains(")"))
									Detail.Items = ParserFunction(subText);
								else if (!string.IsNullOrEmpty(subText))
								{
									string[] Items = subText.Split(',');
									for (int j = 0; j < Items.Length; j++)
										Detail.Items.Append("", Items[j]);
								}
							}
						}
					}
				}
				else
				{
					// With no '(' left, the remaining text is split on commas into unnamed items
					// and the loop ends.
					string[] Items = Action.Split(',');
					for (int j = 0; j < Items.Length; j++)
						result.Append("", Items[j]);
					Action = "";
				}

			}
		}
		return result;
	}

	public static string GetParam(JsonList Detail, int Index, string DefaultValue = "")
	{
		// A null entry uses DefaultValue; one surrounding pair of single or double quotes is
		// removed, so "'abc'" becomes "abc", while a lone quote character is kept.
		string Param = (Detail[Index] == null ? DefaultValue : Detail[Index].ToString());
		if (Param.Length > 1 && Param.StartsWith('\'') && Param.EndsWith('\''))
			Param = Param.Substring(1, Param.Length - 2);
		else if (Param.Length > 1 && Param.StartsWith('"') && Param.EndsWith('"'))
			Param = Param.Substring(1, Param.Length - 2);
		return Param;
	}


	public static JsonItem GetItem(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow Data, JsonList BaseDetail, int Index, string DefaultValue = "")
	{
		// Fallback items are named by position, e.g. "Param2" for Index 2.
		string Name = "Param" + Index.ToString();
		if ((Detail != null) && (Detail[Index] != null))
		{
			string Param = Detail[Index].ToString();
			if (!string.IsNullOrEmpty(Param))
			{
				if (Param.Length > 1 && Param.StartsWith('\'') && Param.EndsWith('\''))
					Param = Param.Substring(1, Param.Length - 2);
				else if (Param.Length > 1 && Param.StartsWith('"') && Param.EndsWith('"'))
					Param = Param.Substring(1, Param.Length - 2);

				if (!string.IsNullOrEmpty(Param))
				{
					// Text with brackets is compiled as a shortcode and wrapped in a new item;
					// other text is looked up with SelectDetail, whose item is returned as it is,
					// and unmatched text becomes a new item holding the unquoted literal.
					if (Param.Contains('[') && Param.Contains(']'))
						Param = ShortCodes.Compile(User, RunOption, Param, Data, BaseDetail);
					else
					{
						JsonItem Item = RunOption.SelectDetail(Param, Data, BaseDetail);
						if (Item != null)
							return Item;
					}
				}
			}
			return new JsonItem(Name, Param);
		}
		else
			return new JsonItem(Name, DefaultValue);
	}

	public static string GetValue(AdvUser User, RunOption RunOption, JsonList Detail, AdvDataRow DataRow, JsonList BaseDetail, int Index, string DefaultValue = "")
	{
		// Resolution order: strip quotes, return empty text as is (so "''" gives ""), compile
		// bracketed shortcodes, run dotted text through CompileCode and fall back to the literal
		// on a non-OK result, else look the text up with SelectDetail and fall back to the
		// literal.
		if ((Detail != null) && (Detail[Index] != null))
		{
			string Param = Detail[Index].ToString();
			if (!string.IsNullOrEmpty(Param))
			{
				if (Param.Length > 1 && Param.StartsWith('\'') && Param.EndsWith('\''))
					Param = Param.Substring(1, Param.Length - 2);
				else if (Param.Length > 1 && Param.StartsWith('"') && Param.EndsWith('"'))
					Param = Param.Substring(1, Param.Length - 2);

				if (string.IsNullOrEmpty(Param))
					return Param;

				if (Param.Contains('[') && Param.Contains(']'))
					return ShortCodes.Compile(User, RunOption, Param, DataRow, BaseDetail);
				else if (Param.Contains('.'))
				{
					FunctionResult result = ShortCodes.CompileCode(User, RunOption, Param, DataRow, BaseDetail);
					if (result.ResultType == ResultType.OK)
						return result.ToString();
					else
						return Param;
				}
				else
				{
					JsonItem Item = RunOption.SelectDetail(Param, DataRow, BaseDetail);
					if (Item != null)
						return Item.ToString();
				}
			}
			return Param;

		}
		else
			return DefaultValue;
	}
}

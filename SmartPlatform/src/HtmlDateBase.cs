/*
 * Builds query filter conditions for date and plain form fields. GetValue settles one field's
 * value: the item's own value comes first, then a detail matched by name, then the item default.
 * For date fields it returns the value in the user's calendar and also gives a Gregorian copy for
 * the query. NormalCondition builds one comparison and RangeCondition builds a between or >= test.
 * Each returns null when its value (or its From value) is empty.
 */
using System;

using EllaRio;

public abstract class HtmlDateBase : ComponentElement {
	#region "Function"
	/// <summary>
	/// Returns the display value and sets GregorianValue, the form that the query expression uses.
	/// </summary>
	protected string GetValue(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, string Name, AdvDataRow DataRow, JsonList BaseDetail, out string GregorianValue) {
		string Value;
		if ((Item.Value != null) && (!Item.Value.IsNullOrEmpty())) {
			Value = Item.Value.ToString();
		} else {
			JsonItem Option = RunOption.SelectDetail(Name, DataRow, BaseDetail);
			if (Option != null) {
				if (!string.IsNullOrEmpty(Option.ToString())) {
					if (Code.IsDateTime(Item.FieldType)) {
						// A detail marked with _CalendarType is parsed as Gregorian, and any other
						// detail in the user's calendar. Both are rewritten as Gregorian text.
						// When parsing fails, a marked detail becomes empty, while an unmarked one
						// keeps its raw text.
						if (!string.IsNullOrEmpty(Option.Attribute("_CalendarType"))) {
							DateTime ParseDate = AdvDate.StringToDate(User, RunOption, CalendarType.Gregorian, Option.ToString(), out ActionMessage Message);
							if (Message.ResultType == ResultType.Successful) {
								Value = AdvDate.ToString(User.Zone, CalendarType.Gregorian, ParseDate, Item.FieldType == FieldType.DateTime);
							} else {
								Value = string.Empty;
							}
						} else {
							DateTime ParseDate = AdvDate.StringToDate(User, RunOption, User.CalendarType(RunOption), Option.ToString(), out ActionMessage Message);
							if (Message.ResultType == ResultType.Successful) {
								Value = AdvDate.ToString(User.Zone, CalendarType.Gregorian, ParseDate, Item.FieldType == FieldType.DateTime);
							} else {
								Value = Option.ToString();
							}
						}
					} else {
						Value = Option.ToString();
					}
				} else {
					Value = string.Empty;
				}
			} else {
				Value = Item.ItemDefault;
			}
		}
		// Short codes are compiled only for a non-empty value on a compiled item.
		if ((!string.IsNullOrEmpty(Value)) && Item.ItemIsCompiled) {
			Value = ShortCodes.Compile(User, RunOption, Value, DataRow, BaseDetail);
		}
		// For a field that is not a date, both outputs end up as the same string.
		GregorianValue = Value;
		if (!string.IsNullOrEmpty(Value)) {
			// An exception thrown while converting is swallowed, and the values reached so far are
			// returned.
			try {
				if (Code.IsDateTime(Item.FieldType)) {
					DateTime ParseDate;
					// Date text that TryParse rejects gives an empty Value, so both condition
					// builders return null for it.
					if ((!string.IsNullOrEmpty(Value)) && DateTime.TryParse(Value, out ParseDate)) {
						// The Gregorian copy is written with the time flag off, while Value keeps
						// the time for DateTime fields.
						GregorianValue = AdvDate.ToString(User.Zone, CalendarType.Gregorian, ParseDate, false);
						Value = AdvDate.ToString(User.Zone, User.CalendarType(RunOption), ParseDate, Item.FieldType == FieldType.DateTime);
					} else {
						Value = string.Empty;
					}
				}
			} catch (Exception) {
			}
		}
		return Value;
	}

	public AdvObjectCondition NormalCondition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
		string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
		string Value = GetValue(User, RunOption, Item, DrawOption, Name, DataRow, BaseDetail, out string GregorianValue);
		if (!string.IsNullOrEmpty(Value)) {
			string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
			string Intention = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
			string Expression = "";
			string Condition = "=";
			if (Item.CheckAttribute(ItemAttribute.Condition)) {
				Condition = Item.GetAttribute(ItemAttribute.Condition);
			}
			if (Code.IsDateTime(Item.FieldType)) {
				// The Gregorian value is stored only if the field name is absent. The
				// _CalendarType mark makes a later GetValue read it back as Gregorian.
				if (BaseDetail[FieldName] == null) {
					JsonItem ItemDate = BaseDetail.Add(FieldName, GregorianValue);
					ItemDate.AddAttribute("_CalendarType", CalendarType.Gregorian.ToString());
					ItemDate.FieldType = Item.FieldType;
				}
				// Casting to date makes a Date field compare without its time part.
				if (Item.FieldType == FieldType.Date) {
					FieldName = "cast(" + FieldName + " as date)";
				}
				// The condition goes in with no spaces, so a "<=" attribute on field Price gives
				// "(Price<=" followed by the quoted value and ")".
				Expression = "(" + FieldName + Condition + Code.Quote(GregorianValue, "'") + ")";
			} else {
				Expression = "(" + FieldName + Condition + Code.Quote(Value, "'") + ")";
			}
			// The argument text and the caption use the display value, not the Gregorian one.
			return new AdvObjectCondition(Item, Expression, Name + "=" + Value, Intention + " " + Code.ConditionTitle(User, Condition) + " " + Value, Value, "and");
		}
		return null;
	}

	public AdvObjectCondition RangeCondition(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail) {
		string Name = Item.GetName(User, RunOption, DataRow, BaseDetail);
		// The detail names get a prefix, so Name "Total" reads "FromTotal" and "ToTotal".
		string Value = GetValue(User, RunOption, Item, DrawOption, "From" + Name, DataRow, BaseDetail, out string GregorianValue);
		string ToValue = GetValue(User, RunOption, Item, DrawOption, "To" + Name, DataRow, BaseDetail, out string GregorianToValue);
		// Only the From value is checked here, so a To value on its own yields no condition.
		if (!string.IsNullOrEmpty(Value)) {
		string FieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
		string Expression, Argument;
		string Operand = "";
		string Intention = Item.GetTitle(User, RunOption, DrawOption, DataRow, BaseDetail);
		if (Code.IsDateTime(Item.FieldType)) {
			if (Item.FieldType == FieldType.Date) {
				FieldName = "cast(" + FieldName + " as date)";
			}
			// With both bounds the test is an inclusive between, and with only From it is >=.
			if (!string.IsNullOrEmpty(ToValue)) {
				Expression = "(" + FieldName + " between " + Code.Quote(GregorianValue, "'") + " and " + Code.Quote(GregorianToValue, "'") + ")";
				Argument = "From" + Name + "=" + Value + "&To" + Name + "=" + ToValue;
				// The caption repeats the field title once for each bound.
				Intention = Intention + " " + Code.ConditionTitle(User, ">=") + " " + Value + " " + Intention + " " + Code.ConditionTitle(User, "<=") + " " + ToValue;
				return new AdvObjectCondition(Item, Expression, Argument, Intention, Operand, "and");
			} else {
				Expression = "(" + FieldName + " >= " + Code.Quote(GregorianValue, "'") + ")";
				Argument = "From" + Name + "=" + Value;
				return new AdvObjectCondition(Item, Expression, Argument, Intention + " " + Code.ConditionTitle(User, ">=") + Value, Operand, "and");
			}
		} else {
			if (!string.IsNullOrEmpty(ToValue)) {
				Expression = "(" + FieldName + " between " + Code.Quote(Value, "'") + " and " + Code.Quote(ToValue, "'") + ")";
				Argument = "From" + Name + "=" + Value + "&To" + Name + "=" + ToValue;
				return new AdvObjectCondition(Item, Expression, Argument, Intention, Operand, "and");
			} else {
				Expression = "(" + FieldName + " >= " + Code.Quote(Value, "'") + ")";
				Argument = "From" + Name + "=" + Value;
				return new AdvObjectCondition(Item, Expression, Argument, Intention + " " + Code.ConditionTitle(User, ">=") + Value, Operand, "and");
			}
		}
		}
		return null;
	}
	#endregion
}

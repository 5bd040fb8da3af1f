/*
 * Turns a named color palette into AdvData rows, one per color, with its position, a numeric title
 * and its HTML color string. A null, empty or unknown palette name falls back to Colors.Defualt().
 * On failure the error is logged and SqlResult is replaced with ErrorInConvert carrying the
 * exception message.
 */
using System.Collections.Generic;
public static class ColorHandler
{
    public static AdvData ToData(AdvUser User, RunOption RunOption, string ColorName)
    {
        var Data = new AdvData();
        // The empty array is only a starting value; both branches below reassign it.
        System.Drawing.Color[] ColorList = new System.Drawing.Color[0];
        if (!string.IsNullOrEmpty(ColorName) && Colors.List.ContainsKey(ColorName))
        {
            ColorList = Colors.List[ColorName];
        }
        else
        {
            ColorList = Colors.Defualt();
        }
        int index = 0;
        try
        {
            foreach (var SelectColor in ColorList)
            {
                var Item = new AdvDataRow();
                Item.Add("index", index);
                // Title is 2000 plus the position, so the third color (index 2) gets Title 2002.
                Item.Add("Title", 2000 + index);
                Item.Add("Value", Colors.ToHtml(SelectColor));
                Data.Table.Add(Item);
                index++;
            }
            Data.SqlResult.ResultType = ResultType.ListInfo;
        }
        catch (System.Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.Critical, ResultType.Failed, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            // Replaces the whole SqlResult, where the country and currency converters change only
            // ResultType; rows already added stay in the table.
            Data.SqlResult = new SqlResult(ResultType.ErrorInConvert, -1, ex.Message);
        }
        return Data;
    }
}

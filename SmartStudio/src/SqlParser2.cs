using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits a SQL script into the statements that the studio runs one by one. Parse cuts at the batch
/// separator (a line holding only GO); ParseByComment also cuts at each comment line ("-- ..."), so a
/// script written as commented blocks runs block by block. Comment lines and empty parts are dropped.
/// With nothing left, the result is empty and Message says so.
/// </summary>
public static class SqlParser2
{
    public static List<string> Parse(string Script, out ActionMessage Message)
    {
        return Split(Script, false, out Message);
    }

    public static List<string> ParseByComment(string Script, out ActionMessage Message)
    {
        return Split(Script, true, out Message);
    }

    private static List<string> Split(string Script, bool ByComment, out ActionMessage Message)
    {
        List<string> Result = new List<string>();
        StringBuilder Part = new StringBuilder();
        foreach (string Line in (Script ?? "").Replace("\r\n", "\n").Split('\n'))
        {
            string Text = Line.Trim();
            bool Comment = Text.StartsWith("--");
            if (string.Equals(Text, "GO", StringComparison.OrdinalIgnoreCase) || (ByComment && Comment))
            {
                AddPart(Result, Part);
                continue;
            }
            if (!Comment)
                Part.AppendLine(Line);
        }
        AddPart(Result, Part);
        Message = Result.Count == 0 ? new ActionMessage(ResultType.NoContent, Messages.NotFound, "No statement in the script") : new ActionMessage(ResultType.OK);
        return Result;
    }

    private static void AddPart(List<string> Result, StringBuilder Part)
    {
        string Statement = Part.ToString().Trim();
        if (Statement.Length > 0)
            Result.Add(Statement);
        Part.Clear();
    }
}

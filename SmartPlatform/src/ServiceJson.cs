/*
 * Wraps a raw service result string in the standard response envelope, choosing the layout by
 * WebServiceVersion: Version2 for that value and Version1 for any other. Both envelopes carry
 * Status, then Result or Message, then Version, the business and program ids when known, the
 * current date in the user's calendar, a CheckSum and an empty SecurityCode.
 * DetailCompiler.SaveToJson serializes the envelope as one object.
 */
using System;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;

public static class ServiceJson
{
    public static String ToJson(AdvUser User, RunOption RunOption, WebServiceVersion Version, String Result)
    {
        if (Version == WebServiceVersion.Version2)
        {
            return Version2(User, RunOption, Result);
        }
        else
            return Version1(User, RunOption, Result);
    }

    /// <summary>
    /// Success needs both an OK run status and a non-empty result. Otherwise the envelope reports
    /// Error, even when RunStatus is OK but the result is empty, and the message falls back to the
    /// user's ErrorEmptyResult text.
    /// </summary>
    public static String Version1(AdvUser User, RunOption RunOption, String Result)
    {
        using (JsonList Rest = new JsonArray())
        {
            if (RunOption.RunStatus == RunStatus.OK && !String.IsNullOrEmpty(Result))
            {
                Rest.Append("Status", "OK");
                Result = Result.Trim();
                // A JSON result is embedded as nested data rather than as a quoted string. Its
                // type is set to array when the trimmed text starts with [ and ends with ], and to
                // object otherwise.
                if (Code.CheckJson(Result))
                {
                    JsonItem Item1 = Rest.Append("Result", Result);
                    if (Result.StartsWith("[") && Result.EndsWith("]"))
                    {
                        Item1.Type = DataType.Arr;
                    }
                    else
                    {
                        Item1.Type = DataType.Obj;
                    }
                }
                else
                {
                    Rest.Append("Result", Result);
                }
            }
            else
            {
                Rest.Append("Status", ResultType.Error);
                // On error the Result is not trimmed, so bracket detection sees the raw text, and
                // leading or trailing spaces make an array count as an object.
                if (Result != null && Code.CheckJson(Result))
                {
                    JsonItem item = Rest.Append("Message", Result);
                    if (Result.StartsWith("[") && Result.EndsWith("]"))
                    {
                        item.Type = DataType.Arr;
                    }
                    else
                    {
                        item.Type = DataType.Obj;
                    }
                }
                else if (String.IsNullOrEmpty(Result))
                {
                    Rest.Append("Message", User.Message(Messages.ErrorEmptyResult));
                }
                else
                {
                    Rest.Append("Message", Result);
                }
            }

            Rest.Append("Version", "1.2", FieldType.Number1);

            if (User.Business(RunOption) != null)
            {
                Rest.Append("BusinessId", User.Business(RunOption).BusinessId, FieldType.Number1);
            }

            if (User.Program(RunOption) != null)
            {
                Rest.Append("ProgramId", User.Program(RunOption).ProgramId, FieldType.Number1);
            }

            Rest.Append("Date", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, false));
            // CheckSum is only the character count of Result: trimmed on success, untrimmed on
            // error, and 0 when Result is null. For example, a successful result of {"a":1} with
            // spaces around it gives 7.
            Rest.Append("CheckSum", (Result ?? String.Empty).Length.ToString(), FieldType.Number1);
            Rest.Append("SecurityCode", "");

            return DetailCompiler.SaveToJson(Rest, DataType.Obj);
        }
    }

    public static String Version2(AdvUser User, RunOption RunOption, String Result)
    {
        using (JsonList Rest = new JsonArray())
        {
            if (RunOption.RunStatus == RunStatus.OK && !String.IsNullOrEmpty(Result))
            {
                Rest.Append("Status", "OK");
                Result = Result.Trim();
                if (Code.CheckJson(Result))
                {
                    // Version2 differs from Version1 only here and in its version number. A JSON
                    // result is encrypted with Application.Hashing and sent as a text value
                    // instead of nested data, while a non-JSON result stays plain.
                    Rest.Append("Result", Application.Hashing.Encrypt(Result), FieldType.Text);
                }
                else
                {
                    Rest.Append("Result", Result);
                }
            }
            else
            {
                Rest.Append("Status", ResultType.Error);
                if (Result != null && Code.CheckJson(Result))
                {
                    JsonItem item = Rest.Append("Message", Result);
                    if (Result.StartsWith("[") && Result.EndsWith("]"))
                    {
                        item.Type = DataType.Arr;
                    }
                    else
                    {
                        item.Type = DataType.Obj;
                    }
                }
                else if (String.IsNullOrEmpty(Result))
                {
                    Rest.Append("Message", User.Message(Messages.ErrorEmptyResult));
                }
                else
                {
                    Rest.Append("Message", Result);
                }
            }

            Rest.Append("Version", "2.1", FieldType.Number1);

            if (User.Business(RunOption) != null)
            {
                Rest.Append("BusinessId", User.Business(RunOption).BusinessId, FieldType.Number1);
            }

            if (User.Program(RunOption) != null)
            {
                Rest.Append("ProgramId", User.Program(RunOption).ProgramId, FieldType.Number1);
            }

            Rest.Append("Date", AdvDate.ToString(User.Zone, User.CalendarType(RunOption), DateTime.Now, false));
            Rest.Append("CheckSum", (Result ?? String.Empty).Length.ToString(), FieldType.Number1);
            Rest.Append("SecurityCode", "");

            return DetailCompiler.SaveToJson(Rest, DataType.Obj);
        }
    }
}

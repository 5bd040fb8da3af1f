/// <summary>
/// Resolves container short codes from RunOption.Object, lowercasing the action so matching ignores
/// case. Most cases return one object field as text. The URL case depends on the object's platform
/// and on the draw option's container. A null object makes every action return InvalidShortCode,
/// and help gives a flat list of key names.
/// </summary>
internal static class ShortCodeContainer
{
    public static FunctionResult GetOption(AdvUser User, RunOption RunOption, string Action, JsonList ActionDetail, AdvDataRow DataRow, JsonList BaseDetail)
    {
        var AdvObject = RunOption.Object;
        if (AdvObject is not null)
        {
            switch (Action.ToLower())
            {
                case "help":
                    return ShowHelpOption(User);
                case "id":
                case "objectid":
                    return new FunctionResult(AdvObject.ObjectId.ToString());
                case "name":
                case "objectname":
                    return new FunctionResult(AdvObject.ObjectName);
                case "title":
                case "objecttitle":
                    return new FunctionResult(AdvObject.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail));
                case "url":
                case "objecturl":
                    {
                        // A WebFrame object that has a parent gets a platform URL rather than its
                        // own URL. It uses the container's item name as a path segment when a
                        // container is set, so a container item named shop gives
                        // DefaultPlatformUrl combined with "/shop/". Without a container it uses
                        // the platform root.
                        if (AdvObject.ObjectPlatform == ObjectPlatform.WebFrame && AdvObject.Parent is not null)
                        {
                            if (RunOption.DrawOption.Container is not null)
                            {
                                return new FunctionResult(UltraUrl.Combine(Application.DefaultPlatformUrl, $"/{RunOption.DrawOption.Container.ItemName}/"));
                            }
                            else
                            {
                                return new FunctionResult(UltraUrl.Combine(Application.DefaultPlatformUrl, "/"));
                            }
                        }
                        // Objects without a parent, and objects on other platforms, use the
                        // object's own URL, built from the run option.
                        return new FunctionResult(AdvObject.GetObjectUrl(RunOption, true));
                    }
                case "icon":
                case "objecticon":
                    return new FunctionResult(AdvObject.ObjectImg);
                case "code":
                case "objectcode":
                    return new FunctionResult(AdvObject.ObjectCode);
                default:
                    return new FunctionResult(ResultType.InvalidShortCode, Action);
            }
        }
        else
        {
            return new FunctionResult(ResultType.InvalidShortCode, Action);
        }
    }

    /// <summary>
    /// The help output is the key names appended one after another to a FunctionResult, not a
    /// compiled list view.
    /// </summary>
    private static FunctionResult ShowHelpOption(AdvUser User)
    {
        FunctionResult Result = new FunctionResult();
        Result.Append("id");
        Result.Append("objectid");
        Result.Append("name");
        Result.Append("objectname");
        Result.Append("title");
        Result.Append("objecttitle");
        Result.Append("url");
        Result.Append("objecturl");
        Result.Append("icon");
        Result.Append("objecticon");
        return Result;
    }
}

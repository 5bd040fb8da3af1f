


/// <summary>
/// Registers a hidden, high-security platform action that either switches the current user's
/// language or, when the action type is "select", renders a select element listing every language.
/// Initial must run before requests so the action exists. Requests enter through _Language, which
/// hands "select" to ShowLanguageSelect and otherwise applies the change and returns the default
/// page uncached.
/// </summary>
public  static class ShowLanguage
{
    public static void Initial()
    {
        ActionItem v=Application.Add("Platform.Language" , "Language" , new BaseRun(_Language) , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Platform, ActionType.Hidden}, SecurityType.High, ThemesType.UserThemes,"/platform/Language/","");
        v.ActTitle=new AdvObjectPart("language.Language");

        v.Parameters=new DetailList();
        // _Language reads this parameter to get the language to switch to.
        v.Parameters.Add("Language","",FieldType.nvarchar);

    }

    static ActionResult _Language(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {
        string ActionType=Code.GetActionType(User,RunOption,BaseDetail,"");

        // Any action type other than "select" falls through to the language change below.
        switch(ActionType)
        {
            case "select":

                return ShowLanguageSelect(User,RunOption,BaseDetail);

        }

        if(BaseDetail["Language"]!=null)
        {

            User.ChangeLanguage(RunOption,BaseDetail["Language"].ToString());
        }
        else
        {
            Application.Savelog(User,RunOption,LogType.Warning,ResultType.NotFindAction,"Language",User.Message(Messages.ErrorFindLanguage),"");
        }

        RunOption.Page.CacheType=CacheType.NoCache;

        return AdvThemes.DefaultPage(User,RunOption,BaseDetail);

    }

    static ActionResult ShowLanguageSelect(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {
        // SelectId defaults to "language", and Value defaults to the application's language name
        // unless the request supplies one.
        string SelectId=(BaseDetail["SelectId"]==null?"language":BaseDetail["SelectId"].ToString());
        string Value=Application.Language.Name;
        if(BaseDetail["Value"]!=null)Value=BaseDetail["Value"].ToString();
        using(AdvObjectItem Item=new AdvObjectItem(SelectId,ComponentType.Select))
        {
            Item.Data=Application.Languages.ToData(User,RunOption,LanguageChoise.All);
            Item.Value=new ActionResult(Value);
            // This is true whenever an EmptyOption entry is present, whatever its value.
            Item.AddAttribute(ItemAttribute.EmptyOption,BaseDetail["EmptyOption"]!=null);
            Item.AddAttribute(ItemAttribute.EmptyTitle,"");
            Item.AddAttribute(ItemAttribute.EmptyValue,"0");

            Item.AddAttribute(ItemAttribute.Title,"Title");
            Item.AddAttribute(ItemAttribute.Value,"Id");
            return ElementCompiler.Compile(User,RunOption,Item,RunOption.DrawOption,BaseDetail);
        }
    }
}

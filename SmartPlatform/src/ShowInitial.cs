
/*
 * Registers an admin action at /admin/initial/ and draws the current program's initial records as
 * a board of cards. Initial() adds the action through Application.Add, and the three-argument
 * Initial handler serves it. For a program id of zero, the handler passes the request on to the
 * platform's own initial page. Otherwise it reads the program's undeleted ProgramInitials rows and
 * shows a warning when there are none. When rows exist, it compiles a board whose card template is
 * bound to those rows.
 */
using System;


public  static class ShowInitial
{
    static string BaseUrl="/admin/initial/";
    public static void Initial()
    {
        ActionItem v;
        // The BaseRun delegate binds to the Initial overload that matches its signature, which is
        // the three-parameter handler below and not this parameterless method.
        v=Application.Add("Platform.Initial" , "Initial" , new BaseRun(Initial) , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform}, SecurityType.Base, ThemesType.AdminThemes, BaseUrl,"Initial.png");
        v.ActTitle=new AdvObjectPart("language.Initial");
    }


    public static  ActionResult Initial(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {
        int ProgramId=User.Program(RunOption).ProgramId;
        // A zero ProgramId skips the query and runs the platform-level initial action at
        // /admin/platform/initial/ with the same BaseDetail.
        if(ProgramId==0)
        {
            return Application.Run(User,RunOption,"/admin/platform/initial/",BaseDetail);

        }
        using(SqlOption RunSql=new SqlOption())
        {
            // ProgramId is an int, so it goes into the SQL text as a plain number, and rows marked
            // deleted are filtered out. Data is disposed when this block ends, so the board that
            // is bound to it has to be compiled inside the block.
            using (AdvData Data=User.Business(RunOption).Query().ExecSQL(User,RunOption,RunSql,"select * from ProgramInitials where (ProgramId="+ProgramId+")and(deleted=0)"))
            {
                if(Data.Empty())
                {

                    return UltraPage.ShowWarning(User,RunOption,"/admin/Initial/","Initial.png",Titles.Initial,Messages.ErrorEmptyData,
                                                 Suggestions.CallWithSupport,"","",null,BaseDetail);

                }


                using (AdvObjectItem objObject=new AdvObjectItem("Board",ComponentType.Board))
                {
                    objObject.Items=new AdvObjectItems();
                    objObject.Data=Data;

                    // The bracketed names, such as [UserId], [GroupName], [GroupTitle] and
                    // [ObjectName], are filled from the columns of Data's rows when the board is
                    // compiled.
                    AdvObjectItem item=objObject.Items.AddByDivision("Card",ComponentType.Card,"sp-c-2");
                    item.Name="[UserId]";
                    item.Image=new AdvObjectImage("/themes/base/Users/[GroupName]Group.png");
                    item.Title=new AdvObjectPart("[GroupTitle]");

                    item.Items=new AdvObjectItems();
                    item.Footer.Items=new AdvObjectItems();
                    AdvObjectItem Condition=item.Footer.Items.Add("Condition",ComponentType.Section);
                    Condition.AddAttribute(ItemAttribute.Type,HtmlSectionType.Condition.ToString());
                    // The section holds the expression not(bool(Hidden)). Its Title carries the
                    // true-state icon and the Visible button, and its Footer carries the
                    // false-state icon and the Hidden button.
                    Condition.Action=new ActionResult("not(bool(Hidden))");

                    Condition.Title.Items=new AdvObjectItems();
                    AdvObjectItem TrueIcon=Condition.Title.Items.Add("TrueIcon",ComponentType.Icon);
                    TrueIcon.Image=new AdvObjectImage("[BoolImage(true,20)]");

                    AdvObjectItem TrueButton=Condition.Title.Items.Add("TrueIcon",ComponentType.Button,HtmlButtonType.Ultra);
                    TrueButton.Class.Append("sp-btn-visible");
                    TrueButton.Title=new AdvObjectPart(User.Title(Titles.Visible));

                    // Both buttons post to the same save URL with Type=Hidden for the card's
                    // object and run in place through Ultra_Type.Run.
                    TrueButton.Action=User.CreateUrl(RunOption,"/admin/platform/object/save/?Type=Hidden&ObjectName=[ObjectName]");
                    TrueButton.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);



                    Condition.Footer.Items=new AdvObjectItems();
                    AdvObjectItem FalseIcon=Condition.Footer.Items.Add("FalseIcon",ComponentType.Icon);
                    FalseIcon.Image=new AdvObjectImage("[BoolImage(false,20)]");

                    AdvObjectItem FalseButton=Condition.Footer.Items.Add("FalseButton",ComponentType.Button,HtmlButtonType.Ultra);
                    FalseButton.Class.Append("sp-btn-hidden");
                    FalseButton.Title=new AdvObjectPart(User.Title(Titles.Hidden));
		
                    FalseButton.Action=new ActionResult("/admin/platform/object/save/?Type=Hidden&ObjectName=[ObjectName]");
                    FalseButton.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);



                    return ElementCompiler.Compile(User,RunOption,objObject,RunOption.DrawOption,BaseDetail);
                }

            }
        }
    }
}

/*
 * Manages which programs are linked to a user or group under the /admin/user/program/ path. Draw
 * resolves the target id from the request, gets an action from the path, and either renders the
 * program board or passes control to the save, default, reorder or reset handlers. ShowUserProgram
 * lists every active, visible, non-deleted program and marks the ones linked to the target through
 * UserPrograms rows. The board's icons call back into Draw with save, uporder and downorder
 * actions. The handlers change UserPrograms or the Users row using SQL built from request values,
 * and answer with notices, often followed by a reloaded page or a rebuilt board.
 */
using Google.Authenticator;
using Microsoft.AspNetCore.Http;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;

public static class UserProgram
{
  /// <summary>
  /// Target of the toolbar's Back link, the user pages under /admin/user/.
  /// </summary>
  private static string BaseUrl = "/admin/user/";
  /// <summary>
  /// نمایش صفحه مدیریت بستر کاربری
  /// </summary>
  /// <param name="User"></param>
  /// <param name="RunOption"></param>
  /// <param name="BaseDetail"></param>
  /// <returns></returns>
  public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    // The id is read from UserId and then replaced by GroupId when both are present, so for a
    // group request the save, default and reset handlers receive the group's id as UserId.
    string UserId = "";
    if (BaseDetail["UserId"] != null)
    {
      //کد کاربر جاری
      UserId = BaseDetail["UserId"].ToString();
    }
    if (BaseDetail["GroupId"] != null)
    {
      //کد کاربر جاری
      UserId = BaseDetail["GroupId"].ToString();
    }
    // An empty value or anything that does not parse as a long, such as "12a", stops here with a
    // warning before any action runs, so only a numeric id reaches the handlers' SQL strings.
    if (String.IsNullOrEmpty(UserId) || !long.TryParse(UserId, out _))
    {
      return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "UserId", "");
    }

    ActionResult res;
    // GetActionType derives the action from the request relative to /admin/user/program/; any
    // value not listed below, including an empty one, renders the board.
    string action = Code.GetActionType(User, RunOption, BaseDetail, "/admin/user/program/");
    switch (action)
    {
      case "save":
        return SaveProgram(User, RunOption, BaseDetail, UserId);
      case "default":
        return DefaultProgram(User, RunOption, BaseDetail, UserId);
      case "uporder":
        // Reorder gets the direction (+1 or -1) instead of the id, because it finds its row by
        // UserProgramId alone.
        return OrderProgram(User, RunOption, BaseDetail, 1);
      case "downorder":
        return OrderProgram(User, RunOption, BaseDetail, -1);
      case "reset":
        return ResetProgram(User, RunOption, BaseDetail, UserId);
      default:
        using (AdvObjectItem ToolBar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
        {
          ToolBar.Items = new AdvObjectItems();
          AdvObjectItem Item = ToolBar.Items.Add("", BaseUrl, User.Title(Titles.Back));
          Item.Image = new AdvObjectImage("Back.png");
          // The Reset link carries the resolved id and is tagged Ultra_Type.Run, the same tag the
          // board's save and order icons use.
          Item = ToolBar.Items.Add("", "/admin/user/program/reset/?UserId=" + UserId, User.Title(Titles.Reset));
          Item.Image = new AdvObjectImage("Reset.png");
          Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

          // ShowUserProgram gets the same BaseDetail and resolves the same id again on its own.
          res = UltraPage.ShowPage(User, RunOption, "/admin/user/program/", User.Title(Titles.Setting), ShowUserProgram(User, RunOption, BaseDetail), "Program", "", "", "", ToolBar, BaseDetail);
        };
        break;
    }
    return res;
  } //Function

  /// <summary>
  /// Builds the program board for the resolved id. Programs and the target's UserPrograms rows are
  /// read under one SqlOption. Matched program rows gain Selected, UserProgramId and ProgramOrder,
  /// and the section is bound to those rows.
  /// </summary>
  private static ActionResult ShowUserProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail)
  {
    string UserId = "";
    if (BaseDetail["UserId"] != null)
    {
      //کد کاربر جاری
      UserId = BaseDetail["UserId"].ToString();
    }
    if (BaseDetail["GroupId"] != null)
    {
      //کد کاربر جاری
      UserId = BaseDetail["GroupId"].ToString();
      // Writing the group id back as UserId means later reads of UserId from BaseDetail, which is
      // passed to ElementCompiler.Compile below, get the group id.
      BaseDetail.AddReplace("UserId", UserId, FieldType.nvarchar);
    }

    using (SqlOption Option = new SqlOption())
    {
      // Only programs with Deleted=0, ProgramActive=1 and ProgramVisible=1 get a card, ordered by
      // the Programs table's own ProgramOrder.
      using (AdvData Datas = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option,
          "Select * from Programs where (Deleted=0)and(ProgramActive=1)and(ProgramVisible=1) order by ProgramOrder"))
      {
        // Links flagged deleted=1 are left out, so a program whose link was disabled or reset
        // shows as unlinked.
        using (AdvData Datas2 = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select UserProgramId,ProgramId,ProgramOrder from UserPrograms where (deleted=0)and(UserId=" + UserId + ")"))
        {
          // For each link, every program row is scanned and the matching row is tagged; L links
          // and P programs cost L×P comparisons. A link to a program the first query left out
          // matches nothing and is ignored. The link's ProgramOrder replaces the row's value.
          while (Datas2.Read())
          {
            foreach (AdvDataRow Data in Datas)
            {
              if ((Data["ProgramId"] != null) && (Data["ProgramId"].ToString() == Datas2["ProgramId"].ToString()))
              {
                Data.AddReplace("Selected", "True");
                Data.AddReplace("UserProgramId", Datas2["UserProgramId"].ToString());
                Data.AddReplace("ProgramOrder", Datas2["ProgramOrder"].ToString());
              }
            }
          }
        }

        using (AdvObjectItem Element = new AdvObjectItem("Page", ComponentType.Board))
        {
          Element.Items = new AdvObjectItems();
          AdvObjectItem Section = Element.Items.Add("Section", ComponentType.Section);
          Section.Items = new AdvObjectItems();
          // The card and its menu use bracketed names such as [ProgramTitle], [ProgramId] and
          // [UserProgramId], which are columns of these tagged rows.
          Section.Data = Datas;
          Section.Class.Append("sp-r");
          AdvObjectItem Card = Section.Items.AddByDivision("Card", ComponentType.Card, "sp-c-2");

          Card.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/unknown.png"));
          Card.AddAttribute(ItemAttribute.Ultra_Action, "/admin/user/search/?ParentId=[GroupId]");
          Card.Title = new AdvObjectPart("[ProgramTitle]");
          // The card's class depends on whether the row has a UserProgramId, and only rows matched
          // above carry one.
          Card.Class.Append("[IF]not(empty(UserProgramId))[ELSE]sp-bg-green[/IF]");
          Card.Items = new AdvObjectItems();

          //گزینه های کارت شناسه
          AdvObjectItem Menu = Card.Items.Add("Menu", ComponentType.Menu, HtmlMenuType.HoverMenu);
          Menu.Items = new AdvObjectItems();
          AdvObjectItem Item = Menu.Items.Add("Default", ComponentType.Icon);
          Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Save.png"));
          // Save sends the id together with the card's ProgramId; SaveProgram toggles or creates
          // the link, so the same icon both links and unlinks.
          Item.Action = User.CreateUrl(RunOption, "/admin/user/Program/Save/?UserId=[UserId]&ProgramId=[ProgramId]");
          Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
          // Icon results go to the footer division with the same name, which is created below.
          Item.AddAttribute(ItemAttribute.Ultra_Target, "divSave[BusinessId]");

          AdvObjectItem Condition = Menu.Items.Add("Condition", ComponentType.Section);
          Condition.AddAttribute(ItemAttribute.Type, HtmlSectionType.Condition);
          Condition.Items = new AdvObjectItems();
          Condition.Action = new ActionResult("not(empty(UserProgramId))");

          Item = Menu.Items.Add("UpArrow", ComponentType.Icon);
          Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/UpArrow.png"));
          // Up and down send only UserProgramId. If that value is empty or missing, OrderProgram
          // rejects it with ErrorNotEnoughParam.
          Item.Action = User.CreateUrl(RunOption, "/admin/user/Program/UpOrder/?UserProgramId=[UserProgramId]");
          Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
          Item.AddAttribute(ItemAttribute.Ultra_Target, "divSave[BusinessId]");

          Item = Menu.Items.Add("DownArrow", ComponentType.Icon);
          Item.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/DownArrow.png"));
          Item.Action = User.CreateUrl(RunOption, "/admin/user/Program/DownOrder/?UserProgramId=[UserProgramId]");
          Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
          Item.AddAttribute(ItemAttribute.Ultra_Target, "divSave[BusinessId]");

          Card.Footer.Items = new AdvObjectItems();
          AdvObjectItem Division = Card.Footer.Items.Add("divSave[BusinessId]", ComponentType.Division);

          // Compile runs inside the using blocks because the section still refers to Datas, which
          // is disposed when the blocks exit.
          return ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, BaseDetail);
        }
      }
    }
  }

  /// <summary>
  /// Moves one link's ProgramOrder by one step: Order 1 increments it, and -1 decrements it but
  /// never below zero.
  /// </summary>
  private static ActionResult OrderProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, int Order)
  {
    if (BaseDetail["UserProgramId"] == null)
    {
      return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "OrderProgram", User.Message(Messages.ErrorNotEnoughParam), "UserProgramId");
    }
    string UserProgramId = BaseDetail["UserProgramId"].ToString();
    // A missing id and a non-numeric id get the same error prolog, so only a parsed long reaches
    // the SQL below.
    if (!long.TryParse(UserProgramId, out _))
    {
      return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.UnKnown, "OrderProgram", User.Message(Messages.ErrorNotEnoughParam), "UserProgramId");
    }
    int ProgramOrder;
    using (SqlOption Option = new SqlOption())
    {
      // If the scalar does not parse as an int, TryParse leaves ProgramOrder at 0.
      int.TryParse(User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, Option, "Select top 1 ProgramOrder from UserPrograms where UserProgramId=" + UserProgramId, "ProgramOrder").Result.ToString(), out ProgramOrder);
      // A -1 result is also treated as 0, so both cases start from zero.
      if (ProgramOrder == -1)
      {
        ProgramOrder = 0;
      }

      // Example: a stored 3 becomes 2 for downorder and 4 for uporder; a stored 0 stays 0 for
      // downorder.
      if ((Order == -1) && (ProgramOrder > 0))
      {
        ProgramOrder--;
      }
      if (Order == 1)
      {
        ProgramOrder++;
      }
      // Only this link's number is written and the other links of the same id are not shifted, so
      // two links can end up with the same order. Success means a ResultId above zero.
      long ResultId = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "update top(1) UserPrograms  set ProgramOrder=" + ProgramOrder.ToString() + " where UserProgramId=" + UserProgramId).ResultId;
      if (ResultId > 0)
      {
        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
      }
      return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
    }
  }

  /// <summary>
  /// Soft-deletes every link of the id at once. A missing edit right shows the access page, and a
  /// missing delete right shows a prolog.
  /// </summary>
  private static ActionResult ResetProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, string UserId)
  {
    if (RunOption.Access.CanEdit != true)
    {
      return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotEditAccess, "/admin/business/edit/", "/admin/business/", BaseDetail);
    }
    if (RunOption.Access.CanDelete != true)
    {
      return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotAccess, Titles.Delete, Messages.ErrorNotDeleteAccess, User.Message(Messages.ErrorNotDeleteAccess));
    }
    using (SqlOption Option = new SqlOption())
    {
      // Rows are only flagged Deleted=1, which is why SaveProgram can later find them and
      // re-enable them.
      long ResultId = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update UserPrograms set Deleted=1 where UserId=" + UserId).ResultId;
      if (ResultId > 0)
      {
        // On success the notice is followed by a rebuilt board, in which every program now shows
        // as unlinked.
        return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "")
              .Append(ShowUserProgram(User, RunOption, BaseDetail));
      }
      return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
    };
  }

  /// <summary>
  /// Sets the id's Users.UserProgram to ProgramId only when User.Programs(RunOption) has that
  /// program. A parse failure or an unknown program ends in the "Program not Select" warning.
  /// </summary>
  private static ActionResult DefaultProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, string UserId)
  {
    if (BaseDetail["ProgramId"] == null)
    {
      return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "UserId or ProgramId", "");
    }
    int ProgramId;
    if (int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId))
    {
      if (User.Programs(RunOption)[ProgramId] != null)
      {
        using (SqlOption Option = new SqlOption())
        {
          // Unlike the other handlers, this one judges success by ResultType rather than ResultId.
          if (User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "Update top(1) Users set UserProgram=" + ProgramId.ToString() + " where UserId=" + UserId).ResultType == ResultType.Success)
          {
            return JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), "");
          }
          else
          {
            return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
          }
        }
      }
    }
    return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "Program not Select", "");
  }

  /// <summary>
  /// Toggles the link between the id and ProgramId, or inserts a new link when none exists. The
  /// lookup finds a row for the pair whether it is deleted or not.
  /// </summary>
  private static ActionResult SaveProgram(AdvUser User, RunOption RunOption, DetailList BaseDetail, string UserId)
  {
    if (RunOption.Access.CanEdit != true)
    {
      return UltraPage.ShowAccess(User, RunOption, PlatformObject.ManageUser, Titles.Access, Messages.ErrorNotEditAccess, "/admin/business/edit/", "/admin/business/", BaseDetail);
    }

    string ProgramId = BaseDetail["ProgramId"].ToString();
    if (!long.TryParse(ProgramId, out _))
    {
      return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), "UserId or ProgramId", "");
    }
    ActionResult Result = new ActionResult(ResultType.Success);
    using (SqlOption Option = new SqlOption())
    {
      using (AdvData Datas = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select UserProgramId,Deleted from UserPrograms where (UserId=" + UserId + ")and(ProgramId =" + ProgramId + ")"))
      {
        if (Datas.Read())
        {
          // Deleted is compared as lower-case text, because a boolean false prints as "False".
          string Deleted = Datas["Deleted"].ToString().ToLower();
          if (Deleted == "false")
          {
            //Update
            if (RunOption.Access.CanDelete != true)
            {
              // Disabling an active link counts as a delete and needs delete access; re-enabling
              // below needs only the edit access checked at the top.
              return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.NotAccess, Titles.Delete, Messages.ErrorNotDeleteAccess, User.Message(Messages.ErrorNotDeleteAccess));
            }

            long ResultId = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "update top(1) UserPrograms set Deleted = 1where (UserProgramId=" + Datas["UserProgramId"].ToString() + ")").ResultId;
            // Here any ResultId other than -1 counts as success, while OrderProgram and
            // ResetProgram require a value above zero.
            if (ResultId != -1)
            {
              Result.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), "Disable Program", ""));
            }
            else
            {
              Result.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Error in Disable Program", ""));
            }

            // Both branches return from inside the using blocks, so the insert below runs only
            // when the lookup found no row.
            return Result.Append(JavaScript.ShowPage("/admin/user/program/?UserId=" + UserId + "&ProgramId=" + ProgramId, ""));
          }
          else
          {
            long ResultId = User.Business(RunOption).Query().RunSQL(User, RunOption, Option, "update top(1) UserPrograms set Deleted = 0where (UserProgramId=" + Datas["UserProgramId"].ToString() + ")").ResultId;
            if (ResultId != -1)
            {
              Result.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), "ReEnable Program", ""));
            }
            else
            {
              Result.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), "Error in ReEnable Program", ""));
            }

            return Result.Append(JavaScript.ShowPage("/admin/user/program/?UserId=" + UserId + "&ProgramId=" + ProgramId, ""));
          }
        }
      }
    };
    //Add
    using (DetailList Details = new DetailList())
    {
      Details.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.Integer);
      Details.Add("ProgramId", BaseDetail["ProgramId"].ToString(), FieldType.Integer);
      // A new link starts with ProgramOrder 0 and is not deleted.
      Details.Add("ProgramOrder", "0", FieldType.Integer);
      Details.Add("Deleted", "false", FieldType.Boolean);

      using (SqlOption Option = new SqlOption())
      {
        SqlResult res = User.Business(RunOption).Query().ProInsert(User, RunOption, Option, "UserPrograms", Details, "UserProgramId");
        // Success is decided by the ResultType that ProInsert returns.
        if (res.ResultType == ResultType.Success)
        {
          Result.Append(JavaScript.ShowNotice(LogType.Success, User.Title(Titles.Result), User.Message(Messages.SuccessSave), ""));
        }
        else
        {
          Result.Append(JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), ""));
        }
      }
    }

    // Whatever the outcome, the page is reloaded for the same id and ProgramId so the board shows
    // the new state.
    return Result.Append(JavaScript.ShowPage("/admin/user/program/?UserId=" + UserId + "&ProgramId=" + ProgramId, ""));
  }

}

/*
 * Serves the admin page where rule switches for a business's programs are shown and saved. Draw
 * first requires the Update role and shows an access warning with a back link otherwise. With
 * access, a "save" action goes to SaveRule and anything else renders ShowRule inside a page.
 * ShowRule builds one card per program, with a checkbox form of that program's rules prefilled
 * from stored BusinessRule values. SaveRule reads ProgramId, finds the program and writes each
 * posted rule's boolean.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;

using SmartPlatform;

public static class ManageBusinessRule
{
  /// <summary>
  /// Root path for the form actions and for the back and redirect links.
  /// </summary>
  private static string BaseUrl = "/admin/business/rule/";

  public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
  {
    if (RunOption.CheckAccess(User, AccessRole.Update) == false)
    {
      using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Buttons))
      {
        Links.Items = new AdvObjectItems();

        AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);

        // As on the rewriting page, a _Source of "detail" sends Back to the business detail page
        // and any other value sends it to the business list.
        if (string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase) == true)
        {
          Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/detail/?BusinessId=" + BusinessId.ToString());
        }
        else
        {
          Back.Action = User.CreateUrl(RunOption, "/admin/business/list/");
        }

        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
        Back.Image = User.CreateIcon(RunOption, "/object/back.png");

        return UltraPage.ShowWarning(User, RunOption, "/admin/business/", "Back.png", Titles.AccessDeny, Messages.AccessDeny, new Enum[] { Suggestions.TryAgain }, "", "", Links, BaseDetail);
      }
    }
    else
    {
      string Action = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

      if (Action == "save")
      {
        return SaveRule(User, RunOption, BaseDetail, BusinessId);
      }
      else
      {
        using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.Buttons))
        {
          Links.Items = new AdvObjectItems();

          AdvObjectItem Back = Links.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
          // With access, Back goes to the parent of BaseUrl with the BusinessId query, not to the
          // detail or list page.
          Back.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/?BusinessId=" + BusinessId.ToString());
          Back.Title = new AdvObjectPart(User.Title(Titles.Back));
          Back.Image = User.CreateIcon(RunOption, "/object/back.png");

          string Title = User.Title(Titles.Rule) + ":" + Code.GetBusinessTitle(BusinessId);

          return UltraPage.ShowPage(User, RunOption, BaseUrl, Title, ShowRule(User, RunOption, BaseDetail, BusinessId), "Rule", "", "", Links, BaseDetail);
        }
      }
    }
  }

  public static ActionResult ShowRule(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
  {
    using (AdvObjectItem Main = new AdvObjectItem("Board", ComponentType.Board))
    {
      Main.Items = new AdvObjectItems();

      // Card, form and checkbox names derive from ProgramName and RuleName, so a program named
      // "Sales" gets a form named "FormSales".
      foreach (BusinessProgram Item in User.Business(RunOption, BusinessId).Programs)
      {
        AdvObjectItem BoardItem = Main.Items.Add(Item.ProgramName, ComponentType.Card, HtmlCardType.Default);
        BoardItem.Items = new AdvObjectItems();
        BoardItem.Title = new AdvObjectPart(User.Language.GetString(Item.ProgramTitle));

        AdvObjectRules Rules = Item.Rules(User, RunOption);
        // Programs with no rules still get a titled card, but without a form or save button.
        if (Rules != null && Rules.Count > 0)
        {
          AdvObjectItem Form = BoardItem.Items.Add("Form" + Item.ProgramName, ComponentType.Form);
          Form.Items = new AdvObjectItems();
          Form.Action = User.CreateUrl(RunOption, BaseUrl);
          Form.Class.Append(PlatformClass.Form);

          foreach (AdvObjectRule Rule in Rules)
          {
            AdvObjectItem FormItem = Form.Items.Add(Rule.RuleName, ComponentType.Check);
            FormItem.Title = new AdvObjectPart(Rule.RuleTitle);

            // One lookup per rule. When no stored rule exists, the checkbox is left without a
            // value.
            BusinessRule BusinessRule = BusinessRuleHandler.Load(User, RunOption, BusinessId, Rule.ObjectRuleId);
            if (BusinessRule != null)
            {
              FormItem.Value = new ActionResult(BusinessRule.CanUse.ToString());
            }
          }

          AdvObjectItem SaveButton = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Submit);
          // The button carries BusinessId and ProgramId, which SaveRule needs to find the program
          // again.
          SaveButton.Action = new ActionResult("/save/?BusinessId=" + BusinessId.ToString() + "&ProgramId=" + Item.ProgramId.ToString());
          SaveButton.Title = new AdvObjectPart(User.Title(Titles.SaveRules));
          SaveButton.Class.Append(PlatformClass.Button);
          SaveButton.Class.Append(PlatformClass.Primary);
          SaveButton.AddAttribute(ItemAttribute.AccessType, Ultra_Type.Normal);
          SaveButton.AddAttribute(ItemAttribute.ValidationGroup, "divMessage");

          AdvObjectItem Message = Form.Items.Add("divMessage", ComponentType.Division);
          Message.AddAttribute(ItemAttribute.Type, HtmlDivisionType.Script.ToString());
        }
      }

      return ElementCompiler.Compile(User, RunOption, Main, RunOption.DrawOption, BaseDetail.GetList());
    }
  }

  public static ActionResult SaveRule(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
  {
    int ProgramId;

    // A ProgramId that does not parse as an integer gives the cannot-do notice below.
    if (int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId))
    {
      ProgramBase Program = User.Business(RunOption, BusinessId).Programs[ProgramId];

      AdvObjectRules Rules = Program.Rules(User, RunOption);
      if (Rules != null && Rules.Count > 0)
      {
        SqlResult Result = new SqlResult();

        foreach (AdvObjectRule Rule in Rules)
        {
          // Only rules present in the posted fields are written; a rule absent from the post keeps
          // its stored value.
          if (BaseDetail[Rule.RuleName] != null)
          {
            Result = BusinessRuleHandler.SaveRule(User, RunOption, BusinessId, Rule, Code.CheckBoolean(BaseDetail[Rule.RuleName].ToString()));
          }
        }

        if (Result.ResultType == ResultType.Successful)
        {
          // On success, the notice is followed by navigation back to this page for the same
          // business.
          return JavaScript.ShowNotice(User, LogType.Success, Titles.Ultra, Messages.UpdateSuccess).Append(JavaScript.ShowPage(User.GetUrl(RunOption, BaseUrl, "/?BusinessId=" + BusinessId.ToString())));
        }
        else
        {
          return JavaScript.ShowNotice(User, RunOption, LogType.Error, Titles.Save, Result);
        }
      }
      else
      {
        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Save), User.Message(Messages.CanNotDo));
      }
    }
    else
    {
      return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Save), User.Message(Messages.CanNotDo));
    }
  }
}

/*
 * Lets an admin view, save and check the token stored for one business. `Draw` sends an empty
 * action to `Show`, "save" to `Save` and "check" to `Check`. `Show` checks access, loads the
 * business, builds the form with `Form` from the stored values and frames it with a Back link. The
 * form's Save and Check buttons carry the "/save/" and "/check/" actions and both name the
 * `divMessage` element. `Save` requires a token, stores it with `BusinessHandler.SaveToken` and
 * returns script that shows a notice and, on success, opens the detail page. `Check` validates the
 * submitted text against the business code and lists the properties of the token that results.
 */
using System;

public static class ManageBusinessToken
{
  /// <summary>
  /// Base route used to resolve the action and to build the Back and redirect URLs.
  /// </summary>
  private static string BaseUrl = "/admin/business/token/";

  public static ActionResult Draw(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessId)
  {
    // Actions are matched exactly against "", "save" and "check"; any other value returns a
    // message result and does not fall back to the page.
    switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), ManageBusinessToken.BaseUrl))
    {
      case "":
        return ManageBusinessToken.Show(User, RunOption, BaseDetail, BusinessId);
      case "save":
        return ManageBusinessToken.Save(User, RunOption, BaseDetail, BusinessId);
      case "check":
        return ManageBusinessToken.Check(User, RunOption, BaseDetail, BusinessId);
      default:
        return new ActionResult(User.Message((Messages)65));
    }
  }

  public static ActionResult Show(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessId)
  {
    // Access is checked before anything is loaded; if it fails, a note is returned with no data
    // read.
    if (!RunOption.CheckAccess(User, (AccessRole)2))
      return UltraPage.ShowNote(User, RunOption, (ResultType)5001, User.Title((Enum)(Titles)251), User.Message((Messages)77), "", "", "");
    // This placeholder with result type 200 is always replaced by the form result, unless the
    // method returns early.
    ActionResult Result = new ActionResult((ResultType)200);
    // The business is loaded and turned into a detail list; an empty list means nothing was found,
    // so the method logs and shows a prolog whose text includes the requested id.
    using (JsonList list = BusinessHandler.Load(User, RunOption, BusinessId).ToDetailByRead())
    {
      if (list.Count == 0)
        return Application.ShowProlog(User, RunOption, (LogType)2, (ResultType)5010, "BusinessTokenForm", User.Message((Messages)112), User.Title((Enum)(Titles)306) + ":" + BusinessId.ToString());
      // The loaded detail becomes the form's parameters, so the BusinessId and BusinessToken
      // fields are prefilled from stored data and not from the request.
      Result = ManageBusinessToken.Form(User, RunOption, new Parameters(list), BusinessId);
    }
    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", (ComponentType)63))
    {
      PageLinks.Items = new AdvObjectItems();
      AdvObjectItem advObjectItem = PageLinks.Items.Add("Back", (ComponentType)7, (Enum)(HtmlButtonType)0);
      // As on the task page, a `_Source` of "detail" sends Back to the parent's /Detail/ page with
      // businessId; any other value sends it to the parent's /list/.
      advObjectItem.Action = !string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase) ? User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageBusinessToken.BaseUrl), "/list/") : User.CreateUrl(RunOption, UltraUrl.ParentUrl(ManageBusinessToken.BaseUrl), "/Detail/?businessId=" + BusinessId.ToString());
      advObjectItem.Title = new AdvObjectPart(User.Title((Enum)(Titles)213));
      advObjectItem.Image = User.CreateIcon(RunOption, "/object/back.png");
      string title = User.Title((Enum)(Titles)935) + ":" + Code.GetBusinessTitle(BusinessId);
      return UltraPage.ShowPage(User, RunOption, ManageBusinessToken.BaseUrl, title, Result, "Business", "", "", PageLinks, BaseDetail);
    }
  }

  private static ActionResult Form(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessId)
  {
    using (AdvObjectItem advObjectItem1 = new AdvObjectItem("Form", (ComponentType)6))
    {
      advObjectItem1.Items = new AdvObjectItems();
      // The form posts to the base route; each button's relative action ("/save/" or "/check/")
      // matches a case in `Draw`.
      advObjectItem1.Action = User.CreateUrl(RunOption, ManageBusinessToken.BaseUrl);
      advObjectItem1.Class.Append((PlatformClass)13);
      AdvObjectItem advObjectItem2 = advObjectItem1.Items.Add("BusinessId", (ComponentType)34);
      // The BusinessId item gets a value only when the loaded detail has one; otherwise it is left
      // empty.
      if (BaseDetail["BusinessId"] != null)
        advObjectItem2.Value = (ActionResult) new ActionResult(BaseDetail["BusinessId"].ToString());
      AdvObjectItem PageLeft = advObjectItem1.Items.Add("Left", (ComponentType)46);
      PageLeft.Items = new AdvObjectItems();
      PageLeft.AddAttribute((ItemAttribute)68, "10");
      // The token field is optional in the form, takes at most 1000 characters and is 250 high. It
      // is filled only when a stored token exists, and it sits inside the Left container.
      advObjectItem2 = PageLeft.Items.Add("BusinessToken", (ComponentType)5);
      ((ObjectItem) advObjectItem2).Title = new AdvObjectPart(User.Title((Enum)(Titles)239));
      advObjectItem2.ItemIsRequired = false;
      advObjectItem2.ItemMaxLength = 1000;
      advObjectItem2.Direction = (HtmlDirection)1;
      advObjectItem2.ItemAlignment = (HtmlAlignment)1;
      advObjectItem2.ItemHeight = new Decimal(250);
      advObjectItem2.Class.Append("sp-html");
      if (BaseDetail["BusinessToken"] != null)
        advObjectItem2.Value = (ActionResult) new ActionResult(BaseDetail["BusinessToken"].ToString());
      advObjectItem2.AddAttribute((ItemAttribute)68, "8");
      AdvObjectItem ButtonsItem = advObjectItem1.Items.Add("Buttons", (ComponentType)30, (Enum)(HtmlButtonsType)0);
      ButtonsItem.Items = new AdvObjectItems();
      advObjectItem2 = ButtonsItem.Items.Add("Save", (ComponentType)7, (Enum)(HtmlButtonType)1);
      advObjectItem2.Action = (ActionResult) new ActionResult("/save/");
      advObjectItem2.Title = new AdvObjectPart(User.Title((Enum)(Titles)873));
      advObjectItem2.Class.Append((PlatformClass)3);
      advObjectItem2.Class.Append((PlatformClass)5);
      // Both buttons set attribute 30 to "divMessage", the id of the division added after the
      // buttons, so their responses target the same element.
      advObjectItem2.AddAttribute((ItemAttribute)29, (object)(Ultra_Type)1);
      advObjectItem2.AddAttribute((ItemAttribute)30, "divMessage");
      advObjectItem2 = ButtonsItem.Items.Add("check", (ComponentType)7, (Enum)(HtmlButtonType)1);
      advObjectItem2.Action = (ActionResult) new ActionResult("/check/");
      advObjectItem2.Title = new AdvObjectPart(User.Title((Enum)(Titles)716));
      advObjectItem2.Class.Append((PlatformClass)3);
      advObjectItem2.Class.Append("sp-btn-check");
      advObjectItem2.AddAttribute((ItemAttribute)29, (object)(Ultra_Type)1);
      advObjectItem2.AddAttribute((ItemAttribute)30, "divMessage");
      AdvObjectItem advObjectItem3 = advObjectItem1.Items.Add("divMessage", (ComponentType)10);
      advObjectItem3.AddAttribute((ItemAttribute)0, ((Enum)((HtmlDivisionType)1)).ToString());
      // Compiles the whole form against the loaded detail list, not the request's parameters.
      return ElementCompiler.Compile(User, RunOption, (ObjectItem) advObjectItem1, RunOption.DrawOption, (JsonList) BaseDetail.GetList());
    }
  }

  public static ActionResult Save(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessId)
  {
    // Saving is allowed when either of the two access roles passes; only when both fail is the
    // note returned.
    if (!RunOption.CheckAccess(User, (AccessRole)1) && !RunOption.CheckAccess(User, (AccessRole)2))
      return UltraPage.ShowNote(User, RunOption, (ResultType)5001, User.Title((Enum)(Titles)250), User.Message((Messages)76), "", "", "");
    ActionMessage Message;
    // `CheckParam` requires BusinessToken in the request; on failure the notice text is
    // "BusinessToken is empty" followed by the checker's note.
    if (!Application.CheckParam(BaseDetail.GetList(), new string[1]
    {
      "BusinessToken"
    }, out Message))
      return JavaScript.ShowNotice((LogType)2, User.Title((Enum)(Titles)292), "BusinessToken is empty" + Message.Note.ToString(), "");
    string str = BaseDetail["BusinessToken"]?.ToString();
    // If the check passed but the value is still null, an exception is thrown, not a notice
    // returned.
    if (str == null)
      throw new Exception("BusinessToken is empty");
    string BusinessToken = str;
    // The token is stored exactly as submitted, without trimming, unlike `Check`, which trims
    // before validating.
    SqlResult sqlResult = BusinessHandler.SaveToken(User, RunOption, BusinessId, BusinessToken);
    // A result type of 200 returns a success notice followed by script that opens the parent's
    // /detail/ page for this business; any other result returns an error notice built from the SQL
    // result.
    return (int)((AdvResult) sqlResult).ResultType == 200 ? JavaScript.ShowNotice(User, (LogType)8, (Titles) 198, (Messages) 7, "", "").Append(JavaScript.ShowPage(UltraUrl.ParentUrl(ManageBusinessToken.BaseUrl).ToString() + "/detail/?businessId=" + BusinessId.ToString(), "")) : JavaScript.ShowNotice(User, RunOption, (LogType)1, (Titles) 227, (AdvResult) sqlResult);
  }

  public static ActionResult Check(
    AdvUser User,
    RunOption RunOption,
    Parameters BaseDetail,
    int BusinessId)
  {
    // `Check` reads the token from the request, so it checks the text currently in the form, which
    // may not have been saved yet.
    string str = BaseDetail["BusinessToken"]?.ToString();
    // The business is found through the in-memory `Application.Businesses` by id; if none is
    // found, an error page is returned before validation.
    Business business = Application.Businesses[BusinessId];
    if (business == null)
      return UltraPage.ShowError(User, RunOption, (Enum)(Messages)112, User.Message((Messages)112), new Enum[0]);
    ActionMessage Message;
    // A missing token becomes an empty string, and surrounding whitespace is trimmed, so "  abc
    // \n" is validated as "abc" against the business code.
    BusinessToken businessToken = BusinessTokenHandler.ValidateToken(business.BusinessCode, (str ?? "").Trim(), out Message);
    // A null token means validation failed, and the page shows only the text of the message that
    // `ValidateToken` returned.
    if (businessToken == null)
    {
      using (AdvObjectItem Page = new AdvObjectItem("Page", (ComponentType)10))
      {
        Page.Items = new AdvObjectItems();
        AdvObjectItem advObjectItem = Page.Items.Add("Message", (ComponentType)0);
        ((ObjectItem) advObjectItem).Title = new AdvObjectPart(User.Title((Enum)(Titles)412));
        ((ObjectItem) advObjectItem).Value = (ActionResult) new ActionResult(((object) Message).ToString());
        return ElementCompiler.Compile(User, RunOption, (ObjectItem) Page, RunOption.DrawOption, (JsonList) BaseDetail.GetList());
      }
    }
    else
    {
      // A valid token is shown as seven labeled values, each read from the token, converted with
      // `ToString` and given attribute 68 with the value 6.
      using (AdvObjectItem Page = new AdvObjectItem("Page", (ComponentType)75))
      {
        Page.Items = new AdvObjectItems();
        Page.Class.Append("sp-p-flat");
        AdvObjectItem advObjectItem1 = Page.Items.Add("IsExpired", (ComponentType)0);
        ((ObjectItem) advObjectItem1).Title = new AdvObjectPart("IsExpired");
        ((ObjectItem) advObjectItem1).Value = (ActionResult) new ActionResult(businessToken.IsExipred.ToString());
        ((ObjectItem) advObjectItem1).AddAttribute((ItemAttribute)68, (object) 6);
        AdvObjectItem advObjectItem2 = Page.Items.Add("ExpireDate", (ComponentType)0);
        ((ObjectItem) advObjectItem2).Title = new AdvObjectPart("ExpireDate");
        ((ObjectItem) advObjectItem2).Value = (ActionResult) new ActionResult(businessToken.ExpireDate.ToString());
        ((ObjectItem) advObjectItem2).AddAttribute((ItemAttribute)68, (object) 6);
        AdvObjectItem advObjectItem3 = Page.Items.Add("EndSupportDate", (ComponentType)0);
        ((ObjectItem) advObjectItem3).Title = new AdvObjectPart("EndSupportDate");
        ((ObjectItem) advObjectItem3).Value = (ActionResult) new ActionResult(businessToken.EndSupportDate.ToString());
        ((ObjectItem) advObjectItem3).AddAttribute((ItemAttribute)68, (object) 6);
        AdvObjectItem advObjectItem4 = Page.Items.Add("HasSupport", (ComponentType)0);
        ((ObjectItem) advObjectItem4).Title = new AdvObjectPart("HasSupport");
        ((ObjectItem) advObjectItem4).Value = (ActionResult) new ActionResult(businessToken.HasSupport.ToString());
        ((ObjectItem) advObjectItem4).AddAttribute((ItemAttribute)68, (object) 6);
        AdvObjectItem advObjectItem5 = Page.Items.Add("HasToken", (ComponentType)0);
        ((ObjectItem) advObjectItem5).Title = new AdvObjectPart("HasToken");
        ((ObjectItem) advObjectItem5).Value = (ActionResult) new ActionResult(businessToken.HasToken.ToString());
        ((ObjectItem) advObjectItem5).AddAttribute((ItemAttribute)68, (object) 6);
        AdvObjectItem advObjectItem6 = Page.Items.Add("HasPublicKey", (ComponentType)0);
        ((ObjectItem) advObjectItem6).Title = new AdvObjectPart("HasPublicKey");
        ((ObjectItem) advObjectItem6).Value = (ActionResult) new ActionResult(businessToken.HasPublicKey.ToString());
        ((ObjectItem) advObjectItem6).AddAttribute((ItemAttribute)68, (object) 6);
        AdvObjectItem advObjectItem7 = Page.Items.Add("IsValidPublicKey", (ComponentType)0);
        ((ObjectItem) advObjectItem7).Title = new AdvObjectPart("IsValidPublicKey");
        ((ObjectItem) advObjectItem7).Value = (ActionResult) new ActionResult(businessToken.isValidPublicKey.ToString());
        ((ObjectItem) advObjectItem7).AddAttribute((ItemAttribute)68, (object) 6);
        return ElementCompiler.Compile(User, RunOption, (ObjectItem) Page, RunOption.DrawOption, (JsonList) BaseDetail.GetList());
      }
    }
  }
}

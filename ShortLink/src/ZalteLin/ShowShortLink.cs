/*
 * Serves the public short link address. It takes a code from the path or from a LinkCode
 * parameter, looks up the non-deleted link with that code and redirects to its address. A missing
 * or unknown code, an empty address, or an address that is neither absolute http(s) nor
 * site-relative all end on the same warning page.
 */
using System;
using SmartPlatform;

namespace ZalteLin;

static class ShowShortLink
{
  private static string BaseUrl = "/platform/shortlink/";

  /// <summary>
  /// Registers the public page under BaseUrl that sends a visitor from a link code to its address.
  /// </summary>
  public static void Initial()
  {
    // No login is required and only viewing is allowed, so any visitor with a code can follow it.
    Application.Add("platform.ShowShortLink", "ShowShortLink", new BaseOnPage(Shortlink), new ActionType[] { ActionType.View }, SecurityType.None, ThemesType.UserThemes, BaseUrl);
  }

  public static ActionResult Shortlink(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

    // A LinkCode parameter overrides the code taken from the path.
    if(BaseDetail.ContainsKey("LinkCode")) ActionType = BaseDetail["LinkCode"].ToString();

    if(!string.IsNullOrEmpty(ActionType))
    {
      using(AdvShortLink ShortLink = ShortLinkHandler.LoadByCode(User, RunOption, ActionType))
      {
        if(ShortLink != null && !string.IsNullOrEmpty(ShortLink.LinkUrl))
        {
          // Only http, https or root-relative addresses are followed, and the scheme is matched
          // without regard to case.
          if(ShortLink.LinkUrl.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
            || ShortLink.LinkUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
            || ShortLink.LinkUrl.StartsWith("/"))
          {
            return UltraPage.ShowRedirect(User, RunOption, Titles.Redirected, Messages.RedirectedToLink,
            ShortLink.LinkUrl, BaseDetail);
          }
          else
          {
            using(ActionMessage Message = new ActionMessage(ResultType.Unknown, Messages.PageReDirected))
            {
              return UltraPage.ShowWarning(User, RunOption, Message);
            }
          }
        }
        else
        {
          using(ActionMessage Message = new ActionMessage(ResultType.Unknown, Messages.PageReDirected))
          {
            return UltraPage.ShowWarning(User, RunOption, Message);
          }
        }
      }
    }

    using(ActionMessage Message = new ActionMessage(ResultType.Unknown, Messages.PageReDirected))
    {
      return UltraPage.ShowWarning(User, RunOption, Message);
    }
  }
}

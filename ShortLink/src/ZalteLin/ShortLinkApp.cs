/*
 * Lets template code create or delete short links. Draw reads an [ACTIONTYPE] tag from the code
 * and dispatches to Save or Delete, and each of those reads its own tagged values. A tag value
 * that contains short codes is compiled first against the current data row and BaseDetail. Save
 * reuses an existing link with the same address in the user's business, or otherwise stores a new
 * one. In both cases it publishes the link's code into BaseDetail under LINKCODE for later steps.
 */
using System;
using SmartPlatform;

namespace ZalteLin;

public static class ShortLinkApp
{
  public static FunctionResult Draw(AdvUser User, RunOption RunOption, string UltraCode,
    AdvDataRow DataRow, JsonList BaseDetail)
  {
    string ActionType = Code.GetTagBetween(UltraCode, "[ACTIONTYPE]", "[/ACTIONTYPE]");

    // Matching ignores case; an empty or unknown action returns the unimplementable-phrase
    // message.
    switch(ActionType.ToLower())
    {
      case "save":
        return Save(User, RunOption, UltraCode, DataRow, BaseDetail);

      case "delete":
        return Delete(User, RunOption, UltraCode, DataRow, BaseDetail);

      default:
        return new FunctionResult(User.Message(Messages.UnImplementablePhrase));
    }
  }

  /// <summary>
  /// Returns the businesses available to the user, not short links.
  /// </summary>
  public static AdvData DataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging,
    AdvDataRow DataRow, JsonList BaseDetail)
  {
    return User.Businesses(RunOption).ToData(User, RunOption);
  }

  public static FunctionResult Save(AdvUser User, RunOption RunOption, string UltraCode,
      AdvDataRow DataRow, JsonList BaseDetail)
  {
    string LinkUrl = Code.GetTagBetween(UltraCode, "[LINKURL]", "[/LINKURL]");
    // The address is compiled only when it contains short codes; plain text is used as written.
    if(Code.CheckShortCode(LinkUrl))
      LinkUrl = ShortCodes.Compile(User, RunOption, LinkUrl, DataRow, BaseDetail);

    if(!String.IsNullOrEmpty(LinkUrl))
    {
      using(AdvShortLink ShortLinkFind = ShortLinkHandler.GetByUrl(User, RunOption, User.BusinessId, LinkUrl))
      {
        if(ShortLinkFind != null)
        {
          // An existing link is reused: its code is published and no row is written.
          BaseDetail.Add("LINKCODE", ShortLinkFind.LinkCode);
          // In any debug mode the caller gets the text OK instead of a bare success result.
          if(RunOption.DebugMode != DebugMode.None) return new FunctionResult("OK");
          return new FunctionResult(ResultType.Successful);
        }
      }
      using(AdvShortLink ShortLink = new AdvShortLink())
      {
        ShortLink.BusinessId = User.BusinessId;
        ShortLink.UserId = (int)User.UserId;
        ShortLink.LinkUrl = LinkUrl;
        ShortLink.LinkCode = Code.GetTagBetween(UltraCode, "[LINKCODE]", "[/LINKCODE]");
        // An empty LINKCODE tag gets a random unused code. A supplied code is used as written,
        // after short-code compilation.
        if(String.IsNullOrEmpty(ShortLink.LinkCode))
          ShortLink.LinkCode = ShortLinkCode.GenerateUniqueShortcodeAsync(User, RunOption);
        else
        {
          if(Code.CheckShortCode(ShortLink.LinkCode))
            ShortLink.LinkCode = ShortCodes.Compile(User, RunOption, ShortLink.LinkCode, DataRow, BaseDetail);
        }
        ShortLink.LinkTitle = Code.GetTagBetween(UltraCode, "[LINKTITLE]", "[/LINKTITLE]");
        if(Code.CheckShortCode(ShortLink.LinkTitle))
          ShortLink.LinkTitle = ShortCodes.Compile(User, RunOption, ShortLink.LinkTitle, DataRow, BaseDetail);
        ShortLink.LinkCreate = DateTime.Now;

        string Expiration = Code.GetTagBetween(UltraCode, "[LINKEXPIRY]", "[/LINKEXPIRY]");
        if(!String.IsNullOrEmpty(Expiration))
        {
          if(Code.CheckShortCode(Expiration))
            Expiration = ShortCodes.Compile(User, RunOption, Expiration, DataRow, BaseDetail);

          DateTime OutputDate = default;
          // LinkExpire is set only when the text parses in the user's calendar type; otherwise it
          // keeps DateTime's default value.
          if(AdvDate.TryParse(User, RunOption, User.CalendarType(RunOption), Expiration, out OutputDate))
            ShortLink.LinkExpire = OutputDate;
        }

        // A new link starts with zero visits, and its last-visit time equals its creation time.
        ShortLink.LinkVisit = 0;
        ShortLink.LinkLastVisit = DateTime.Now;

        SqlResult Result = ShortLinkHandler.Save(User, RunOption, ShortLink);

        if(Result.ResultType == ResultType.Successful)
        {
          BaseDetail.Add("LINKCODE", ShortLink.LinkCode);
          if(RunOption.DebugMode != DebugMode.None) return new FunctionResult("OK");
          return new FunctionResult(ResultType.Successful);
        }
        else
        {
          // A failed save marks the whole run as cancelled before the SQL result is turned into a
          // function result.
          RunOption.RunStatus = RunStatus.Cancelled;
          return FunctionBase.ToResult(User, RunOption, Result);
        }
      }
    }
    else return new FunctionResult(User.Message(Messages.UnImplementablePhrase));
  }

  /// <summary>
  /// Reads the id from a [BUSINESSSHORTLINKID] tag. A non-numeric id gives the
  /// unimplementable-phrase message, a missing or already deleted row gives no-row-selected, and an
  /// existing row is marked deleted.
  /// </summary>
  public static FunctionResult Delete(AdvUser User, RunOption RunOption, string UltraCode,
    AdvDataRow DataRow, JsonList BaseDetail)
  {
    string BusinessShortLinkId = Code.GetTagBetween(UltraCode, "[BUSINESSSHORTLINKID]",
      "[/BUSINESSSHORTLINKID]");

    int ADBusinessShortLinkId;
    if(int.TryParse(BusinessShortLinkId, out ADBusinessShortLinkId))
    {
      using(AdvShortLink ShortLink = ShortLinkHandler.Load(User, RunOption, ADBusinessShortLinkId))
      {
        if(ShortLink != null)
        {
          SqlResult Result = ShortLinkHandler.Delete(User, RunOption, ADBusinessShortLinkId);

          if(Result.ResultType == ResultType.Successful)
          {
            return new FunctionResult(ResultType.Successful);
          }
          else
          {
            RunOption.RunStatus = RunStatus.Cancelled;
            return FunctionBase.ToResult(User, RunOption, Result);
          }
        }
        else
        {
          return new FunctionResult(User.Message(Messages.NoRowSelected));
        }
      }
    } else return new FunctionResult(User.Message(Messages.UnImplementablePhrase));
  }
}

/*
 * Builds the admin screens for a business's short links: a list with search, an insert or edit
 * form, a delete confirmation and a save step. Draw reads the action from the request path and
 * routes to one handler. Every handler works on the signed-in user's business, which Draw takes
 * once. Show embeds the Search grid, whose Edit and Delete links carry BusinessShortLinkId back
 * into Draw. The form posts to the save action, which answers with script. Storage goes through
 * ShortLinkHandler, so deletes only mark rows and every list hides marked rows.
 */
using System;
using SmartPlatform;

namespace ZalteLin
{
  static class ManageShortLink
  {
    /// <summary>
    /// Root path shared by the registration, every generated link and the redirects after save or
    /// delete, so changing it moves all of them together.
    /// </summary>
    private static string BaseUrl = "/admin/ShortLink/";

    /// <summary>
    /// Registers the management page under BaseUrl; Draw routes its sub-pages.
    /// </summary>
    public static void Initial(AdvUser User, RunOption RunOption)
    {
      // The page requires a login and accepts view, edit, save and delete actions, and every
      // request under BaseUrl reaches Draw.
      Application.Add("platform.ManageShortLink", "ManageShortLink", new BaseOnPage(Draw), new ActionType[] { ActionType.View, ActionType.Edit, ActionType.Save, ActionType.Delete }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "Platform.png");
    }

    /// <summary>
    /// Routes a request by its action name. The empty action shows the list; edit and delete also
    /// need a numeric BusinessShortLinkId from the request.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
      // The business comes from the signed-in user, not from any BusinessId in the query string,
      // and each handler below receives this value.
      int BusinessId = User.Business(RunOption).BusinessId;
      // The switch compares this against "", "search", "insert" and "save"; any other value falls
      // to default.
      string ActionType = Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl);

      int BusinessShortLinkId;

      switch(ActionType)
      {
        //show
        case "":
          return Show(User, RunOption, BaseDetail, BusinessId);

        //search
        case "search":
          return Search(User, RunOption, BaseDetail, BusinessId);

        //insert
        case "insert":
          return Insert(User, RunOption, BaseDetail, BusinessId);

        //save
        case "save":
          return Save(User, RunOption, BaseDetail, BusinessId);
        // Any other action first needs a parseable BusinessShortLinkId. A missing or non-numeric
        // id returns the fill-the-field notice before the action name is checked, so an unknown
        // action without an id also gets that notice.
        default:
          //check input
          if(int.TryParse(BaseDetail["BusinessShortLinkId"]?.ToString(), out BusinessShortLinkId))
          {
            switch(ActionType)
            {
              case "edit":
                return Edit(User, RunOption, BaseDetail, BusinessId, BusinessShortLinkId);

              case "delete":
                return Delete(User, RunOption, BaseDetail, BusinessId, BusinessShortLinkId);
            }
          }
          else
          {
            return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Deny), User.Message(Messages.FillTextField), "");
          }

          // Reached only when the id parses but the action is neither edit nor delete.
          return new ActionResult(User.Message(Messages.PageNotFound));
      }
    }

    /// <summary>
    /// Builds the full list page: a filter form with LinkName and LinkCode boxes, a search button,
    /// the grid rendered inline, and page links for going back and inserting.
    /// </summary>
    private static ActionResult Show(AdvUser User, RunOption RunOption, Parameters BaseDetail, int BusinessId)
    {
      using(AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.HtmlComponent))
      {
        Page.Items = new AdvObjectItems();

        AdvObjectItem Form = Page.Items.Add("Form", ComponentType.InputForm);
        Form.Items = new AdvObjectItems();
        Form.Action = User.CreateUrl(RunOption, BaseUrl);

        AdvObjectItem LinkName = Form.Items.Add("LinkName", ComponentType.Text);
        LinkName.Title = new AdvObjectPart(User.Title(Titles.LinkName));
        LinkName.AddAttribute(ItemAttribute.AutoClear, 5);

        AdvObjectItem LinkCode = Form.Items.Add("LinkCode", ComponentType.Text);
        LinkCode.Title = new AdvObjectPart(User.Title(Titles.LinkCode));
        LinkCode.AddAttribute(ItemAttribute.AutoClear, 5);

        #region Search Button
        AdvObjectItem SearchButton = Form.Items.Add("Search", ComponentType.Button, HtmlButtonType.FormSubmit);
        SearchButton.Title = new AdvObjectPart(User.Title(Titles.Search));
        // The button submits the form to the search action; ResultType Html with ContainerId
        // divResult directs the returned markup into the divResult item built below.
        SearchButton.Action = new ActionResult("/search/");
        SearchButton.Class.Append("sp-btn");
        SearchButton.Class.Append("sp-btn-search");
        SearchButton.AddAttribute(ItemAttribute.ResultType, Ultra_Type.Html.ToString());
        SearchButton.AddAttribute(ItemAttribute.ContainerId, "divResult");
        SearchButton.AddAttribute(ItemAttribute.AutoClear, 2);
        #endregion

        AdvObjectItem divResult = Form.Items.Add("divResult", ComponentType.HtmlComponent);
        // The first rendering calls Search directly, so the list is filled without a second
        // request; later searches only replace this container's contents.
        divResult.Value = Search(User, RunOption, BaseDetail, BusinessId);

        #region PageLinks
        // ShowPage is called inside this using block, so the page links are disposed only after
        // the page result has been built.
        using(AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinkSection))
        {
          PageLinks.Items = new AdvObjectItems();

          #region Back Button
          AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button,
            HtmlButtonType.HyperLink);
          // Back leads to the platform admin root, not to this page's BaseUrl.
          Back.Action = new ActionResult(Application.DefaultAdminUrl + "/platform/");
          Back.Title = new AdvObjectPart(User.Title(Titles.Back));
          Back.Image = new AdvObjectImage("Back.png");
          #endregion

          #region Insert Button
          AdvObjectItem Insert = PageLinks.Items.Add("Insert", ComponentType.Button,
            HtmlButtonType.HyperLink);
          // The insert link carries BusinessId in its query, but Draw still uses the user's own
          // business.
          Insert.Action = User.CreateUrl(RunOption, BaseUrl, "/Insert/?BusinessId=" + BusinessId.ToString());
          Insert.Title = new AdvObjectPart(User.Title(Titles.Insert));
          Insert.Image = new AdvObjectImage("Insert.png");
          #endregion

          return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(ShortTitles.ShortLink),
            ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null,
            BaseDetail.GetList()), "Platform.png", BaseUrl, "", PageLinks, BaseDetail);
        }
        #endregion
      }
    }

    /// <summary>
    /// Renders the grid of all non-deleted links of the business as returned by
    /// ShortLinkHandler.Loads. Each row shows a running number, the code, the title and the
    /// address, followed by Edit and Delete links.
    /// </summary>
    private static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail,
      int BusinessId)
    {
      int PageIndex = Code.GetPageIndex(BaseDetail.GetList());
      using(AdvObjectItem Grid = new AdvObjectItem("Grid", ComponentType.Grid))
      {
        Grid.Items = new AdvObjectItems();

        Grid.Data = ShortLinkHandler.Loads(User, RunOption, BusinessId);

        AdvObjectItem _index = Grid.Items.Add("Row", ComponentType.RowField);
        _index.Title = new AdvObjectPart(User.Title(Titles.RowNumber));
        _index.Value = new ActionResult("[inc(_index)]");
        _index.Class.Append("sp-center");
        _index.ItemWidth = 35;

        AdvObjectItem LinkCode = Grid.Items.Add("LinkCode", ComponentType.RowField);
        LinkCode.Title = new AdvObjectPart(User.Title(Titles.LinkCode));
        LinkCode.ItemWidth = 50;

        AdvObjectItem LinkTitle = Grid.Items.Add("LinkTitle", ComponentType.RowField);
        LinkTitle.Title = new AdvObjectPart(User.Title(Titles.LinkTitle));
        LinkTitle.ItemWidth = 50;

        AdvObjectItem LinkUrl = Grid.Items.Add("LinkUrl", ComponentType.RowField);
        LinkUrl.Title = new AdvObjectPart(User.Title(Titles.LinkUrl));
        LinkUrl.ItemWidth = 170;

        AdvObjectItem Edit = Grid.Items.Add("Edit", ComponentType.Button, HtmlButtonType.HyperLink);
        Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
        // [BusinessShortLinkId] is filled per row from that row's id. Each Edit link therefore
        // returns through Draw's default branch with a parseable id.
        Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?BusinessId=" + BusinessId.ToString()
          + "&BusinessShortLinkId=[BusinessShortLinkId]");
        Edit.ItemWidth = 35;
        // Only the Edit link is tied to the Edit access role; the Delete link gets no such call.
        Edit.SetAccess(User, RunOption, AccessRole.Edit);

        AdvObjectItem Delete = Grid.Items.Add("Delete", ComponentType.Button,
          HtmlButtonType.HyperLink);
        Delete.Title = new AdvObjectPart(User.Title(Titles.Delete));
        Delete.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?BusinessId=" +
          BusinessId.ToString() + "&BusinessShortLinkId=[BusinessShortLinkId]");
        Delete.ItemWidth = 35;

        return ElementCompiler.Compile(User, RunOption, Grid, RunOption.DrawOption,
          BaseDetail.GetList());
      }
    }

    /// <summary>
    /// Builds the one form used for both insert and edit. Hidden BusinessShortLinkId and BusinessId
    /// fields carry the row identity: a posted id of 0 makes Save insert, and a positive id makes
    /// it update.
    /// </summary>
    private static ActionResult ShortLinkForm(AdvUser User, RunOption RunOption, AdvShortLink ShortLink)
    {
      using(AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.InputForm))
      {
        Form.Items = new AdvObjectItems();
        Form.Action = User.CreateUrl(RunOption, BaseUrl);

        AdvObjectItem BusinessShortLinkId = Form.Items.Add("BusinessShortLinkId", ComponentType.InputHidden);
        BusinessShortLinkId.Value = new ActionResult(ShortLink.BusinessShortLinkId.ToString());

        AdvObjectItem BusinessId = Form.Items.Add("BusinessId", ComponentType.InputHidden);
        BusinessId.Title = new AdvObjectPart(User.Title(Titles.YourIdentityNumber));
        BusinessId.Value = new ActionResult(ShortLink.BusinessId.ToString());

        #region LinkCode
        AdvObjectItem LinkCode = Form.Items.Add("LinkCode", ComponentType.Text);
        LinkCode.Title = new AdvObjectPart(User.Title(Titles.LinkCode));
        // Only a non-empty code prefills the box. LinkCode is not required, unlike title and
        // address, because ShortLinkHandler.Save generates a code when it is empty.
        if(!String.IsNullOrEmpty(ShortLink.LinkCode)) LinkCode.Value = new ActionResult(ShortLink.LinkCode);
        #endregion

        #region LinkTitle
        AdvObjectItem LinkTitle = Form.Items.Add("LinkTitle", ComponentType.Text);
        LinkTitle.Title = new AdvObjectPart(User.Title(Titles.LinkTitle));
        if(!String.IsNullOrEmpty(ShortLink.LinkTitle)) LinkTitle.Value = new ActionResult(ShortLink.LinkTitle);
        LinkTitle.ItemIsRequired = true;
        #endregion

        #region LinkUrl
        AdvObjectItem LinkUrl = Form.Items.Add("LinkUrl", ComponentType.Text);
        LinkUrl.Title = new AdvObjectPart(User.Title(Titles.Url));
        if(!String.IsNullOrEmpty(ShortLink.LinkUrl)) LinkUrl.Value = new ActionResult(ShortLink.LinkUrl);
        LinkUrl.ItemIsRequired = true;
        #endregion

        #region Save
        AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.FormSubmit);
        Save.Title = new AdvObjectPart(User.Title(Titles.SaveTitle));
        // The save button posts to the save action and expects script back; any message goes into
        // divMessage.
        Save.Action = new ActionResult("/save/");
        Save.Class.Append("sp-btn");
        Save.Class.Append("sp-btn-save");
        Save.AddAttribute(ItemAttribute.ResultType, Ultra_Type.Javascript);
        Save.AddAttribute(ItemAttribute.ContainerId, "divMessage");
        #endregion

        AdvObjectItem divMessage = Form.Items.Add("divMessage", ComponentType.HtmlComponent);

        // An empty JsonObject is passed as the value source, so the boxes show only what was set
        // from ShortLink above.
        return ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, new JsonObject());
      }
    }

    /// <summary>
    /// Shows the form for a new link bound to the current business. Its id stays 0, so the later
    /// save inserts.
    /// </summary>
    private static ActionResult Insert(AdvUser User, RunOption RunOption, Parameters BaseDetail,
      int BusinessId)
    {
      using(AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinkSection))
      {
        PageLinks.Items = new AdvObjectItems();

        #region Back Button
        AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button,
          HtmlButtonType.HyperLink);
        Back.Action = User.CreateUrl(RunOption, BaseUrl, "/?BusinessId=" + BusinessId.ToString());
        Back.Title = new AdvObjectPart(User.Title(Titles.Back));
        Back.Image = new AdvObjectImage("Back.png");
        #endregion

        ProgramContentType ContentType = ProgramContentType.WebPage;
        if(BaseDetail["ContentType"] != null)
          if(int.TryParse(BaseDetail["ContentType"].ToString(), out int Output))
            ContentType = (ProgramContentType)Output;

        using(AdvShortLink ShortLink = new AdvShortLink())
        {
          ShortLink.BusinessId = BusinessId;

          return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.InsertShortLink),
            ShortLinkForm(User, RunOption, ShortLink), "", "", "", PageLinks, BaseDetail);
        }
      }
    }

    /// <summary>
    /// Checks the CanEdit right before anything is loaded. The row is then looked up by id and
    /// shown in the form; a missing or deleted row gives the no-row-selected warning instead.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, Parameters BaseDetail,
      int BusinessId, int BusinessShortLinkId)
    {
      if(!RunOption.CheckAccess(User, AccessRole.CanEdit))
      {
        return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.Unaccess,
          "DeleteObject", User.Title(Titles.Deny), User.Message(Messages.UnaccessToEdit));
      }

      using(AdvShortLink ShortLink = ShortLinkHandler.Load(User, RunOption, BusinessShortLinkId))
      {
        if(ShortLink != null) return ShortLinkForm(User, RunOption, ShortLink);

        using(AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.PageLinkSection))
        {
          return UltraPage.ShowWarning(User, RunOption, UltraUrl.Combine(BaseUrl, "/edit/"), "",
            Titles.EditShortLink, Messages.NoRowSelected, new Enum[] { Suggestions.CheckPage }, "", "",
            PageLinks, BaseDetail);
        }
      }
    }

    /// <summary>
    /// Works in two rounds. Without Confirm it returns a confirm script whose URL repeats this
    /// delete with Confirm=True. With Confirm it marks the row deleted on a true value and reports
    /// a cancel on any other value.
    /// </summary>
    private static ActionResult Delete(AdvUser User, RunOption RunOption, Parameters BaseDetail,
      int BusinessId, int BusinessShortLinkId)
    {
      using(AdvShortLink ShortLink = ShortLinkHandler.Load(User, RunOption, BusinessShortLinkId))
      {
        if(ShortLink == null)
          return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Error),
            User.Message(Messages.NoRowSelected), "");

        // For id 42 this gives "BusinessShortLinkId=42", which is reused both in the confirm URL
        // and in the list redirect after success.
        string Query = "BusinessShortLinkId=" + BusinessShortLinkId.ToString();

        if(BaseDetail["Confirm"] != null)
        {
          if(Code.CheckBoolean(BaseDetail["Confirm"].ToString()))
          {
            // The row is only marked deleted by ShortLinkHandler.Delete; it stays in the table.
            SqlResult Result = ShortLinkHandler.Delete(User, RunOption, ShortLink.BusinessShortLinkId);

            if(Result.ResultType == ResultType.Successful)
            {
              // On success the notice is followed by a script that reloads the list page.
              return JavaScript.ShowNotice(LogType.Practice, User.Title(Titles.Deny),
                User.Message(Messages.ObjectDeleted), "")
                .Append(JavaScript.ShowPage(BaseUrl + "/?" + Query, ""));
            }
            return JavaScript.ShowNotice(User, RunOption, LogType.Notice, Titles.Error, Result);
          }

          return JavaScript.ShowNotice(LogType.Information, User.Message(Messages.DeleteObjectCanceld),
            User.Title(Titles.Cancel), "");
        }

        // For id 42 the URL is BaseUrl +
        // "/Delete/?Confirm=True&BusinessShortLinkId=42&ProgramContentId=" followed by the
        // request's ProgramContentId, or nothing if the request has none.
        return JavaScript.ShowConfirm(BaseUrl + "/Delete/?Confirm=True&" + Query +
          "&ProgramContentId=" + BaseDetail["ProgramContentId"]?.ToString());
      }
    }

    /// <summary>
    /// Copies the posted fields into a link and forces the current business. For an update it
    /// checks the edit right and ownership. If the business already has a link with the same
    /// address, that row is reported instead of saving. Otherwise the link is stored.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail,
      int BusinessId)
    {
      using(AdvShortLink ShortLink = new AdvShortLink(BaseDetail.GetList()))
      {
        // Any posted BusinessId is overwritten, so a row is always saved under the signed-in
        // user's business.
        ShortLink.BusinessId = BusinessId;
        if(ShortLink.BusinessShortLinkId > 0)
        {
          if(!RunOption.CheckAccess(User, AccessRole.CanEdit))
            return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Deny),
              User.Message(Messages.UnaccessToEdit), "");

          // For an update the stored row must exist, must not be deleted and must belong to this
          // business; otherwise nothing is written.
          using(AdvShortLink Stored = ShortLinkHandler.Load(User, RunOption, ShortLink.BusinessShortLinkId))
          {
            if(Stored == null || Stored.BusinessId != BusinessId)
              return JavaScript.ShowNotice(LogType.Notice, User.Title(Titles.Error),
                User.Message(Messages.NoRowSelected), "");
          }
        }

        // If a non-deleted row of this business already has this LinkUrl, nothing is written and
        // that row is reported as saved. This also happens when an edited row keeps its address.
        using(AdvShortLink Existing = ShortLinkHandler.GetByUrl(User, RunOption, BusinessId, ShortLink.LinkUrl))
        {
          if(Existing != null)
          {
            // When the request carries Output, the caller gets only the row id as plain text
            // instead of script.
            if(BaseDetail["Output"] != null) return new ActionResult(Existing.BusinessShortLinkId.ToString());

            return JavaScript.ShowNotice(User, LogType.Practice, Titles.Deny, Messages.ObjectSaved, "", "")
              .Append(JavaScript.CloseDialog("-1"))
              .Append(JavaScript.ShowPage(BaseUrl + "/?BusinessId=" + ShortLink.BusinessId.ToString(), ""));
          }

          SqlResult Result = ShortLinkHandler.Save(User, RunOption, ShortLink);

          if(Result.ResultType == ResultType.Successful)
          {
            // ResultId is the id returned from the insert or update in ShortLinkHandler.Save.
            if(BaseDetail["Output"] != null) return new ActionResult(Result.ResultId.ToString());

            return JavaScript.ShowNotice(User, LogType.Practice, Titles.Deny, Messages.ObjectSaved, "", "")
              .Append(JavaScript.CloseDialog("-1"))
              .Append(JavaScript.ShowPage(BaseUrl + "/?BusinessId=" + ShortLink.BusinessId.ToString(), ""));
          }

          //Display query error
          return JavaScript.ShowNotice(User, RunOption, LogType.Notice, Titles.Error, Result)
            .Append(User.Message(Messages.TryAgaingMessage));
        }
      }
    }
  }
}

/*
 * Shows the current business's repository record as a page of labelled fields. With the check
 * action it instead asks the repository to verify the business, then shows the returned fields or
 * a note. Draw reads the record by the user's business code and fills Name, Email, Icon, Address,
 * Mobile, Phone, Active and Create, and leaves any null field without a value. Check stops first
 * on an empty business code. It lists the same fields only when the call succeeds and its Status
 * is ok, and otherwise shows a note item or an error item with the returned message and note. Both
 * methods end with a Back toolbar to the repository root and render under
 * /admin/repository/check/.
 */
using System;

// ReSharper disable once CheckNamespace
#pragma warning disable IDE1006

#pragma warning disable CS8618

// ReSharper disable TooWideLocalVariableScope
// ReSharper disable RedundantExplicitArrayCreation
// ReSharper disable ArrangeObjectCreationWhenTypeEvident
// ReSharper disable MemberHidesStaticFromOuterClass
internal static class ManageRepositoryBusiness
{
    /// <summary>
    /// اطلاعات کسب و کار
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // The action segment follows /admin/repository/business/; only check leads elsewhere, and
        // every other value, including none, draws the stored record.
        var action = Code.GetActionType(User, RunOption, BaseDetail, "/admin/repository/business/");
        if (action == "check") return Check(User, RunOption, BaseDetail);

        // The record is read by the current business code and released only after the page has
        // been built; a failed lookup shows the repository note as an error.
        using (var dataResult = RepositoryBusiness.Get(User, RunOption, User.Business(RunOption).BusinessCode))
        {
            if (dataResult.ResultType != ResultType.Success)
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), dataResult.Note, "", "", "");


            // Fields are added in a fixed order: name, email, icon, address, mobile, phone,
            // active, create.
            using (var table = new AdvObjectItem("Page", ComponentType.Page))
            {
                table.Items = new AdvObjectItems();

                var item = table.Items.Add("Name", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.BusinessName));
                // Each field is checked for null first, so a null value leaves the label with no
                // Value instead of throwing on ToString.
                if (dataResult.Result["Name"] != null) item.Value = new ActionResult(dataResult.Result["Name"].ToString());


                item = table.Items.Add("Email", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Email));
                if (dataResult.Result["Email"] != null) item.Value = new ActionResult(dataResult.Result["Email"].ToString());

                item = table.Items.Add("Icon", ComponentType.Picture);
                item.Title = new AdvObjectPart(User.Title(Titles.Icon));
                // The icon is a Picture item, but its string goes into Value like the labels.
                if (dataResult.Result["Icon"] != null) item.Value = new ActionResult(dataResult.Result["Icon"].ToString());

                item = table.Items.Add("Address", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Address));
                if (dataResult.Result["Address"] != null) item.Value = new ActionResult(dataResult.Result["Address"].ToString());

                item = table.Items.Add("Mobile", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                if (dataResult.Result["Mobile"] != null) item.Value = new ActionResult(dataResult.Result["Mobile"].ToString());

                item = table.Items.Add("Phone", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Telephone));
                if (dataResult.Result["Phone"] != null) item.Value = new ActionResult(dataResult.Result["Phone"].ToString());

                item = table.Items.Add("Active", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Active));
                // Active and Create are shown as their plain ToString text, with no formatting.
                if (dataResult.Result["Active"] != null) item.Value = new ActionResult(dataResult.Result["Active"].ToString());

                item = table.Items.Add("Create", ComponentType.Label);
                item.Title = new AdvObjectPart(User.Title(Titles.Create));
                if (dataResult.Result["Create"] != null) item.Value = new ActionResult(dataResult.Result["Create"].ToString());


                // -----------------------------------
                // دکمه های پایین لیست
                using (var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    pageLinks.Items = new AdvObjectItems();

                    item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    item.Action = User.CreateUrl(RunOption, "/admin/repository/");
                    item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    item.Image = new AdvObjectImage("Back.png");

                    // Compiled and shown inside the using blocks, so dataResult, table and
                    // pageLinks are disposed only after the page result exists.
                    return UltraPage.ShowPage(User, RunOption, "/admin/repository/check/", User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, table, RunOption.DrawOption, null, BaseDetail), "", "Repository", "", pageLinks, BaseDetail);
                }
            }
        }
    }

    /// <summary>
    /// بررسی اطلاعات کسب و کار
    /// </summary>
    private static ActionResult Check(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // Without a business code there is nothing to send, so an error note is returned before
        // any repository call.
        if (string.IsNullOrEmpty(User.Business(RunOption).BusinessCode))
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Repository), User.Message(Messages.ErrorFindBusinessCode), "", "", "");


        // Unlike Draw, a failed call does not return early; it is shown inside the same page as an
        // error item, together with the toolbar.
        using (var dataResult = RepositoryBusiness.Check(User, RunOption, User.Business(RunOption).BusinessCode))
        {
            using (var page = new AdvObjectItem("Page", ComponentType.Division))
            {
                page.Items = new AdvObjectItems();
                {
                    if (dataResult.ResultType == ResultType.Success)
                    {
                        // Success alone is not enough: Status must be present and equal ok in any
                        // letter case, so OK or Ok both pass after ToLower, before the fields are
                        // listed.
                        if (!dataResult.Result.IsNullOrEmpty("Status") && dataResult.Result["Status"].ToString().ToLower() == "ok")
                        {
                            // The field table is nested under the Division page, the same
                            // container that the note and error branches add to.
                            var table = page.Items.Add("Page", ComponentType.Page);
                            table.Items = new AdvObjectItems();

                            var item = table.Items.Add("Name", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.BusinessName));
                            if (dataResult.Result["Name"] != null) item.Value = new ActionResult(dataResult.Result["Name"].ToString());


                            item = table.Items.Add("Email", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Email));
                            if (dataResult.Result["Email"] != null) item.Value = new ActionResult(dataResult.Result["Email"].ToString());

                            item = table.Items.Add("Icon", ComponentType.Picture);
                            item.Title = new AdvObjectPart(User.Title(Titles.Icon));
                            if (dataResult.Result["Icon"] != null) item.Value = new ActionResult(dataResult.Result["Icon"].ToString());

                            item = table.Items.Add("Address", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Address));
                            if (dataResult.Result["Address"] != null) item.Value = new ActionResult(dataResult.Result["Address"].ToString());

                            item = table.Items.Add("Mobile", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Mobile));
                            if (dataResult.Result["Mobile"] != null) item.Value = new ActionResult(dataResult.Result["Mobile"].ToString());

                            item = table.Items.Add("Phone", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Telephone));
                            if (dataResult.Result["Phone"] != null) item.Value = new ActionResult(dataResult.Result["Phone"].ToString());

                            item = table.Items.Add("Active", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Active));
                            if (dataResult.Result["Active"] != null) item.Value = new ActionResult(dataResult.Result["Active"].ToString());

                            item = table.Items.Add("Create", ComponentType.Label);
                            item.Title = new AdvObjectPart(User.Title(Titles.Create));
                            if (dataResult.Result["Create"] != null) item.Value = new ActionResult(dataResult.Result["Create"].ToString());
                        }
                        else
                        {
                            // A successful call whose Status is missing or not ok shows the
                            // returned message as the title and the note as the body.
                            var item = page.Items.Add("NotePage", SystemElementType.NotePage);
                            item.Title = new AdvObjectPart(User.Message(dataResult.Message));
                            item.Value = new ActionResult(dataResult.Note);
                        }
                    }
                    else
                    {
                        // A failed call appears as an ErrorPage item rather than through ShowNote,
                        // so it still gets the Repository title and the Back toolbar.
                        var item = page.Items.Add("ErrorPage", SystemElementType.ErrorPage);
                        item.Title = new AdvObjectPart(User.Message(dataResult.Message));
                        item.Value = new ActionResult(dataResult.Note);
                    }

                    // -----------------------------------
                    // دکمه های پایین لیست
                    using (var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();

                        var item = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        item.Action = User.CreateUrl(RunOption, "/admin/repository/");
                        item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        item.Image = new AdvObjectImage("Back.png");

                        // All three outcomes reach this single return, so the page is compiled
                        // with whichever item was added above.
                        return UltraPage.ShowPage(User, RunOption, "/admin/repository/check/", User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, null, BaseDetail), "", "Repository", "", pageLinks, BaseDetail);
                    }
                }
            }
        }
    }
}

/*
 * Lists the update tasks the repository reports for the current business and runs one of them on
 * request. Draw sends the run action to Run. Otherwise it asks for pending tasks and, when at
 * least one exists, shows them in a grid whose Run buttons link back under BaseUrl with the task
 * code. A null or empty list ends in an error note with no text, and Run looks the task up by the
 * TaskCode from the query string and hands it to UltraUpdate.RunTask.
 */
using System;

// ReSharper disable once CheckNamespace
#pragma warning disable IDE1006

#pragma warning disable CS8618

// ReSharper disable TooWideLocalVariableScope
// ReSharper disable RedundantExplicitArrayCreation
// ReSharper disable ArrangeObjectCreationWhenTypeEvident
// ReSharper disable MemberHidesStaticFromOuterClass
internal static class ManageRepositoryTasks
{
    /// <summary>
    /// Shared by action parsing in Draw, the Run button links and the page that is shown.
    /// </summary>
    private static string BaseUrl = "/admin/repository/check/";

    /// <summary>
    /// بررسی بروزرسانی
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);
        switch (action)
        {
            // -----------------------------------
            case "run":
                return Run(User, RunOption, BaseDetail);
        }

        // -----------------------------------
        using (var tasks = Repository.CheckUpdate(User, RunOption, User.Business(RunOption)))
        {
            // A null list and a list with zero tasks both skip the page and fall through to the
            // error note at the end.
            if (tasks != null && tasks.Count > 0)
            {
                using (var page = new AdvObjectItem("Page", ComponentType.Division))
                {
                    page.Items = new AdvObjectItems();

                    var item = page.Items.Add("Grid", ComponentType.Grid);
                    item.Items = new AdvObjectItems();
                    // The tasks are converted to grid data here, while they are still inside their
                    // using block.
                    item.Data = tasks.ToData(User, RunOption);

                    var col = item.Items.Add("Row", ComponentType.Label);
                    col.Title = new AdvObjectPart(User.Title(Titles.Row));
                    // Row uses an inc(_index) expression token instead of a field name, while the
                    // other columns set only a name and title.
                    col.Value = new ActionResult("[inc(_index)]");

                    col = item.Items.Add("TaskCode", ComponentType.Label);
                    col.Title = new AdvObjectPart(User.Title(Titles.Code));

                    col = item.Items.Add("TaskTitle", ComponentType.Label);
                    col.Title = new AdvObjectPart(User.Title(Titles.Title));

                    col = item.Items.Add("TaskType", ComponentType.Label);
                    col.Title = new AdvObjectPart(User.Title(Titles.Type));

                    col = item.Items.Add("TaskAction", ComponentType.Label);
                    col.Title = new AdvObjectPart(User.Title(Titles.Action));

                    col = item.Items.Add("TaskUrl", ComponentType.Label);
                    col.Title = new AdvObjectPart(User.Title(Titles.Url));

                    col = item.Items.Add("Run", ComponentType.Button);
                    col.Title = new AdvObjectPart(User.Title(Titles.Run));
                    // Each row's button puts its TaskCode into the query string under /run/, which
                    // the switch in Draw sends to Run.
                    col.Action = User.CreateUrl(RunOption, BaseUrl, "/run/?TaskCode=[TaskCode]");

                    // -----------------------------------
                    // دکمه های پایین لیست
                    using (var pageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        pageLinks.Items = new AdvObjectItems();

                        col = pageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        col.Action = User.CreateUrl(RunOption, "/admin/repository/");
                        col.Title = new AdvObjectPart(User.Title(Titles.Back));
                        col.Image = new AdvObjectImage("Back.png");


                        // Compiled inside the using blocks, so tasks, page and pageLinks stay
                        // alive until the page result exists.
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, page, RunOption.DrawOption, null, BaseDetail), "", "Repository", "", pageLinks, BaseDetail);
                    }
                }
            }
        }

        // Reached only when no tasks came back; the note has an Error title and empty text.
        return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), "", "", "", "");
    }

    /// <summary>
    /// اجرای عملیات
    /// </summary>
    public static ActionResult Run(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        var taskCode = BaseDetail.Get("TaskCode");
        // The task is looked up for the current business by the code from the query string.
        var task = Repository.GetTask(User, RunOption, User.Business(RunOption), taskCode);

        // The result of RunTask is returned unchanged as the response.
        return UltraUpdate.RunTask(User, RunOption, task);
    }
}

/*
 * Builds admin portal pages as trees of AdvObjectItem elements, and ElementCompiler turns each
 * tree into an ActionResult. ShowJson and ShowImport build an edit form whose Save and Preview
 * buttons post in real time and write their reply into the divSaveMessage placeholder, with a Back
 * link that UltraPage.ShowPage shows beside the form. ShowStatus reports the connection and
 * platform details. The task methods share Application.Tasks and its TaskIndex: RunTask,
 * IgnoreTask and ResetTask each act on the task that LastTask returns or reset the index, then
 * render the progress panel through ShowStep.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;

public static class PortalPage
{
    /// <summary>
    /// The admin root without its trailing "/", so callers append "/program/..." paths to it.
    /// </summary>
    public static string BaseUrlAdmin => Application.DefaultAdminUrl.TrimEnd('/');
    /// <summary>
    /// The back icon that the GoBack links of these pages use.
    /// </summary>
    public static string PictureBack = "/object/back.png";
    /// <summary>
    /// Shows Text for editing next to its MD5 checksum; Save posts to "/" as Json, and Preview
    /// posts to "/preview/" as View.
    /// </summary>
    public static ActionResult ShowJson(AdvUser User, RunOption RunOption, string Text, Titles Title,
     string BaseUrl, string BackUrl, Parameters BaseDetail)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Form", ComponentType.Form))
        {
            Item.Items = new AdvObjectItems();
            Item.Action = User.CreateUrl(RunOption, BaseUrl);
            Item.Class.Append(PlatformClass.Ltr);
            // The box starts with the digest of Text as first shown, so the submitted form carries
            // it alongside the edited text.
            AdvObjectItem CheckSum = Item.Items.Add("CheckSum", ComponentType.TextBox);
            CheckSum.Title = new AdvObjectPart(User.Title(Titles.Checksum));
            CheckSum.Value = new ActionResult(Code.Md5(Text));
            AdvObjectItem Import = Item.Items.Add("Import", ComponentType.TextArea);
            Import.Title = new AdvObjectPart(User.Title(Titles.Import));
            Import.Value = new ActionResult(Text);
            Import.Class.Append("sp-hp-12");
            Import.Class.Append("sp-html");
            Import.ItemIsCompiled = false;
            AdvObjectItem Save = Item.Items.Add("Save", ComponentType.HtmlButton,HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/");
            Save.Class.Append(PlatformClass.Default);
            // Ultra_Type.Json is the only real-time type that differs from ShowImport's Save,
            // which sends Create.
            Save.AddAttribute(ItemAttribute.RealTime, Ultra_Type.Json);
            // GetId names the placeholder added below as "divSaveMessage"; if one name is changed
            // without the other, the reply has no target.
            Save.AddAttribute(ItemAttribute.GetId, "divSaveMessage");
            AdvObjectItem Preview = Item.Items.Add("Preview", ComponentType.HtmlButton, HtmlButtonType.Submit);
            Preview.Title = new AdvObjectPart(User.Title(Titles.Preview));
            Preview.Action = new ActionResult("/preview/");
            Preview.Class.Append(PlatformClass.Info);
            Preview.Class.Append("sp-btn-preview");
            Preview.AddAttribute(ItemAttribute.RealTime, Ultra_Type.View);
            Preview.AddAttribute(ItemAttribute.GetId, "divSaveMessage");
            // An empty placeholder that receives the Save and Preview replies; its name must match
            // the GetId values above.
            AdvObjectItem PreviewResult = Item.Items.Add("divSaveMessage", ComponentType.PlaceHolder);
            // The links list is passed to ShowPage as its own argument rather than added to the
            // form's Items, so it is rendered apart from the form.
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.List))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem GoBack = Links.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                GoBack.Action = User.CreateUrl(RunOption, BackUrl);
                GoBack.Title = new AdvObjectPart(User.Language.GetString("Back"));
                // This literal is the same path that PictureBack holds.
                GoBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                // Compile and ShowPage run inside both using blocks, so the form and links are
                // used before they are disposed.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title,
                 ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, BaseDetail.GetList()),
                 "ManageObject", "", "", Links, BaseDetail);
            }
        }
    }
    /// <summary>
    /// Builds the same form as ShowJson but with an empty text area and no checksum box, and its
    /// Save button posts with Ultra_Type.Create.
    /// </summary>
    public static ActionResult ShowImport(AdvUser User, RunOption RunOption, Titles Title,
     string BaseUrl, string BackUrl, Parameters Params)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Form", ComponentType.Form))
        {
            Item.Items = new AdvObjectItems();
            Item.Action = User.CreateUrl(RunOption, BaseUrl);
            Item.Class.Append(PlatformClass.Ltr);
            AdvObjectItem Import = Item.Items.Add("Import", ComponentType.TextArea);
            Import.Title = new AdvObjectPart(User.Title(Titles.Import));
            Import.Class.Append("sp-hp-12");
            Import.Class.Append("sp-html");
            Import.ItemIsCompiled = false;
            AdvObjectItem Save = Item.Items.Add("Save", ComponentType.HtmlButton, HtmlButtonType.Submit);
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Action = new ActionResult("/");
            Save.Class.Append(PlatformClass.Default);
            // Create marks this Save as adding new content, where ShowJson's form sends Json.
            Save.AddAttribute(ItemAttribute.RealTime, Ultra_Type.Create);
            Save.AddAttribute(ItemAttribute.GetId, "divSaveMessage");
            AdvObjectItem Preview = Item.Items.Add("Preview", ComponentType.HtmlButton, HtmlButtonType.Submit);
            Preview.Title = new AdvObjectPart(User.Title(Titles.Preview));
            Preview.Action = new ActionResult("/preview/");
            Preview.Class.Append(PlatformClass.Info);
            Preview.Class.Append("sp-btn-preview");
            Preview.AddAttribute(ItemAttribute.RealTime, Ultra_Type.View);
            Preview.AddAttribute(ItemAttribute.GetId, "divSaveMessage");
            AdvObjectItem PreviewResult = Item.Items.Add("divSaveMessage", ComponentType.PlaceHolder);
            using (AdvObjectItem Links = new AdvObjectItem("PageLinks", ComponentType.List))
            {
                Links.Items = new AdvObjectItems();
                AdvObjectItem GoBack = Links.Items.Add("Back", ComponentType.HtmlButton, HtmlButtonType.Button);
                GoBack.Action = User.CreateUrl(RunOption, BackUrl);
                GoBack.Title = new AdvObjectPart(User.Language.GetString("Back"));
                GoBack.Image = User.CreateIcon(RunOption, "/object/back.png");
                return UltraPage.ShowPage(User, RunOption, BaseUrl, Title,
                 ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, Params.GetList()),
                 "ManageObject", "", "", Links, Params);
            }
        }
    }
    /// <summary>
    /// Renders v as the value of a bare placeholder through UltraPage.ShowHtml with an empty third
    /// argument, so the result has no form, no title and no Back link.
    /// </summary>
    internal static ActionResult ShowLink(AdvUser User, RunOption RunOption, string v, Titles business, string baseUrl1, string baseUrl2, Parameters Params)
    {

        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.PlaceHolder))
        {
            Item.Items = new AdvObjectItems();
            // The address of the file written, for the user to open.
            Item.Value = new ActionResult(v);
            return UltraPage.ShowHtml(User, RunOption, "", ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, Params.GetList()));
        }
    }
    /// <summary>
    /// Returns the compiled fragment directly, without the ShowPage wrapper, with one division for
    /// the connection and one for the platform.
    /// </summary>
    public static ActionResult ShowStatus(AdvUser User, RunOption RunOption, Parameters Params)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Status", ComponentType.PlaceHolder))
        {
            Item.Items = new AdvObjectItems();
            AdvObjectItem Status = Item.Items.Add("Connection", ComponentType.Division);
            Status.Items = new AdvObjectItems();
            Status.Class.Append("sp-p-flat");
            AdvObjectItem Connect = Status.Items.Add("Connect", ComponentType.Label);
            Connect.Title = new AdvObjectPart(User.Title(Titles.Connection));
            Connect.AddAttribute(ItemAttribute.InputSize, 6);
            // The null check on Application.Query comes before IsConnected is called; when Query
            // is null or the connection is not ConnectionType.Business, the page shows Offline and
            // no business count.
            if (Application.Query != null && Application.Query.IsConnected(User, RunOption, false) == ConnectionType.Business)
            {
                Connect.Value = new ActionResult(User.Title(Titles.Online));
                SqlResult Server = BusinessHandler.ServerName(User, RunOption);
                if (Server != null)
                {
                    // The server name is appended directly after the Online title text.
                    Connect.Value.Append(Server.Result.ToString());
                }
                AdvObjectItem BusinessCount = Status.Items.Add("BusinessCount", ComponentType.Label);
                BusinessCount.Title = new AdvObjectPart(User.Title(Titles.Businesses));
                BusinessCount.AddAttribute(ItemAttribute.InputSize, 6);
                // When CountByNumber returns null, the BusinessCount label is still added but
                // keeps no value.
                SqlResult Count = BusinessHandler.CountByNumber(User, RunOption, 1);
                if (Count != null)
                {
                    BusinessCount.Value = new ActionResult(Count.Result.ToString());
                }
            }
            else
            {
                Connect.Value = new ActionResult(User.Title(Titles.Offline));
            }
            AdvObjectItem PlatformStatus = Item.Items.Add("Platform", ComponentType.Division);
            PlatformStatus.Items = new AdvObjectItems();
            PlatformStatus.Class.Append("sp-p-flat");
            AdvObjectItem PlatformCode = PlatformStatus.Items.Add("PlatformCode", ComponentType.Label);
            PlatformCode.Title = new AdvObjectPart(User.Title(Titles.Name));
            PlatformCode.Value = new ActionResult(Platform.PlatformCode);
            // Each label here uses InputSize 6, the same as the connection labels.
            PlatformCode.AddAttribute(ItemAttribute.InputSize, 6);
            AdvObjectItem PlatformVersion = PlatformStatus.Items.Add("PlatformVersion", ComponentType.Label);
            PlatformVersion.Title = new AdvObjectPart(User.Title(Titles.Version));
            PlatformVersion.Value = new ActionResult(Platform.PlatformVersion);
            PlatformVersion.AddAttribute(ItemAttribute.InputSize, 6);

            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, Params.GetList());
        }
    }

    /// <summary>
    /// Draws one label per entry in Application.Tasks inside a progress bar; completed, canceled
    /// and faulted tasks show "True", "Canceled" and "False", and every other TaskStatus leaves the
    /// label without a value.
    /// </summary>
    public static ActionResult ShowStep(AdvUser User, RunOption RunOption, ActionResult Status, Parameters Params)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.Panel))
        {
            Item.Title = new AdvObjectPart(User.Title(Titles.TaskRunner));
            Item.Items = new AdvObjectItems();
            Item.Class.Append("sp-w-12");
            Item.Class.Append("sp-ltr");
            AdvObjectItem ProgressBar = Item.Items.Add("ProgressBar", ComponentType.HtmlProgressBar, HtmlProgressBarType.Info);
            ProgressBar.Items = new AdvObjectItems();
            ProgressBar.Class.Append("sp-ltr");
            foreach (ApplicationTask task in Application.Tasks)
            {
                AdvObjectItem Step = ProgressBar.Items.Add(task.TaskName, ComponentType.Label);
                Step.Title = new AdvObjectPart(User.Language.GetString(task.TaskTitle));
                if (task.TaskStatus == System.Threading.Tasks.TaskStatus.RanToCompletion)
                {
                    // bool.ToString() yields "True", not "true".
                    Step.Value = new ActionResult(true.ToString());
                }
                else if (task.TaskStatus == System.Threading.Tasks.TaskStatus.Canceled)
                {
                    Step.Value = new ActionResult("Canceled");
                }
                else if (task.TaskStatus == System.Threading.Tasks.TaskStatus.Faulted)
                {
                    Step.Value = new ActionResult(false.ToString());
                }
            }
            // This row and both labels added to it are all named "Status".
            AdvObjectItem ResultPage = Item.Items.Add("Status", ComponentType.PlaceHolder, HtmlDivisionType.Row);
            ResultPage.Items = new AdvObjectItems();
            AdvObjectItem TaskName = ResultPage.Items.Add("Status", ComponentType.Label);
            // The current TaskIndex is appended to the caption; with an index of 2 the label reads
            // "System Upgrade Status:2".
            TaskName.Value = new ActionResult("System Upgrade Status:" + Application.Tasks.TaskIndex.ToString());
            AdvObjectItem Result = ResultPage.Items.Add("Status", ComponentType.Label);
            // Shows the status text passed in by RunTask, IgnoreTask or a caller.
            Result.Value = Status;
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, Params.GetList());
        }
    }
    /// <summary>
    /// Sets TaskIndex back to 0 before running, so the following RunTask call acts on whatever
    /// LastTask returns after the reset.
    /// </summary>
    public static ActionResult ResetTask(AdvUser User, RunOption RunOption, Parameters Params)
    {
        Application.Tasks.TaskIndex=0;
        return RunTask(User, RunOption, Params);
    }
    public static ActionResult RunTask(AdvUser User, RunOption RunOption, Parameters Params)
    {
        // RunTask runs the task that LastTask returns through PlatformUpdate.Run, stores the
        // result and status on the task, and then renders ShowStep.
        ApplicationTask task = Application.Tasks.LastTask();
        if (task != null)
        {
            task.Result = PlatformUpdate.Run(User, RunOption, task);
            // The status is copied onto the task so ShowStep shows it on that task's label.
            task.TaskStatus = task.Result.TaskStatus;
            // TaskIndex advances only on RanToCompletion; a faulted or canceled run leaves the
            // index where it was.
            if (task.Result.TaskStatus == System.Threading.Tasks.TaskStatus.RanToCompletion)
            {
                Application.Tasks.TaskIndex++;
            }
        }
        // When LastTask returns null, nothing runs and the page reports ResultType.TaskCompleted.
        if (task != null && task.Result != null)
        {
            return ShowStep(User, RunOption, new ActionResult(task.Result.ToString()), Params);
        }
        return ShowStep(User, RunOption, new ActionResult(ResultType.TaskCompleted), Params);
    }
    /// <summary>
    /// Marks the task that LastTask returns as Canceled without running it, advances TaskIndex past
    /// it, and shows the panel with an empty status.
    /// </summary>
    public static ActionResult IgnoreTask(AdvUser User, RunOption RunOption, Parameters Params)
    {
        ApplicationTask task= Application.Tasks.LastTask();
        if (task != null)
        {
            // Setting Canceled makes ShowStep label this task "Canceled".
            task.TaskStatus = System.Threading.Tasks.TaskStatus.Canceled;
            Application.Tasks.TaskIndex++;
        }
        return ShowStep(User, RunOption, new ActionResult(String.Empty), Params);
    }
    /// <summary>
    /// Compiles an empty full-width row placeholder.
    /// </summary>
    public static ActionResult ConsoleTask(AdvUser User, RunOption RunOption, Parameters Params)
    {
        using (AdvObjectItem Item = new AdvObjectItem("Page", ComponentType.PlaceHolder, HtmlDivisionType.Row))
        {
            Item.Items = new AdvObjectItems();
            Item.Class.Append("sp-w-12");
            return ElementCompiler.Compile(User, RunOption, Item, RunOption.DrawOption, Params.GetList());
        }
    }

}

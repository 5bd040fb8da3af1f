/*
 * Builds a read-only admin summary of log tables. Each span shows a count fetched from a log
 * handler while the page is built. The spans are grouped in one card, followed by a system-log
 * section with a title and clear and reset links under BaseUrl. The whole body is compiled once
 * and placed in a page whose only page link is Back. No access check appears in this code before
 * the counts are read.
 */
using System;
using System.Text;
using System.Data;
using Microsoft.AspNetCore.Http;
using SmartPortal.Model;

static public class ManageApplicationLogs
{
    /// <summary>
    /// Clear and reset links are built from this path.
    /// </summary>
    static private string BaseUrl="/admin/application/logs/";
    /// <summary>
    /// Takes the request parameters only to choose the Back target and to pass them to the
    /// compiler.
    /// </summary>
    static internal ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {   using(AdvObjectItem objPageLinks=new AdvObjectItem("Page", ComponentType.Message))
        {   objPageLinks.Items=new AdvObjectItems();

            // A full-width card holds the article with all the count spans.
            AdvObjectItem Report=objPageLinks.Items.Add("ShowLayout", ComponentType.Card, HtmlCardType.Fielset);
            Report.Items=new AdvObjectItems();
            Report.Class.Append("sp-c-12");

            AdvObjectItem Section=Report.Items.Add("ShowSection", ComponentType.Article);
            Section.Items=new AdvObjectItems();
            Section.Class.Append("sp-p-flat");


            // Every span gets the same AdvSuggestMinimum attribute of 3, and the counts are read
            // once, when the page is built.
            AdvObjectItem Emial=Section.Items.Add("EmailLogs", ComponentType.Span);
            Emial.Value=new ActionResult(EmailLogHandler.Count(User, RunOption));
            Emial.Title=new AdvObjectPart(User.Title(Titles.Email));
            Emial.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem History=Section.Items.Add("Histores", ComponentType.Span);
            History.Value=new ActionResult(EmailLogHandler.Count(User, RunOption));
            History.Title=new AdvObjectPart(User.Title(Titles.History));
            History.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem OEvent=Section.Items.Add("ObjectEvents", ComponentType.Span);
            OEvent.Value=new ActionResult(ObjectEventHandler.Count(User, RunOption));
            OEvent.Title=new AdvObjectPart(User.Title(Titles.Event));
            OEvent.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem ObjHistory=Section.Items.Add("ObjectHistories", ComponentType.Span);
            ObjHistory.Value=new ActionResult(ObjectHistoryHandler.Count(User, RunOption));
            ObjHistory.Title=new AdvObjectPart(User.Title(Titles.History));
            ObjHistory.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem OLog=Section.Items.Add("ObjectLogs", ComponentType.Span);
            OLog.Value=new ActionResult(ObjectLogHandler.Count(User, RunOption).ToString());
            OLog.Title=new AdvObjectPart(User.Title(Titles.Object));
            OLog.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem PLog=Section.Items.Add("ProgramLogs", ComponentType.Span);
            PLog.Value=new ActionResult(ProgramLogHandler.Count(User, RunOption).ToString());
            PLog.Title=new AdvObjectPart(User.Title(Titles.Program));
            PLog.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem SLog=Section.Items.Add("ServiceLogs", ComponentType.Span);
            SLog.Value=new ActionResult(ServiceLogHandler.Count(User, RunOption).ToString());
            SLog.Title=new AdvObjectPart(User.Title(Titles.Service));
            SLog.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem SMS=Section.Items.Add("SmsLogs", ComponentType.Span);
            SMS.Value=new ActionResult(SmsLogHandler.Count(User, RunOption));
            SMS.Title=new AdvObjectPart(User.Title(Titles.SMS));
            SMS.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem TaskLog=Section.Items.Add("TaskLogs", ComponentType.Span);
            // TaskLogs reads TaskLogHandler.CountOfTaskLogs.
            TaskLog.Value=new ActionResult(TaskLogHandler.CountOfTaskLogs(User, RunOption).ToString());
            TaskLog.Title=new AdvObjectPart(User.Title(Titles.Work));
            TaskLog.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem ULog=Section.Items.Add("UserLogs", ComponentType.Span);
            ULog.Value=new ActionResult(UserLogHandler.Count(User, RunOption).ToString());
            ULog.Title=new AdvObjectPart(User.Title(Titles.User));
            ULog.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem UTaskLog=Section.Items.Add("UserTaskLogs", ComponentType.Span);
            UTaskLog.Title=new AdvObjectPart(User.Title(Titles.Work));
            UTaskLog.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem Web=Section.Items.Add("WebLogs", ComponentType.Span);
            Web.Value=new ActionResult(WebLogHandler.Count(User, RunOption));
            Web.Title=new AdvObjectPart(User.Title(Titles.WebLog));
            Web.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            AdvObjectItem UsSession=Section.Items.Add("UserSessions", ComponentType.Span);
            UsSession.Value=new ActionResult(UserSessionHandler.Count(User, RunOption).ToString());
            UsSession.Title=new AdvObjectPart(User.Title(Titles.Session));
            UsSession.AddAttribute(ItemAttribute.AdvSuggestMinimum, 3);

            // A second top-level block, beside the card, for the system-log title and its action
            // links.
            AdvObjectItem SystemLog = objPageLinks.Items.Add("ActionLayout", LayoutElementType.SystemLog);
            SystemLog.Items = new AdvObjectItems();

            AdvObjectItem SystemTitle = SystemLog.Items.Add("Title", ComponentType.Span);
            SystemTitle.Title = new AdvObjectPart(User.Title(Titles.Title));
            SystemTitle.Value = new ActionResult("Application initial");


            AdvObjectItem ManageReport = SystemLog.Items.Add("Buttons", ComponentType.Navigation);
                ManageReport.Items = new AdvObjectItems();

            // The clear and reset items are icon links that point to sub-paths of BaseUrl; nothing
            // in Draw acts on them.
            AdvObjectItem Clear=ManageReport.Items.Add("clear", SystemElementType.Icon);
                Clear.Action=User.CreateUrl(RunOption, BaseUrl, "/clear/");
                Clear.Title=new AdvObjectPart(User.Title(Titles.Clear));
                Clear.Image=User.CreateIcon(RunOption, "/object/clear.png");

            Clear=ManageReport.Items.Add("reset", SystemElementType.Icon);
                Clear.Action=User.CreateUrl(RunOption, BaseUrl,"/reset/");
                Clear.Title=new AdvObjectPart(User.Title(Titles.Reset));
                Clear.Image=User.CreateIcon(RunOption, "/object/reset.png");

            // The Back link is built apart from the page body and passed to ShowPage as the page
            // links.
            using(AdvObjectItem objLinks=new AdvObjectItem("PageLinks", ComponentType.Redirect))
            {   objLinks.Items=new AdvObjectItems();
                AdvObjectItem objItem=objLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                    objItem.Title=new AdvObjectPart(User.Language.GetString("Back"));
                
                // Case-insensitive, as in the icon page: "_Source=detail" sends Back to the
                // parent's "/Detail/" view, and any other value goes to the parent itself.
                if(string.Equals(BaseDetail.Get("_Source"), "detail", StringComparison.OrdinalIgnoreCase)==true)
                    objItem.Action=User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl), "/Detail/");
                else
                    objItem.Action=User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                    objItem.Image=User.CreateIcon(RunOption, "/object/back.png");
                // The body is compiled with the request list before ShowPage wraps it under the
                // Log title.
                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Log), ElementCompiler.Compile(User, RunOption, objPageLinks, RunOption.DrawOption, BaseDetail.GetList()), "Logs", "", "", objLinks, BaseDetail);
            }
        }
    }
}

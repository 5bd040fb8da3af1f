/*
 * Registers the hidden start app and renders its splash page from data fetched through the web
 * service hook. Start calls Application.OnWebService with a RunOption scoped to a program id and
 * the service start URL, then parses the JSON reply. It copies the first result row's columns into
 * a new DetailList and passes that to PreviewStart. PreviewStart prefers a designed AppStart
 * object. Otherwise it builds a page showing the logo, titles and slogan from those details,
 * together with a script that redirects to the login page.
 */
using System;
using System.Drawing;
using System.Linq;

using Microsoft.Extensions.Primitives;


internal static class AppStart
    {
    //AppStart
    public static void Initial()
        {
        ActionItem Result = Application.AddApp("platform.AppStart", "AppStart", Start, new ActionType[] { ActionType.Systemic, ActionType.Base, ActionType.Hidden }, Application.DefaultWebAppUrl + "/start/");
        }
    static ActionResult Start(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
        string Detail = "";
        using (DetailList RunDetail = new DetailList(BaseDetail))
            {
            string webApp = Application.DefaultServiceUrl + "/start/";
            if (webApp.EndsWith("/") == false)
                {
                webApp = webApp + "/";
                }

            // Code.UserProgram is the program id used when the user has no current program;
            // otherwise the active program's id scopes the service call.
            int ProgramId = Code.UserProgram;
            if (User.Program(RunOption) != null)
                {
                ProgramId = User.Program(RunOption).ProgramId;
                }

            // A derived RunOption carrying the service URL and ActType.Action is used for the call
            // only and disposed right after; rendering below uses the original RunOption.
            using (RunOption New_RunOption = new RunOption(RunOption, ProgramId, webApp, ActType.Action, RunOption.Variable))
                {
                // The service result is converted to JSON text, and only that text leaves this
                // block.
                Detail = ServiceJson.ToJson(User, New_RunOption, Application.OnWebService.Invoke(User, New_RunOption, RunDetail).ToString()).ToString();
                }
            }

        using (DetailList dlJson = JsonParser.ParserDetail(User, RunOption, Detail))
            {
            // Only Status OK counts as success; a reply without it reports its Message when
            // present, and a generic error otherwise.
            if (dlJson != null && dlJson["Status"] != null && dlJson["Status"].ToString() == "OK")
                {
                if (dlJson["Result"] != null && dlJson["Result"].Detail != null)
                    {
                    using (AdvData advData = new AdvData(User, RunOption, dlJson["Result"].Detail, dlJson["Result"].Detail.Count))
                        {
                        // Only the first row is read; each of its columns is added as an nvarchar
                        // detail with AddReplace, so a service value such as BusinessTitle takes
                        // the place of a same-named request detail.
                        if (advData.Read() == true)
                            {
                            using (DetailList RunDetail = new DetailList(BaseDetail))
                                {
                                foreach (string key in advData.Columns)
                                    {
                                    RunDetail.AddReplace(key, advData[key], FieldType.nvarchar);
                                    }

                                return PreviewStart(User, RunOption, RunDetail);
                                }
                            }
                        else
                            {
                            return new ActionResult(User.Message(Messages.ErrorNotFindData));
                            }
                        }
                    }
                else
                    {
                    return new ActionResult("Error Parser" + dlJson.ToString(false));
                    }
                }
            else if (dlJson != null && dlJson["Message"] != null)
                {
                return new ActionResult("Error " + dlJson["Message"].ToString());
                }
            else
                {
                return new ActionResult("Error Result");
                }
            }
        }

    public static ActionResult PreviewStart(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
        // A designed AppStart object accepted by CheckObject replaces the built-in page entirely
        // and receives the same details.
        if (Application.CheckObject(User, RunOption, PlatformObject.AppStart) == true)
            {
            return Application.OpenObject(User, RunOption, PlatformObject.AppStart, true, BaseDetail);
            }

        using (AdvObjectItem pageItem = new AdvObjectItem("Page", ComponentType.Division))
            {
            pageItem.Items = new AdvObjectItems();


            //Logo
            AdvObjectItem bannerContainer = pageItem.Items.Add("logo", ComponentType.Division);
            bannerContainer.Items = new AdvObjectItems();
            bannerContainer.Class.Append("logo");


            AdvObjectItem item = bannerContainer.Items.Add("Image", ComponentType.Picture);
            item.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
            // Each detail-driven part is filled only when its key is present; a missing key leaves
            // that element without a value instead of failing.
            if (BaseDetail["BusinessLogo"] != null)
                {
                item.Image = new AdvObjectImage(BaseDetail["BusinessLogo"].ToString());
                }

            //Application Title
            AdvObjectItem item1 = pageItem.Items.Add("ApplicationTitle", ComponentType.Division);
            if (BaseDetail["ApplicationTitle"] != null)
                {
                item1.Value = new ActionResult(BaseDetail["ApplicationTitle"].ToString());
                }

            //siteTitle
            AdvObjectItem item2 = pageItem.Items.Add("BusinessTitle", ComponentType.Division);
            if (BaseDetail["BusinessTitle"] != null)
                {
                item2.Value = new ActionResult(BaseDetail["BusinessTitle"].ToString());
                }

            //siteSlogan
            AdvObjectItem item3 = pageItem.Items.Add("BusinessSlogan", ComponentType.Division);
            if (BaseDetail["BusinessSlogan"] != null)
                {
                item3.Value = new ActionResult(BaseDetail["BusinessSlogan"].ToString());
                }

            //Redirect
            AdvObjectItem item5 = pageItem.Items.Add("BusinessSlogan", ComponentType.Division);
            item5.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoTag);
            // The redirect script to /user/login/ becomes the value of a NoTag division, and the
            // 2000 argument is passed straight to JavaScript.ShowRedirect.
            item5.Value = new ActionResult(JavaScript.ShowRedirect(User, RunOption, Application.DefaultWebAppUrl + "/user/login/", 2000).ToString());


            return ElementCompiler.Compile(User, RunOption, pageItem, RunOption.DrawOption, null, BaseDetail);
            }
        }
    }

/*
 * Provides a console for trying web-service calls. Draw dispatches the "run" and "design" actions.
 * Otherwise it renders a form of request settings (site, action, type, output, content type,
 * result tag, header, body) with Run and Design submit buttons aimed at a ResultDiv section. It
 * fills that section at once by calling Run with the incoming parameters. Run reads the same field
 * names from BaseDetail, turns the Header text into key/value pairs, runs a WebService and shows
 * the outcome as tabs beside a message area. Design only returns OK.
 */
using System.Web;
using System.Net;
using System.Text;

public static class DesignApi
  {
    /// <summary>
    /// The form posts here; the buttons carry the "/run/" and "/design/" segments that Draw's
    /// switch compares against.
    /// </summary>
    static string BaseUrl = "/admin/studio/design/api/";
    public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "run":
                return Run(User, RunOption, BaseDetail);
            case "design":
                return Design(User, RunOption, BaseDetail);
            default:
                // The form's field names must match the keys Run reads from BaseDetail, or a
                // posted value is silently ignored and Run's default is used.
                using (AdvObjectItem item = new AdvObjectItem("Page", ComponentType.Portlet))
                {
                    item.Items = new AdvObjectItems();
                    AdvObjectItem Form = item.Items.Add("Form", ComponentType.Form);
                    Form.Items = new AdvObjectItems();
                    Form.Action = new ActionResult(BaseUrl);
                    Form.Class.Append(PlatformClass.AjaxForm);

                    AdvObjectItem ScriptItem = Form.Items.Add("WebSite", ComponentType.Text);
                    ScriptItem.Title = new AdvObjectPart("WebSite");
                    ScriptItem.Class.Append("sp-html");
                    ScriptItem.AddAttribute(ItemAttribute.Field, 6);


                    AdvObjectItem ActionItem = Form.Items.Add("Action", ComponentType.Text);
                    ActionItem.Title = new AdvObjectPart("Action");
                    ActionItem.Class.Append("sp-html");
                    ActionItem.AddAttribute(ItemAttribute.Field, 6);


                    AdvObjectItem TypeItem = Form.Items.Add("Type", ComponentType.Select);
                    TypeItem.Title = new AdvObjectPart("Type");
                    // Options come from the WebServiceType enum; the posted text is turned back
                    // into the enum by Code.ToEnum in Run.
                    TypeItem.Data = Code.ToData(User, RunOption, typeof(WebServiceType));
                    TypeItem.AddAttribute(ItemAttribute.Field, 6);



                    AdvObjectItem OutputTypeItem = Form.Items.Add("OutputType", ComponentType.Select);
                    OutputTypeItem.Title = new AdvObjectPart("OutputType");
                    // Options come from WebServiceOutput, read back in Run with Data as the
                    // fallback.
                    OutputTypeItem.Data = Code.ToData(User, RunOption, typeof(WebServiceOutput));
                    OutputTypeItem.AddAttribute(ItemAttribute.Field, 6);

                    AdvObjectItem ContentTypeItem = Form.Items.Add("ContentType", ComponentType.Text);
                    ContentTypeItem.Title = new AdvObjectPart("ContentType");
                    ContentTypeItem.Class.Append("sp-html");
                    ContentTypeItem.AddAttribute(ItemAttribute.Field, 3);


                    AdvObjectItem ResultTypeItem = Form.Items.Add("ResultType", ComponentType.Select);
                    ResultTypeItem.Title = new AdvObjectPart("ResultType");
                    ResultTypeItem.Class.Append("sp-html");
                    ResultTypeItem.Data = Code.ToData(User, RunOption, typeof(DataType));
                    ResultTypeItem.AddAttribute(ItemAttribute.Field, 3);


                    AdvObjectItem ResultTagItem = Form.Items.Add("ResultTag", ComponentType.Text);
                    ResultTagItem.Title = new AdvObjectPart("ResultTag");
                    ResultTagItem.Class.Append("sp-html");
                    ResultTagItem.AddAttribute(ItemAttribute.Field, 4);

                    AdvObjectItem HeaderItem = Form.Items.Add("Header", ComponentType.Memo);
                    HeaderItem.Title = new AdvObjectPart("Header");
                    HeaderItem.Class.Append("sp-html");
                    HeaderItem.Class.Append("sp-hn-3");
                    AdvObjectItem BodyItem = Form.Items.Add("Body", ComponentType.Memo);
                    BodyItem.Title = new AdvObjectPart("Body");
                    BodyItem.Class.Append("sp-html");
                    BodyItem.Class.Append("sp-hn-3");

                    AdvObjectItem buttonsDiv = Form.Items.Add("Buttons", ComponentType.Div);
                    buttonsDiv.Items = new AdvObjectItems();
                    // Both buttons submit the whole form with the Ajax class and name "ResultDiv"
                    // as their target, the section added after them.
                    AdvObjectItem RunButton = buttonsDiv.Items.Add("Run", ComponentType.Button, HtmlButtonType.Submit);
                    RunButton.Title = new AdvObjectPart("Run");
                    RunButton.Action = new ActionResult("/run/");
                    RunButton.Class.Append(PlatformClass.Ajax);
                    RunButton.Class.Append("sp-btn-run");
                    RunButton.AddAttribute(ItemAttribute.Target, "ResultDiv");
                    RunButton.AddAttribute(ItemAttribute.Loader, Ultra_Type.Run);

                    AdvObjectItem EditButton = buttonsDiv.Items.Add("Design", ComponentType.Button, HtmlButtonType.Submit);
                    EditButton.Title = new AdvObjectPart("Design");
                    EditButton.Action = new ActionResult("/design/");
                    EditButton.Class.Append(PlatformClass.Ajax);
                    EditButton.Class.Append("sp-btn-design");
                    EditButton.AddAttribute(ItemAttribute.Target, "ResultDiv");
                    EditButton.AddAttribute(ItemAttribute.Loader, Ultra_Type.Run);



                    AdvObjectItem ResultDivItem = Form.Items.Add("ResultDiv", ComponentType.Portlet, HtmlDivisionType.Section);
                    // Run is called directly here, so the first page load already sends a request
                    // built from whatever parameters arrived; with none, that is a Get to an empty
                    // site.
                    ResultDivItem.Value = Run(User, RunOption, BaseDetail);

                    using (AdvObjectItem NewLinks = new AdvObjectItem("PageLinks", ComponentType.ImageMenu))
                    {
                        NewLinks.Items = new AdvObjectItems();
                        AdvObjectItem BackLink = NewLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Button);
                        BackLink.Action = User.CreateUrl(RunOption, "/admin/studio/");
                        BackLink.Title = new AdvObjectPart(User.Title(Titles.Back));
                        BackLink.Image = User.CreateIcon(RunOption, "/object/back.png");
                        // The form tree is compiled first and passed as the page body; the only
                        // link is Back to "/admin/studio/".
                        return UltraPage.ShowPage(User, RunOption, BaseUrl, "Api", ElementCompiler.Compile(User, RunOption, item, RunOption.DrawOption, BaseDetail.GetList()), "", "", "", NewLinks, BaseDetail);
                    }
                }
        }
    }
  #region Run
    /// <summary>
    /// Each setting starts from a default and is replaced only when BaseDetail holds a non-empty
    /// value of the same name.
    /// </summary>
    public static ActionResult Run(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string Site = "";
        string Action = "";
        string ResultTag = "";
        string ContentType = "application/soap+xml;";
        string Encoding = "utf8";
        string Header = "";
        string Body = "";
        WebServiceType ServiceType = WebServiceType.Get;
        WebServiceOutput ServiceOutput = WebServiceOutput.Data;
        // Type sets the content type: Soap gives text/xml, Get or Post give application/json, and
        // any other type keeps the soap+xml default. An explicit ContentType read below overrides
        // all of them, e.g. Type=Soap with ContentType "text/plain" ends as text/plain.
        if (!BaseDetail.IsNullOrEmpty("Type"))
        {
            // WebServiceType.Get is the fallback passed to ToEnum for the posted text.
            ServiceType = Code.ToEnum<WebServiceType>((BaseDetail["Type"]).ToString(), WebServiceType.Get);
            switch (ServiceType)
            {
                case WebServiceType.Soap:
                    ContentType = "text/xml;charset=\"utf-8\"";
                    break;
                case WebServiceType.Get:
                case WebServiceType.Post:
                    ContentType = "application/json;charset=\"utf-8\"";
                    break;
            }
        }
        if (!BaseDetail.IsNullOrEmpty("OutputType"))
            ServiceOutput = Code.ToEnum<WebServiceOutput>((BaseDetail["OutputType"]).ToString(), WebServiceOutput.Data);
        if (!BaseDetail.IsNullOrEmpty("WebSite"))
            Site = (BaseDetail["WebSite"]).ToString();
        if (!BaseDetail.IsNullOrEmpty("Action"))
            Action = (BaseDetail["Action"]).ToString();
        if (!BaseDetail.IsNullOrEmpty("ResultTag"))
            ResultTag = (BaseDetail["ResultTag"]).ToString();
        if (!BaseDetail.IsNullOrEmpty("ContentType"))
            ContentType = (BaseDetail["ContentType"]).ToString();
        if (!BaseDetail.IsNullOrEmpty("Encoding"))
            Encoding = (BaseDetail["Encoding"]).ToString();
        if (!BaseDetail.IsNullOrEmpty("Header"))
            Header = (BaseDetail["Header"]).ToString();
        if (!BaseDetail.IsNullOrEmpty("Body"))
            Body = (BaseDetail["Body"]).ToString();
        using (JsonObject NewHeader = new JsonObject())
        {
            // Each header line is split at its first ':' or, if it has none, at its first '='.
            // Both sides are trimmed, so a trailing '\r' goes. ':' wins over '=': "Authorization:
            // Bearer x" gives key "Authorization", and "a=b:c" gives key "a=b" with value "c".
            string[] lines = Header.Split('\n');
            if (lines != null)
                if (lines.Length > 0)
                {
                    foreach (string line in lines)
                    {
                        string key = "";
                        string val = "";
                        if (line.Contains(':'))
                        {
                            key = line.Substring(0, line.IndexOf(':'));
                            val = line.Substring(line.IndexOf(':') + 1);
                        }
                        else if (line.Contains('='))
                        {
                            key = line.Substring(0, line.IndexOf('='));
                            val = line.Substring(line.IndexOf('=') + 1);
                        }
                        key = key.Trim();
                        val = val.Trim();
                        // A line with neither separator, or with an empty key or value after
                        // trimming, adds nothing.
                        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(val))
                            NewHeader.Add(key, val);
                    }
                }
            // Type, site, action and body go to the constructor; result tag, content type, headers
            // and output are set afterwards, before Run is called.
            using (WebService RunWebService = new WebService(ServiceType, Site, Action, Body))
            {
                RunWebService.ResultTag = ResultTag;
                RunWebService.ContentType = ContentType;
                RunWebService.Header = NewHeader;
                RunWebService.OutPut = ServiceOutput;

                // The request's parameter list is passed to the service run along with the
                // configured call.
                using (WebServiceResult Result = RunWebService.Run(User, RunOption, BaseDetail.GetList()))
                {
                    using (AdvObjectItem item = new AdvObjectItem("Page", ComponentType.Portlet))
                    {
                        item.Items = new AdvObjectItems();
                        // The tabs are Body, Row, Cookie and Header; the Message section sits
                        // beside the tab list and shows Result.Note.
                        AdvObjectItem TabList = item.Items.Add("TabList", ComponentType.Tab);
                        TabList.Items = new AdvObjectItems();
                        AdvObjectItem MasageDiv = item.Items.Add("Message", ComponentType.Section);
                        MasageDiv.Items = new AdvObjectItems();
                        AdvObjectItem MassageArea = MasageDiv.Items.Add("Area", ComponentType.Memo);
                        MassageArea.Value = new ActionResult(Result.Note);

                        AdvObjectItem BodyDiv = TabList.Items.Add("Body", ComponentType.Section);
                        BodyDiv.Title = new AdvObjectPart("Body");
                        BodyDiv.Items = new AdvObjectItems();
                        AdvObjectItem BodyTable = BodyDiv.Items.Add("Area", ComponentType.DivData);
                        // With a result, the Body tab becomes a data table with one String column
                        // per column in the converted data, titled by the column name, e.g.
                        // columns Id and Name give two items. An empty result leaves the table
                        // with no column items.
                        if (Result.Result != null)
                        {
                            BodyTable.Data = DetailCompiler.ToData(User, RunOption, Result.Result);
                            if (BodyTable.Data.Count > 0)
                            {
                                BodyTable.Items = new AdvObjectItems();
                                foreach (string Col in BodyTable.Data.Columns)
                                {
                                    AdvObjectItem ColItem = BodyTable.Items.Add(Col, ComponentType.String);
                                    ColItem.Title = new AdvObjectPart(Col);
                                }
                            }
                        }



                        AdvObjectItem RowDiv = TabList.Items.Add("Row", ComponentType.Section);
                        RowDiv.Title = new AdvObjectPart("Row");
                        RowDiv.Items = new AdvObjectItems();
                        AdvObjectItem RowMemo = RowDiv.Items.Add("Area", ComponentType.Memo);
                        if (Result != null)
                            RowMemo.Value = new ActionResult(Result.ToString());
                        RowMemo.Class.Append("sp-html");
                        RowMemo.Class.Append("sp-hn-3");

                        AdvObjectItem CookieDiv = TabList.Items.Add("Cookie", ComponentType.Section);
                        CookieDiv.Title = new AdvObjectPart("Cookie");
                        CookieDiv.Items = new AdvObjectItems();

                        AdvObjectItem HeaderDiv = TabList.Items.Add("Header", ComponentType.Section);
                        HeaderDiv.Title = new AdvObjectPart("Header");
                        HeaderDiv.Items = new AdvObjectItems();


                        AdvObjectItem HeaderData = HeaderDiv.Items.Add("Header", ComponentType.Data);
                        HeaderData.Items = new AdvObjectItems();


                        // Headers are bound only when the result carries them; the Header item
                        // below is the column shown for each header row.
                        if (Result != null)
                            if (Result.Headers != null)
                                HeaderData.Data = DetailCompiler.ToData(User, RunOption, Result.Headers);

                        AdvObjectItem HederValue = HeaderData.Items.Add("[Name]", ComponentType.String);
                        HederValue.Title = new AdvObjectPart("[Value]");

                        // The compiled result is returned to the caller, so inside Draw it becomes
                        // the ResultDiv content.
                        return ElementCompiler.Compile(User, RunOption, item, RunOption.DrawOption, BaseDetail.GetList());
                    }
                }
            }
        }
    }
  #endregion
  #region Design
    /// <summary>
    /// Ignores its arguments and returns OK.
    /// </summary>
    public static ActionResult Design(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {


        return new ActionResult(ResultType.OK);
    }
  #endregion
}

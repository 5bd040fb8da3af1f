/*
 * Shows and edits the application's code, name and title. Draw dispatches on the action string
 * from Code.GetActionType. An empty action renders a landing page with Edit and Insert link icons
 * and a Back toolbar; edit renders a form prefilled from the Application values; save validates
 * the posted fields, stores them through ApplicationControl.Save, then calls
 * Application.InitialApplication and answers with a JavaScript notice. The edit form's field names
 * are the same keys Save checks, so the two must change together.
 */
using System;
using System.Linq;
using System.Web;
using Microsoft.AspNetCore.Http;




public static class ShowApplicationSetting
{
    private static string BaseUrl = "/admin/application/setting/";

    public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {

        string Action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

        // Any action other than edit, save or the empty string returns the not-found message,
        // wherever default is placed in the switch.
        switch (Action)
        {
            case "edit": return Edit(User, RunOption, BaseDetail);
            case "save": return Save(User, RunOption, BaseDetail);
            default: return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            case "":
                {
                    var Header = UltraPage.PageHeader(User, RunOption, BaseDetail);

                    using(AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                    {

                        Page.Items = new AdvObjectItems();

                        AdvObjectItem Layout1 = Page.Items.Add("ActionLayout", LayoutElementType.NoteLayout);
                        Layout1.Items = new AdvObjectItems();
                        AdvObjectItem Title1 = Layout1.Items.Add("Title", ComponentType.Label);
                        Title1.Title = new AdvObjectPart(User.Title(Titles.Action));
                        Title1.Value = new ActionResult("Application Control");

                        AdvObjectItem Layout1Buttons = Layout1.Items.Add("Buttons", ComponentType.Buttons);
                        Layout1Buttons.Items = new AdvObjectItems();

                        AdvObjectItem Edit = Layout1Buttons.Items.Add("Edit", SystemElementType.LinkIcon);
                        // Link targets are built relative to BaseUrl, so this one resolves under
                        // /admin/application/setting/ with the edit suffix.
                        Edit.Action = User.CreateUrl(RunOption, BaseUrl,"/edit/");
                        Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                        Edit.Image = new AdvObjectImage("Edit.png");

                        Edit = Layout1Buttons.Items.Add("Insert", SystemElementType.LinkIcon);
                        Edit.Action = User.CreateUrl(RunOption, BaseUrl,"/Insert/");
                        Edit.Title = new AdvObjectPart(User.Title(Titles.Insert));
                        Edit.Image = new AdvObjectImage("Insert.png");


                        AdvObjectItem Layout1Toolbar;
                        using(Layout1Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {

                            Layout1Toolbar.Items = new AdvObjectItems();

                            Edit = Layout1Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            Edit.Action = User.CreateUrl(RunOption, "/admin/Application/");
                            Edit.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Edit.Image = new AdvObjectImage("Back.png");



                            // Rendering happens inside both using blocks, so the page and toolbar
                            // are not yet disposed when they are compiled.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Application),
                               ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail), "Program", "", "", Layout1Toolbar, BaseDetail);
                        }
                    }


            } // end of blank case
        }

    }

    /// <summary>
    /// Builds a form whose action is BaseUrl, with a hidden ApplicationId and text boxes prefilled
    /// from Application.ApplicationCode, ApplicationName and ApplicationTitle. The Save button
    /// posts with the relative action /save/, which Draw routes to Save. Its Ultra_Target names the
    /// divMessage division added after it, so the response is aimed at that division.
    /// </summary>
    private static ActionResult Edit(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        AdvObjectItem Form ;


        using(Form = new AdvObjectItem("Form", ComponentType.Form))
        {
            Form.Items = new AdvObjectItems();
            Form.Action = User.CreateUrl(RunOption, BaseUrl);



            // These four item names are the keys Save requires through CheckParam. Renaming one
            // makes every save fail with the not-enough-parameters warning.
            AdvObjectItem Hidden = Form.Items.Add("ApplicationId", ComponentType.Hidden);
            Hidden.Value = new ActionResult(ResultType.Success);

            AdvObjectItem Code = Form.Items.Add("ApplicationCode", ComponentType.TextBox);
            Code.Title = new AdvObjectPart(User.Title(Titles.Code));
            Code.Value = new ActionResult(Application.ApplicationCode);

            AdvObjectItem Name = Form.Items.Add("ApplicationName", ComponentType.TextBox);
            Name.Title = new AdvObjectPart(User.Title(Titles.Name));
            Name.Value = new ActionResult(Application.ApplicationName);

            AdvObjectItem Title = Form.Items.Add("ApplicationTitle", ComponentType.TextBox);
            Title.Title = new AdvObjectPart(User.Title(Titles.Title));
            Title.Value = new ActionResult(Application.ApplicationTitle);

            AdvObjectItem Save = Form.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
            Save.Action = new ActionResult("/save/");
            Save.Title = new AdvObjectPart(User.Title(Titles.Save));
            Save.Class.Append("sp-btn-save");
            Save.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
            Save.AddAttribute(ItemAttribute.Ultra_Target, "divMessage");

            // The Save variable is reused for the message division. This division's name must stay
            // equal to the Ultra_Target value set above.
            Save = Form.Items.Add("divMessage", ComponentType.Division);

            AdvObjectItem Toolbar;
            using(Toolbar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {

                Toolbar.Items = new AdvObjectItems();

                Save = Toolbar.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                Save.Action = User.CreateUrl(RunOption, BaseUrl);
                Save.Title = new AdvObjectPart(User.Title(Titles.Back));
                Save.Image = new AdvObjectImage("Back.png");

                return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Application),
                  ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail), "Application", "", "", Toolbar, BaseDetail);
            }
        }

    }

    /// <summary>
    /// Saves the posted settings in three steps: check that all four fields are present, save
    /// through ApplicationControl.Save, then call Application.InitialApplication. A success notice
    /// appears only when both the save and the initialisation succeed.
    /// </summary>
    private static ActionResult Save(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // When a key is missing, CheckParam fills Error, and the warning shows the
        // not-enough-parameters message followed by Error.Note. Nothing is saved in that case.
        if ( !Application.CheckParam( BaseDetail, new string[] {"ApplicationId", "ApplicationCode", 
                                                                "ApplicationName", "ApplicationTitle"}, out ActionMessage Error))
            return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEnoughParam) + 
                                                            Error.Note.ToString(), "");


        var SaveResult = ApplicationControl.Save(User, RunOption, new ApplicationDetail(BaseDetail));

        if(SaveResult.ResultType == ResultType.Success)
        {
            // Initialisation runs only after a successful save, so a failed save never triggers
            // it.
            var InitialResult = Application.InitialApplication(User,RunOption);
            if(InitialResult == InitialStatus.Success)
            {
                return JavaScript.ShowNotice(User, LogType.Success,
                                         Titles.Result, Messages.SuccessSave, "", "");
            }
            else
            {
                // A failed initialisation is reported with the same error-in-save notice as a
                // failed save, carrying SaveResult.ResultMessage.
                return JavaScript.ShowNotice(User, LogType.Error,
                Titles.Error, Messages.ErrorInSave, SaveResult.ResultMessage, "");
            }
        }
        else
        {
            return JavaScript.ShowNotice(User, LogType.Error,
                    Titles.Error, Messages.ErrorInSave, SaveResult.ResultMessage, "");
        }

    }
}

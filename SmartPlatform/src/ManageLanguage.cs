
/*
 * Builds the admin pages for managing languages and routes each request under the language base
 * URL to the right handler. Initial registers one action with Application, and Show becomes its
 * entry point. Show reads the sub-action from the request and either hands it to an insert, delete
 * or refresh handler here, or to ManageWord, ManageMessage, ManageTitle or ManageSuggestion. With
 * no sub-action it draws the main page. That page has three note sections (languages, texts,
 * control) and a back toolbar. Every page is built as an AdvObjectItem tree and then rendered
 * through ElementCompiler.Compile and UltraPage.ShowPage.
 */
using System;



internal  static class ManageLanguage
{
    /// <summary>
    /// Shared base path. It is used both to register the action in Initial and to split the
    /// sub-action off the request URL in Show, so changing it moves every sub-page at once.
    /// </summary>
    static string BaseUrl="/admin/language/";
    /// <summary>
    /// Must run once at startup before any request reaches Show, because the registration is what
    /// binds Show to the action name and BaseUrl.
    /// </summary>
    public static void Initial()
    {
        ActionItem v;

        // The action is registered as systemic, base, protected and platform, with base security
        // and the admin theme. The returned ActionItem is kept only so its title can be set from
        // the language resource key below.
        v=Application.Add("Platform.ManageLanguage" , "ManageLanguage" , new BaseRun(Show) , new ActionType[] {ActionType.Systemic, ActionType.Base, ActionType.Protected, ActionType.Platform}, SecurityType.Base, ThemesType.AdminThemes, BaseUrl,"Language.png");
        v.ActTitle=new AdvObjectPart("language.ManageLanguage");

    }

    /// <summary>
    /// Entry point for every request under BaseUrl. Sub-actions return early from the switch. Only
    /// the empty action falls through to build the main overview page.
    /// </summary>
    static ActionResult Show(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {


        // Code.GetActionType derives the segment after BaseUrl. For "/admin/language/insert/" the
        // switch expects "insert".
        string ActionType=Code.GetActionType(User,RunOption,BaseDetail,BaseUrl);
        switch (ActionType)
        {
            case "insert":
                return InsertLanguage(User,RunOption,BaseDetail);
            case "delete":
                return DeleteLanguage(User,RunOption,BaseDetail);
            case "words":
                return ManageWord.WordLanguage(User,RunOption,BaseDetail);
            case "refresh":
                return RefreshLanguage(User,RunOption,BaseDetail);
            case "message":
                return ManageMessage.Show(User,RunOption,BaseDetail);
            case "title":
                return ManageTitle.Show(User,RunOption,BaseDetail);
            case "suggestion":
                return ManageSuggestion.Show(User,RunOption,BaseDetail);
            // Any segment not listed returns an error message instead of a page. The position of
            // this label before the empty case does not matter, because a C# switch matches labels
            // by value, not by order.
            default:
                return new ActionResult(User.Message(Messages.ErrorNotFindAction));
            // The empty action means the bare base URL was requested, so control leaves the switch
            // and the overview page is drawn.
            case "":
                break;
        }

        // Page is the root division. Each NoteLayout section below gets its own Items list before
        // anything is added to it, because Add is called on that list.
        using (AdvObjectItem Page=new AdvObjectItem("Page",ComponentType.Division))
        {
            Page.Items=new AdvObjectItems();

            AdvObjectItem ItemLanguages=Page.Items.Add("Languages",LayoutElementType.NoteLayout);
            {
                ItemLanguages.Items=new AdvObjectItems();
                AdvObjectItem objTitle= ItemLanguages.Items.Add("Title",ComponentType.LabelValue);
                objTitle.Title=new AdvObjectPart(User.Title(Titles.Languages));

                objTitle.Value=new  ActionResult("Transfer Words Add New Language");
                objTitle.Image=new AdvObjectImage(User.GetIcon(RunOption,"/object/black/language.png"));


                AdvObjectItem objBody= ItemLanguages.Items.Add("Body",ComponentType.Division);
                objBody.Items=new AdvObjectItems();

                // One link per loaded language. Each link targets the words sub-action with the
                // language name in the query, which the "words" case forwards to
                // ManageWord.WordLanguage.
                foreach (Language Item in Application.Languages)
                {
                    AdvObjectItem objLang= objBody.Items.Add("Language",SystemElementType.LinkIcon);
                    objLang.Title=new AdvObjectPart(Item.DisplayName);
                    objLang.Action=User.CreateUrl(RunOption,"/admin/language/words/?language="+Item.Name);

                    objLang.Image=new AdvObjectImage("Enter.png");
                }

                // The insert link always comes after the language links, so it appears even when
                // Application.Languages is empty.
                AdvObjectItem objEnter=objBody.Items.Add("Enter",SystemElementType.LinkIcon);
                objEnter.Action=User.CreateUrl(RunOption,"/admin/language/insert/");
                objEnter.Title=new AdvObjectPart(User.Title(Titles.Insert));

                objEnter.Image=new AdvObjectImage("Enter.png");


            }

            // The texts section only links to the message, title and suggestion sub-actions. Their
            // pages come from the other Manage classes dispatched in the switch above.
            AdvObjectItem ItemTexts=Page.Items.Add("Texts",LayoutElementType.NoteLayout);
            {
                ItemTexts.Items=new AdvObjectItems();
                AdvObjectItem objTitle= ItemTexts.Items.Add("Title",ComponentType.LabelValue);
                objTitle.Title=new AdvObjectPart(User.Title(Titles.Texts));

                objTitle.Value=new  ActionResult("Control Translate Titles,Messages and Suggestion");
                objTitle.Image=new AdvObjectImage(User.GetIcon(RunOption,"/object/black/Text.png"));


                AdvObjectItem objButtons= ItemTexts.Items.Add("Buttons",ComponentType.Buttons);
                objButtons.Items=new AdvObjectItems();

                AdvObjectItem objItem=objButtons.Items.Add("Message",SystemElementType.LinkIcon);
                objItem.Action=User.CreateUrl(RunOption,"/admin/language/Message/");
                objItem.Title=new AdvObjectPart(User.Title(Titles.Message));

                objItem.Image=new AdvObjectImage("Message.png");

                objItem=objButtons.Items.Add("Title",SystemElementType.LinkIcon);
                objItem.Action=User.CreateUrl(RunOption,"/admin/language/Title/");
                objItem.Title=new AdvObjectPart(User.Title(Titles.Title));

                objItem.Image=new AdvObjectImage("Title.png");
				
                objItem=objButtons.Items.Add("suggestion",SystemElementType.LinkIcon);
                objItem.Action=User.CreateUrl(RunOption,"/admin/language/suggestion/");
                objItem.Title=new AdvObjectPart(User.Title(Titles.Suggestion));

                objItem.Image=new AdvObjectImage("Suggestion.png");
            }
            // The control section holds the refresh button that reaches RefreshLanguage.
            AdvObjectItem ItemControl=Page.Items.Add("Control",LayoutElementType.NoteLayout);
            {
                ItemControl.Items=new AdvObjectItems();
                AdvObjectItem objTitle= ItemControl.Items.Add("Title",ComponentType.LabelValue);
                objTitle.Title=new AdvObjectPart(User.Title(Titles.Control));

                objTitle.Value=new  ActionResult("Control and Report Language Setting");
                objTitle.Image=new AdvObjectImage(User.GetIcon(RunOption,"/object/black/Text.png"));


                AdvObjectItem objButtons= ItemControl.Items.Add("Buttons",ComponentType.Buttons);
                objButtons.Items=new AdvObjectItems();

                AdvObjectItem objItem=objButtons.Items.Add("refresh",SystemElementType.LinkIcon);
                objItem.Action=User.CreateUrl(RunOption,"/admin/language/refresh/");
                objItem.Title=new AdvObjectPart(User.Title(Titles.Refresh));

                objItem.Image=new AdvObjectImage("Refresh.png");
                // RefreshLanguage answers with a JavaScript notice rather than a page. This link
                // is therefore drawn as a button and marked with Ultra_Type.Run, the same marking
                // the form submit buttons below carry.
                objItem.AddAttribute(ItemAttribute.Type,HtmlLinkBoxType.Button.ToString());
                objItem.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
            }
            //------System Toolbar
            using(AdvObjectItem PageSection=new AdvObjectItem("PageLinks",ComponentType.Toolbar))
            {
                PageSection.Items=new AdvObjectItems();
                // The back target defaults to the application admin page. It switches to the
                // platform settings page only when "Source" is present and "platform" equals
                // "platform". In that case the target becomes
                // "/admin/platform/setting/?_source=platform".
                string BackUrl="/admin/application/";
                if(!BaseDetail.IsNullOrEmpty("Source"))
                {
                    if(BaseDetail.Get("platform")=="platform")BackUrl="/admin/platform/setting/?_source="+BaseDetail["platform"].ToString();
                }
                AdvObjectItem objBtn=PageSection.Items.Add("object",BackUrl,User.Title(Titles.Back));
                objBtn.Image=new AdvObjectImage("Back.png");

                // Page is compiled and handed to ShowPage while still inside both using blocks, so
                // the item trees are disposed only after the response has been built.
                return UltraPage.ShowPage(User,RunOption,"/admin/language/",User.Title(Titles.ManageLanguage),ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,null,BaseDetail),"Language","","",PageSection,BaseDetail);

            }
        }
    }

    //-----insert language actions
    static ActionResult InsertLanguage(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {

        // The insert form posts back to the language base URL. Its content is a required select
        // box and a save button.
        using (AdvObjectItem Item=new AdvObjectItem("Form",ComponentType.Form))
        {


            Item.Items=new AdvObjectItems();
            Item.Action=User.CreateUrl(RunOption,"/admin/language/");

            AdvObjectItem iTextBox=Item.Items.Add("LanguageName",ComponentType.Select);
            iTextBox.Title=new AdvObjectPart(User.Title(Titles.Name));
            iTextBox.IsRequired=true;

            // The select's options come from LanguagePlatform.ToData. The two Value attributes
            // name the Id and Title fields of that data.
            iTextBox.Data=LanguagePlatform.ToData(User,RunOption);
            iTextBox.AddAttribute(ItemAttribute.Value,"Id");
            iTextBox.AddAttribute(ItemAttribute.Value,"Title");


            // The save button is a form button with action "/save/" and is marked Ultra_Type.Run.
            // Its result goes into the DivMessage division added just after it, matched by the
            // name given in Ultra_Target.
            AdvObjectItem iSubmitButton= Item.Items.Add("Save",ComponentType.Button,HtmlButtonType.Form);
            iSubmitButton.Title=new AdvObjectPart(User.Title(Titles.Save));

            iSubmitButton.Action=new ActionResult("/save/");
            iSubmitButton.Class.Append("sp-btn-save");
            iSubmitButton.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
            iSubmitButton.AddAttribute(ItemAttribute.Ultra_Target,"DivMessage");

            // DivMessage starts empty and only receives the save result. The NoContainer type
            // draws it without a surrounding container.
            AdvObjectItem objMessage=Item.Items.Add("DivMessage",ComponentType.Division);
            objMessage.AddAttribute(ItemAttribute.Type,HtmlDivisionType.NoContainer.ToString());

            using(AdvObjectItem PageSection=new AdvObjectItem("PageLinks",ComponentType.Toolbar))
            {

                PageSection.Items=new AdvObjectItems();


                AdvObjectItem objBtn=PageSection.Items.Add("Back",ComponentType.Button,HtmlButtonType.Ultra);
                objBtn.Action=User.CreateUrl(RunOption,"/admin/language/");
                objBtn.Title=new AdvObjectPart(User.Title(Titles.Back));
                objBtn.Image=new AdvObjectImage("Back.png");
                // The toolbar's back button returns to the overview page. The compiled form and
                // toolbar are rendered together under the insert path.
                return UltraPage.ShowPage(User,RunOption,"/admin/language/insert/",User.Title(Titles.Insert),ElementCompiler.Compile(User,RunOption,Item,RunOption.DrawOption,BaseDetail),"Language","","",PageSection,BaseDetail);
            }
        }
    }

    //-----Delete language actions


    static ActionResult DeleteLanguage(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {

        // The delete page mirrors the insert page, but the language name is shown as a label
        // instead of a select, and the button runs "/delete/" into DivMessage.
        using (AdvObjectItem Item=new AdvObjectItem("Form",ComponentType.Form))
        {
            Item.Items=new AdvObjectItems();
            Item.Action=User.CreateUrl(RunOption,"/admin/language/");

            AdvObjectItem iTextBox=Item.Items.Add("LanguageName",ComponentType.Label);
            iTextBox.Title=new AdvObjectPart(User.Title(Titles.Name));
            iTextBox.IsRequired=true;


            AdvObjectItem iSubmitButton= Item.Items.Add("Delete",ComponentType.Button,HtmlButtonType.Form);
            iSubmitButton.Title=new AdvObjectPart(User.Title(Titles.Delete));

            iSubmitButton.Action=new ActionResult("/delete/");
            iSubmitButton.Class.Append("sp-btn-delete");
            iSubmitButton.AddAttribute(ItemAttribute.Ultra_Type,Ultra_Type.Run);
            iSubmitButton.AddAttribute(ItemAttribute.Ultra_Target,"DivMessage");

            AdvObjectItem objMessage=Item.Items.Add("DivMessage",ComponentType.Division);

            using(AdvObjectItem PageSection=new AdvObjectItem("PageLinks",ComponentType.Toolbar))
            {

                PageSection.Items=new AdvObjectItems();


                AdvObjectItem objBtn=PageSection.Items.Add("Back",ComponentType.Button,HtmlButtonType.Ultra);
                objBtn.Action=User.CreateUrl(RunOption,"/admin/language/");
                objBtn.Title=new AdvObjectPart(User.Title(Titles.Back));
                objBtn.Image=new AdvObjectImage("Back.png");
                return UltraPage.ShowPage(User,RunOption,"/admin/language/delete/",User.Title(Titles.Insert),
                                          ElementCompiler.Compile(User,RunOption,Item,RunOption.DrawOption,BaseDetail),"Language",
                                          "","",PageSection,BaseDetail);
            }
        }
    }

    /// <summary>
    /// Rebuilds the loaded language set through Application.InitialLanguage, then returns only an
    /// information notice for the Run button on the overview page.
    /// </summary>
    static ActionResult RefreshLanguage(AdvUser User,RunOption RunOption,DetailList BaseDetail)
    {
        Application.InitialLanguage(User,RunOption);

        // The notice is returned whatever InitialLanguage did, because its outcome is not checked
        // here.
        return JavaScript.ShowNotice(LogType.Information,User.Title(Titles.Result),User.Title(Titles.Refresh),"");
    }
}

/*
 * Builds the application control page in the admin area as a tree of form items. The top section
 * holds four fixed buttons: restart, media, worker and report. Each action category that has
 * application actions gets its own section of buttons. A studio section appears only in develop
 * mode, and a reports section holds a status button. The finished form is compiled with the
 * request's draw option and passed to ShowPage together with a back link, and ShowPage's result is
 * returned.
 */
using System;
using System.Web;
using static UltraPage;
using static ActionCompiler;

static class ManageApplicationTools
  {
  /// <summary>
  /// Each section is built the same way: a NormalLayout is added to the form, and it holds a
  /// "Title" label and a "Buttons" container. Sections appear on the page in the order they are
  /// added here.
  /// </summary>
  internal static ActionResult Draw (AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
    var result = PageHeader (User, RunOption, BaseDetail.GetList ());
    using (var Form = new AdvObjectItem ("Page", ComponentType.AdvForm))
      {
	    Form.Items = new AdvObjectItems ();
	    var ActionLayout = Form.Items.Add ("ActionLayout", LayoutElementType.NormalLayout);
	    ActionLayout.Items = new AdvObjectItems ();
	    var ActionTitle = ActionLayout.Items.Add ("Title", ComponentType.AdvLabel);
	    ActionTitle.Title = new AdvObjectPart (User.Title (Titles.Controller));
        ActionTitle.Value = new ActionResult ("Application Control");
        var ActionButtons = ActionLayout.Items.Add ("Buttons", ComponentType.AdvButton);
		ActionButtons.Items = new AdvObjectItems ();
		// application
		var ActionButton =  ActionButtons.Items.Add ("Restart", SystemElementType.HtmlButton);
		// The fixed buttons build their URLs through CreateUrl from DefaultAdminUrl plus a path,
		// and their icons through CreateIcon.
		ActionButton.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Application/Restart/");
		ActionButton.Title = new AdvObjectPart (User.Title (Titles.Restart));
		ActionButton.Image = User.CreateIcon (RunOption, "/object/Restart.png");
		ActionButton =  ActionButtons.Items.Add ("Media", SystemElementType.HtmlButton);
		ActionButton.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Media/");
		ActionButton.Title = new AdvObjectPart (User.Title (Titles.Media));
		ActionButton.Image = User.CreateIcon (RunOption, "/object/Media.png");
		ActionButton =  ActionButtons.Items.Add ("Worker", SystemElementType.HtmlButton);
		ActionButton.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Worker/");
		ActionButton.Title = new AdvObjectPart (User.Title (Titles.Worker));
		ActionButton.Image = User.CreateIcon (RunOption, "/object/Worker.png");
		ActionButton =  ActionButtons.Items.Add ("Report", SystemElementType.HtmlButton);
		ActionButton.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Report/");
		ActionButton.Title = new AdvObjectPart (User.Title (Titles.Report));
		ActionButton.Image = User.CreateIcon (RunOption, "/object/Report.png");

		// category
		foreach (ActionCategory Category in System.Enum.GetValues (typeof (ActionCategory))) 
		  {
	        // ToList returns a disposable list of the Application-type actions in this category,
	        // and it is disposed once the section is built.
	        using (var Action = ToList (User, RunOption, ActionType.Application, Category))
              {
			    // A category with no actions is skipped, so no empty section is added to the page.
			    if (Action.Count > 0)
			      {
	                // The section key and the label value are the category name, and the shown
	                // title is that name looked up in the user's language.
	                var CategoryLayout = Form.Items.Add (Category.ToString (), LayoutElementType.NormalLayout);
	                CategoryLayout.Items = new AdvObjectItems ();
			        var CategoryTitle = CategoryLayout.Items.Add ("Title", ComponentType.AdvLabel);
			        CategoryTitle.Title = new AdvObjectPart (User.Language.GetString (Category.ToString ()));
			        CategoryTitle.Value = new ActionResult (Category.ToString ());
				    var CategoryButtons = CategoryLayout.Items.Add ("Buttons", ComponentType.AdvButton);
				    CategoryButtons.Items = new AdvObjectItems ();
				    foreach (var a in Action) 
				      {
						// Each action becomes one button keyed by its ActName.
						var CategoryButton =  CategoryButtons.Items.Add (a.ActName, SystemElementType.HtmlButton);
						// These URLs come straight from the action's ActUrl with a fixed _Source
						// query parameter appended; they are not built through CreateUrl like the
						// fixed buttons.
						CategoryButton.Action = new ActionResult (a.ActUrl + "?_Source=platform");
						// ActTitle is turned into a string so it can serve as the
						// language lookup key.
						CategoryButton.Title = new AdvObjectPart (User.Language.GetString (a.ActTitle.ToString ()));
						CategoryButton.Image = new AdvObjectImage (a.ActIcon);
						CategoryButton.AddAttribute (ItemAttribute.String7, Ultra_Model.Ultra.ToString ());
				      }
				  }
			  }
		  }

		// develop
		if (Application.ApplicationMode == ApplicationMode.Develop)
          {
		    var DevelopLayout = Form.Items.Add ("DevelopLayout", LayoutElementType.NormalLayout);
		    DevelopLayout.Items = new AdvObjectItems ();
		    var DevelopTitle = DevelopLayout.Items.Add ("Title", ComponentType.AdvLabel);
		    DevelopTitle.Title = new AdvObjectPart (User.Title (Titles.Develop));
		    DevelopTitle.Value = new ActionResult ("Application Develop");
		    var DevelopButtons = DevelopLayout.Items.Add ("Buttons", ComponentType.AdvButton);
		    DevelopButtons.Items = new AdvObjectItems ();
		    var StudioButton =  DevelopButtons.Items.Add ("Studio", SystemElementType.HtmlButton);
		    StudioButton.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Studio/");
		    StudioButton.Title = new AdvObjectPart (User.Title (Titles.Studio));
		    StudioButton.Image = User.CreateIcon (RunOption, "/object/Studio.png");
		  }

		var ObjectLayout = Form.Items.Add ("ObjectLayout", LayoutElementType.NormalLayout);
	    ObjectLayout.Items = new AdvObjectItems ();
	    var ObjectTitle = ObjectLayout.Items.Add ("Title", ComponentType.AdvLabel);
	    ObjectTitle.Title = new AdvObjectPart (User.Title (Titles.Object));
        ObjectTitle.Value = new ActionResult ("Reports");
        var ObjectButtons = ObjectLayout.Items.Add ("Buttons", ComponentType.AdvButton);
		ObjectButtons.Items = new AdvObjectItems ();
		// status
		var StatusButton =  ObjectButtons.Items.Add ("status", SystemElementType.HtmlButton);
		// The status link is resolved against the parent of BaseUrl rather than DefaultAdminUrl,
		// so it depends on where this page is mounted.
		StatusButton.Action = User.CreateUrl (RunOption, UltraUrl.ParentUrl (BaseUrl), "/status/");
		StatusButton.Title = new AdvObjectPart (User.Title (Titles.Status));
		StatusButton.Image = User.CreateIcon (RunOption, "/object/status.png");
			
	    // The back link is built apart from the form and handed to ShowPage as the page links.
	    using (var Link = new AdvObjectItem ("PageLinks", ComponentType.AdvPageLinks)) 
	      {
		    Link.Items = new AdvObjectItems ();
		    var Return = Link.Items.Add ("Back", ComponentType.AdvControl, HtmlButtonType.Back);
		    Return.Action = User.CreateUrl (RunOption, UltraUrl.ParentUrl (BaseUrl));
		    Return.Title = new AdvObjectPart (User.Title (Titles.Back));
		    Return.Image = User.CreateIcon (RunOption, "/object/back.png");
	        // The call runs inside both using blocks, so Form and Link are disposed only after
	        // ShowPage has returned. The page title combines the Console and Application titles.
	        return ShowPage (User, RunOption, BaseUrl, User.Title(Titles.Console, Titles.Application),ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", Link, BaseDetail);
		  }
      }
    }
  /// <summary>
  /// This page's own address, used as the base for ParentUrl in the status and back links and
  /// passed to ShowPage.
  /// </summary>
  static string BaseUrl = "/admin/application/tools/";
  }

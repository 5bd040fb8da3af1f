using System;
using System.Web;
using static UltraPage;
using static ActionCompiler;

static class ManageApplicationTools
  {
  /// <summary>
  /// Builds the application tools page: a fixed control group, one group per action category that
  /// has actions, a studio group in develop mode, the status group and a back link.
  /// </summary>
  internal static ActionResult Draw (AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
    var result = PageHeader (User, RunOption, BaseDetail.GetList ());
    using (var Form = new AdvObjectItem ("Page", ComponentType.AdvForm))
      {
	    Form.Items = new AdvObjectItems ();
	    var i1 = Form.Items.Add ("ActionLayout", LayoutElementType.NormalLayout);
	    i1.Items = new AdvObjectItems ();
	    var t1 = i1.Items.Add ("Title", ComponentType.AdvLabel);
	    t1.Title = new AdvObjectPart (User.Title (Titles.Controller));
        t1.Value = new ActionResult ("Application Control");
        var b1 = i1.Items.Add ("Buttons", ComponentType.AdvButton);
		b1.Items = new AdvObjectItems ();
		// application
		var Button1 =  b1.Items.Add ("Restart", SystemElementType.HtmlButton);
		Button1.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Application/Restart/");
		Button1.Title = new AdvObjectPart (User.Title (Titles.Restart));
		Button1.Image = User.CreateIcon (RunOption, "/object/Restart.png");
		Button1 =  b1.Items.Add ("Media", SystemElementType.HtmlButton);
		Button1.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Media/");
		Button1.Title = new AdvObjectPart (User.Title (Titles.Media));
		Button1.Image = User.CreateIcon (RunOption, "/object/Media.png");
		Button1 =  b1.Items.Add ("Worker", SystemElementType.HtmlButton);
		Button1.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Worker/");
		Button1.Title = new AdvObjectPart (User.Title (Titles.Worker));
		Button1.Image = User.CreateIcon (RunOption, "/object/Worker.png");
		Button1 =  b1.Items.Add ("Report", SystemElementType.HtmlButton);
		Button1.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Report/");
		Button1.Title = new AdvObjectPart (User.Title (Titles.Report));
		Button1.Image = User.CreateIcon (RunOption, "/object/Report.png");

		// category
		foreach (ActionCategory Category in System.Enum.GetValues (typeof (ActionCategory))) 
		  {
	        // Groups come out in the order of the ActionCategory values. A category whose list is
	        // empty adds no layout, so it gets no empty title.
	        using (var Action = ToList (User, RunOption, ActionType.Application, Category))
              {
			    if (Action.Count > 0)
			      {
	                // The layout is named after the category, so distinct enum names keep the item
	                // names unique.
	                var il = Form.Items.Add (Category.ToString (), LayoutElementType.NormalLayout);
	                il.Items = new AdvObjectItems ();
			        var L1 = il.Items.Add ("Title", ComponentType.AdvLabel);
			        L1.Title = new AdvObjectPart (User.Language.GetString (Category.ToString ()));
			        L1.Value = new ActionResult (Category.ToString ());
				    var b2 = il.Items.Add ("Buttons", ComponentType.AdvButton);
				    b2.Items = new AdvObjectItems ();
				    foreach (var a in Action) 
				      {
						var Button2 =  b2.Items.Add (a.ActName, SystemElementType.HtmlButton);
						// Every category action link gets the _Source=platform query appended to
						// its ActUrl.
						Button2.Action = new ActionResult (a.ActUrl + "?_Source=platform");
						// ActTitle is turned into a string so it can serve as the
						// language lookup key.
						Button2.Title = new AdvObjectPart (User.Language.GetString (a.ActTitle.ToString ()));
						Button2.Image = new AdvObjectImage (a.ActIcon);
						// Each category button is tagged in String7 with the Ultra model name.
						Button2.AddAttribute (ItemAttribute.String7, Ultra_Model.Ultra.ToString ());
				      }
				  }
			  }
		  }

		// develop
		if (Application.ApplicationMode == ApplicationMode.Develop)
          {
		    var layout1 = Form.Items.Add ("DevelopLayout", LayoutElementType.NormalLayout);
		    layout1.Items = new AdvObjectItems ();
		    var Title2 = layout1.Items.Add ("Title", ComponentType.AdvLabel);
		    Title2.Title = new AdvObjectPart (User.Title (Titles.Develop));
		    Title2.Value = new ActionResult ("Application Develop");
		    var button2 = layout1.Items.Add ("Buttons", ComponentType.AdvButton);
		    button2.Items = new AdvObjectItems ();
		    var Button3 =  button2.Items.Add ("Studio", SystemElementType.HtmlButton);
		    Button3.Action = User.CreateUrl (RunOption, Application.DefaultAdminUrl, "/Studio/");
		    Button3.Title = new AdvObjectPart (User.Title (Titles.Studio));
		    Button3.Image = User.CreateIcon (RunOption, "/object/Studio.png");
		  }

		var i2 = Form.Items.Add ("ObjectLayout", LayoutElementType.NormalLayout);
	    i2.Items = new AdvObjectItems ();
	    var t2 = i2.Items.Add ("Title", ComponentType.AdvLabel);
	    t2.Title = new AdvObjectPart (User.Title (Titles.Object));
        t2.Value = new ActionResult ("Reports");
        var b21 = i2.Items.Add ("Buttons", ComponentType.AdvButton);
		b21.Items = new AdvObjectItems ();
		// status
		var ButtonX =  b21.Items.Add ("status", SystemElementType.HtmlButton);
		// The status link is resolved from the parent of BaseUrl, not from DefaultAdminUrl like
		// the other fixed buttons.
		ButtonX.Action = User.CreateUrl (RunOption, UltraUrl.ParentUrl (BaseUrl), "/status/");
		ButtonX.Title = new AdvObjectPart (User.Title (Titles.Status));
		ButtonX.Image = User.CreateIcon (RunOption, "/object/status.png");
			
	    using (var Link = new AdvObjectItem ("PageLinks", ComponentType.AdvPageLinks)) 
	      {
		    Link.Items = new AdvObjectItems ();
		    var Return = Link.Items.Add ("Back", ComponentType.AdvControl, HtmlButtonType.Back);
		    // Back leads to the parent of this page's BaseUrl.
		    Return.Action = User.CreateUrl (RunOption, UltraUrl.ParentUrl (BaseUrl));
		    Return.Title = new AdvObjectPart (User.Title (Titles.Back));
		    Return.Image = User.CreateIcon (RunOption, "/object/back.png");
	        // Form and Link are both compiled and passed into ShowPage before either using block
	        // ends, so the page is fully built before they are disposed.
	        return ShowPage (User, RunOption, BaseUrl, User.Title(Titles.Console, Titles.Application),ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList()), "Program", "", "", Link, BaseDetail);
		  }
      }
    }
  /// <summary>
  /// This is the route of this page. ShowPage and the status and back links all derive from it.
  /// </summary>
  static string BaseUrl = "/admin/application/tools/";
  }

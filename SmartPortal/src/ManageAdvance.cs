/*
 * Builds the advanced administration area out of element trees that ElementCompiler turns into
 * output and UltraPage.ShowPage wraps as a full page. Initial registers Draw under BaseUrl. Draw
 * reads the segment after that URL and sends "objects" to ReportObject and "quick" to QuickObject.
 * An empty segment builds its own hub of module buttons, and any other segment is rejected.
 * ReportObject in turn sends its "detail" segment to DetailObject before building a filtered,
 * paged object grid with a search form. Every builder fills an AdvObjectItem tree, compiles it
 * into an ActionResult and returns it with a Back link group.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Security;
using System.ComponentModel.Design;
using System.Data;
using System.Xml.XPath;
using System.Resources;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Http.Headers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Configuration.Json;
using Smart;
using System.Data.Common;
using System.Net.Http.Headers;
using System.IO.Compression;


public static class ManageAdvance
{
    /// <summary>
    /// Root route for registration, the Draw dispatcher and every ShowPage call, and the segment
    /// Code.GetActionType strips before dispatching. ReportObject and its grid events write
    /// "/admin/advance/objects/" out in full, so changing this value does not move those links.
    /// </summary>
    static string BaseUrl="/admin/advance/";
    /// <summary>
    /// Registers ManageAdvance under its URL; its Draw routes the sub-pages.
    /// </summary>
    public static void Initial()
    {
        // Registration requires a logged-in user (SecurityType.Login), offers the View and Edit
        // action types and renders with the admin theme. The returned item is then given a
        // language-keyed title, an empty text help entry and the Advanced category.
        ActionItem itm = Application.Add("platform.ManageAdvance", "ManageAdvance", Draw, new ActionType[] { ActionType.View, ActionType.Edit }, SecurityType.Login, ThemesType.AdminThemes, BaseUrl, "/object/advance.png");
        itm.ActTitle = new AdvObjectPart("language.ManageAdvance");
        itm.SetHelp(HelpType.Text, "", BoardingType.None, "");
        itm.ActionCategory = ActionCategory.Advanced;
    }

    /// <summary>
    /// Dispatches on the action segment that Code.GetActionType takes from the parameter list
    /// relative to BaseUrl. Known names return their builder's page directly. An empty segment
    /// falls through to the hub built below. Any other value returns the BadAction message in place
    /// of a page.
    /// </summary>
    private static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {// در این شی فعالیت است Advance شی  
        switch(Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
        {
            case "objects":
                return ReportObject(User, RunOption, BaseDetail);

            case "quick":
                return QuickObject(User, RunOption, BaseDetail);

            // An empty action segment means the bare BaseUrl was requested, so control leaves the
            // switch and the hub page is built.
            case "":
                break;

            default:
                return new ActionResult(User.Message(Messages.BadAction));
        }

        // The hub has three Split12 sections, for update and backup, for application control and
        // for reporting. Each section is a Title followed by a ButtonGroup. All three reuse the
        // Split, Title and Buttons variables, which is safe because each item is owned by the tree
        // once added.
        ActionResult actionResult = new ActionResult(ResultType.Success);
        {
            using(AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Page, HtmlDivisionType.row))
            {
                Page.Items = new AdvObjectItems();

                AdvObjectItem Split;
                AdvObjectItem Title;
                AdvObjectItem Buttons;

                Split = Page.Items.Add("Split",LayoutElementType.Split12);
                Split.Items = new AdvObjectItems();

                Title=Split.Items.Add("Title",ComponentType.Title);
                Title.Title=new AdvObjectPart(User.Title(Titles.Update));                    
                Title.Value=new ActionResult("Update and Backup Application");

                Buttons=Split.Items.Add("Buttons",ComponentType.ButtonGroup);
                Buttons.Items=new AdvObjectItems();

                AdvObjectItem Button;
                // Each conditional button is added only when Application.IsObject returns true for
                // the name it checks. A section whose checks all fail keeps an empty button group.
                if(Application.IsObject("Update"))
                {            
                    Button=Buttons.Items.Add("Update",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.Updates));
                    Button.Action=User.CreateUrl(RunOption,"/admin/update/");
                }
                
                if(Application.IsObject("ManageBackup"))
                {                            
                    Button=Buttons.Items.Add("Backup",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.Backups));
                    Button.Action=User.CreateUrl(RunOption,"/admin/backup/");
                }

                if(Application.IsObject("ManageSecurity"))
                {            
                    Button=Buttons.Items.Add("Security",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.Security));
                    Button.Action=User.CreateUrl(RunOption,"/admin/security/");
                }
                
                
                Split = Page.Items.Add("Control",LayoutElementType.Split12);
                Split.Items = new AdvObjectItems();

                Title=Split.Items.Add("Control",ComponentType.Title);
                Title.Title=new AdvObjectPart(User.Title(Titles.Controls));                    
                Title.Value=new ActionResult("Control Application");

                Buttons=Split.Items.Add("Buttons",ComponentType.ButtonGroup);
                Buttons.Items=new AdvObjectItems();
                
                if(Application.IsObject("Rewriting"))
                {                            
                    Button=Buttons.Items.Add("ReWriting",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.URLRewriting));
                    Button.Action=User.CreateUrl(RunOption,"/admin/rewriting/");
                }

                if(Application.IsObject("ManageSeo"))
                {            
                    Button=Buttons.Items.Add("seo",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.Seo));
                    Button.Action=User.CreateUrl(RunOption,"/admin/seo/");
                }

                if(Application.IsObject("ManageCache"))
                {            
                    Button=Buttons.Items.Add("Cache",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.Caches));
                    Button.Action=User.CreateUrl(RunOption,"/admin/Cache/");
                }
                
                // The Javascript button has no IsObject check and is always added to the control
                // group.
                Button=Buttons.Items.Add("Javascript",SystemElementType.ButtonGray);
                Button.Title=new AdvObjectPart(User.Title(Titles.Javascripts));
                Button.Action=User.CreateUrl(RunOption,"/admin/studio/javascript/");

                // The reporting section has a Title with no Value, unlike the two sections above
                // it.
                Split = Page.Items.Add("Report",LayoutElementType.Split12);
                Split.Items = new AdvObjectItems();

                Title=Split.Items.Add("Title",ComponentType.Title);
                Title.Title=new AdvObjectPart(User.Title(Titles.Reporting));                    

                Buttons=Split.Items.Add("Buttons",ComponentType.ButtonGroup);
                Buttons.Items=new AdvObjectItems();

                if(Application.IsObject("ManageActions"))
                {        
                    Button=Buttons.Items.Add("Actions",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.Actions));
                    Button.Action=User.CreateUrl(RunOption,"/admin/action/");
                }

                if(Application.IsObject("ManageObject"))
                {   
                    Button=Buttons.Items.Add("Objects",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.Objects));
                    // This URL is built from BaseUrl plus "/objects/", unlike its siblings. It
                    // therefore routes back through Draw into ReportObject instead of another
                    // module.
                    Button.Action=User.CreateUrl(RunOption,BaseUrl,"/objects/");
                }
                
                if(Application.IsObject("ManageObjLog"))
                {   
                    Button=Buttons.Items.Add("objlog",SystemElementType.ButtonGray);
                    Button.Title=new AdvObjectPart(User.Title(Titles.LogUpdates));
                    Button.Action=User.CreateUrl(RunOption,"/admin/objlog/");
                }

                // The tree is compiled once, after every section is filled, and the output is
                // appended to the Success result created above.
                actionResult.Append(
                    ElementCompiler.Compile(User,RunOption,Page,RunOption.DrawOption,null,BaseDetail.GetList())
                );
            }
        }
        
        // The Back target comes from the _Source parameter. A case-insensitive match on "platform"
        // returns to /admin/platform/. Any other value, including a missing one (string.Equals
        // with null is false), returns to /admin/application/.
        using(AdvObjectItem PageLinks=new AdvObjectItem("PageLinks",ComponentType.LinkGroup))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem LinkButton = PageLinks.Items.Add("Back",ComponentType.Button,HtmlButtonType.Default);

            if(string.Equals(BaseDetail.Get("_Source"),"platform",StringComparison.OrdinalIgnoreCase))
            {
                LinkButton.Action=User.CreateUrl(RunOption,"/admin/platform/");
            }
            else
            {
                LinkButton.Action=User.CreateUrl(RunOption,"/admin/application/");
            }

            LinkButton.Title=new AdvObjectPart(User.Title(Titles.Back));
            LinkButton.Image=User.CreateIcon(RunOption,"/object/back.png");


            // ShowPage runs inside the using block, so PageLinks is disposed only after the page
            // has been produced from it.
            return UltraPage.ShowPage(User,RunOption,BaseUrl,
                User.Title(Titles.Advance),actionResult
                ,"","Advance",""
                ,PageLinks,BaseDetail);    
        }
    }

    /// <summary>
    /// Holds one static BaseOnPage slot, shared by every request in the process.
    /// </summary>
    private static class OnPageHolder
    {
        public static BaseOnPage Current;
    }

    /// <summary>
    /// Lists objects in a sortable, paged grid with a search form above it. The "detail" segment of
    /// /admin/advance/objects/ is diverted to DetailObject first. Every other segment, including
    /// none, falls through to the list.
    /// </summary>
    private static ActionResult ReportObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {// در این شی فعالیت است Advance شی  

        string MainUrl="/admin/advance/objects/";
        switch(Code.GetActionType(User, RunOption, BaseDetail.GetList(), MainUrl))
        {
            case "detail":
                return DetailObject(User, RunOption, BaseDetail);
        }

        ActionResult Actres = new ActionResult(ResultType.Success);
        // urlparam collects the active filters as a query string so the grid's double-click event
        // can reload the list with the same filters. It starts empty. The first parameter written
        // opens with "?" and later ones with "&".
        ActionResult urlparam = new ActionResult(ResultType.Success);
            
        using(AdvObjectItems objectitems=new AdvObjectItems())
        {
            AdvObjectItem pg;

            // Column item names match the data fields they display. Bracketed values such as
            // "[inc(_Index)]" and "[ObjectUrl]" are templates left in place for the compiler to
            // fill per row.
            pg=objectitems.Add("Row",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.Row));
            pg.Value=new ActionResult("[inc(_Index)]");
            pg.ItemWidth=35;

            pg=objectitems.Add("ObjectId",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.Number));
            pg.ItemWidth=50;


            pg=objectitems.Add("ProgramId",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.ProgramId));
            pg.ItemWidth=50;

            pg=objectitems.Add("ObjectName",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.Name));
            pg.ItemWidth=75;

            pg=objectitems.Add("ObjectTitle",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.Title));
            pg.ItemWidth=75;


            pg=objectitems.Add("ObjectType",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.Type));
            pg.ItemWidth=50;

            pg=objectitems.Add("ObjectModel",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.Model));
            pg.ItemWidth=50;

            // UpdateDate is the only Input column and is typed as DateTime. The other data columns
            // are plain Title cells.
            pg=objectitems.Add("UpdateDate",ComponentType.Input);
            pg.Title=new AdvObjectPart(User.Title(Titles.UpdateDate));
            pg.ItemWidth=100;
            pg.FieldType=FieldType.DateTime;

            pg=objectitems.Add("ObjectUrl",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.Url));
            pg.ItemWidth=150;

            // The Run button's action is the row's own ObjectUrl template, and the button carries
            // the New role attribute.
            pg=objectitems.Add("Run",ComponentType.Button,HtmlButtonType.Default);
            pg.ItemWidth=35;
            pg.Action=new ActionResult("[ObjectUrl]");
            pg.Title=new AdvObjectPart(User.Title(Titles.Run));
            pg.Image=User.CreateIcon(RunOption,"/object/Run.png");
            pg.AddAttribute(ItemAttribute.Role,Ultra_Type.New);

            // The Edit column is added only in Develop mode. It is further limited by SetAccess
            // with AccessRole.Select for the current user.
            if(Application.ApplicationMode==ApplicationMode.Develop)
            {
                pg=objectitems.Add("Edit",ComponentType.Button,HtmlButtonType.Default);
                pg.ItemWidth=35;
                pg.Action=User.CreateUrl(RunOption,"/admin/object/edit/?ObjectId=[ObjectId]");
                pg.Title=new AdvObjectPart(User.Title(Titles.Edit));
                pg.Image=User.CreateIcon(RunOption,"/object/Edit.png");
                pg.AddAttribute(ItemAttribute.Role,Ultra_Type.New);
                pg.SetAccess(User,RunOption,AccessRole.Select);
            }
            
            String OrderBy=(BaseDetail["OrderBy"] ==null) ? "ObjectId desc" : BaseDetail["OrderBy"].ToString();

            // Filter
            AdvObjectConditions Conditions=new AdvObjectConditions();
        
            // ProgramId is used only when it parses as an int. The parsed number, not the raw
            // text, goes into both the condition and the query string. For example "12" gives
            // "(ProgramId=12)" and urlparam "?ProgramId=12", while "abc" adds no filter.
            if(!BaseDetail.IsNullOrEmpty("ProgramId") && int.TryParse(BaseDetail["ProgramId"].ToString(), out int programIdFilter))
            {
                Conditions.Add("(ProgramId=" + programIdFilter.ToString() + ")");
                urlparam.Append("?ProgramId=" + programIdFilter.ToString());
            }
            
            if(!BaseDetail.IsNullOrEmpty("Text"))
            {
                // Single quotes are doubled before the text is placed inside the N'…' literals, so
                // O'Neil becomes O''Neil. The condition matches the text anywhere in ObjectName,
                // ObjectTitle or ObjectUrl.
                string txt=BaseDetail["Text"].ToString().Replace("'","''");

                Conditions.Add("((ObjectName like N'%" + txt + "%')or(ObjectTitle like N'%" + txt + "%')or(ObjectUrl like N'%" + txt + "%'))");

                // The separator depends on whether the ProgramId filter already wrote to urlparam.
                // For example Text alone gives "?Text=abc", while both filters give
                // "?ProgramId=12&Text=abc".
                if (urlparam.IsNullOrEmpty())
                {
                    urlparam.Append("?Text="+txt);                    
                }
                else
                {
                    urlparam.Append("&Text=" + txt);       
                }
            }

            // The page number from Code.GetPageIndex is passed to ObjectHandler.Loads along with
            // the conditions. It also sets the grid's start row below.
            int pageindex=Code.GetPageIndex(BaseDetail.GetList());

            // Data
            using(AdvData Data= ObjectHandler.Loads(User, RunOption, Conditions, pageindex)) 
            
            using(AdvObjectItem pgObjects = new AdvObjectItem("Grid",ComponentType.Grid)
            {
                Data=Data
            })
            {
                pgObjects.AddAttribute(ItemAttribute.Sorting,true);
                // Double-click reloads the list URL with urlparam appended, which keeps the
                // current filters.
                pgObjects.AddEvent(ItemEvent.DoubleClick,"/admin/advance/objects/" + urlparam);
                pgObjects.AddAttribute(ItemAttribute.PageCapacity,Application.MaxRowCount);

                // Page 1 keeps the default start row, and later pages skip the rows before them.
                // For example, with MaxRowCount 50, page 3 starts at 50*(3-1)=100.
                if (pageindex>1)
                {
                    pgObjects.AddAttribute(ItemAttribute.StartRowIndex,Application.MaxRowCount*(pageindex-1));
                }
                
                // Selecting a row opens the detail segment with that row's ObjectId filled into
                // the template. The switch at the top of this method routes that URL to
                // DetailObject.
                pgObjects.AddEvent(ItemEvent.SelectedRow,"/admin/advance/objects/detail/?ObjectId=[ObjectId]");
                pgObjects.ItemName="Objects";

                // The column list is attached just before compiling, and the compiled grid is
                // appended to Actres.
                pgObjects.Items = objectitems;
                Actres.Append(ElementCompiler.Compile(User, RunOption,pgObjects,RunOption.DrawOption,BaseDetail.GetList()));
            }
        }

        // The search form submits to the list URL. Its Text and ProgramId field names match the
        // parameters read above, which is what ties a submitted search to the filter conditions.
        using(AdvObjectItem ObjectSearch = new AdvObjectItem("Search",ComponentType.Find)
        {
            Action= User.CreateUrl(RunOption,"/admin/advance/objects/")
        })
        {
            ObjectSearch.Items=new AdvObjectItems();
            ObjectSearch.Class.Append(PlatformClass.Split12);

            AdvObjectItem pg;

            pg=ObjectSearch.Items.Add("Text",ComponentType.Title);
            pg.Title=new AdvObjectPart(User.Title(Titles.Text));


            pg=ObjectSearch.Items.Add("ProgramId",ComponentType.DropDown);
            pg.Title=new AdvObjectPart(User.Title(Titles.Program));
            // The program drop-down is filled from the user's business context with every program,
            // using ProgramChoice.All and ProgramVisible.All.
            pg.Data=User.Business(RunOption).Programs.ToData(User,RunOption,ProgramChoice.All,ProgramVisible.All);
            pg.AddAttribute(ItemAttribute.ColumnSize,"6");


            pg=ObjectSearch.Items.Add("Deleted",ComponentType.Check);
            pg.Title=new AdvObjectPart(User.Title(Titles.Deleted));
            // The Deleted check box defaults to checked.
            pg.ItemDefault="true";                
            pg.AddAttribute(ItemAttribute.ColumnSize,"6");

            
            pg=ObjectSearch.Items.Add("Search",ComponentType.Button,HtmlButtonType.Primary);
            pg.Title=new AdvObjectPart(User.Title(Titles.Search));
            pg.Action=new ActionResult("/search/");
            pg.Class.Append(PlatformClass.FloatLeft);
            pg.Class.Append(PlatformClass.Search);
            // The search button carries the Submit role and targets the JavaScript.SectionMain
            // form.
            pg.AddAttribute(ItemAttribute.Role,Ultra_Type.Submit.ToString());
            pg.AddAttribute(ItemAttribute.Form,JavaScript.SectionMain);

            // The compiled search form goes in front of the grid: Actres is appended to the form's
            // output, and the combined result replaces Actres.
            Actres=ElementCompiler.Compile(User, RunOption,ObjectSearch,RunOption.DrawOption,BaseDetail.GetList()).Append(Actres);
        }


        // Unlike Draw, this Back link always returns to /admin/application/, whatever _Source
        // holds.
        using(AdvObjectItem PageLinks = new AdvObjectItem("PageLinks",ComponentType.LinkGroup))
        {
            PageLinks.Items = new AdvObjectItems();

            AdvObjectItem LinkButton = PageLinks.Items.Add("Back",ComponentType.Button,HtmlButtonType.Default);            
            LinkButton.Action=User.CreateUrl(RunOption,"/admin/application/");
            LinkButton.Title=new AdvObjectPart(User.Title(Titles.Back));
            LinkButton.Image=User.CreateIcon(RunOption,"/object/back.png");


            return UltraPage.ShowPage(User,RunOption,BaseUrl,
                User.Title(Titles.Advance),Actres
                ,"","Advance",""
                ,PageLinks,BaseDetail);    
        }
    }

    /// <summary>
    /// Reached through the "detail" segment, which the grid's row selection produces. It returns an
    /// empty Success result without building a page.
    /// </summary>
    private static ActionResult DetailObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {// در این شی فعالیت است Advance شی  

        return new ActionResult(ResultType.Success);
    }


    /// <summary>
    /// Builds a panel of shortcut buttons for one action, named by the ObjectName parameter.
    /// Without that parameter it returns a BadQuery note with the NoAction message in place of the
    /// panel.
    /// </summary>
    private static ActionResult QuickObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {// در این شی فعالیت است Advance شی  

        if(BaseDetail["ObjectName"]==null)
        {// گزارشی انتخاب نشده است
            return UltraPage.ShowNote(User, RunOption, ResultType.BadQuery, 
            User.Title(Titles.Profile), User.Message(Messages.NoAction), "", "", string.Empty);
        }
        
        string ObjectName=BaseDetail["ObjectName"].ToString();
        // The program starts as Code.UserProgram and is replaced by the current user's program
        // whenever User.Program returns one. The chosen id is appended to every shortcut URL
        // below.
        int ProgramId=Code.UserProgram;

        if(User.Program(RunOption)!=null)
        {
            ProgramId=User.Program(RunOption).ProgramId;
        }

        
        // ActionInfo is looked up by program id and object name and can be null. When it is null,
        // the title value and the setting button are both left out.
        var ActionInfo=Application.Actions[ProgramId,ObjectName];


        using(AdvObjectItem pgRow = new AdvObjectItem("Page",ComponentType.Page))
        {
            pgRow.Items = new AdvObjectItems();


            // Right-to-left languages add the sp-rtl class next to sp-panel. The same choice is
            // repeated for the inner panel further down.
            if(User.Language.IsRightToLeft)
            {
                pgRow.Class.Append("sp-panel sp-rtl");
            }
            else
            {
                pgRow.Class.Append("sp-panel");
            }

            AdvObjectItem Form = pgRow.Items.Add("Form",ComponentType.Find);
            Form.Items=new AdvObjectItems();
            Form.Class.Append(PlatformClass.Split12);

            AdvObjectItem Item;

            Item=Form.Items.Add("Title",ComponentType.Title);
            Item.Title=new AdvObjectPart(User.Title(Titles.Title));

            if(ActionInfo!=null && ActionInfo.ActTitle!=null)
            {
                Item.Value=new ActionResult(User.Language.GetString(ActionInfo.ActTitle.ToString()));
            }

            AdvObjectItem Panel = pgRow.Items.Add("Panel",ComponentType.Page);
            Panel.Items=new AdvObjectItems();

            if(User.Language.IsRightToLeft)
            {
                Panel.Class.Append("sp-panel sp-rtl");
            }
            else
            {
                Panel.Class.Append("sp-panel");
            }

            AdvObjectItem Buttons = Panel.Items.Add(new AdvObjectItem("Buttons",ComponentType.ButtonGroup));
            Buttons.Items=new AdvObjectItems();

            // The two access buttons appear for the Admin or Both access type. The two policy
            // buttons further down appear for Portal or Both, so Both shows all four.
            if(Application.AccessType== AccessType.Admin || Application.AccessType==AccessType.Both)
            {
                Item=Buttons.Items.Add("Access",SystemElementType.ButtonGray);
                Item.Title=new AdvObjectPart(User.Title(Titles.Access));
                // The URL is built by concatenation. For example ObjectName "Report" in program 3
                // gives "/admin/Access/Quick/?ObjectName=Report&ProgramId=3".
                Item.Action=User.CreateUrl(RunOption,"/admin/Access/Quick/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
                // Every shortcut in this group uses the Visit role with width and height
                // attributes of "0.8".
                Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
                Item.AddAttribute(ItemAttribute.Width,"0.8");
                Item.AddAttribute(ItemAttribute.Height,"0.8");
            }

            if(Application.AccessType== AccessType.Admin || Application.AccessType==AccessType.Both)
            {
                Item=Buttons.Items.Add("Access",SystemElementType.ButtonGray);
                Item.Title=new AdvObjectPart(User.Title(Titles.ProgramAccess));
                Item.Action=User.CreateUrl(RunOption,"/admin/Program/Access/Quick/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
                Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
                Item.AddAttribute(ItemAttribute.Width,"0.8");
                Item.AddAttribute(ItemAttribute.Height,"0.8");
            }

            if(Application.AccessType== AccessType.Portal || Application.AccessType==AccessType.Both)
            {                
                Item=Buttons.Items.Add("policy",SystemElementType.ButtonGray);
                Item.Title=new AdvObjectPart(User.Title(Titles.Policy));
                Item.Action=User.CreateUrl(RunOption,"/admin/policy/Quick/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
                Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
                Item.AddAttribute(ItemAttribute.Width,"0.8");
                Item.AddAttribute(ItemAttribute.Height,"0.8");
            }

            if(Application.AccessType== AccessType.Portal || Application.AccessType==AccessType.Both)
            {                
                Item=Buttons.Items.Add("policy",SystemElementType.ButtonGray);
                Item.Title=new AdvObjectPart(User.Title(Titles.Policy));
                Item.Action=User.CreateUrl(RunOption,"/admin/Program/policy/Quick/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
                Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
                Item.AddAttribute(ItemAttribute.Width,"0.8");
                Item.AddAttribute(ItemAttribute.Height,"0.8");
            }

            // Help, object help, the two log views and the dashboard are added without any
            // access-type check.
            Item=Buttons.Items.Add("Help",SystemElementType.ButtonGray);
            Item.Title=new AdvObjectPart(User.Title(Titles.Help));
            Item.Action=User.CreateUrl(RunOption,"/admin/Help/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
            Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
            Item.AddAttribute(ItemAttribute.Width,"0.8");
            Item.AddAttribute(ItemAttribute.Height,"0.8");


            Item=Buttons.Items.Add("InsertHelp",SystemElementType.ButtonGray);
            Item.Title=new AdvObjectPart(User.Title(Titles.ObjectHelp));
            Item.Action=User.CreateUrl(RunOption,"/admin/object/Help/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
            Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
            Item.AddAttribute(ItemAttribute.Width,"0.8");
            Item.AddAttribute(ItemAttribute.Height,"0.8");


            Item=Buttons.Items.Add("ObjLog",SystemElementType.ButtonGray);
            Item.Title=new AdvObjectPart(User.Title(Titles.ObjectLog));
            Item.Action=User.CreateUrl(RunOption,"/admin/ObjLog/Quick/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
            Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
            Item.AddAttribute(ItemAttribute.Width,"0.8");
            Item.AddAttribute(ItemAttribute.Height,"0.8");

            Item=Buttons.Items.Add("ProLog",SystemElementType.ButtonGray);
            Item.Title=new AdvObjectPart(User.Title(Titles.ProgramLog));
            Item.Action=User.CreateUrl(RunOption,"/admin/ProLog/Quick/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
            Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
            Item.AddAttribute(ItemAttribute.Width,"0.8");
            Item.AddAttribute(ItemAttribute.Height,"0.8");

            Item=Buttons.Items.Add("Dashboard",SystemElementType.ButtonGray);
            Item.Title=new AdvObjectPart(User.Title(Titles.Dashboard));
            // The dashboard URL goes straight into an ActionResult rather than through
            // User.CreateUrl like the other shortcuts.
            Item.Action=new ActionResult("/user/dashboard/Quick/?ObjectName=" + ObjectName + "&ProgramId=" + ProgramId.ToString());
            Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
            Item.AddAttribute(ItemAttribute.Width,"0.8");
            Item.AddAttribute(ItemAttribute.Height,"0.8");


            if(ActionInfo!=null)
            {
                Item=Buttons.Items.Add("setting",SystemElementType.ButtonGray);
                Item.Title=new AdvObjectPart(User.Title(Titles.Setting));

                if(ActionInfo!=null)
                {
                    // The setting URL is the action's own URL with "/setting/" appended and every
                    // doubled slash collapsed. For example an ActUrl of "/sales/" gives
                    // "/sales//setting/", which becomes "/sales/setting/".
                    Item.Action=new ActionResult((ActionInfo.ActUrl + "/setting/").Replace("//","/"));
                }

                Item.AddAttribute(ItemAttribute.Role,Ultra_Type.Visit.ToString());
                Item.AddAttribute(ItemAttribute.Width,"0.8");
                Item.AddAttribute(ItemAttribute.Height,"0.8");

            }

            using(AdvObjectItem PageLinks=new AdvObjectItem("PageLinks",ComponentType.LinkGroup))
            {
                PageLinks.Items = new AdvObjectItems();

                AdvObjectItem LinkButton = PageLinks.Items.Add("Back",ComponentType.Button,HtmlButtonType.Default);

                LinkButton.Action=User.CreateUrl(RunOption,"/admin/application/");
                LinkButton.Title=new AdvObjectPart(User.Title(Titles.Back));
                LinkButton.Image=User.CreateIcon(RunOption,"/object/back.png");


                // The panel tree is compiled inline as the page body. ShowPage returns before
                // PageLinks and the tree are disposed.
                return UltraPage.ShowPage(User,RunOption,BaseUrl,
                    User.Title(Titles.Advance),ElementCompiler.Compile(User,RunOption,pgRow,RunOption.DrawOption,null,BaseDetail.GetList())
                    ,"","Backup","",PageLinks,BaseDetail);    
            }
        }
    }
}

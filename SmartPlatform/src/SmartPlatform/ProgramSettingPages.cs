/*
 * Keeps the registered settings pages and renders them as HTML. Pages can be found by index, by
 * name and section, or by a name or URL. ShowCategory gathers the pages to show and calls ShowPage
 * for each name. ShowPage draws every page with that name inside a portlet, either from its OnPage
 * delegate or as a form whose fields are filled from the stored program or application settings.
 * Scope decides which save URL, program id field and settings store a form uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SmartPlatform;

public class ProgramSettingPages : Disposable
{
  private DisposableList<ProgramSettingPage> Pages = new DisposableList<ProgramSettingPage>();

  public ProgramSettingPages()
  {
  }

  /// <summary>
  /// Each page goes through the page copy constructor, so the new collection holds its own page
  /// objects.
  /// </summary>
  public ProgramSettingPages(ProgramSettingPages Base)
  {
    if (Base != null)
      if (Base.Count > 0)
        foreach (ProgramSettingPage Item in Base)
          Add(new ProgramSettingPage(Item));
  }

  public int Count { get { return Pages.Count; } }

  public IEnumerator<ProgramSettingPage> GetEnumerator()
  {
    if (Pages != null)
      return Pages.GetEnumerator();
    return Enumerable.Empty<ProgramSettingPage>().GetEnumerator();
  }

  public ProgramSettingPage Add(ProgramSettingPage Page)
  {
    Pages.Add(Page);
    return Page;
  }

  public ProgramSettingPage Add(SettingType Type, ActionCategory Category, string Name, string Part, string Title)
  {
    // The URL is built from category and name; for example, Account and Mail give
    // "/Account/Mail/". The Part argument becomes the page's section.
    ProgramSettingPage Result = new ProgramSettingPage(Type, Category, Name, Part, Title, "/" + Category + "/" + Name + "/");
    Pages.Add(Result);
    return Result;
  }

  public ProgramSettingPage this[int Index]
  {
    get
    {
      if (Index >= 0 && Index < Pages.Count)
        return Pages[Index];
      return null;
    }
    set
    {
      // Only an index that already holds a page is replaced; other indexes are ignored.
      if (this[Index] != null)
        Pages[Index] = value;
    }
  }

  public List<ProgramSettingPage> this[string Name, string Section]
  {
    get
    {
      // Name and section compare ignoring case, and a null Section matches only pages whose
      // section is also null. An empty collection gives null, while no match gives an empty list.
      if (Pages != null && Pages.Count > 0)
        return Pages.FindAll(x => (x != null) && (x.SettingName != null) && string.Equals(x.SettingName, Name, StringComparison.OrdinalIgnoreCase) && string.Equals(x.SettingSection, Section, StringComparison.OrdinalIgnoreCase));
      return null;
    }
  }

  public List<ProgramSettingPage> this[string Text]
  {
    get
    {
      if (Pages != null && Pages.Count > 0)
      {
        // A leading '/' switches the search from SettingName to SettingUrl, so "/account/mail/"
        // finds the page registered as "/Account/Mail/". Text must not be null when pages exist.
        if (Text.StartsWith('/'))
          return Pages.FindAll(x => (x != null) && (x.SettingUrl != null) && string.Equals(x.SettingUrl, Text, StringComparison.OrdinalIgnoreCase));
        return Pages.FindAll(x => (x != null) && (x.SettingName != null) && string.Equals(x.SettingName, Text, StringComparison.OrdinalIgnoreCase));
      }
      return null;
    }
  }

  /// <summary>
  /// The scope a page's form saves to: the registrations name program pages Program or
  /// OnPageForProgram(Instance) and user pages User; every other type is a system page (OnPage).
  /// </summary>
  private static SettingType Scope(SettingType Type)
  {
    if (Type == SettingType.Program || Type == SettingType.OnPageForProgram || Type == SettingType.OnPageForProgramInstance)
      return SettingType.OnPageForProgram;
    return Type == SettingType.User ? SettingType.User : SettingType.OnPage;
  }

  public ActionResult ShowCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail)
  {
    // Collects the name and title of every page, across all categories and scopes. Then, for each
    // name, it writes a translated heading followed by ShowPage's output for that name.
    Dictionary Peages = new Dictionary();

    foreach (ProgramSettingPage Page in Pages)
      Peages.Add(Page.SettingName, Page.SettingTitle);

    ActionResult Result = new ActionResult(ResultType.Successful);
    foreach (string Page in Peages)
    {
      Result.Append("<div><h2>" + User.Language.GetString(Page) + "</h2></div>");
      Result.Append(ShowPage(User, RunOption, BaseDetail, Page));
    }

    return Result;
  }

  public ActionResult ShowCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail, ActionCategory Category)
  {
    Dictionary Peages = new Dictionary();

    foreach (ProgramSettingPage Page in Pages)
    {
      if (string.Equals(Page.SettingCategory.ToString(), Category.ToString(), StringComparison.OrdinalIgnoreCase))
      {
        // With no current program (ProgramId 0), only system-scope pages are listed. Inside a
        // program, only program-scope pages are listed, so an OnPageForProgramInstance page shows
        // when ProgramId is 5. User-scope pages never appear here.
        if (User.Program(RunOption).ProgramId == 0)
        {
          if (Scope(Page.SettingType) == SettingType.OnPage)
            Peages.Add(Page.SettingName, Page.SettingTitle);
        }
        else
        {
          if (Scope(Page.SettingType) == SettingType.OnPageForProgram)
            Peages.Add(Page.SettingName, Page.SettingTitle);
        }
      }
    }

    ActionResult Result = new ActionResult(ResultType.Successful);
    Result.Append("<div class=\"sp-header sp-center\"><h2>" + User.Language.GetString(Category.ToString()) + "</h2></div>");
    if (Peages.Count > 0)
    {
      foreach (string Page in Peages)
      {
        Result.Append("<div><h2>" + User.Language.GetString(Page) + "</h2></div>");
        Result.Append(ShowPage(User, RunOption, BaseDetail, Page));
      }
    }
    else
    {
      // When no page qualifies, a not-found note is shown below the category heading.
      Result.Append(UltraPage.ShowNote(User, RunOption, ResultType.FindDataError, Titles.Setting, Messages.ErrorNotFindData, []));
    }

    return Result;
  }

  public ActionResult ShowPage(AdvUser User, RunOption RunOption, Parameters BaseDetail, string PageName)
  {
    // Lookup goes through the string indexer, so PageName may be a name or a '/'-prefixed URL.
    // Several pages can share a name, and each is drawn in turn.
    List<ProgramSettingPage> Page = this[PageName];
    if (Page != null && Page.Count > 0)
    {
      ActionResult Result = new ActionResult(ResultType.Successful);

      foreach (ProgramSettingPage SP in Page)
      {
        if (SP.OnPage != null)
        {
          // The delegate gets a draw-mode copy of RunOption, while the portlet is compiled with
          // the caller's RunOption.
          using (RunOption DrawOption = new RunOption(RunOption, ActType.Draw))
          {
            using (AdvObjectItem Portlet = new AdvObjectItem("Portlet", ComponentType.Portlet))
            {
              Portlet.Title = new AdvObjectPart(User.Language.GetString(SP.SettingTitle));
              Portlet.Value = SP.OnPage(User, DrawOption, BaseDetail);
              Result.Append(ElementCompiler.Compile(User, RunOption, Portlet, RunOption.DrawOption, BaseDetail.GetList()));
            }
          }
        }
        else
        {
          using (AdvObjectItem Portlet = new AdvObjectItem("Portlet", ComponentType.Portlet))
          {
            Portlet.Title = new AdvObjectPart(User.Language.GetString(SP.SettingTitle));

            using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
            {
              Form.Items = new AdvObjectItems();
              // System pages post to /admin/setting/, program pages to /admin/Program/setting/,
              // and user pages to /user/setting/.
              if (Scope(SP.SettingType) == SettingType.OnPage)
                Form.Action = User.CreateUrl(RunOption, "/admin/setting/");
              else if (Scope(SP.SettingType) == SettingType.OnPageForProgram)
                Form.Action = User.CreateUrl(RunOption, "/admin/Program/setting/");
              else Form.Action = new ActionResult("/user/setting/");
              // The form name joins name and section; for example, Mail and Smtp give MailSmtp.
              // The message division below uses the same pair.
              Form.ItemName = SP.SettingName + SP.SettingSection;
              Form.Class.Append(PlatformClass.sp_f_flat);

              if (Scope(SP.SettingType) == SettingType.OnPageForProgram)
              {
                // Program-scope forms carry the target program id as a hidden field. It comes from
                // the request's ProgramId when present, otherwise from the user's current program.
                AdvObjectItem ProgramId = Form.Items.Add("ProgramId", ComponentType.Hidden);
                if (BaseDetail["ProgramId"] != null)
                  ProgramId.Value = new ActionResult(BaseDetail["ProgramId"].ToString());
                else ProgramId.Value = new ActionResult(User.Program(RunOption).ProgramId.ToString());
              }

              foreach (ProgramSettingPageItem Item in SP.Items)
              {
                AdvObjectItem FElement = Form.Items.Add(Item.ItemName, Item.ItemType);
                FElement.Title = new AdvObjectPart(Item.ItemTitle);
                // A copy: the form disposes its items' data after drawing, the page's stays.
                if (Item.Data != null)
                  FElement.Data = new AdvData(Item.Data);
                if (Item.Attributes != null)
                  FElement.Attributes = new JsonObject(Item.Attributes);

                if (Item.ItemNote != null)
                  FElement.Note = new AdvObjectPart(Item.ItemNote);

                FElement.Action = new ActionResult(Item.ItemAction);
                FElement.Class = Item.ItemClass;

                // An element whose ElementId is 0 shows its title as its value. Any other element
                // gets the current stored setting of the same name, if one exists.
                if (FElement.ElementId == 0)
                {
                  FElement.Value = new ActionResult(Item.ItemTitle);
                }
                else
                {
                  BaseSetting Setting;
                  // Program-scope values come from the program named by the request's ProgramId
                  // when it parses as an integer, otherwise from the current program. System and
                  // user pages read Application.Settings.
                  if (Scope(SP.SettingType) == SettingType.OnPageForProgram)
                  {
                    int ProgramId = 0;
                    if (BaseDetail["ProgramId"] != null)
                      if (int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId))
                        Setting = User.Program(RunOption, ProgramId).Settings[Item.ItemName];
                      else Setting = User.Program(RunOption).Settings[Item.ItemName];
                    else Setting = User.Program(RunOption).Settings[Item.ItemName];
                  }
                  else Setting = Application.Settings[Item.ItemName];

                  if (Setting != null)
                    FElement.Value = new ActionResult(Setting.ToString());
                }
              }

              AdvObjectItem CommandButton = Form.Items.Add("Submit", ComponentType.Button, HtmlButtonType.Form);
              CommandButton.Title = new AdvObjectPart(User.Title(Titles.Submit));
              CommandButton.Class.Append(PlatformClass.sp_btn);
              CommandButton.Class.Append("sp-btn-save");
              // Only system and program scopes give the button a /save/ action; user-scope buttons
              // are left without one.
              switch (Scope(SP.SettingType))
              {
                case SettingType.OnPage: CommandButton.Action = new ActionResult("/save/"); break;
                case SettingType.OnPageForProgram: CommandButton.Action = new ActionResult("/save/"); break;
              }

              CommandButton.AddAttribute(ItemAttribute.Type, HtmlButtonType.Form);
              CommandButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);
              // The button targets the message division added on the next line, for example
              // "divMailSmtpMessage" for Mail and Smtp.
              CommandButton.AddAttribute(ItemAttribute.Ultra_Target, "div" + SP.SettingName + SP.SettingSection + "Message");

              Form.Items.Add("div" + SP.SettingName + SP.SettingSection + "Message", ComponentType.Division);

              // The form is compiled to markup and stored as the portlet's value before the form
              // is disposed. The portlet is then compiled and appended.
              Portlet.Value = ElementCompiler.Compile(User, RunOption, Form, RunOption.DrawOption, BaseDetail.GetList());
            }

            Result.Append(ElementCompiler.Compile(User, RunOption, Portlet, RunOption.DrawOption, BaseDetail.GetList()));
          }
        }
      }

      return Result;
    }

    // Reached when no page matches PageName; the note suggests contacting support.
    return UltraPage.ShowNote(User, RunOption, ResultType.UnknownError, Titles.Setting, Messages.ErrorFindSetting, [Suggestions.CallWithSupport]);
  }

  public void Clear()
  {
    if (Pages != null)
      Pages.Clear();
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        if (Pages != null)
          Pages.Dispose();
        Pages = null;
      }

      disposed = true;
    }

    base.Dispose(true);
  }
}

/*
 * Registers six hidden base services under "/services/…" URLs and implements each one. Every
 * handler fills a Parameters or JsonList and returns it as a JSON object string. The application
 * panel lists the web-service objects available to the user, and the program and business handlers
 * list what the user may switch to. The begin handler runs the start record's begin object before
 * it reports default security and notification values. The upgrade handler reports the client
 * version and package details and runs a business hook. The restart handler refreshes application
 * state and reports which parts of the refresh succeeded.
 */
using System;

public static class ServiceApplication
{
    public static void Initial()
    {

        // All six are registered as Base and Hidden; only the upgrade service leaves out
        // Protected. Each method group is cast to the BaseOnPage delegate, and the last argument
        // is the URL the service answers on.
        Application.AddService("platform.ServiceApplication", "ServiceApplication", (BaseOnPage)_ServiceApplication, [ActionType.Base, ActionType.Hidden, ActionType.Protected], "/services/application/");
        Application.AddService("platform.ServiceProgram", "ServiceProgram", (BaseOnPage)ServiceProgram, [ActionType.Base, ActionType.Hidden, ActionType.Protected], "/services/program/");
        Application.AddService("platform.ServiceBusiness", "ServiceBusiness", (BaseOnPage)ServiceBusiness, [ActionType.Base, ActionType.Hidden, ActionType.Protected], "/services/business/");
        Application.AddService("platform.ServiceBegin", "ServiceBegin", (BaseOnPage)ServiceBegin, [ActionType.Base, ActionType.Hidden, ActionType.Protected], "/services/begin/");
        Application.AddService("platform.ServiceUpgrade", "ServiceUpgrade", (BaseOnPage)ServiceUpgrade, [ActionType.Base, ActionType.Hidden], "/services/upgrade/");
        Application.AddService("platform.ServiceRestart", "ServiceRestart", (BaseOnPage)ServiceRestart, [ActionType.Base, ActionType.Hidden, ActionType.Protected], "/services/restart/");
    }

    /// <summary>
    /// Builds the service panel page: title, banner image, optional help and boarding links, and an
    /// Items array filled by ShowProgram.
    /// </summary>
    private static ActionResult _ServiceApplication(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using(Parameters Details=new Parameters())
        {
            Details.Add("PageType", "ServicePanel");
            string PageTitle = "";
            BaseBegin Begin = User.Begin(RunOption);
            if (Begin != null)
            {
                PageTitle = Begin.BeginTitle;
                
                // The program's title setting is looked at only when a Begin record exists.
                // Without one, PageTitle stays empty even if the setting is present; with one, the
                // setting's text is translated through the user's language.
                ProgramSetting PageTitlea = User.Program(RunOption).Settings["AppWebServiceProgramTitle"];
                if (PageTitlea != null)
                {
                    PageTitle = User.Language.GetString(PageTitlea.ToString());
                }
            }
            Details.Add("PageTitle", PageTitle);

            string PageImage = User.GetIcon(RunOption, "/images/mobilebanner.png");

            // A program banner setting replaces the default "/images/mobilebanner.png" icon as it
            // stands, with no translation.
            ProgramSetting PageImagea = User.Program(RunOption).Settings["AppWebServiceProgramBanner"];
            if (PageImagea != null)
            {
                PageImage = PageImagea.ToString();
            }
            Details.Add("PageImage", PageImage);

            // The help and boarding links are added only when the action item enables them, and
            // each is the object's URL combined with "/help/" or "/boarding/".
            if (RunOption.ActionItem.ActHelpType!= HelpType.None)
            {
                Details.Add("PageHelp", UltraUrl.Combine( RunOption.Object.GetObjectUrl(RunOption), "/help/"));
            }
            if (RunOption.ActionItem.ActBoardingType != BoardingType.None)
            {
                Details.Add("PageBoarding", UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption), "/boarding/"));
            }
            JsonItem ja = Details.Add("Items","");
            ja.Items = ShowProgram(User, RunOption, BaseDetail);
            ja.Type = DataType.Array;
            return new ActionResult(DetailCompiler.SaveToJson(Details, DataType.Object));
        }
    }

    private static JsonList ShowProgramCategory(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        JsonList Result = new JsonArray();
        using (AdvObjectCategories ObjectCategories = ObjectCategoryHandler.Loads(User, RunOption, User.Program(RunOption).ProgramId))
        {
            foreach (AdvObjectCategory ObjectCategory in ObjectCategories)
            {
                JsonItem Item = Result.Add(ObjectCategory.CategoryName, ObjectCategory.CategoryTitle);
                Item.Items = ShowProgramCategory(User, RunOption, BaseDetail);
                Item.Type = DataType.Array;
            }
        }
        return Result;
    }

    /// <summary>
    /// Builds one panel entry per object row that UserHandler.GetObjects returns for the WebService
    /// platform. Each entry carries a translated title, an image and an action URL. How the image
    /// and action are chosen depends on whether the row has an ObjectTypeName.
    /// </summary>
    private static JsonList ShowProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        JsonList Result = new JsonArray();

        using (AdvData ObjectItems = UserHandler.GetObjects(User, RunOption, ObjectPlatform.WebService, 0))
        {
            // Code.UserProgram is the program id used when the user has no current program; the id
            // is needed to look up registered web services below.
            int ProgramId = Code.UserProgram;
            if (User.Program(RunOption) != null)
            {
                ProgramId = User.Program(RunOption).ProgramId;
            }
            while (ObjectItems.Read())
            {
                JsonItem Category = Result.Append("", "");
                Category.Type = DataType.Object;
                Category.Items = new JsonArray();
                Category.Items.Add("ItemTitle", User.Language.GetString(ObjectItems["ObjectTitle"].ToString()));
                // Rows without a type name are looked up in Application.WebServices by program id
                // and object name. A registered action gives its icon under "/object/" and its
                // ActUrl; otherwise the row's own image and URL are used.
                if (string.IsNullOrEmpty(ObjectItems["ObjectTypeName"].ToString()))
                {

                    ActionItem ActionItem = Application.WebServices[ProgramId, ObjectItems["ObjectName"].ToString()];
                    if (ActionItem != null)
                    {
                        Category.Items.Add("ItemImage", User.GetIcon(RunOption, "/object/" + ActionItem.ActIcon));
                        Category.Items.Add("ItemAction", ActionItem.ActUrl);
                    }
                    else
                    {
                        Category.Items.Add("ItemImage", ObjectItems["ObjectImg"].ToString());
                        Category.Items.Add("ItemAction", ObjectItems["ObjectUrl"].ToString());
                    }
                }
                else
                {
                    Category.Items.Add("ItemImage", ObjectItems["ObjectImg"].ToString());
                    // Typed rows use their own URL when one is set and otherwise fall back to
                    // "/platform/" plus the object name, so ObjectName "report" with an empty
                    // ObjectUrl yields "/platform/report".
                    if (!string.IsNullOrEmpty(ObjectItems["ObjectUrl"].ToString()))
                    {
                        Category.Items.Add("ItemAction", ObjectItems["ObjectUrl"].ToString());
                    }
                    else
                    {
                        Category.Items.Add("ItemAction", "/platform/" + ObjectItems["ObjectName"].ToString());
                    }
                }
            }
        }

        return Result;

    }
    /// <summary>
    /// Lists the user's programs, skipping any whose ProgramVisible is false. Each entry has its
    /// id, name, translated title, logo, start page, three feature flags and a colour scheme.
    /// </summary>
    private static ActionResult ServiceProgram(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (Parameters Result = new Parameters())
        {
            JsonItem Programs = Result.Add("Programs", "");
            Programs.Type = DataType.Array;
            Programs.Items = new JsonArray();
            string ParentName = User.ParentName;
            foreach (ProgramBase Program in User.Programs(RunOption))
            {
                if (Program.ProgramVisible)
                {
                    JsonItem Item = Programs.Items.Append("", "");
                    Item.Type = DataType.Object;
                    Item.Items = new JsonArray();
                    Item.Items.Add("Id", Program.ProgramId);
                    Item.Items.Add("Name", Program.ProgramName);
                    Item.Items.Add("Title", User.Language.GetString(Program.ProgramTitle));

                    string ProgramImage = Application.CheckImageUrl(User, RunOption, Program.ProgramIcon, "", "");
                    // The program icon is kept only when CheckImageUrl returns a non-empty path
                    // and that file exists; otherwise the generic "/object/program.png" icon is
                    // used.
                    if ((string.IsNullOrEmpty(ProgramImage)) || (!Application.Files.Exists(User, RunOption, ProgramImage)))
                    {
                        ProgramImage = User.GetIcon(RunOption, "/object/program.png");
                    }
                    Item.Items.Add("Logo", ProgramImage);

                    ProgramDefault PommutationDefault = Program.Default(User, RunOption);
                    if (PommutationDefault != null && !string.IsNullOrEmpty(PommutationDefault.DefaultService))
                    {
                        Item.Items.Add("Page", PommutationDefault.DefaultService);
                    }
                    else
                    {
                        // Without a program default service, the entry opens
                        // "/services/application/", the panel registered in Initial.
                        Item.Items.Add("Page", "/services/application/");
                    }

                    // The three flags below are read from User.Program(RunOption), the user's
                    // current program, and not from the loop's Program, so each listed entry
                    // carries the same values. They stay empty when the user has no business.
                    string HasWork = "";
                    if (User.Business(RunOption) != null)
                    {
                        ProgramSetting HasWorka = User.Program(RunOption).Settings["AppWebServiceProgramWork"];
                        if (HasWorka != null)
                        {
                            // Setting values are lowercased, so a stored "True" is sent as "true";
                            // a missing setting is sent as an empty string.
                            HasWork = HasWorka.ToString().ToLower();
                        }
                    }
                    Item.Items.Add("HasWork", HasWork);

                    string HasWidget = "";
                    if (User.Business(RunOption) != null)
                    {
                        ProgramSetting HasWidgeta = User.Program(RunOption).Settings["AppWebServiceProgramWidget"];
                        if (HasWidgeta != null)
                        {
                            HasWidget = HasWidgeta.ToString().ToLower();
                        }
                    }
                    Item.Items.Add("HasWidget", HasWidget);
                     string HasData = "";
                    if (User.Business(RunOption) != null)
                    {
                        ProgramSetting HasDataa = User.Program(RunOption).Settings["AppWebServiceProgramData"];
                        if (HasDataa != null)
                        {
                            HasData = HasDataa.ToString().ToLower();
                        }
                    }
                    Item.Items.Add("HasData", HasData.ToString());
                    // Scheme is always present, but it stays an empty object when the program has
                    // no schema. ColorTranslator.ToHtml writes each colour as an HTML colour
                    // string, for example "#1A2B3C" for a colour built from RGB values.
                    JsonItem Color = Item.Items.Add("Scheme", "");
                    Color.Type = DataType.Object;
                    Color.Items = new JsonArray();
                    if (Program.ProgramSchema != null)
                    {
                        Color.Items.Add("Primary", System.Drawing.ColorTranslator.ToHtml(Program.ProgramSchema.Primary));
                        Color.Items.Add("Secondary", System.Drawing.ColorTranslator.ToHtml(Program.ProgramSchema.Secondary));
                        Color.Items.Add("Light", System.Drawing.ColorTranslator.ToHtml(Program.ProgramSchema.Light));
                        Color.Items.Add("VeryLight", System.Drawing.ColorTranslator.ToHtml(Program.ProgramSchema.VeryLight));
                    }
                    
                }
            }
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.Object));
        }
    }
 
    /// <summary>
    /// Lists every business the user can reach with id, name, translated title and logo. It uses
    /// the same existence check and generic-icon fallback for the logo as ServiceProgram.
    /// </summary>
    private static ActionResult ServiceBusiness(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (Parameters Result = new Parameters())
        {
            string ParentName = User.ParentName;
            JsonItem Programs = Result.Append("Businesses", "");
            Programs.Type = DataType.Array;
            Programs.Items = new JsonArray();
            foreach (Business Business in User.Businesses(RunOption))
            {
                JsonItem Item = Programs.Items.Append("", "");
                Item.Type = DataType.Object;
                Item.Items = new JsonArray();
                Item.Items.Add("Id", Business.BusinessId);
                Item.Items.Add("Name", Business.BusinessName);
                Item.Items.Add("Title", User.Language.GetString(Business.BusinessTitle));
                string ProgramImage = Application.CheckImageUrl(User, RunOption, Business.BusinessLogo, "", "");
                if ((string.IsNullOrEmpty(ProgramImage)) || (!Application.Files.Exists(User, RunOption, ProgramImage)))
                {
                    ProgramImage = User.GetIcon(RunOption, "/object/program.png");
                }
                Item.Items.Add("Logo", ProgramImage);
            }
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.Object));

        }
    }
    /// <summary>
    /// Runs the start record's begin object first, if one is named, and only then returns the
    /// default security level and notification value. The begin object receives a Parameters built
    /// from BaseDetail with "ObjectName" added.
    /// </summary>
    private static ActionResult ServiceBegin(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        string ObjectName = "";
        BaseStart NetworkStart = User.GetStart(RunOption);
        if (NetworkStart != null)
        {
            ObjectName = NetworkStart.StartBegin;
        }
        if (!string.IsNullOrEmpty(ObjectName))
        {
            using (Parameters Start = new Parameters(BaseDetail))
            {
                Start.Add("ObjectName", ObjectName);
                using (JsonList Result = Application.ExecuteJson(User, RunOption, ObjectName, Start))
                {
                    // The begin object must answer with a "Result" of "ok" in any letter case, so
                    // "OK" or "Ok" also pass. A null result, a missing Result or any other value
                    // logs the failure and returns ErrorInInitial, with the object's own "Message"
                    // appended when it gives one.
                    if ((Result == null) || (Result["Result"] == null) || (Result["Result"].ToString().ToLower() != "ok"))
                    {
                        Application.Savelog(User, RunOption, LogType.Application, ResultType.Error, Titles.PlatformService, Messages.ErrorInLogin, "Group:" + User.ParentName + " User:" + User.UserId.ToString() + DetailCompiler.SaveToJson(Start, DataType.Object));
                        if ((Result != null) && (Result["Message"] != null))
                        {
                            return new ActionResult(User.Message(Messages.ErrorInInitial) + " " + Result["Message"].ToString());
                        }
                        else
                        {
                            return new ActionResult(User.Message(Messages.ErrorInInitial));
                        }
                    }
                }
            }
        }

        using (Parameters Result = new Parameters())
        {
            // UserSecurity.Base and an empty notification are sent when the user has no start
            // record.
            UserSecurity DefaultSecurity = UserSecurity.Base;
            if (NetworkStart != null)
            {
                DefaultSecurity = NetworkStart.StartSecurity;
            }       
            Result.Add("DefaultSecurity", DefaultSecurity);
            string DefaultNotification = "";
            if (NetworkStart != null)
            {
                DefaultNotification = NetworkStart.StartNotification;
            }          
            Result.Add("DefaultNotification",DefaultNotification);
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.Object));
        }

               
    }

    /// <summary>
    /// Tells a client which version is current, whether the upgrade is forced, and where the
    /// package lives. Each value starts from its fallback and is replaced when the matching
    /// application setting exists.
    /// </summary>
    private static ActionResult ServiceUpgrade(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (Parameters Result = new Parameters())
        {
            string UpgradeVersion = "09.03.14";
            ApplicationSetting UpgradeVersiona = Application.Settings.Get(SettingBase.AppWebServiceUpgradeVersion);
            if (UpgradeVersiona != null)
            {
                UpgradeVersion = UpgradeVersiona.ToString();
            }
            Result.Add("UpgradeVersion", UpgradeVersion);

            bool UpgradeForce = false;
            ApplicationSetting UpgradeForcea = Application.Settings.Get(SettingBase.AppWebServiceUpgradeForce);
            if (UpgradeForcea != null)
            {
                UpgradeForce = Code.CheckBoolean(UpgradeForcea.ToString());
            }
            // UpgradeForce is written as bool.ToString(), so "True" or "False", and a missing
            // setting gives "False".
            Result.Add("UpgradeForce", UpgradeForce.ToString());

            string UpgradeAddress = string.Empty;
            ApplicationSetting UpgradeAddressa = Application.Settings.Get(SettingBase.AppWebServiceUpgradeAddress);
            if (UpgradeAddressa != null)
            {
                // The address is lowercased before it is both reported and mapped, so the package
                // path is looked up in lower case.
                UpgradeAddress = UpgradeAddressa.ToString().ToLower();
            }
            Result.Add("UpgradeAddress", UpgradeAddress);
            // UpgradeSize in bytes and UpgradeMd5 are added only when an address is set and the
            // mapped file exists; otherwise the client gets the address without those two keys.
            if (!string.IsNullOrEmpty(UpgradeAddress))
            {
                string UpgradePath = User.Program(RunOption).Files.MapPath(User, UpgradeAddress);
                if (System.IO.File.Exists(UpgradePath))
                {
                    System.IO.FileInfo FileInfo = new System.IO.FileInfo(UpgradePath);
                    long UpgradeSize = FileInfo.Length;
                    Result.Add("UpgradeSize", UpgradeSize.ToString());
                    Result.Add("UpgradeMd5", Code.Md5File(UpgradePath));
                }
            }

            // The business upgrade hook runs only when the user has a business and the hook name
            // is set. It receives the request's BaseDetail, and its result is not used in the
            // response.
            if ((User.Business(RunOption)!=null)&&(!string.IsNullOrEmpty(User.Business(RunOption).Option.WebServiceOnUpgrade)))
            {
                Application.Execute(User, RunOption, User.Business(RunOption).Option.WebServiceOnUpgrade, BaseDetail);
            }
            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.Object));
        }
    }
    /// <summary>
    /// Asks Application.Refresh to reload every area by passing all eight flags as true by
    /// reference. It then reports each flag as Refresh left it, written as "True" or "False",
    /// together with an "act" value.
    /// </summary>
    private static ActionResult ServiceRestart(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        using (Parameters Result = new Parameters())
        {
            bool IsProgram = true;
            bool IsOption = true;
            bool IsDefault = true;
            bool IsCache = true;
            bool IsObject = true;
            bool IsService = true;
            bool IsBlock = true;
            bool IsDashborad = true;

            Application.Refresh(User, RunOption, ref IsProgram, ref IsOption, ref IsDefault, ref IsCache, ref IsObject, ref IsService, ref IsDashborad, ref IsBlock);

            Result.Add("act", "/services/Restart/");
            Result.Add("IsProgram", IsProgram.ToString());
            Result.Add("IsOption", IsOption.ToString());
            Result.Add("IsDefault", IsDefault.ToString());
            Result.Add("IsCache", IsCache.ToString());
            Result.Add("IsObject", IsObject.ToString());
            Result.Add("IsService", IsService.ToString());
            Result.Add("IsDashborad", IsDashborad.ToString());
            Result.Add("IsBlock", IsBlock.ToString());

            return new ActionResult(DetailCompiler.SaveToJson(Result, DataType.Object));
        }
    }
}

/*
 * Renders the admin pages for repository programs. Draw gets an action type from
 * Code.GetActionType, passing it BaseUrl. When that result is non-empty, Draw looks up the program
 * named by the ProgramCode request detail and hands it to one of five private view builders.
 * Otherwise it draws a card board of the current business's programs. Each view builds a tree of
 * AdvObjectItem components, compiles it with ElementCompiler.Compile and passes it to
 * UltraPage.ShowPage together with a Back toolbar. Every generated link carries ProgramCode, so
 * the next request goes through the same lookup.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO.Compression;
using System.Linq;

using Microsoft.IdentityModel.Tokens;
using System.DirectoryServices;
using System.Security.Cryptography;
using Google.Authenticator;
using System.IO;


using System.Web;
using System.Formats.Asn1;
using QRCoder;

namespace SmartPlatform
{
    /// <summary>
    /// Holds no state apart from BaseUrl. The view methods are private and are called only from the
    /// switch in Draw, so each receives a SelectProgram that has already been checked for null.
    /// </summary>
    static class ManageRepositoryProgram
    {
      
        /// <summary>
        /// Chooses a view from the action type, or falls back to the program list. An action type
        /// that is non-empty but matches none of the five cases leaves the switch and also ends in
        /// the list below. A missing program stops both paths with a warning.
        /// </summary>
        public static ActionResult Draw(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // The action type comes from the request relative to BaseUrl. A null or empty result
            // skips the program lookup entirely, so the list page needs no ProgramCode.
            string ActionType = Code.GetActionType(User, RunOption, BaseDetail, ManageRepositoryProgram.BaseUrl);
            if (!string.IsNullOrEmpty(ActionType))
            {
                // Resolves the program once, before dispatch, from the ProgramCode detail. All
                // five views depend on this lookup having succeeded.
                ProgramBase SelectProgram = User.Programs(RunOption).GetCode(BaseDetail.Get("ProgramCode"));
                if (SelectProgram == null)
                {
                    // Logs a warning entry before returning the warning page, so a bad or stale
                    // ProgramCode leaves a trace even though the user only sees the message.
                    Application.Savelog(User, RunOption, LogType.Warning, ResultType.UnKnown, "", "ProgramRelease", "Cannot find ProgramCode");
                    return UltraPage.ShowWarning(User, RunOption, "", "", Titles.Release, Messages.ErrorNotSetCode, Suggestions.PleaseRegisterProgram, "", "", null, BaseDetail);
                }

                // Cases are compared as exact lowercase strings. For example, "database" reaches
                // AnalyzeDataBase, and any other value drops through to the list.
                switch (ActionType)
                {
                    case "detail":
                        return ManageRepositoryProgram.Detail(User, RunOption, BaseDetail, SelectProgram);

                    case "releases":
                        return ManageRepositoryProgram.Releases(User, RunOption, BaseDetail, SelectProgram);

                    case "release":
                        return ManageRepositoryProgram.Release(User, RunOption, BaseDetail, SelectProgram);

                    case "database":
                        return ManageRepositoryProgram.AnalyzeDataBase(User, RunOption, BaseDetail, SelectProgram);

                    case "summary":
                        return ManageRepositoryProgram.Summary(User, RunOption, BaseDetail, SelectProgram);

                }
            }
            
            //List
            using (DataResult NResult = BaseRepository.Programs(User, RunOption, User.Business(RunOption).BusinessCode))
            {
                // On a failed query the page shows the data result's own Note as the error text
                // instead of an empty board.
                if (NResult.ResultType != ResultType.Success)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), NResult.Note);
                }

                // Compile and ShowPage run inside these using blocks on purpose. Element and
                // PageLinks are disposed as soon as the return statement leaves each block, so
                // rendering must finish before that point.
                using (AdvObjectItem Element = new AdvObjectItem("Page", ComponentType.Board ))
                {
                    Element.Items = new AdvObjectItems();
                    // With zero rows no section or card is built. Element.Value carries an "Empty
                    // Data" note instead, and the page is still shown with its Back link.
                    if (NResult.Result.Count > 0)
                    {
                        AdvObjectItem xSection = Element.Items.Add("Section", ComponentType.Section);
                        xSection.Items = new AdvObjectItems();
                        xSection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
                        // The section's Data holds every program row, with the row count passed
                        // alongside. The card fields below use bracketed column names such as
                        // [ProgramIcon], [ProgramTitle], [ProgramVersion] and [ProgramCode] that
                        // refer to these rows rather than literal text.
                        xSection.Data = new AdvData(User, RunOption, NResult.Result, NResult.Result.Count);

                        AdvObjectItem xItem = xSection.Items.Add("Card", ComponentType.Card);
                        xItem.Image = new AdvObjectImage("[ProgramIcon]");
                        xItem.Title = new AdvObjectPart("[ProgramTitle]([ProgramVersion])");
                        // Clicking the card body goes to the Summary view. UltraUrl.Combine joins
                        // BaseUrl with "/Summary/?ProgramCode=[ProgramCode]".
                        xItem.AddAttribute(ItemAttribute.Ultra_Action, UltraUrl.Combine(BaseUrl, "/Summary/?ProgramCode=[ProgramCode]"));
                        xItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);
                        xItem.AddAttribute(ItemAttribute.ClassContainer, "sp-c-3");
                        xItem.Footer.Items = new AdvObjectItems();

                        // The hover menu in the card footer offers three icons: detail, release
                        // and analyze. Their URLs all keep ProgramCode so Draw can resolve the
                        // program again.
                        AdvObjectItem xMenu = xItem.Footer.Items.Add("Buttons", ComponentType.Menu, HtmlMenuType.HoverMenu);
                        xMenu.Items = new AdvObjectItems();
                        AdvObjectItem xElement;

                        xElement = xMenu.Items.Add("detail", ComponentType.Picture);
                        xElement.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                        xElement.Action = User.CreateUrl(RunOption, BaseUrl, "/detail/?ProgramCode=[ProgramCode]");
                        xElement.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/detail.png"));
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        xElement.Class.Append("sp-icon");
                        // The detail view opens as a dialog, with 0.8 set for both the width and
                        // height attributes. The other two menu icons open as full pages.
                        xElement.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog.ToString());
                        xElement.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                        xElement.AddAttribute(ItemAttribute.Ultra_Height, 0.8);

                        xElement = xMenu.Items.Add("release", ComponentType.Picture);
                        xElement.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                        xElement.Action = User.CreateUrl(RunOption, BaseUrl, "/release/?ProgramCode=[ProgramCode]");
                        xElement.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/release.png"));
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Release));
                        xElement.Class.Append("sp-icon");
                        xElement.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());

                        xElement = xMenu.Items.Add("analyze", ComponentType.Picture);
                        xElement.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                        // The "analyze" icon points at the /database/ action, which Draw maps to
                        // AnalyzeDataBase.
                        xElement.Action = User.CreateUrl(RunOption, BaseUrl, "/database/?ProgramCode=[ProgramCode]");
                        xElement.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/analyze.png"));
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Analyze));
                        xElement.Class.Append("sp-icon");
                        xElement.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                    }
                    else
                    {
                        // Placing the note in Value lets the empty case reuse the same
                        // compile-and-show path as the populated board.
                        Element.Value = UltraPage.ShowNote(User, RunOption, ResultType.Error, "Programs", "Empty Data");
                    }

                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem xElement = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // Back leads to the repository root, one level above this program list.
                        xElement.Action = User.CreateUrl(RunOption, "/admin/repository/");
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Back));
                        xElement.Image = new AdvObjectImage("Back.png");

                        // The page path passed here is "/admin/repository/programs/", which is not
                        // BaseUrl. The compiled Element becomes the page body and PageLinks
                        // becomes its toolbar.
                        return UltraPage.ShowPage(User, RunOption, "/admin/repository/programs/", User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, null, BaseDetail), "", "Repository", "", PageLinks, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Shows one program's stored fields as labelled rows. The record is read by
        /// SelectProgram.ProgramCode. A failed read puts an error note in place of the fields, but
        /// the page and its Back link are still returned.
        /// </summary>
        private static ActionResult Detail(AdvUser User, RunOption RunOption, DetailList BaseDetail, ProgramBase SelectProgram)
        {
            // NResult starts as Success and collects output from whichever branch runs. The final
            // ShowPage call therefore always has content, either the error note or the compiled
            // fields.
            ActionResult NResult = new ActionResult(ResultType.Success);
            using (DataResult xResult = RepositoryProgram.Get(User, RunOption, SelectProgram.ProgramCode))
            {
                if (xResult.ResultType != ResultType.Success)
                {
                    NResult.Append(UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), xResult.Note));
                }
                else
                {
                    //Source Detail
                    using (AdvObjectItem Element = new AdvObjectItem("Page", ComponentType.Page))
                    {
                        Element.Items = new AdvObjectItems();

                        AdvObjectItem xElement = Element.Items.Add("Code", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Code));
                        // Each field is added even when its column is null. In that case the label
                        // keeps only its title and its Value stays unset, so the row appears empty
                        // rather than being dropped.
                        if (xResult.Result["Code"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Code"].ToString());
                        }

                        xElement = Element.Items.Add("Name", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Name));
                        if (xResult.Result["Name"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Name"].ToString());
                        }

                        xElement = Element.Items.Add("Title", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Title));
                        if (xResult.Result["Title"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Title"].ToString());
                        }

                        xElement = Element.Items.Add("Icon", ComponentType.Picture);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Icon));
                        if (xResult.Result["Icon"] != null)
                        {
                            // Icon is the only field assigned to Image instead of Value. Its
                            // stored string is used as the picture source.
                            xElement.Image = new AdvObjectImage(xResult.Result["Icon"].ToString());
                        }

                        xElement = Element.Items.Add("Note", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Note));
                        if (xResult.Result["Note"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Note"].ToString());
                        }

                        xElement = Element.Items.Add("DataType", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.DataType));
                        if (xResult.Result["DataType"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["DataType"].ToString());
                        }

                        xElement = Element.Items.Add("Active", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Active));
                        if (xResult.Result["Active"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Active"].ToString());
                        }

                        xElement = Element.Items.Add("Visible", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Visible));
                        if (xResult.Result["Visible"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Visible"].ToString());
                        }

                        xElement = Element.Items.Add("Order", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Order));
                        if (xResult.Result["Order"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Order"].ToString());
                        }

                        xElement = Element.Items.Add("Scheme", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Scheme));
                        if (xResult.Result["Scheme"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Scheme"].ToString());
                        }

                        xElement = Element.Items.Add("File", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.File));
                        if (xResult.Result["File"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["File"].ToString());
                        }

                        xElement = Element.Items.Add("Version", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Version));
                        if (xResult.Result["Version"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["Version"].ToString());
                        }
                        xElement.Items = new AdvObjectItems();

                        // A Change button follows the Version label. Its URL is built from the
                        // Code column at draw time, for example Code "ABC" gives
                        // "/change/?Code=ABC" under BaseUrl, and Ultra_Type.Run is set on it.
                        AdvObjectItem yElement = Element.Items.Add("Change", ComponentType.Button);
                        yElement.Title = new AdvObjectPart(User.Title(Titles.Change));
                        yElement.Action = User.CreateUrl(RunOption, BaseUrl, "/change/?Code=" + xResult.Result["Code"].ToString());
                        yElement.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                        xElement = Element.Items.Add("DataVersion", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.DataVersion));
                        if (xResult.Result["DataVersion"] != null)
                        {
                            xElement.Value = new ActionResult(xResult.Result["DataVersion"].ToString());
                        }
                        xElement.Items = new AdvObjectItems();

                        // The second Change button, after DataVersion, builds the same /change/
                        // URL from the Code column as the first.
                        yElement = Element.Items.Add("Change", ComponentType.Button);
                        yElement.Title = new AdvObjectPart(User.Title(Titles.Change));
                        yElement.Action = User.CreateUrl(RunOption, BaseUrl, "/change/?Code=" + xResult.Result["Code"].ToString());
                        yElement.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                        // Compiling inside the using block appends the rendered fields to NResult
                        // before Element is disposed.
                        NResult.Append(ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, null, BaseDetail));
                    }
                }
            }

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem xElement = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                // This Back target is the same path as BaseUrl, written out separately. Changing
                // BaseUrl does not move it.
                xElement.Action = User.CreateUrl(RunOption, "/admin/repository/program/");
                xElement.Title = new AdvObjectPart(User.Title(Titles.Back));
                xElement.Image = new AdvObjectImage("Back.png");

                // BaseUrl is joined to "/detail/" by plain string concatenation here, not through
                // UltraUrl.Combine.
                return UltraPage.ShowPage(User, RunOption, BaseUrl + "/detail/", User.Title(Titles.Program), NResult, "Program", "", "", PageLinks, BaseDetail);
            }
        }

        /// <summary>
        /// Lists a program's releases as cards. RepositoryProgram.ProgramReleases receives the
        /// whole BaseDetail, while SelectProgram supplies the ProgramCode and ProgramId used in the
        /// links built here.
        /// </summary>
        private static ActionResult Releases(AdvUser User, RunOption RunOption, DetailList BaseDetail, ProgramBase SelectProgram)
        {
            using (DataResult NResult = RepositoryProgram.ProgramReleases(User, RunOption, BaseDetail))
            {
                if (NResult.ResultType != ResultType.Success)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), NResult.Note);
                }

                using (AdvObjectItem Element = new AdvObjectItem("Page", ComponentType.Board))
                {
                    Element.Items = new AdvObjectItems();
                    if (NResult.Result.Count > 0)
                    {
                        AdvObjectItem xSection = Element.Items.Add("Section", ComponentType.Section);
                        xSection.Items = new AdvObjectItems();
                        xSection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
                        // Binds all release rows to the section. With zero rows the section is
                        // skipped, and the page shows only the Back toolbar, with no empty-data
                        // note as in Draw.
                        xSection.Data = new AdvData(User, RunOption, NResult.Result, NResult.Result.Count);

                        AdvObjectItem xItem = xSection.Items.Add("Card", ComponentType.Card);
                        xItem.Image = new AdvObjectImage("[ReleaseCode]");
                        xItem.Title = new AdvObjectPart("[ReleaseName]");
                        // ProgramCode is inserted as literal text now, while [ProgramReleaseId]
                        // stays bracketed for the row data. For example, code "ABC" gives
                        // "/admin/repository/program//release/?ProgramReleaseId=[ProgramReleaseId]&ProgramCode=ABC".
                        xItem.AddAttribute(ItemAttribute.Ultra_Action, BaseUrl + "/release/?ProgramReleaseId=[ProgramReleaseId]&ProgramCode=" + SelectProgram.ProgramCode);
                        xItem.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page);

                        xItem.Items = new AdvObjectItems();
                        xItem.AddAttribute(ItemAttribute.ClassContainer, "sp-c-4");

                        // Unlike the program list, the hover menu here sits in the card's Items
                        // rather than its footer. It holds one detail icon with the same release
                        // URL as the card.
                        AdvObjectItem xMenu = xItem.Items.Add("Buttons", ComponentType.Menu, HtmlMenuType.HoverMenu);
                        xMenu.Items = new AdvObjectItems();
                        AdvObjectItem xElement;

                        xElement = xMenu.Items.Add("detail", ComponentType.Picture);
                        xElement.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
                        xElement.Action = User.CreateUrl(RunOption, BaseUrl, "/release/?ProgramReleaseId=[ProgramReleaseId]&ProgramCode=" + SelectProgram.ProgramCode);
                        xElement.Image = new AdvObjectImage(User.GetIcon(RunOption, "/images/detail.png"));
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Detail));
                        xElement.Class.Append("sp-icon");
                        xElement.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());

                    }
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem xElement = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        // Back returns to the program's setting summary and is keyed by ProgramId,
                        // not ProgramCode.
                        xElement.Action = User.CreateUrl(RunOption, "/admin/program/setting/summary/?ProgramId=" + SelectProgram.ProgramId.ToString());
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Back));
                        xElement.Image = new AdvObjectImage("Back.png");

                        // The page is titled and pathed under the program settings area
                        // ("/admin/program/setting/"), not the repository.
                        return UltraPage.ShowPage(User, RunOption, "/admin/program/setting/", User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, null, BaseDetail), "Program", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the release named by the request detail through
        /// RepositoryProgram.ProgramRelease. A failed lookup shows the result's Note; otherwise a
        /// Board is compiled and shown with the same Back target as Releases.
        /// </summary>
        private static ActionResult Release(AdvUser User, RunOption RunOption, DetailList BaseDetail, ProgramBase SelectProgram)
        {
            using (DataResult NResult = RepositoryProgram.ProgramRelease(User, RunOption, BaseDetail))
            {
                if (NResult.ResultType != ResultType.Success)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), NResult.Note);
                }

                using (AdvObjectItem Element = new AdvObjectItem("Page", ComponentType.Board))
                {
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new AdvObjectItems();
                        AdvObjectItem xElement = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        xElement.Action = User.CreateUrl(RunOption, "/admin/program/setting/summary/?ProgramId=" + SelectProgram.ProgramId.ToString());
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Back));
                        xElement.Image = new AdvObjectImage("Back.png");

                        return UltraPage.ShowPage(User, RunOption, "/admin/program/setting/", User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, null, BaseDetail), "Program", "", "", PageLinks, BaseDetail);
                    }
                }
            }
        }
      

        /// <summary>
        /// Builds a grid from RepositoryProgram.SyncDataBase for the selected program. The grid's
        /// columns are a running row number, Type, ModelSchema, ModelName, SyncType (titled
        /// "Status") and a Check button, followed by a Back link to the repository root.
        /// </summary>
        private static ActionResult AnalyzeDataBase(AdvUser User, RunOption RunOption, DetailList BaseDetail, ProgramBase SelectProgram)
        {
            ActionResult NResult = new ActionResult(ResultType.Success);
            using (AdvObjectItem Element = new AdvObjectItem("Grid", ComponentType.Grid ))
            {
                Element.Items = new AdvObjectItems();
                
                // SyncDataBase is called each time this view is drawn. Its result is converted
                // with ToData and becomes the grid's row source.
                Element.Data = RepositoryProgram.SyncDataBase(User, RunOption, SelectProgram).ToData(User, RunOption);
                AdvObjectItem xElement;
                xElement = Element.Items.Add("Row", ComponentType.Label);
                xElement.Title = new AdvObjectPart(User.Title(Titles.Row));
                // The Row column shows the bracketed expression inc(_Index) instead of a column
                // value, at a width of 35.
                xElement.Value = new ActionResult("[inc(_Index)]");
                xElement.Width = 35;

                xElement = Element.Items.Add("Type", ComponentType.Label);
                xElement.Title = new AdvObjectPart(User.Title(Titles.Type));

                xElement = Element.Items.Add("ModelSchema", ComponentType.Label);
                xElement.Title = new AdvObjectPart(User.Title(Titles.Schema));

                xElement = Element.Items.Add("ModelName", ComponentType.Label);
                xElement.Title = new AdvObjectPart(User.Title(Titles.Name));

                xElement = Element.Items.Add("SyncType", ComponentType.Label);
                // The header reads "Status" as a literal string, while the other headers come from
                // User.Title.
                xElement.Title = new AdvObjectPart("Status");

                xElement = Element.Items.Add("Check", ComponentType.Button);
                xElement.Title = new AdvObjectPart("Check");
                // This Compile call uses a different argument list from the other views, passing
                // BaseDetail without the null argument before it.
                NResult.Append(ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, BaseDetail));
            }

            using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
            {
                PageLinks.Items = new AdvObjectItems();
                AdvObjectItem xElement = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                xElement.Action = User.CreateUrl(RunOption, "/admin/repository/");
                xElement.Title = new AdvObjectPart(User.Title(Titles.Back));
                xElement.Image = new AdvObjectImage("Back.png");

                // The output of NResult is shown under the "/admin/repository/program/database/"
                // path.
                return UltraPage.ShowPage(User, RunOption, "/admin/repository/program/database/", User.Title(Titles.Repository), NResult, "", "Repository", "", PageLinks, BaseDetail);
            }
        }

        /// <summary>
        /// Draws a summary page for a program. The code is read from the ProgramCode request
        /// detail, not from SelectProgram. When that detail is null or empty, the method skips
        /// everything and ends in the not-enough-parameters note at the bottom.
        /// </summary>
        private static ActionResult Summary(AdvUser User, RunOption RunOption, DetailList BaseDetail, ProgramBase SelectProgram)
        {
            string xProgramCode = BaseDetail.Get("ProgramCode");
            if (!string.IsNullOrEmpty(xProgramCode))
            {
                using (DataResult xResult = RepositoryProgram.Get(User, RunOption, xProgramCode))
                {
                    using (AdvObjectItem Element = new AdvObjectItem("Page", ComponentType.Board))
                    {
                        Element.Items = new AdvObjectItems();

                        AdvObjectItem xSection = Element.Items.Add("Section", ComponentType.Section);
                        xSection.Items = new AdvObjectItems();
                        xSection.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
                        // The fetched record is bound to the section, so the bracketed names
                        // [Code], [Name], [Title] and [Icon] below refer to its columns.
                        xSection.Data = new AdvData(User, RunOption, xResult.Result, xResult.Result.Count);

                        AdvObjectItem xBody = xSection.Items.Add("Body", ComponentType.Division);
                        xBody.Items = new AdvObjectItems();

                        // The body is split into two divisions with classes sp-c-8 and sp-c-4. The
                        // left one holds the text fields and the right one holds the icon.
                        AdvObjectItem xUnitBody = xBody.Items.AddByDivision("Body", ComponentType.Page, "sp-c-8");
                        xUnitBody.Items = new AdvObjectItems();

                        AdvObjectItem xElement;

                        xElement = xUnitBody.Items.Add("Code", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Code));
                        xElement.Value = new ActionResult("[Code]");

                        xElement = xUnitBody.Items.Add("ProgramName", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Name));
                        xElement.Value = new ActionResult("[Name]");

                        xElement = xUnitBody.Items.Add("ProgramTitle", ComponentType.Label);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Name));
                        // User.Language.GetString receives the bracketed placeholder text itself,
                        // not the resolved title value.
                        xElement.Value = new ActionResult(User.Language.GetString("[Title]"));

                        AdvObjectItem xUnitRight = xBody.Items.AddByDivision("Right", ComponentType.Page, "sp-c-4");
                        xUnitRight.Items = new AdvObjectItems();
                        xElement = xUnitRight.Items.Add("ProgramIcon", ComponentType.Picture);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.BusinessLogo));
                        xElement.Value = new ActionResult("[Icon]");


                        // A full-width (sp-c-12) portlet under the body holds the row of
                        // navigation buttons.
                        AdvObjectItem xCheckPortlet = xSection.Items.Add("Board", ComponentType.Portlet);
                        xCheckPortlet.Items = new AdvObjectItems();
                        xCheckPortlet.Title = new AdvObjectPart(User.Title(Titles.Check));
                        xCheckPortlet.Class.Append("sp-c-12");
                        AdvObjectItem xButtons = xCheckPortlet.Items.Add("Buttons", ComponentType.Division);
                        // For right-to-left languages, sp-rtl is added to the button row's
                        // classes.
                        if (User.Language.IsRightToLeft)
                        {
                            xButtons.Class.Append("sp-rtl");
                        }
                        xButtons.Items = new AdvObjectItems();

                        // Each of the three link icons (Release, DataBase, Objects) passes
                        // Source=Detail and ProgramCode=[Code] back under BaseUrl, so following
                        // one re-enters Draw with the program code set.
                        xElement = xButtons.Items.Add("Release", SystemElementType.LinkIcon);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Release));
                        xElement.Action = User.CreateUrl(RunOption, BaseUrl, "/Release/?Source=Detail&ProgramCode=[Code]");
                        xElement.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Release.png"));

                        xElement = xButtons.Items.Add("DataBase", SystemElementType.LinkIcon);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.DataBase));
                        xElement.Action = User.CreateUrl(RunOption, BaseUrl, "/DataBase/?Source=Detail&ProgramCode=[Code]");
                        xElement.Image = new AdvObjectImage("DataBase.png");

                        xElement = xButtons.Items.Add("Objects", SystemElementType.LinkIcon);
                        xElement.Title = new AdvObjectPart(User.Title(Titles.Objects));
                        xElement.Action = User.CreateUrl(RunOption, BaseUrl, "/Objects/?Source=Detail&ProgramCode=[Code]");
                        xElement.Image = new AdvObjectImage("Object.png");

                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            PageLinks.Items = new AdvObjectItems();
                            xElement = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            xElement.Action = User.CreateUrl(RunOption, "/admin/repository/");
                            xElement.Title = new AdvObjectPart(User.Title(Titles.Back));
                            xElement.Image = new AdvObjectImage("Back.png");

                            // This view uses BaseUrl itself as the page path.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles.Repository), ElementCompiler.Compile(User, RunOption, Element, RunOption.DrawOption, null, BaseDetail), "", "Repository", "", PageLinks, BaseDetail);
                        }
                    }
                }
            }
            // Reached only when the ProgramCode detail is null or empty. Every other path returns
            // from inside the using blocks above.
            return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorNotEnoughParam));
        }

        /// <summary>
        /// The route prefix shared by the whole class. It is passed to GetActionType for dispatch
        /// and prefixed to most links, so changing it moves both the routing and those links, but
        /// not the hard-coded Back paths.
        /// </summary>
        private static string BaseUrl = "/admin/repository/program/";

    }
}

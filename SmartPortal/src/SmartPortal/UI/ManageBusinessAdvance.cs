/*
 * Builds the display pages of the business advance admin area. Draw reads the action under BaseUrl
 * and sends it to one of six list builders, or renders a landing page of link buttons when no
 * action is named. Each list builder follows the same order: create a Grid, load its rows from a
 * handler, and add a numbered Row column plus one column per shown field. It then compiles the
 * grid with ElementCompiler and passes it to UltraPage.ShowPage with a PageLinks bar whose Back
 * button targets BaseUrl. Unknown actions get a page-not-found message.
 */
using SmartPortal.Model;
using System;
using System.Linq;
using System.Collections.Generic;

namespace SmartPortal.UI {
    internal static class ManageBusinessAdvance {
        /// <summary>
        /// Route prefix used for action detection in Draw, for every button target in this class,
        /// and as the start of each list page's URL.
        /// </summary>
        private static string BaseUrl= "/admin/business/advance/";

        /*
         * نمایش صفحه
         */
        public static ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // The action string is matched exactly and case-sensitively against the labels below.
            // The empty string selects the landing page, and any other unlisted string falls to
            // the default branch.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl)) {
                //نمایش صفحه
                case "business":
                    // Each named action returns its builder's page directly; the landing markup
                    // further down is built only for the empty action.
                    return BusinessList(User, RunOption, BaseDetail);
                //نمایش صفحه
                case "backup":
                    return BackUpList(User, RunOption, BaseDetail);
                //نمایش صفحه
                case "default":
                    // Here "default" is a real action label, not the switch's default branch: it
                    // selects BegintList, while an unmatched string reaches the default: branch at
                    // the end.
                    return BegintList(User, RunOption, BaseDetail);
                //نمایش صفحه
                case "manifest":
                    return ManifestList(User, RunOption, BaseDetail);
                //نمایش صفحه
                case "program":
                    return ProgramList(User, RunOption, BaseDetail);
                //نمایش صفحه
                case "rule":
                    return RuleList(User, RunOption, BaseDetail);
                //نمایش صفحه
                case "":
                    // The landing page is a Page item holding two ActionLayout groups, each made
                    // of a Text title and an HtmlCombobox container for buttons.
                    using (var Page = new AdvObjectItem("Page", ComponentType.Page)) {
                        Page.Items = new AdvObjectItems();

                        var Layout = Page.Items.Add("ActionLayout", LayoutElementType.ActionLayout);
                        Layout.Items = new AdvObjectItems();

                        // The Title item's header comes through User.Title from Titles._List,
                        // while its shown value is the fixed English text set on the next line.
                        var Title = Layout.Items.Add("Title", ComponentType.Text);
                        Title.Title = new AdvObjectPart(User.Title( Titles._List));
                        Title.Value = new ActionResult("Business List");

                        // Five LinksButton entries follow. Each points to one sub-list through
                        // CreateUrl with BaseUrl and a segment such as /manifest/, and each
                        // carries a matching icon; they are added to the container in the order
                        // written here.
                        var Buttons = Layout.Items.Add("Buttons", ComponentType.HtmlCombobox);
                        Buttons.Items = new AdvObjectItems();

                        // LinkBtn is reassigned after each Add, so the Action, Title and Image
                        // lines that follow set only the item returned by the latest Add.
                        var LinkBtn = Buttons.Items.Add("default", SystemElementType.LinksButton);
                        LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl, "/Business/");
                        LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Business));
                        LinkBtn.Image = User.CreateIcon(RunOption, "/object/Business.png");

                        LinkBtn = Buttons.Items.Add("default", SystemElementType.LinksButton);
                        LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl, "/default/");
                        LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Default));
                        LinkBtn.Image = User.CreateIcon(RunOption, "/object/default.png");

                        LinkBtn = Buttons.Items.Add("manifest", SystemElementType.LinksButton);
                        LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl, "/manifest/");
                        LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Manifest));
                        LinkBtn.Image = User.CreateIcon(RunOption, "/object/manifest.png");

                        LinkBtn = Buttons.Items.Add("rule", SystemElementType.LinksButton);
                        LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl, "/rule/");
                        LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Rule));
                        LinkBtn.Image = User.CreateIcon(RunOption, "/object/rule.png");

                        LinkBtn = Buttons.Items.Add("program", SystemElementType.LinksButton);
                        LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl, "/program/");
                        LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Program));
                        LinkBtn.Image = User.CreateIcon(RunOption, "/object/program.png");

                        // A second ActionLayout, keyed ReportLayout, carries a report title and
                        // its own Buttons container; it reuses the Title and Buttons variables
                        // from the first group.
                        var BackupLayout = Page.Items.Add("ReportLayout", LayoutElementType.ActionLayout);
                        BackupLayout.Items = new AdvObjectItems();

                        Title = BackupLayout.Items.Add("Title", ComponentType.Text);
                        Title.Title = new AdvObjectPart(User.Title(Titles._Report));
                        Title.Value = new ActionResult("Business Report");

                        Buttons = BackupLayout.Items.Add("Buttons", ComponentType.HtmlCombobox);
                        Buttons.Items = new AdvObjectItems();

                        // The Back bar is a separate PageLinks item handed to ShowPage and is
                        // never added to Page, so it stays out of the compiled body.
                        using (var LinkButtons = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
                            LinkButtons.Items = new AdvObjectItems();

                            LinkBtn = LinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                            // Back targets the parent of /admin/business/advance/ as computed by
                            // UltraUrl.ParentUrl.
                            LinkBtn.Action = User.CreateUrl(RunOption, UltraUrl.ParentUrl(BaseUrl));
                            LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Back));
                            LinkBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

                            // Page is compiled first with RunOption.DrawOption and the request
                            // parameters, and the compiled result is the body argument; the page
                            // URL is BaseUrl itself. The return sits inside both using blocks, so
                            // LinkButtons and then Page are disposed only after ShowPage returns.
                            return UltraPage.ShowPage(User, RunOption, BaseUrl, User.Title(Titles._Default), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", LinkButtons, BaseDetail);
                        }
                    }
                //بازگشت صفحه
                default:
                    // Reached by any action string not listed above; the user's PageNotFound
                    // message is returned in place of a page.
                    return new ActionResult(User.Message(Messages.PageNotFound));
            }
        }

        /*
         * نمایش صفحه
         */
        public static ActionResult BusinessList(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // Grid over the rows returned by BusinessHandler.Loads. This is the only list that
            // converts them first.
            using (var Page = new AdvObjectItem("Grid", ComponentType.Grid)) {
                Page.Items = new AdvObjectItems();
                // The loaded result passes through ToData with the same user and run option, and
                // that converted result, not the raw load, becomes Page.Data.
                Page.Data = BusinessHandler.Loads(User, RunOption).ToData(User, RunOption);

                // The first column, keyed Row, is not bound to a named field: its value is the
                // fixed template string on the next line, it is centered with sp-center, and its
                // width is held at 35. Every list in this class begins with this same column.
                AdvObjectItem Item = Page.Items.Add("Row", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._ID));
                Item.Value = new ActionResult("[inc(_index)]");
                Item.Class.Append("sp-center");
                Item.ItemWidth = 35;

                // Column keys use nameof on the root-level Business type, so they equal its
                // property names and a rename breaks the build. The global:: prefix resolves
                // Business from the global namespace rather than from anything named Business
                // reachable inside SmartPortal.UI.
                Item = Page.Items.Add(nameof(global::Business.BusinessId), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Business));

                Item = Page.Items.Add(nameof(global::Business.LanguageId), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Language));

                Item = Page.Items.Add(nameof(global::Business.BusinessCode), ComponentType.Text);
                // Header text is picked separately from the key through User.Title, so the key and
                // the shown header are paired column by column here.
                Item.Title = new AdvObjectPart(User.Title(Titles._RowNo));

                Item = Page.Items.Add(nameof(global::Business.BusinessName), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._LinkTitle));
                // ItemIsCompiled is turned off for the name, title, logo, website and email
                // columns. The id, language, code, tax, tel, post, address, order, domain and
                // directory columns keep the default.
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(global::Business.BusinessTitle), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Title));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(global::Business.BusinessLogo), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Image));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(global::Business.BusinessWebsite), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._WebSite));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(global::Business.BusinessEmail), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Email));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(global::Business.BusinessTaxId), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Authorize));

                Item = Page.Items.Add(nameof(global::Business.BusinessTel), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Tel));

                Item = Page.Items.Add(nameof(global::Business.BusinessPost), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._PostCode));

                Item = Page.Items.Add(nameof(global::Business.BusinessAddress), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Address));

                Item = Page.Items.Add(nameof(global::Business.BusinessOrder), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._RowSort));

                Item = Page.Items.Add(nameof(global::Business.BusinessDomain), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Domain));

                Item = Page.Items.Add(nameof(global::Business.BusinessDirectory), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Directory));

                using (var LinkButtons = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
                    LinkButtons.Items = new AdvObjectItems();

                    AdvObjectItem LinkBtn = LinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                    LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl);
                    LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Back));
                    LinkBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The page URL is BaseUrl with /Business/ appended by plain string
                    // concatenation rather than UltraUrl.Combine, and the title argument is the
                    // literal default.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl+"/Business/" , "default", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", LinkButtons, BaseDetail);
                }
            }

        }
        /*
         * نمایش صفحه
         */
        public static ActionResult BegintList(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // Grid of the rows returned by BusinessBeginHandler.Loads, set directly as grid data
            // without the ToData step used in BusinessList.
            using (var Page = new AdvObjectItem("Grid", ComponentType.Grid)) {
                Page.Items = new AdvObjectItems();
                Page.Data = BusinessBeginHandler.Loads(User, RunOption);
                AdvObjectItem Item = Page.Items.Add("Row", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._ID));
                Item.Value = new ActionResult("[inc(_index)]");
                Item.Class.Append("sp-center");
                Item.ItemWidth = 35;

                Item = Page.Items.Add(nameof(BusinessBegin.BusinessId), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._BusinessRow));

                // This key and IsGooglePlusTag further down are plain strings rather than nameof,
                // so the compiler does not tie them to a BusinessBegin member and they have to be
                // kept in step by hand.
                Item = Page.Items.Add("LanguageId", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Language));

                // LanguageActive and most of the Is... columns use the Switch component.
                // IsViewPortTag is the exception: it is shown as Text with ItemIsCompiled off.
                Item = Page.Items.Add(nameof(BusinessBegin.LanguageActive), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._Active));

                // From BeginName on, the text columns turn ItemIsCompiled off, except BeginRobots
                // and BeginAccess, which keep the default along with BusinessId and LanguageId.
                Item = Page.Items.Add(nameof(BusinessBegin.BeginName), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._LinkTitle));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginTitle), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Title));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginProgram), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Program));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginPage), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Page));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginDescription), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Description));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginKeywords), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Keyword));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginRobots), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Robot));

                Item = Page.Items.Add(nameof(BusinessBegin.BeginGenerator), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Generator));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginStatistics), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._HtmlCode));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginThemes), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Theme));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginEditor), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Path));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.BeginAccess), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Access));

                Item = Page.Items.Add(nameof(BusinessBegin.IsViewPortTag), ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._ViewPort));
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessBegin.IsCompatibleEdge), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._MicroSoftEdge));

                Item = Page.Items.Add(nameof(BusinessBegin.IsBaseTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._Base));

                Item = Page.Items.Add(nameof(BusinessBegin.IsCanonicalTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._Canonical));

                Item = Page.Items.Add(nameof(BusinessBegin.IsShortLinkTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._ShortLink));

                Item = Page.Items.Add(nameof(BusinessBegin.IsKeywordTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._KeyWord));

                Item = Page.Items.Add(nameof(BusinessBegin.IsLanguageTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._LangTag));

                Item = Page.Items.Add(nameof(BusinessBegin.IsRssTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._RssTag));

                Item = Page.Items.Add(nameof(BusinessBegin.IsCompatibleHTML5), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._HTML5));

                Item = Page.Items.Add(nameof(BusinessBegin.IsSearchTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._Search));

                Item = Page.Items.Add(nameof(BusinessBegin.IsOpenGraphTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._OpenGraph));

                Item = Page.Items.Add(nameof(BusinessBegin.IsTwitterTag), ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._Twitter));

                Item = Page.Items.Add("IsGooglePlusTag", ComponentType.Switch);
                Item.Title = new AdvObjectPart(User.Title(Titles._GooglePlus));

                // Same Back bar as the other lists, pointing at BaseUrl.
                using (var LinkButtons = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
                    LinkButtons.Items = new AdvObjectItems();

                    AdvObjectItem LinkBtn = LinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                    LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl);
                    LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Back));
                    LinkBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The URL is BaseUrl plus /default/, and both the title argument and the
                    // argument after the body are the literal default.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/default/", "default", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", LinkButtons, BaseDetail);
                }
            }

        }
        /*
         * نمایش صفحه
         */
        public static ActionResult ManifestList(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // Grid of rows from BusinessManifestHandler.Loads. Unlike the other lists, its headers
            // after Row are fixed English strings passed straight to AdvObjectPart instead of
            // going through User.Title.
            using (var Page = new AdvObjectItem("Grid", ComponentType.Grid)) {
                Page.Items = new AdvObjectItems();
                Page.Data = BusinessManifestHandler.Loads(User, RunOption);
                AdvObjectItem Item = Page.Items.Add("Row", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._ID));
                Item.Value = new ActionResult("[inc(_index)]");
                Item.Class.Append("sp-center");
                Item.ItemWidth = 35;

                Item = Page.Items.Add(nameof(BusinessManifest.BusinessId), ComponentType.Text);
                Item.Title = new AdvObjectPart("BusinessId");

                // ItemIsCompiled is off from ManifestName through ManifestDirectory. The identity,
                // language, orientation, prefer, related, scope, shortcuts and date columns keep
                // the default.
                Item = Page.Items.Add(nameof(BusinessManifest.ManifestName), ComponentType.Text);
                Item.Title = new AdvObjectPart("Name");
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestShort), ComponentType.Text);
                Item.Title = new AdvObjectPart("Short");
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestDescription), ComponentType.Text);
                Item.Title = new AdvObjectPart("Description");
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestDisplay), ComponentType.Text);
                Item.Title = new AdvObjectPart("Display");
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestUrl), ComponentType.Text);
                Item.Title = new AdvObjectPart("Url");
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestTheme), ComponentType.Text);
                Item.Title = new AdvObjectPart("Theme");
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestBackground), ComponentType.Text);
                Item.Title = new AdvObjectPart("Background");
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestDirectory), ComponentType.Text);
                Item.Title = new AdvObjectPart("Directory");
                Item.ItemIsCompiled = false;

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestIdentity), ComponentType.Text);
                Item.Title = new AdvObjectPart("Identity");

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestLanguage), ComponentType.Text);
                Item.Title = new AdvObjectPart("Language");

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestOrientation), ComponentType.Text);
                Item.Title = new AdvObjectPart("Orientation");

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestPrefer), ComponentType.Text);
                Item.Title = new AdvObjectPart("Prefer");

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestRelated), ComponentType.Text);
                Item.Title = new AdvObjectPart("Related");

                Item = Page.Items.Add(nameof(BusinessManifest.ManifestScope), ComponentType.Text);
                Item.Title = new AdvObjectPart("Scope");

                // ManifestShortcuts and SaveDate use string keys instead of nameof, so no
                // compile-time check ties them to BusinessManifest members.
                Item = Page.Items.Add("ManifestShortcuts", ComponentType.Text);
                Item.Title = new AdvObjectPart("Shortcuts");

                Item = Page.Items.Add("SaveDate", ComponentType.Text);
                Item.Title = new AdvObjectPart("SaveDate");

                using (var LinkButtons = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
                    LinkButtons.Items = new AdvObjectItems();

                    AdvObjectItem LinkBtn = LinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                    LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl);
                    LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Back));
                    LinkBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The URL is BaseUrl plus /Manifest/, and the title argument is Manifest.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Manifest/", "Manifest", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", LinkButtons, BaseDetail);
                }
            }

        }
        /*
         * نمایش صفحه
         */
        public static ActionResult ProgramList(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // Grid of BusinessProgramHandler.Loads rows. Every column after Row uses a string key,
            // so nothing checks the keys against a type at compile time, and all columns are Text
            // with the default ItemIsCompiled.
            using (var Page = new AdvObjectItem("Grid", ComponentType.Grid)) {
                Page.Items = new AdvObjectItems();
                Page.Data = BusinessProgramHandler.Loads(User, RunOption);

                AdvObjectItem Item = Page.Items.Add("Row", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._ID));
                Item.Value = new ActionResult("[inc(_index)]");
                Item.Class.Append("sp-center");
                Item.ItemWidth = 35;

                Item = Page.Items.Add("BusinessId", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Business));

                Item = Page.Items.Add("ProgramId", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Program));

                // ProgramActive and ProgramVisible are shown as Text here, not with the Switch
                // component used for the flags in BegintList.
                Item = Page.Items.Add("ProgramActive", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Active));

                Item = Page.Items.Add("ProgramVisible", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._Visibility));

                Item = Page.Items.Add("ProgramConnection", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._ConnectionString));

                Item = Page.Items.Add("ProgramDataType", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._DataBaseType));

                Item = Page.Items.Add("ProgramDataVersion", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._DataBaseVersion));

                Item = Page.Items.Add("ProgramOrder", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._RowSort));

                using (var LinkButtons = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
                    LinkButtons.Items = new AdvObjectItems();

                    AdvObjectItem LinkBtn = LinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                    LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl);
                    LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Back));
                    LinkBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The URL is BaseUrl plus /Program/, and the title argument is Programs.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Program/", "Programs", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", LinkButtons, BaseDetail);
                }
            }

        }
        /*
         * نمایش صفحه
         */
        public static ActionResult RuleList(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // Grid of BusinessRuleHandler.Loads rows with three string-keyed Text columns besides
            // Row: BusinessId, ObjectRuleId, and CanUse, whose header uses Titles._Active.
            using (var Page = new AdvObjectItem("Grid", ComponentType.Grid)) {
                Page.Items = new AdvObjectItems();
                Page.Data = BusinessRuleHandler.Loads(User, RunOption);

                AdvObjectItem Item = Page.Items.Add("Row", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._ID));
                Item.Value = new ActionResult("[inc(_index)]");
                Item.Class.Append("sp-center");
                Item.ItemWidth = 35;

                Item = Page.Items.Add("BusinessId", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._BusinessRow));

                Item = Page.Items.Add("ObjectRuleId", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Rule));

                Item = Page.Items.Add("CanUse", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._Active));

                using (var LinkButtons = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
                    LinkButtons.Items = new AdvObjectItems();

                    AdvObjectItem LinkBtn = LinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                    LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl);
                    LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Back));
                    LinkBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // The URL is BaseUrl plus /Rules/, and the title argument is Rules.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Rules/", "Rules", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", LinkButtons, BaseDetail);
                }
            }

        }
        /*
         * نمایش صفحه
         */
        public static ActionResult BackUpList(AdvUser User, RunOption RunOption, Parameters BaseDetail) {
            // Grid of BusinessBackupHandler.Loads rows, reached from Draw's backup action. Its six
            // string-keyed Text columns cover business, type, name, address, date and status.
            using (var Page = new AdvObjectItem("Grid", ComponentType.Grid)) {
                Page.Items = new AdvObjectItems();
                Page.Data = BusinessBackupHandler.Loads(User, RunOption);

                AdvObjectItem Item = Page.Items.Add("Row", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._ID));
                Item.Value = new ActionResult("[inc(_index)]");
                Item.Class.Append("sp-center");
                Item.ItemWidth = 35;

                Item = Page.Items.Add("BusinessId", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._BusinessRow));

                Item = Page.Items.Add("BackupType", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Type));

                Item = Page.Items.Add("BackupName", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._LinkTitle));

                Item = Page.Items.Add("BackupAddress", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Address));

                Item = Page.Items.Add("BackupDate", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title(Titles._Date));

                Item = Page.Items.Add("BackupStatus", ComponentType.Text);
                Item.Title = new AdvObjectPart(User.Title( Titles._State));

                using (var LinkButtons = new AdvObjectItem("PageLinks", ComponentType.PageLinks)) {
                    LinkButtons.Items = new AdvObjectItems();

                    AdvObjectItem LinkBtn = LinkButtons.Items.Add("Back", ComponentType.Button, HtmlButtonType.Normal);
                    LinkBtn.Action = User.CreateUrl(RunOption, BaseUrl);
                    LinkBtn.Title = new AdvObjectPart(User.Title(Titles._Back));
                    LinkBtn.Image = User.CreateIcon(RunOption, "/object/back.png");

                    // Both using blocks close after this return, disposing the Back bar before the
                    // grid.
                    return UltraPage.ShowPage(User, RunOption, BaseUrl + "/Rules/", "Rules", ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, BaseDetail.GetList()), "default", "", "", LinkButtons, BaseDetail);
                }
            }

        }
    }

}

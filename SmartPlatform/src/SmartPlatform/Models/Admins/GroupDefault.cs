/*
 * Provides the admin screens for per-group default settings stored in the UserDefaults table. Show
 * reads an action name from the request and routes it to one handler: read-only lists, an editable
 * grid of every group, single-record forms, save, refresh and a three-step delete. Each screen
 * builds a tree of AdvObjectItem components, binds data rows or a AdvGroupDefault to it, and
 * passes the tree to ElementCompiler or UltraPage to render. Save and delete reply with JavaScript
 * notices, and on success they call InitialStart on one or all groups so the changed defaults are
 * applied. Every URL is built from the shared BaseUrl root.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using System.Web;
using System.Security.Cryptography;
using System.Security;

using SmartPlatform.Base;

namespace SmartPlatform.Models.Admins
{
    /// <summary>
    /// Static holder of the page handlers for group defaults; it keeps no state apart from the
    /// BaseUrl root.
    /// </summary>
    internal static class GroupDefault
    {
        /// <summary>
        /// Entry point for every request under BaseUrl. The action string comes from
        /// Code.GetActionType, which is given BaseUrl so it can work out the action from the
        /// request. Each recognised name returns its handler's result directly. Any other value,
        /// including an empty one, falls through to the default page.
        /// </summary>
        public static ActionResult Show(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // The matching below is exact and case-sensitive against these literals, so a new
            // action needs both a case here and a handler.
            string Action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl);

            switch (Action)
            {
                case "base":
                    return BaseDefault(User, RunOption, BaseDetail);
                case "setting":
                    return SettingDefault(User, RunOption, BaseDetail);
                case "insert":
                    return InsertDefault(User, RunOption, BaseDetail);
                case "edit":
                    return EditDefault(User, RunOption, BaseDetail);
                case "save":
                    return SaveSetting(User, RunOption, BaseDetail);
                case "refresh":
                    return RefreshSetting(User, RunOption, BaseDetail);
                case "delete":
                    return DeleteSetting(User, RunOption, BaseDetail);
                case "list":
                    return ShowDefault(User, RunOption, BaseDetail);
                default:
                    // Fallback page: a toolbar with Back, setting and Base links above the
                    // read-only list that ShowDefault builds. The toolbar is disposed when the
                    // using block ends, after ShowPage has produced its result.
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Item.Action = User.CreateUrl(RunOption, "/admin/group/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Item.Image = new AdvObjectImage("Back.png");

                        Item = PageLinks.Items.Add("setting", ComponentType.Button, HtmlButtonType.Ultra);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/setting/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Setting));
                        Item.Image = new AdvObjectImage("setting.png");
                        // The setting and Base links are gated by CanEdit through SetAccess; the
                        // Back link has no access rule.
                        Item.SetAccess(User, RunOption, AccessRole.CanEdit);

                        Item = PageLinks.Items.Add("Base", ComponentType.Button, HtmlButtonType.Ultra);
                        Item.Action = User.CreateUrl(RunOption, BaseUrl, "/Base/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Base));
                        Item.Image = new AdvObjectImage("Base.png");
                        Item.SetAccess(User, RunOption, AccessRole.CanEdit);

                        // The list is compiled first by ShowDefault and then embedded in the full
                        // page, together with the toolbar and the request details.
                        return UltraPage.ShowPage(User, RunOption, Application.DefaultAdminUrl + "program/setting/default/", "Setting", ShowDefault(User, RunOption, BaseDetail), "User", "", "", PageLinks, BaseDetail);
                    }
            }
        }
        /// <summary>
        /// Root path that every link, form action and delete URL in this class is built on;
        /// handlers add segments such as "/edit/" or "/delete/" after it.
        /// </summary>
        private static string BaseUrl = "/admin/group/default/";

        /// <summary>
        /// Builds a read-only grid of all UserDefaults rows with Deleted=0, one row per stored
        /// default, with no filter on group or business. Id columns are shown as labels through
        /// lookup data: for example, a row whose UserId is 3 shows the GroupName of the group row
        /// whose GroupId is 3. Each row gets Edit and Delete buttons that open dialogs. The
        /// compiled grid is returned without page chrome so that Show can wrap it.
        /// </summary>
        private static ActionResult ShowDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (SqlOption SqlOption = new SqlOption())
            {
                using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Division))
                {
                    Page.Items = new AdvObjectItems();

                    AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
                    Grid.Items = new AdvObjectItems();
                    // All columns are selected, so every stored field, including UserDefaultId, is
                    // available to the row templates used by the action buttons below.
                    Grid.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from UserDefaults where (Deleted=0)");
                    Grid.AddAttribute(ItemAttribute.Form_Action, BaseUrl);

                    AdvObjectItem Item = Grid.Items.Add("Row", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                    // Row number column; the bracketed token is a template expression over the
                    // row's _Index value, not literal text.
                    Item.Value = new ActionResult("[inc(_Index)]");
                    Item.ItemWidth = 35;

                    // The UserId column of UserDefaults holds a group id here, so it is resolved
                    // against the group list by matching its value to GroupId and showing
                    // GroupName.
                    Item = Grid.Items.Add("UserId", ComponentType.SelectLabel);
                    Item.Title = new AdvObjectPart(User.Title(Titles.GroupName));
                    // The arguments 0 and true are passed to the group list the same way in
                    // FormDefault and SettingDefault, so all three screens resolve the same set of
                    // groups.
                    Item.Data = Application.Groups.ToData(User, RunOption, 0, true);
                    Item.AddAttribute(ItemAttribute.Title, "GroupName");
                    Item.AddAttribute(ItemAttribute.Value, "GroupId");
                    Item.ItemWidth = 70;

                    Item = Grid.Items.Add("BusinessId", ComponentType.SelectLabel);
                    Item.Title = new AdvObjectPart(User.Title(Titles.Business));
                    Item.Data = Application.Businesses.ToData(User, RunOption);
                    Item.AddAttribute(ItemAttribute.Title, "BusinessName");
                    Item.AddAttribute(ItemAttribute.Value, "BusinessId");
                    Item.ItemWidth = 70;

                    Item = Grid.Items.Add("DefaultLogin", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
                    Item.ItemWidth = 70;
                    // ItemIsCompiled is set to false on the free-text columns, so the compiler
                    // treats their stored values as plain values and not as template expressions
                    // like the Row column uses.
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultStart", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultStart));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultProgram", ComponentType.SelectLabel);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultProgram));
                    // Program lookups in this list use ProgramChoice.All, while the editing forms
                    // offer only ProgramChoice.Program, so the list can resolve any program id
                    // that is stored.
                    Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.All, ProgramVisible.All));
                    Item.AddAttribute(ItemAttribute.Title, "ProgramName");
                    Item.AddAttribute(ItemAttribute.Value, "ProgramId");
                    Item.ItemWidth = 70;

                    Item = Grid.Items.Add("DefaultAppProgram", ComponentType.SelectLabel);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppProgram));
                    Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.All, ProgramVisible.All));
                    Item.AddAttribute(ItemAttribute.Title, "ProgramName");
                    Item.AddAttribute(ItemAttribute.Value, "ProgramId");
                    Item.ItemWidth = 70;

                    Item = Grid.Items.Add("DefaultProgramPage", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultProgramPage));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultAppProgramPage", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppProgramPage));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultBusiness", ComponentType.SelectLabel);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBusiness));
                    Item.Data = Application.Businesses.ToData(User, RunOption);
                    Item.AddAttribute(ItemAttribute.Title, "BusinessName");
                    Item.AddAttribute(ItemAttribute.Value, "BusinessId");
                    Item.ItemWidth = 70;

                    Item = Grid.Items.Add("DefaultAppBusiness", ComponentType.SelectLabel);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppBusiness));
                    Item.Data = Application.Businesses.ToData(User, RunOption);
                    Item.AddAttribute(ItemAttribute.Title, "BusinessName");
                    Item.AddAttribute(ItemAttribute.Value, "BusinessId");
                    Item.ItemWidth = 70;

                    Item = Grid.Items.Add("DefaultBusinessPage", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBusinessPage));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultAppBusinessPage", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppBusinessPage));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultKeyActive", ComponentType.CheckBox);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultKeyActive));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultKeyTime", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultKeyTime));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultService", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultService));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultBegin", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBegin));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    Item = Grid.Items.Add("DefaultNotification", ComponentType.Label);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultNotification));
                    Item.ItemWidth = 70;
                    Item.ItemIsCompiled = false;

                    // The security level is shown through a fixed three-entry list whose keys are
                    // Base, Normal and High, with captions translated for the user. A stored value
                    // outside these keys has no matching entry.
                    Item = Grid.Items.Add("DefaultSecurity", ComponentType.SelectLabel);
                    Item.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurity));
                    Item.ItemWidth = 70;
                    // The option list is disposed after UltraData.Create has built the grid's data
                    // from it, so Item.Data must not depend on Options after this block.
                    using (DetailList Options = new DetailList())
                    {
                        Options.Add("Base", User.Title(Titles.Base));
                        Options.Add("Normal", User.Title(Titles.Normal));
                        Options.Add("High", User.Title(Titles.High));
                        Item.Data = UltraData.Create(User, RunOption, Options);
                    }

                    // Per-row action buttons. The divFormGlobal division added after them is the
                    // same target name that form buttons elsewhere in this class send their
                    // replies to.
                    AdvObjectItem Actions = Grid.Items.Add("Actions", ComponentType.Buttons);
                    Actions.ItemWidth = 70;
                    Actions.Title = new AdvObjectPart(User.Title(Titles.Actions));
                    Actions.Items = new AdvObjectItems();

                    AdvObjectItem EditButton = Actions.Items.Add("edit", ComponentType.Button, HtmlButtonType.Ultra);
                    EditButton.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    EditButton.ItemWidth = 35;
                    // The UserDefaultId token is filled per row and checked as an int, so a row
                    // with id 12 produces an edit URL ending in "?UserDefaultId=12". EditDefault
                    // reads that parameter.
                    EditButton.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?UserDefaultId=[check(UserDefaultId,int)]");
                    EditButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                    // Width and height of 0.8 size the dialog as a fraction, not in pixels.
                    EditButton.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                    EditButton.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
                    // Edit requires CanEdit, while the delete button below requires CanDelete,
                    // matching the checks in SaveSetting and DeleteSetting.
                    EditButton.SetAccess(User, RunOption, AccessRole.CanEdit);

                    AdvObjectItem DeleteButton = Actions.Items.Add("delete", ComponentType.Button, HtmlButtonType.Ultra);
                    DeleteButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
                    DeleteButton.ItemWidth = 35;
                    DeleteButton.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?UserDefaultId=[check(UserDefaultId,int)]");
                    DeleteButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
                    DeleteButton.AddAttribute(ItemAttribute.Ultra_Width, 0.8);
                    DeleteButton.AddAttribute(ItemAttribute.Ultra_Height, 0.8);
                    DeleteButton.SetAccess(User, RunOption, AccessRole.CanDelete);

                    AdvObjectItem divFormGlobal = Actions.Items.Add("divFormGlobal", ComponentType.Division);

                    // The request details are passed to the compiler so that templates and access
                    // rules can read them.
                    return ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Builds the single-record edit form for one AdvGroupDefault and returns it compiled.
        /// InsertDefault, EditDefault and BaseDefault all use it. Each field is filled from the
        /// object's property, with int values turned to strings so the selects can match their
        /// option values. The Save and Delete buttons post to relative actions and send their
        /// replies into divFormGlobal.
        /// </summary>
        private static ActionResult FormDefault(AdvUser User, RunOption RunOption, AdvGroupDefault Default)
        {
            using (AdvObjectItem Form1 = new AdvObjectItem("Form", ComponentType.Form))
            {
                Form1.Items = new AdvObjectItems();
                // The form posts back to the group-defaults root, so "/save/" and "/delete/" on
                // the buttons land in Show and are routed to SaveSetting and DeleteSetting.
                Form1.Action = User.CreateUrl(RunOption, "/admin/group/default/");

                AdvObjectItem Item = Form1.Items.Add("GroupId", ComponentType.Select);
                Item.Title = new AdvObjectPart(User.Title(Titles.Group));
                Item.Value = new ActionResult(Default.GroupId.ToString());
                // A record that already has a group (GroupId not 0) cannot be moved to another
                // group. A new record with GroupId 0 leaves the select editable so a group can be
                // chosen. The field is required either way, so the form demands a group.
                Item.ItemIsReadOnly = (Default.GroupId != 0);
                Item.Data = Application.Groups.ToData(User, RunOption, 0, true);
                Item.AddAttribute(ItemAttribute.Title, "GroupName");
                Item.AddAttribute(ItemAttribute.Value, "GroupId");
                Item.AddAttribute(ItemAttribute.ColCount, 6);
                Item.ItemIsRequired = true;

                Item = Form1.Items.Add("DefaultLogin", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
                Item.Value = new ActionResult(Default.DefaultLogin);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultStart", ComponentType.TextBox);
                // Only this text box sets FieldName; the other fields rely on their item names
                // alone.
                Item.FieldName = "DefaultStart";
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultStart));
                Item.Value = new ActionResult(Default.DefaultStart);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultProgram", ComponentType.Select);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultProgram));
                Item.Value = new ActionResult(Default.DefaultProgram.ToString());
                // Only items with ProgramChoice.Program are offered. EmptyOption adds a blank
                // entry, so a stored 0 or unknown id shows as no selection and not as the first
                // program.
                Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.All));
                Item.AddAttribute(ItemAttribute.Title, "ProgramTitle");
                Item.AddAttribute(ItemAttribute.Value, "ProgramId");
                Item.AddAttribute(ItemAttribute.EmptyOption, true);
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultAppProgram", ComponentType.Select);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppProgram));
                Item.Value = new ActionResult(Default.DefaultAppProgram.ToString());
                Item.AddAttribute(ItemAttribute.ColCount, 6);
                Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.All));
                Item.AddAttribute(ItemAttribute.Title, "ProgramTitle");
                Item.AddAttribute(ItemAttribute.Value, "ProgramId");
                Item.AddAttribute(ItemAttribute.EmptyOption, true);

                Item = Form1.Items.Add("DefaultProgramPage", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultProgramPage));
                Item.Value = new ActionResult(Default.DefaultProgramPage);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultAppProgramPage", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppProgramPage));
                Item.Value = new ActionResult(Default.DefaultAppProgramPage);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultBusiness", ComponentType.Select);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBusiness));
                Item.Value = new ActionResult(Default.DefaultBusiness.ToString());
                Item.AddAttribute(ItemAttribute.ColCount, 6);
                Item.Data = Application.Businesses.ToData(User, RunOption);
                // The form shows BusinessTitle and the read-only list shows BusinessName; both use
                // BusinessId as the value.
                Item.AddAttribute(ItemAttribute.Title, "BusinessTitle");
                Item.AddAttribute(ItemAttribute.Value, "BusinessId");
                Item.AddAttribute(ItemAttribute.EmptyOption, true);

                Item = Form1.Items.Add("DefaultAppBusiness", ComponentType.Select);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppBusiness));
                Item.Value = new ActionResult(Default.DefaultAppBusiness.ToString());
                Item.AddAttribute(ItemAttribute.ColCount, 6);
                Item.Data = Application.Businesses.ToData(User, RunOption);
                Item.AddAttribute(ItemAttribute.Title, "BusinessTitle");
                Item.AddAttribute(ItemAttribute.Value, "BusinessId");
                Item.AddAttribute(ItemAttribute.EmptyOption, true);

                Item = Form1.Items.Add("DefaultBusinessPage", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBusinessPage));
                Item.Value = new ActionResult(Default.DefaultBusinessPage);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultAppBusinessPage", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppBusinessPage));
                Item.Value = new ActionResult(Default.DefaultAppBusinessPage);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                // DefaultKeyActive is edited as text here, so the posted value is its ToString
                // form and not a checkbox state as in the list.
                Item = Form1.Items.Add("DefaultKeyActive", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultKeyActive));
                Item.Value = new ActionResult(Default.DefaultKeyActive.ToString());
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultKeyTime", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultKeyTime));
                Item.Value = new ActionResult(Default.DefaultKeyTime.ToString());
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultService", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultService));
                Item.Value = new ActionResult(Default.DefaultService);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultBegin", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBegin));
                Item.Value = new ActionResult(Default.DefaultBegin);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultNotification", ComponentType.TextBox);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultNotification));
                Item.Value = new ActionResult(Default.DefaultNotification);
                Item.ItemIsCompiled = false;
                Item.AddAttribute(ItemAttribute.ColCount, 6);

                Item = Form1.Items.Add("DefaultSecurity", ComponentType.Select);
                Item.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurity));
                Item.Value = new ActionResult(Default.DefaultSecurity);
                Item.AddAttribute(ItemAttribute.ColCount, 6);
                // This form builds its security options from the UserSecurity enum through
                // Code.ToData, while the grids use the fixed Base, Normal and High list.
                Item.Data = Code.ToData(User, RunOption, typeof(UserSecurity));

                Item = Form1.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                Item.Title = new AdvObjectPart(User.Title(Titles.Save));
                // Relative action, resolved against the form's action URL; Ultra_Type.Run sends
                // the request and puts the returned script into the divFormGlobal target.
                Item.Action = new ActionResult("/save/");
                Item.Class.Append("sp-btn-save");
                Item.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                Item = Form1.Items.Add("Delete", ComponentType.Button, HtmlButtonType.Form);
                Item.Title = new AdvObjectPart(User.Title(Titles.Delete));
                // Delete posts the form to the delete route; DeleteSetting then needs a
                // UserDefaultId in the posted details, or it answers with a not-valid note.
                Item.Action = new ActionResult("/delete/");
                Item.Class.Append("sp-btn-delete");
                Item.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");
                Item.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                // Target division for the Save and Delete replies. NoContainer renders it without
                // the usual wrapper, so the notices appear without extra layout.
                Item = Form1.Items.Add("divFormGlobal", ComponentType.Division);
                Item.AddAttribute(ItemAttribute.Type, HtmlDivisionType.NoContainer.ToString());

                // Compiled with a new empty DetailList and not the caller's request details, so no
                // request value can override what the form shows.
                return ElementCompiler.Compile(User, RunOption, Form1, RunOption.DrawOption, null, new DetailList());
            }
        }
        /// <summary>
        /// Shows the form for a new default. The AdvGroupDefault built with no arguments supplies
        /// every starting value, including the GroupId that decides whether the group select is
        /// locked. The Back toolbar and page title match the edit screen.
        /// </summary>
        private static ActionResult InsertDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvGroupDefault Default = new AdvGroupDefault())
            {
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Item.Action = User.CreateUrl(RunOption, "/admin/group/");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Image = new AdvObjectImage("Back.png");

                    // The AdvGroupDefault and toolbar are disposed only after ShowPage returns,
                    // because the return sits inside both using blocks.
                    return UltraPage.ShowPage(User, RunOption, "/admin/group/default/", User.Title(Titles.Setting), FormDefault(User, RunOption, Default), "Setting", "", "", "", PageLinks, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Loads one default by the UserDefaultId from the request and shows it in the shared form,
        /// or a not-found note when the lookup gives null. The id is passed as a string, so it is
        /// the lookup that handles a value that is not a number.
        /// </summary>
        private static ActionResult EditDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            using (AdvGroupDefault Default = UserDefaultControl.Get(User, RunOption, BaseDetail["UserDefaultId"].ToString()))
            {
                // Null means no record matched the id, for example a row deleted in another
                // session; the else branch turns that into a user-facing note instead of an empty
                // form.
                if (Default != null)
                {
                    using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                    {
                        PageLinks.Items = new AdvObjectItems();

                        AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                        Item.Action = User.CreateUrl(RunOption, "/admin/group/");
                        Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                        Item.Image = new AdvObjectImage("Back.png");

                        return UltraPage.ShowPage(User, RunOption, "/admin/group/default/", User.Title(Titles.Setting), FormDefault(User, RunOption, Default), "Setting", "", "", "", PageLinks, BaseDetail);
                    }
                }
                else
                {
                    // ResultType.Exist with ErrorNotFindData reports the missing record; the
                    // trailing empty strings leave the optional note parts blank.
                    return UltraPage.ShowNote(User, RunOption, ResultType.Exist, Titles.Default, Messages.ErrorNotFindData, Suggestions.PleaseControlData, "", "");
                }
            }
        }
        /// <summary>
        /// Shows the business-wide base default, the record stored with group 0 for the current
        /// business. If none exists, a blank AdvGroupDefault(0) is shown, so saving it creates the
        /// base record. The form output is appended to a Success result that becomes the page body.
        /// </summary>
        private static ActionResult BaseDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            ActionResult Result = new ActionResult(ResultType.Success);
            // Group 0 together with the current business id selects the base record, in contrast
            // to EditDefault, which looks up by UserDefaultId.
            using (AdvGroupDefault Default = UserDefaultControl.Get(User, RunOption, 0, User.Business(RunOption).BusinessId))
            {
                if (Default != null)
                {
                    Result.Append(FormDefault(User, RunOption, Default));
                }
                else
                {
                    // The blank object gets GroupId 0 explicitly, which keeps the group select in
                    // FormDefault editable.
                    Result.Append(FormDefault(User, RunOption, new AdvGroupDefault(0)));
                }
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                {
                    PageLinks.Items = new AdvObjectItems();

                    AdvObjectItem Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                    Item.Action = User.CreateUrl(RunOption, "/admin/group/");
                    Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Item.Image = new AdvObjectImage("Back.png");

                    return UltraPage.ShowPage(User, RunOption, "/admin/group/default/", User.Title(Titles.Setting), Result, "Setting", "", "", "", PageLinks, BaseDetail);
                }
            }
        }
        /// <summary>
        /// Shows one editable grid row per group with that group's stored defaults merged in, so
        /// all groups can be edited on one screen. Groups with no stored default show empty fields.
        /// Each row has its own Save and Delete buttons. The toolbar adds Refresh, and also List
        /// for users in the admin group.
        /// </summary>
        private static ActionResult SettingDefault(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // The group rows are the grid's data source and are changed in place by the merge
            // below, so they must stay alive, through this using block, until the page is
            // compiled.
            using (AdvData Groups = User.Business(RunOption).Groups.ToData(User, RunOption, 0, true))
            {
                using (SqlOption SqlOption = new SqlOption())
                {
                    // The defaults query is disposed right after the merge, because only the
                    // columns copied into the group rows are needed afterwards.
                    using (AdvData Defaults = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from UserDefaults where (Deleted=0)"))
                    {
                        // Nested loop join: each default row is compared with every group row, so
                        // the cost grows with defaults times groups. The ids are compared as
                        // strings, so a default with UserId "5" joins the group whose GroupId
                        // prints as "5".
                        foreach (AdvDataRow Default in Defaults)
                        {
                            foreach (AdvDataRow Group in Groups)
                            {
                                if (Group["GroupId"].ToString() == Default["UserId"].ToString())
                                {
                                    // Every column of the matched default, including
                                    // UserDefaultId, is added to the group row. This is how the
                                    // per-row delete URL below gets its id; a group with no
                                    // default row never gets that column.
                                    foreach (string Name in Default.Columns)
                                    {
                                        Group.Add(Name, Default[Name]);
                                    }
                                }
                            }
                        }
                    }
                    using (AdvObjectItem Page = new AdvObjectItem("Page", ComponentType.Portlet))
                    {
                        Page.Items = new AdvObjectItems();
                        Page.Title = new AdvObjectPart(User.Title(Titles.Global));

                        AdvObjectItem Grid = Page.Items.Add("Grid", ComponentType.Grid);
                        Grid.Items = new AdvObjectItems();
                        Grid.Data = Groups;
                        Grid.AddAttribute(ItemAttribute.Form_Action, BaseUrl);
                        // Editable mode lets each row submit its own fields, which SaveSetting
                        // reads from the posted details.
                        Grid.ItemMode = InputMode.Editable;

                        AdvObjectItem Item = Grid.Items.Add("Row", ComponentType.Label);
                        Item.Title = new AdvObjectPart(User.Title(Titles.Row));
                        Item.Value = new ActionResult("[inc(_Index)]");
                        Item.ItemWidth = 35;

                        // The hidden GroupId travels with each row's Save, so SaveSetting knows
                        // which group the posted values belong to. Without it GroupId falls back
                        // to 0, which is the base record.
                        Item = Grid.Items.Add("GroupId", ComponentType.Hidden);
                        Item.FieldName = "GroupId";

                        Item = Grid.Items.Add("GroupName", ComponentType.Label);
                        Item.FieldName = "GroupName";
                        Item.Title = new AdvObjectPart(User.Title(Titles.GroupName));
                        Item.ItemWidth = 70;

                        Item = Grid.Items.Add("DefaultLogin", ComponentType.TextBox);
                        Item.FieldName = "DefaultLogin";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultLogin));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultStart", ComponentType.TextBox);
                        Item.FieldName = "DefaultStart";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultStart));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultProgram", ComponentType.Select);
                        Item.FieldName = "DefaultProgram";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultProgram));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;
                        // The program and business selects offer the same filtered lists and blank
                        // entry as FormDefault, so both editing screens accept the same set of
                        // values.
                        Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.All));
                        Item.AddAttribute(ItemAttribute.Title, "ProgramTitle");
                        Item.AddAttribute(ItemAttribute.Value, "ProgramId");
                        Item.AddAttribute(ItemAttribute.EmptyOption, true);

                        Item = Grid.Items.Add("DefaultAppProgram", ComponentType.Select);
                        Item.FieldName = "DefaultAppProgram";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppProgram));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;
                        Item.Data = ProgramHandler.ToData(User, RunOption, Application.Programs.Select(ProgramChoice.Program, ProgramVisible.All));
                        Item.AddAttribute(ItemAttribute.Title, "ProgramTitle");
                        Item.AddAttribute(ItemAttribute.Value, "ProgramId");
                        Item.AddAttribute(ItemAttribute.EmptyOption, true);

                        Item = Grid.Items.Add("DefaultProgramPage", ComponentType.TextBox);
                        Item.FieldName = "DefaultProgramPage";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultProgramPage));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultAppProgramPage", ComponentType.TextBox);
                        Item.FieldName = "DefaultAppProgramPage";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppProgramPage));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultBusiness", ComponentType.Select);
                        Item.FieldName = "DefaultBusiness";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBusiness));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;
                        Item.Data = Application.Businesses.ToData(User, RunOption);
                        Item.AddAttribute(ItemAttribute.Title, "BusinessTitle");
                        Item.AddAttribute(ItemAttribute.Value, "BusinessId");
                        Item.AddAttribute(ItemAttribute.EmptyOption, true);

                        Item = Grid.Items.Add("DefaultAppBusiness", ComponentType.Select);
                        Item.FieldName = "DefaultAppBusiness";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppBusiness));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;
                        Item.Data = Application.Businesses.ToData(User, RunOption);
                        Item.AddAttribute(ItemAttribute.Title, "BusinessTitle");
                        Item.AddAttribute(ItemAttribute.Value, "BusinessId");
                        Item.AddAttribute(ItemAttribute.EmptyOption, true);

                        Item = Grid.Items.Add("DefaultBusinessPage", ComponentType.TextBox);
                        Item.FieldName = "DefaultBusinessPage";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBusinessPage));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultAppBusinessPage", ComponentType.TextBox);
                        Item.FieldName = "DefaultAppBusinessPage";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultAppBusinessPage));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultKeyActive", ComponentType.TextBox);
                        Item.FieldName = "DefaultKeyActive";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultKeyActive));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultKeyTime", ComponentType.TextBox);
                        Item.FieldName = "DefaultKeyTime";
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultKeyTime));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        // From here on the items set no FieldName, unlike the fields above that
                        // set it explicitly.
                        Item = Grid.Items.Add("DefaultService", ComponentType.TextBox);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultService));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultBegin", ComponentType.TextBox);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultBegin));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        Item = Grid.Items.Add("DefaultNotification", ComponentType.TextBox);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultNotification));
                        Item.ItemWidth = 70;
                        Item.ItemMode = InputMode.Editable;

                        // Fixed three-entry security list, the same as in the read-only list. The
                        // options are disposed once UltraData.Create has built the data.
                        Item = Grid.Items.Add("DefaultSecurity", ComponentType.Select);
                        Item.Title = new AdvObjectPart(User.Title(Titles.DefaultSecurity));
                        Item.ItemWidth = 70;
                        using (DetailList Options = new DetailList())
                        {
                            Options.Add("Base", User.Title(Titles.Base));
                            Options.Add("Normal", User.Title(Titles.Normal));
                            Options.Add("High", User.Title(Titles.High));
                            Item.Data = UltraData.Create(User, RunOption, Options);
                        }
                        Item.ItemMode = InputMode.Editable;

                        AdvObjectItem Actions = Grid.Items.Add("Actions", ComponentType.Buttons);
                        Actions.ItemWidth = 70;
                        Actions.Title = new AdvObjectPart(User.Title(Titles.Actions));
                        Actions.Items = new AdvObjectItems();

                        AdvObjectItem SaveButton = Actions.Items.Add("Save", ComponentType.Button, HtmlButtonType.Form);
                        SaveButton.Title = new AdvObjectPart(User.Title(Titles.Save));
                        SaveButton.ItemWidth = 35;
                        // Save posts the row relative to the grid's Form_Action, which is BaseUrl,
                        // so it reaches SaveSetting, and the reply goes to divFormGlobal.
                        SaveButton.Action = new ActionResult("/save/");
                        SaveButton.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");
                        SaveButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                        AdvObjectItem DeleteButton = Actions.Items.Add("delete", ComponentType.Button, HtmlButtonType.Ultra);
                        DeleteButton.ItemWidth = 35;
                        DeleteButton.Title = new AdvObjectPart(User.Title(Titles.Delete));
                        // The id token comes from the UserDefaultId copied in during the merge.
                        // For a group with no stored default the value is missing, and
                        // DeleteSetting answers with a not-valid note.
                        DeleteButton.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?UserDefaultId=[check(UserDefaultId,int)]");
                        DeleteButton.AddAttribute(ItemAttribute.Type, HtmlButtonType.Ultra);
                        DeleteButton.AddAttribute(ItemAttribute.Ultra_Target, "divFormGlobal");
                        DeleteButton.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Run);

                        AdvObjectItem divFormGlobal = Actions.Items.Add("divFormGlobal", ComponentType.Division);

                        using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
                        {
                            PageLinks.Items = new AdvObjectItems();

                            Item = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.Ultra);
                            Item.Action = User.CreateUrl(RunOption, "/admin/group/");
                            Item.Title = new AdvObjectPart(User.Title(Titles.Back));
                            Item.Image = new AdvObjectImage("Back.png");

                            Item = PageLinks.Items.Add("refresh", ComponentType.Button, HtmlButtonType.Ultra);
                            // Refresh calls RefreshSetting, which re-runs InitialStart for every
                            // group without changing any stored data.
                            Item.Action = User.CreateUrl(RunOption, "/admin/group/default/refresh/");
                            Item.Title = new AdvObjectPart(User.Title(Titles.Refresh));
                            Item.Image = new AdvObjectImage("refresh.png");

                            // The List link to the read-only list of all stored defaults is
                            // offered only to members of the admin group.
                            if (User.IsAdminGroup)
                            {
                                Item = PageLinks.Items.Add("list", ComponentType.Button, HtmlButtonType.Ultra);
                                Item.Action = User.CreateUrl(RunOption, "/admin/group/default/list/");
                                Item.Title = new AdvObjectPart(User.Title(Titles.List));
                                Item.Image = new AdvObjectImage("list.png");
                            }

                            // The grid is compiled with the request details and then wrapped in
                            // the page with the toolbar. The Groups data is still alive here
                            // because this return is inside its using block.
                            return UltraPage.ShowPage(User, RunOption, "/admin/group/default/", User.Title(Titles.Setting), ElementCompiler.Compile(User, RunOption, Page, RunOption.DrawOption, null, BaseDetail), "Setting", "", "", "", PageLinks, BaseDetail);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Saves one group's defaults from the posted form or grid row. It checks CanEdit, reads
        /// the target group, picks the business scope, and saves through UserDefaultControl. On
        /// success it re-runs InitialStart for that group only. Every outcome is returned as a
        /// JavaScript notice and not as a page, because the caller shows it in divFormGlobal.
        /// </summary>
        public static ActionResult SaveSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // The access check comes first, so a user without CanEdit gets a warning and nothing
            // is read or written.
            if (!RunOption.CheckAccess(User, AccessRole.CanEdit))
            {
                return JavaScript.ShowNotice(LogType.Warning, User.Title(Titles.Warning), User.Message(Messages.ErrorNotEditAccess), "");
            }
            int GroupId = 0;
            // A missing or non-numeric GroupId leaves GroupId at 0: "12" gives 12, while "abc" or
            // an absent key gives 0, so the values are saved as the base record.
            if ((!BaseDetail.IsNull("GroupId")) && (int.TryParse(BaseDetail["GroupId"].ToString(), out int intGroupId)))
            {
                GroupId = intGroupId;
            }
            int BusinessId = User.BusinessId;
            // When Application.IsCheckBusiness is false, defaults are saved with business 0
            // instead of the user's business, so the records are not tied to one business.
            if (!Application.IsCheckBusiness)
            {
                BusinessId = 0;
            }
            // The AdvGroupDefault is built from all the posted details, so the field names in the
            // form and grid must match what that constructor reads.
            SqlResult Result = UserDefaultControl.Save(User, RunOption, GroupId, BusinessId, new AdvGroupDefault(BaseDetail));

            if (Result.ResultType == ResultType.Success)
            {
                // Only a specific group is re-initialised; saving the base record (GroupId 0)
                // refreshes no group, and RefreshSetting does that for all groups.
                if (GroupId != 0)
                {
                    // The indexer can give null for an id that is not in the current business's
                    // groups, for example a group posted from another business. The check skips
                    // the re-initialisation in that case, while the save itself has already
                    // succeeded.
                    UserGroup Group = User.Business(RunOption).Groups[GroupId];
                    if (Group != null)
                    {
                        Group.InitialStart(User, RunOption, out _);
                    }
                }
                // The success text adds the PleaseRestart message to the save message.
                return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessSave) + User.Message(Messages.PleaseRestart), "");
            }
            else
            {
                return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
            }
        }
        /// <summary>
        /// Re-runs InitialStart for every group of the current business and reports success. The
        /// out result of each call is discarded, so a failure in one group neither stops the loop
        /// nor changes the notice. DeleteConfirm also calls this after a delete.
        /// </summary>
        public static ActionResult RefreshSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            foreach (UserGroup Group in User.Business(RunOption).Groups)
            {
                Group.InitialStart(User, RunOption, out _);
            }
            return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.Succussed), "");
        }
        /// <summary>
        /// First stage of deleting a stored default by UserDefaultId. A valid id leads to three
        /// steps: the first request returns a script that opens the message dialog, the dialog's
        /// action points to confirm, and confirm performs the delete. For example, id 7 leads to
        /// .../delete/message/?UserDefaultId=7 and then .../delete/confirm/?UserDefaultId=7.
        /// </summary>
        public static ActionResult DeleteSetting(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            // CanDelete is checked before anything else, so even the confirmation message needs
            // delete rights.
            if (!RunOption.CheckAccess(User, AccessRole.CanDelete))
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, User.Title(Titles.Delete), User.Message(Messages.ErrorNotDeleteAccess), "", "", "");
            }
            // The id must be present, non-empty and parse as an int; otherwise no step runs and a
            // not-valid note is returned.
            if ((!BaseDetail.IsNullOrEmpty("UserDefaultId")) && (int.TryParse(BaseDetail["UserDefaultId"].ToString(), out int UserDefaultId)))
            {
                // The second action is read relative to the delete path, so the segment after
                // "/delete/" picks message or confirm; anything else, such as a plain delete
                // request, gets the script that opens the message dialog.
                string Action = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/delete/");
                switch (Action)
                {
                    case "message":
                        return DeleteMessage(User, RunOption, BaseDetail, UserDefaultId);
                    case "confirm":
                        return DeleteConfirm(User, RunOption, BaseDetail, UserDefaultId);
                    default:
                        // Opens the confirmation message in a dialog sized 800 by 300, passing the
                        // parsed id so the next step receives the same record.
                        return JavaScript.ShowMessage(User, LogType.Warning, BaseUrl + "/delete/message/?UserDefaultId=" + UserDefaultId.ToString(), "800", "300");
                }
            }
            else
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.NotValid, Titles.Setting, Messages.ErrorEnoughColumn, Suggestions.PleaseControlData, "", "");
            }
        }
        /// <summary>
        /// Shows the delete confirmation. The accept action of the Ultra control is set to the
        /// confirm URL for the same id, so only accepting the message reaches DeleteConfirm.
        /// </summary>
        public static ActionResult DeleteMessage(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserDefaultId)
        {
            // Empty target and zero sizes leave the Ultra control with no fixed target or dialog
            // size; only its Action is set before use.
            using (HtmlUltra Ultra = new HtmlUltra(Ultra_Model.Ultra, Ultra_Type.Run, "", "", 0.0F, 0.0F))
            {
                Ultra.Action = BaseUrl + "/delete/confirm/?UserDefaultId=" + UserDefaultId.ToString();

                return UltraPage.ShowMessage(User, RunOption, Titles.Delete, Messages.ConfirmDelete, Ultra, BaseDetail);
            }
        }
        /// <summary>
        /// Deletes one UserDefaults row by id. On success it re-initialises every group through
        /// RefreshSetting so that no group keeps using the removed defaults. It replies with a
        /// notice either way.
        /// </summary>
        public static ActionResult DeleteConfirm(AdvUser User, RunOption RunOption, DetailList BaseDetail, int UserDefaultId)
        {
            using (DetailList ValueList = new DetailList())
            {
                // The id is marked AutoInc, the field type used for the table's key, so ProDelete
                // can use it as the key column named in the call below.
                ValueList.Add("UserDefaultId", UserDefaultId, FieldType.AutoInc);

                using (SqlOption SqlOption = new SqlOption())
                {
                    // ProDelete is given the table, the key values and the key column name
                    // UserDefaultId, so it deletes the row matching that id.
                    SqlResult Result = User.Business(RunOption).Query().ProDelete(User, RunOption, SqlOption, "UserDefaults", ValueList, "UserDefaultId");

                    if (Result.ResultType == ResultType.Success)
                    {
                        // The notice returned by RefreshSetting is discarded; only the delete
                        // notice below goes back to the caller.
                        RefreshSetting(User, RunOption, BaseDetail);
                        return JavaScript.ShowNotice(LogType.Information, User.Title(Titles.Result), User.Message(Messages.SuccessDelete) + "\n" + User.Message(Messages.PleaseRestart), "");
                    }
                    else
                    {
                        // A failed delete reports the save error message, the same text
                        // SaveSetting uses.
                        return JavaScript.ShowNotice(LogType.Error, User.Title(Titles.Error), User.Message(Messages.ErrorInSave), "");
                    }
                }
            }
        }
    }
}

/*
 * Builds the admin summary view for one user account. SummaryUser reads and checks the UserId in
 * BaseDetail and loads that user's record. It then picks a section from the action type taken from
 * the request path under BaseUrl. It either returns that one section or builds a full page: a tab
 * list with the overview pre-rendered and a toolbar with a back link. Each section method builds a
 * tree of AdvObjectItem components (portlets, labels, checkboxes, grids), attaches data, and turns
 * it into an ActionResult through ElementCompiler.Compile with RunOption.DrawOption. SettingDetail
 * is public and turns one named default setting into a data row; SummarySetting builds its grid
 * from seven such rows. The static BaseUrl is the shared prefix for the section paths, tab URLs,
 * the back link and most action links.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Data.Common;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using System.Web;

/// <summary>
/// Stateless apart from BaseUrl; every method takes the current AdvUser and RunOption and passes
/// them on to each platform call, so the user's language, icons, program and access rights shape
/// the output.
/// </summary>
internal static class UserSummary
{
	/// <summary>
	/// Entry point for the user summary. It returns a warning prolog when UserId is absent or not
	/// an integer, or when no user row is found. It returns one rendered section when the action
	/// type names one, and otherwise returns the full tabbed page titled with the user's first and
	/// last name.
	/// </summary>
	public static ActionResult SummaryUser(AdvUser User, RunOption RunOption, DetailList BaseDetail)
	{
		// Declared without a value; the branches below assign it on every path that reaches the
		// final return.
		ActionResult ActionResult;
		long intUserId;
		// The null check runs first, so ToString is never called on a missing entry. TryParse then
		// rejects text that is not a whole number, such as "12a", and the request ends in the
		// warning prolog below.
		if (BaseDetail["UserId"] == null || !long.TryParse(BaseDetail["UserId"].ToString(FieldType.Integer), out intUserId))
		{
			// The first message reads "... Base Parameter" and the second, more detailed one adds
			// "userId", telling which base parameter was missing or malformed.
			return Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "SummaryUser", User.Message(Messages.ErrorFindItem) + "Base Parameter", User.Message(Messages.ErrorFindItem) + "Base Parameter userId");
		}
		else
		{
			BaseDetail["UserId"].ToString(FieldType.Integer);
			// The user record stays open for the whole switch because the default branch reads
			// FirstName and LastName from it while building the page; it is disposed when this
			// block ends.
			using (AdvData Data = UserControl.GetData(User, RunOption, intUserId))
			{
				// Read returning false means there is no row for this id, which leads to the
				// ErrorFindUser prolog, where the id is appended after a colon.
				if (Data.Read())
				{
					// The TryParse result is ignored. A null or non-numeric ParentId leaves
					// intParentId at 0, and that 0 is what the section methods receive as the
					// parent.
					long.TryParse(Data["ParentId"].ToString(), out long intParentId);
					// The action type is taken from BaseDetail relative to the summary path. The
					// tab URLs built below point back into this same path, so a tab request
					// re-enters this method and lands in one of the named cases.
					var strActionType = Code.GetActionType(User, RunOption, BaseDetail, BaseUrl + "/summary/");
					// A null action type becomes "", so it falls to the default branch and gives
					// the full page. Cases are matched after lowercasing the action type.
					switch ((strActionType ?? "").ToLowerInvariant())
					{
						case "overview":
							{
								ActionResult = SummaryOverview(User, RunOption, intUserId, intParentId, BaseDetail);
								break;
							}

						case "setting":
							{
								ActionResult = SummarySetting(User, RunOption, intUserId, intParentId, BaseDetail);
								break;
							}

						case "program":
							{
								ActionResult = SummaryProgram(User, RunOption, intUserId, intParentId, BaseDetail);
								break;
							}

						case "access":
							{
								ActionResult = SummaryAccess(User, RunOption, intUserId, intParentId, BaseDetail);
								break;
							}

						case "mobile":
							{
								ActionResult = SummaryMobile(User, RunOption, intUserId, intParentId, BaseDetail);
								break;
							}

						// Reached for an empty, null or unknown action type; builds the complete
						// page rather than a single section.
						default:
							{
								// The tab list lives only until the page is compiled inside this
								// block and is disposed afterwards.
								using (var TabList = new AdvObjectItem("TabList", ComponentType.TabList))
								{
									TabList.Items = new AdvObjectItems();
									// Only the overview tab gets its content rendered now, through
									// Value. The other four tabs carry just a URL and a title, and
									// no content is built for them in this method.
									var OverViewTab = TabList.Items.Add("OverViewTab", ComponentType.Tab);
									// Each tab URL passes the numeric id as a UserId query
									// parameter, which this method parses again when the tab is
									// requested.
									OverViewTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/overview/?UserId=" + intUserId.ToString());
									OverViewTab.Title = new AdvObjectPart(User.Title(Titles.Overview));
									OverViewTab.Value = SummaryOverview(User, RunOption, intUserId, intParentId, BaseDetail);
									var SettingTab = TabList.Items.Add("SettingTab", ComponentType.Tab);
									// The path segments "Setting", "Program" and "Access" are
									// mixed case, while the cases compare lowercase names.
									// Lowercasing the action type before the switch lets them
									// match, as long as GetActionType returns the segment as
									// written.
									SettingTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/Setting/?UserId=" + intUserId.ToString());
									SettingTab.Title = new AdvObjectPart(User.Title(Titles.Setting));
									var ProgramsTab = TabList.Items.Add("ProgramsTab", ComponentType.Tab);
									ProgramsTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/Program/?UserId=" + intUserId.ToString());
									ProgramsTab.Title = new AdvObjectPart(User.Title(Titles.Programs));
									var AccessTab = TabList.Items.Add("AccessTab", ComponentType.Tab);
									AccessTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/Access/?UserId=" + intUserId.ToString());
									AccessTab.Title = new AdvObjectPart(User.Title(Titles.Access));
									var MobileTab = TabList.Items.Add("MobileTab", ComponentType.Tab);
									MobileTab.Action = User.CreateUrl(RunOption, BaseUrl, "/summary/mobile/?UserId=" + intUserId.ToString());
									MobileTab.Title = new AdvObjectPart(User.Title(Titles.Mobile));
									// The toolbar holds a single back link to BaseUrl with a
									// Back.png image and is passed to ShowPage as the page's menu
									// bar.
									using (var objMenuBar = new AdvObjectItem("PageLinks", ComponentType.Toolbar))
									{
										objMenuBar.Items = new AdvObjectItems();
										var BackMenu = objMenuBar.Items.Add("object", BaseUrl, User.Title(Titles.Back));
										BackMenu.Image = new AdvObjectImage("Back.png");
										// The page heading joins FirstName and LastName with one
										// space, so a missing last name leaves a trailing space.
										// The compiled tab list is the body, "ManageUser" is
										// passed as a fixed argument, and the three empty strings
										// fill the optional positions before the menu bar.
										ActionResult = UltraPage.ShowPage(User, RunOption, BaseUrl + "/summary/", Data["FirstName"].ToString() + " " + Data["LastName"].ToString(), ElementCompiler.Compile(User, RunOption, TabList, RunOption.DrawOption, BaseDetail), "ManageUser", "", "", "", objMenuBar, BaseDetail);
									}
								}

								break;
							}
					}
				}
				else
				{
					ActionResult = Application.ShowProlog(User, RunOption, LogType.Warning, ResultType.UnKnown, "SummaryUser", User.Message(Messages.ErrorFindUser), User.Message(Messages.ErrorFindUser) + ":" + intUserId.ToString());
				}
			}
		}

		return ActionResult;
	}

	/// <summary>
	/// Renders the overview section: the profile card with contact, locale, login and parent
	/// fields, the action links, the user's groups, the confirmation and security fields, and the
	/// note. A custom UserSummary object, when one exists, replaces all of this.
	/// </summary>
	private static ActionResult SummaryOverview(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
	{
		// The SqlOption is used only by the groups query further down; it is created before the
		// user data so it stays alive for the whole build.
		using (var SqlOption = new SqlOption())
		{
			// The user is loaded a second time here, independent of SummaryUser's reader, so this
			// method also works when called directly for a tab. The first row is turned into a
			// DetailList for lookups by column name.
			using (AdvData objUserData = UserControl.GetData(User, RunOption, UserId))
			using (DetailList objRow = objUserData.ToRowDetail())
			{
				// When the platform defines a UserSummary object, it is opened instead and the
				// built-in layout is skipped entirely, along with the user row loaded above.
				if (Application.CheckObject(User, RunOption, PlatformObject.UserSummary))
				{
					return Application.OpenObject(User, RunOption, PlatformObject.UserSummary, true, BaseDetail);
				}
				else
				{
					using (var objPage = new AdvObjectItem("Page", ComponentType.Division))
					{
						objPage.Items = new AdvObjectItems();
						var PageGrid = objPage.Items.Add("Portlet", ComponentType.Portlet);
						PageGrid.Items = new AdvObjectItems();
						// Example: FirstName "Ana" and LastName "Lee" give "Ana Lee". A missing
						// FirstName with LastName "Lee" gives " Lee" with a leading space, and
						// both missing give an empty title.
						StringBuilder ppTitle = new();
						// Each field below is set only when the row holds a non-null value for it,
						// so a missing column leaves that component without a value instead of
						// failing.
						if (objRow["FirstName"] is object)
							ppTitle.Append(objRow["FirstName"].ToString());
						if (objRow["LastName"] is object)
							ppTitle.Append(" " + objRow["LastName"].ToString());
						PageGrid.Title = new AdvObjectPart(ppTitle.ToString());
						var PageCell1 = PageGrid.Items.Add("PortletPage", ComponentType.Page);
						PageCell1.Items = new AdvObjectItems();
						var UserImg = PageCell1.Items.Add("Icon", ComponentType.Picture);
						UserImg.AddAttribute(ItemAttribute.Type, HtmlPictureType.Image);
						// The stored image is used only when the column is present and the file
						// exists in the current program's files. Otherwise the default profile
						// icon is shown, so a dangling path never reaches the page.
						if (objRow["UserImg"] is object && User.Program(RunOption).Files.Exists(User, RunOption, objRow["UserImg"].ToString()))
						{
							UserImg.Image = new AdvObjectImage(objRow["UserImg"].ToString());
						}
						else
						{
							UserImg.Image = new AdvObjectImage(User.GetIcon(RunOption, "/profile/01.png"));
						}

						// The sp-logo class goes on the picture itself, and sp-center goes on its
						// container through the ClassContainer attribute.
						UserImg.Class.Append("sp-logo");
						UserImg.AddAttribute(ItemAttribute.ClassContainer, "sp-center");
						var UserName = PageCell1.Items.Add("UserName", ComponentType.Label);
						UserName.Title = new AdvObjectPart(User.Title(Titles.UserName));
						if (objRow["UserName"] is object)
							UserName.Value = new ActionResult(objRow["UserName"].ToString());
						// Every label in this card gets the same ColCount of 6, so the fields lay
						// out uniformly; keep new fields consistent with this.
						UserName.AddAttribute(ItemAttribute.ColCount, 6);
						var UserMobile = PageCell1.Items.Add("UserMobile", ComponentType.Label);
						UserMobile.Title = new AdvObjectPart(User.Title(Titles.Mobile));
						if (objRow["UserMobile"] is object)
							UserMobile.Value = new ActionResult(objRow["UserMobile"].ToString());
						UserMobile.AddAttribute(ItemAttribute.ColCount, 6);
						var UserEmail = PageCell1.Items.Add("UserEmail", ComponentType.Label);
						UserEmail.Title = new AdvObjectPart(User.Title(Titles.UserEmail));
						if (objRow["UserEmail"] is object)
							UserEmail.Value = new ActionResult(objRow["UserEmail"].ToString());
						UserEmail.AddAttribute(ItemAttribute.ColCount, 6);
						// The active flag is shown as an icon-style checkbox, and its value is the
						// column's string form.
						var UserActive = PageCell1.Items.Add("UserActive", ComponentType.CheckBox, HtmlCheckBoxType.Icon);
						UserActive.Title = new AdvObjectPart(User.Title(Titles.UserActive));
						if (objRow["UserActive"] is object)
							UserActive.Value = new ActionResult(objRow["UserActive"].ToString());
						UserActive.AddAttribute(ItemAttribute.ColCount, 6);
						var UserZone = PageCell1.Items.Add("UserZone", ComponentType.Label);
						UserZone.Title = new AdvObjectPart(User.Title(Titles.Zone));
						if (objRow["UserZone"] is object)
							UserZone.Value = new ActionResult(objRow["UserZone"].ToString());
						UserZone.AddAttribute(ItemAttribute.ColCount, 6);
						var UserCalendarType = PageCell1.Items.Add("UserCalendarType", ComponentType.Label);
						UserCalendarType.Title = new AdvObjectPart(User.Title(Titles.CalendarType));
						if (objRow["UserCalendarType"] is object)
							UserCalendarType.Value = new ActionResult(objRow["UserCalendarType"].ToString());
						UserCalendarType.AddAttribute(ItemAttribute.ColCount, 6);
						var UserCountry = PageCell1.Items.Add("UserCountry", ComponentType.Label);
						UserCountry.Title = new AdvObjectPart(User.Title(Titles.Country));
						if (objRow["UserCountry"] is object)
							UserCountry.Value = new ActionResult(objRow["UserCountry"].ToString());
						UserCountry.AddAttribute(ItemAttribute.ColCount, 6);
						var UserCurrency = PageCell1.Items.Add("UserCurrency", ComponentType.Label);
						UserCurrency.Title = new AdvObjectPart(User.Title(Titles.Currency));
						if (objRow["UserCurrency"] is object)
							UserCurrency.Value = new ActionResult(objRow["UserCurrency"].ToString());
						UserCurrency.AddAttribute(ItemAttribute.ColCount, 6);
						var ParentName = PageCell1.Items.Add("ParentName", ComponentType.Label);
						ParentName.Title = new AdvObjectPart(User.Title(Titles.Parent));
						if (objRow["ParentName"] is object)
							ParentName.Value = new ActionResult(objRow["ParentName"].ToString());
						ParentName.AddAttribute(ItemAttribute.ColCount, 6);
						// LoginDate and UserOnline use DateLabel, unlike the other fields, which
						// are plain labels.
						var LoginDate = PageCell1.Items.Add("LoginDate", ComponentType.DateLabel);
						LoginDate.Title = new AdvObjectPart(User.Title(Titles.Date));
						if (objRow["LoginDate"] is object)
							LoginDate.Value = new ActionResult(objRow["LoginDate"].ToString());
						LoginDate.AddAttribute(ItemAttribute.ColCount, 6);
						var LoginAddress = PageCell1.Items.Add("LoginAddress", ComponentType.Label);
						LoginAddress.Title = new AdvObjectPart(User.Title(Titles.Address));
						if (objRow["LoginAddress"] is object)
							LoginAddress.Value = new ActionResult(objRow["LoginAddress"].ToString());
						LoginAddress.AddAttribute(ItemAttribute.ColCount, 6);
						var LoginStatus = PageCell1.Items.Add("LoginStatus", ComponentType.Label);
						LoginStatus.Title = new AdvObjectPart(User.Title(Titles.Status));
						if (objRow["LoginStatus"] is object)
							LoginStatus.Value = new ActionResult(objRow["LoginStatus"].ToString());
						LoginStatus.AddAttribute(ItemAttribute.ColCount, 6);
						// The component named LoginMax carries the Count title and shows the
						// LoginMax column; the local variable name LoginCount is not used as a key
						// anywhere.
						var LoginCount = PageCell1.Items.Add("LoginMax", ComponentType.Label);
						LoginCount.Title = new AdvObjectPart(User.Title(Titles.Count));
						if (objRow["LoginMax"] is object)
							LoginCount.Value = new ActionResult(objRow["LoginMax"].ToString());
						LoginCount.AddAttribute(ItemAttribute.ColCount, 6);
						var UserOnline = PageCell1.Items.Add("UserOnline", ComponentType.DateLabel);
						UserOnline.Title = new AdvObjectPart(User.Title(Titles.Online));
						if (objRow["UserOnline"] is object)
							UserOnline.Value = new ActionResult(objRow["UserOnline"].ToString());
						UserOnline.AddAttribute(ItemAttribute.ColCount, 6);
						// The Actions portlet sits inside the profile card's page. Some links
						// depend on the caller's access rights and on the current program, as
						// checked below.
						var Actions = PageCell1.Items.Add("Actions", ComponentType.Portlet);
						Actions.Items = new AdvObjectItems();
						Actions.Title = new AdvObjectPart(User.Title(Titles.Actions));
						// The edit link appears only when the current access allows editing; the
						// same check later guards the Group, Program, Business and Password links.
						if (RunOption.Access.CanEdit == true)
						{
							var EditAction = Actions.Items.Add("Edit", SystemElementType.LinkIcon);
							// The URL keeps the literal token [UserId], the same bracket form used
							// by the value templates in this file; nothing in this method puts the
							// numeric id in its place.
							EditAction.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?UserId=[UserId]");
							EditAction.Title = new AdvObjectPart(User.Title(Titles.Edit));
							EditAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/edit.png"));
						}

						if (RunOption.Access.CanDelete == true)
						{
							var DeleteAction = Actions.Items.Add("Delete", SystemElementType.LinkIcon);
							DeleteAction.Action = User.CreateUrl(RunOption, BaseUrl, "/delete/?UserId=[UserId]");
							DeleteAction.Title = new AdvObjectPart(User.Title(Titles.Delete));
							DeleteAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Delete.png"));
							// Delete opens as an Ultra dialog, not as a plain link, and is shown
							// only when delete access is granted.
							DeleteAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
						}

						var LogAction = Actions.Items.Add("Log", SystemElementType.LinkIcon);
						// Log and, further down, Access use CreateUrl without BaseUrl and give a
						// full /admin/ path, so they lead outside the user pages.
						LogAction.Action = User.CreateUrl(RunOption, "/admin/UserLog/?UserId=[UserId]");
						LogAction.Title = new AdvObjectPart(User.Title(Titles.Log));
						LogAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Log.png"));
						var MenuAction = Actions.Items.Add("Menu", SystemElementType.LinkIcon);
						MenuAction.Action = User.CreateUrl(RunOption, BaseUrl, "/Menu/?UserId=[UserId]");
						MenuAction.Title = new AdvObjectPart(User.Title(Titles.Menu));
						MenuAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Menu.png"));
						var DashboardAction = Actions.Items.Add("Dashboard", SystemElementType.LinkIcon);
						DashboardAction.Action = User.CreateUrl(RunOption, BaseUrl, "/dashboard/?UserId=[UserId]&back=User");
						DashboardAction.Title = new AdvObjectPart(User.Title(Titles.Dashboard));
						DashboardAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Dashboard.png"));
						var SettingAction = Actions.Items.Add("Setting", SystemElementType.LinkIcon);
						SettingAction.Action = User.CreateUrl(RunOption, BaseUrl, "/property/?UserId=[UserId]");
						SettingAction.Title = new AdvObjectPart(User.Title(Titles.Setting));
						SettingAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Setting.png"));
						if (RunOption.Access.CanEdit == true)
						{
							var GroupAction = Actions.Items.Add("Group", SystemElementType.LinkIcon);
							GroupAction.Action = User.CreateUrl(RunOption, BaseUrl, "/member/?UserId=[UserId]");
							GroupAction.Title = new AdvObjectPart(User.Title(Titles.Group));
							GroupAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Group.png"));
							GroupAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
							// Group, Program, Business, Session and SecurityCode dialogs are given
							// width 0.8 and height 0.6, while Password uses 0.6 by 0.6.
							GroupAction.AddAttribute(ItemAttribute.Ultra_Width, 0.8f);
							GroupAction.AddAttribute(ItemAttribute.Ultra_Height, 0.6f);
							var ProgramAction = Actions.Items.Add("Program", SystemElementType.LinkIcon);
							ProgramAction.Action = User.CreateUrl(RunOption, BaseUrl, "/program/?UserId=[UserId]");
							ProgramAction.Title = new AdvObjectPart(User.Title(Titles.Program));
							ProgramAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Program.png"));
							ProgramAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
							ProgramAction.AddAttribute(ItemAttribute.Ultra_Width, 0.8f);
							ProgramAction.AddAttribute(ItemAttribute.Ultra_Height, 0.6f);
							// The Business link is added only when the current program's ProgramId
							// is 0, and only together with edit access because it sits inside the
							// CanEdit block.
							if (User.Program(RunOption).ProgramId == 0)
							{
								var BusinessAction = Actions.Items.Add("Business", SystemElementType.LinkIcon);
								BusinessAction.Action = User.CreateUrl(RunOption, BaseUrl, "/Business/?UserId=[UserId]");
								BusinessAction.Title = new AdvObjectPart(User.Title(Titles.Business));
								BusinessAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Business.png"));
								BusinessAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
								BusinessAction.AddAttribute(ItemAttribute.Ultra_Width, 0.8f);
								BusinessAction.AddAttribute(ItemAttribute.Ultra_Height, 0.6f);
							}

							var PasswordAction = Actions.Items.Add("Password", SystemElementType.LinkIcon);
							PasswordAction.Action = User.CreateUrl(RunOption, BaseUrl, "/password/?UserId=[UserId]");
							PasswordAction.Title = new AdvObjectPart(User.Title(Titles.Password));
							PasswordAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Password.png"));
							PasswordAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
							PasswordAction.AddAttribute(ItemAttribute.Ultra_Width, 0.6f);
							PasswordAction.AddAttribute(ItemAttribute.Ultra_Height, 0.6f);
						}

						// Access, Session, security code, Message and Note links are added for
						// every caller, whatever the access flags.
						var AccessAction = Actions.Items.Add("Access", SystemElementType.LinkIcon);
						AccessAction.Action = User.CreateUrl(RunOption, "/admin/Access/?UserId=[UserId]");
						AccessAction.Title = new AdvObjectPart(User.Title(Titles.Access));
						AccessAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Access.png"));
						var SessionAction = Actions.Items.Add("Session", SystemElementType.LinkIcon);
						SessionAction.Action = User.CreateUrl(RunOption, BaseUrl, "/Session/?UserId=[UserId]");
						SessionAction.Title = new AdvObjectPart(User.Title(Titles.Session));
						SessionAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Session.png"));
						SessionAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
						SessionAction.AddAttribute(ItemAttribute.Ultra_Width, 0.8f);
						SessionAction.AddAttribute(ItemAttribute.Ultra_Height, 0.6f);
						var SecurityCodeAction = Actions.Items.Add("securityCode", SystemElementType.LinkIcon);
						SecurityCodeAction.Action = User.CreateUrl(RunOption, BaseUrl, "/securityCode/?UserId=[UserId]");
						SecurityCodeAction.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
						SecurityCodeAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/securityCode.png"));
						SecurityCodeAction.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Dialog);
						SecurityCodeAction.AddAttribute(ItemAttribute.Ultra_Width, 0.8f);
						SecurityCodeAction.AddAttribute(ItemAttribute.Ultra_Height, 0.6f);
						var MessageAction = Actions.Items.Add("Message", SystemElementType.LinkIcon);
						MessageAction.Action = User.CreateUrl(RunOption, BaseUrl, "/Message/?UserId=[UserId]");
						MessageAction.Title = new AdvObjectPart(User.Title(Titles.Message));
						MessageAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Message.png"));
						var NoteAction = Actions.Items.Add("Note", SystemElementType.LinkIcon);
						NoteAction.Action = User.CreateUrl(RunOption, BaseUrl, "/Note/?UserId=[UserId]");
						NoteAction.Title = new AdvObjectPart(User.Title(Titles.Note));
						NoteAction.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/Note.png"));
						// The Groups portlet starts with an unnamed, empty label, followed by a
						// section bound to the user's group rows.
						var GroupsGrid = objPage.Items.Add("Groups", ComponentType.Portlet);
						GroupsGrid.Title = new AdvObjectPart(User.Title(Titles.Groups));
						GroupsGrid.Items = new AdvObjectItems();
						var objGroupLable = GroupsGrid.Items.Add("", ComponentType.Label);
						var objSection = GroupsGrid.Items.Add("Section", ComponentType.Section);
						// Only rows with Deleted equal to 0 are selected, filtered by the numeric
						// UserId. The query result becomes the section's Data, and the GroupName
						// label inside reads the GroupTitle field through its bracket template.
						objSection.Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "Select * from UserGroupsInfo where (Deleted=0)and(UserId=" + UserId.ToString() + ")");
						objSection.Items = new AdvObjectItems();
						var GroupName = objSection.Items.Add("GroupName", ComponentType.Label);
						GroupName.Value = new ActionResult("[GroupTitle]");
						var ConfirmGrid = objPage.Items.Add("Confirm", ComponentType.Portlet);
						ConfirmGrid.Items = new AdvObjectItems();
						// The title is made of two bracketed language tokens joined by " & ",
						// rather than a single Titles entry.
						ConfirmGrid.Title = new AdvObjectPart("[language.Confirm] & [language.Security]");
						var UserConfirm = ConfirmGrid.Items.Add("UserConfirm", ComponentType.CheckBox);
						UserConfirm.Title = new AdvObjectPart(User.Title(Titles.Confirm));
						if (objRow["UserConfirm"] is object)
							UserConfirm.Value = new ActionResult(objRow["UserConfirm"].ToString());
						var UserConfirmMobile = ConfirmGrid.Items.Add("UserConfirmMobile", ComponentType.CheckBox);
						UserConfirmMobile.Title = new AdvObjectPart(User.Title(Titles.ConfirmMobile));
						if (objRow["UserConfirmMobile"] is object)
							UserConfirmMobile.Value = new ActionResult(objRow["UserConfirmMobile"].ToString());
						var UserConfirmEmail = ConfirmGrid.Items.Add("UserConfirmEmail", ComponentType.CheckBox);
						UserConfirmEmail.Title = new AdvObjectPart(User.Title(Titles.ConfirmEmail));
						if (objRow["UserConfirmEmail"] is object)
							UserConfirmEmail.Value = new ActionResult(objRow["UserConfirmEmail"].ToString());
						var SecurityCode = ConfirmGrid.Items.Add("SecurityCode", ComponentType.Label);
						SecurityCode.Title = new AdvObjectPart(User.Title(Titles.SecurityCode));
						if (objRow["SecurityCode"] is object)
							SecurityCode.Value = new ActionResult(objRow["SecurityCode"].ToString());
						var UpdatePassword = ConfirmGrid.Items.Add("UpdatePassword", ComponentType.Label);
						UpdatePassword.Title = new AdvObjectPart(User.Title(Titles.UpdatedPass));
						if (objRow["UpdatePassword"] is object)
							UpdatePassword.Value = new ActionResult(objRow["UpdatePassword"].ToString());
						// The note portlet holds one untitled label with the UserNote column. Like
						// the confirmation fields above, it gets no ColCount attribute.
						var NotesGrid = objPage.Items.Add("Note", ComponentType.Portlet);
						NotesGrid.Title = new AdvObjectPart(User.Title(Titles.Note));
						NotesGrid.Items = new AdvObjectItems();
						var UserNote = NotesGrid.Items.Add("UserNote", ComponentType.Label);
						if (objRow["UserNote"] is object)
							UserNote.Value = new ActionResult(objRow["UserNote"].ToString());
						// The page is compiled while objPage, the user row and the SqlOption are
						// still open; all three are disposed after the result is returned.
						return ElementCompiler.Compile(User, RunOption, objPage, RunOption.DrawOption, BaseDetail);
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds one row describing a default setting for the user: its name, its localized title, the
	/// localized source the value came from, and the value itself. It returns null when the program
	/// yields no defaults for this user and parent.
	/// </summary>
	public static AdvDataRow SettingDetail(AdvUser User, RunOption RunOption, long UserId, long ParentId, string ParentName, string SettingName)
	{
		var DefaultSource = default(string);
		// The ids are narrowed with Convert.ToInt32, which throws OverflowException for values
		// outside the int range, for example 3000000000. DefaultSource is filled through the out
		// parameter and names where the defaults were taken from.
		var SetterDefault = User.Program(RunOption).Default(Convert.ToInt32(UserId), Convert.ToInt32(ParentId), ParentName, out DefaultSource);
		if (SetterDefault is object)
		{
			var SettingRow = new AdvDataRow();
			SettingRow.Add("SettingName", SettingName);
			SettingRow.Add("SettingTitle", User.Language.GetString(SettingName));
			// The source name is passed through the language table, just as the setting name is
			// for SettingTitle.
			SettingRow.Add("SettingSource", User.Language.GetString(DefaultSource));
			// A null SettingName becomes "" and, like any name not listed, matches no case. The
			// row is still returned, but without a SettingValue entry.
			switch (SettingName ?? "")
			{
				case "DefaultPage":
					{
						SettingRow.Add("SettingValue", SetterDefault.DefaultPage);
						break;
					}

				case "DefaultService":
					{
						SettingRow.Add("SettingValue", SetterDefault.DefaultService);
						break;
					}

				case "DefaultDirectory":
					{
						SettingRow.Add("SettingValue", SetterDefault.DefaultDirectory);
						break;
					}

				case "DefaultThemes":
					{
						SettingRow.Add("SettingValue", SetterDefault.DefaultThemes);
						break;
					}

				case "DefaultBrowse":
					{
						SettingRow.Add("SettingValue", SetterDefault.DefaultBrowse);
						break;
					}

				case "DefaultComplete":
					{
						SettingRow.Add("SettingValue", SetterDefault.DefaultComplete);
						break;
					}

				case "DefaultAlert":
					{
						SettingRow.Add("SettingValue", SetterDefault.DefaultAlert);
						break;
					}
			}

			return SettingRow;
		}

		return null;
	}

	/// <summary>
	/// Renders the settings section as a three-column grid of value and source for seven named
	/// defaults of the user, resolved against the parent user's name.
	/// </summary>
	private static ActionResult SummarySetting(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
	{
		// The data object is filled by hand instead of by a query, and it is disposed together
		// with the grid after compiling.
		using (var objData = new AdvData())
		{
			using (var SqlOption = new SqlOption())
			{
				// The parent's UserName is looked up by ParentId. When SummaryUser could not parse
				// a parent, ParentId is 0 and that 0 is what gets queried.
				string objParentName = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, SqlOption, "select UserName from Users where UserId=" + ParentId.ToString(), "UserName").Result.ToString();
				// The calls fix the row order shown in the grid. Each call asks the program for
				// defaults again, so adding a setting means another call here and another case in
				// SettingDetail.
				objData.Table.Add(SettingDetail(User, RunOption, UserId, ParentId, objParentName, "DefaultPage"));
				objData.Table.Add(SettingDetail(User, RunOption, UserId, ParentId, objParentName, "DefaultService"));
				objData.Table.Add(SettingDetail(User, RunOption, UserId, ParentId, objParentName, "DefaultDirectory"));
				objData.Table.Add(SettingDetail(User, RunOption, UserId, ParentId, objParentName, "DefaultThemes"));
				objData.Table.Add(SettingDetail(User, RunOption, UserId, ParentId, objParentName, "DefaultBrowse"));
				objData.Table.Add(SettingDetail(User, RunOption, UserId, ParentId, objParentName, "DefaultComplete"));
				objData.Table.Add(SettingDetail(User, RunOption, UserId, ParentId, objParentName, "DefaultAlert"));
				// The ResultType is set to Success by hand because these rows were added directly
				// rather than produced by a query.
				objData.SqlResult.ResultType = ResultType.Success;
				using (var objBoard = new AdvObjectItem("Board", ComponentType.Board))
				{
					objBoard.Items = new AdvObjectItems();
					var objGrid = objBoard.Items.Add("Grid", ComponentType.Grid);
					// The grid gets the NoTag section type as a string attribute.
					objGrid.AddAttribute(ItemAttribute.Type, HtmlSectionType.NoTag.ToString());
					objGrid.Data = objData;
					objGrid.Items = new AdvObjectItems();
					// Each column binds a row field through a bracket template. The first column
					// shows SettingName; the localized SettingTitle that SettingDetail also adds
					// is not bound here.
					var SettingNameCol = objGrid.Items.Add("Title", ComponentType.Label);
					SettingNameCol.Class.Append("sp-c-4");
					SettingNameCol.Title = new AdvObjectPart(User.Title(Titles.Title));
					SettingNameCol.Value = new ActionResult("[SettingName]");
					var SettingValueCol = objGrid.Items.Add("Value", ComponentType.Label);
					SettingValueCol.Class.Append("sp-c-4");
					SettingValueCol.Title = new AdvObjectPart(User.Title(Titles.Value));
					SettingValueCol.Value = new ActionResult("[SettingValue]");
					var SettingSourceCol = objGrid.Items.Add("Source", ComponentType.Label);
					SettingSourceCol.Class.Append("sp-c-4");
					SettingSourceCol.Title = new AdvObjectPart(User.Title(Titles.Source));
					SettingSourceCol.Value = new ActionResult("[SettingSource]");
					return ElementCompiler.Compile(User, RunOption, objBoard, RunOption.DrawOption, BaseDetail);
				}
			}
		}
	}

	/// <summary>
	/// Renders the access section as a grid listing the current program's actions with their view,
	/// insert, edit and delete flags, their source, and a quick access button for each object. The
	/// rows come from the current program's id, not from the user or parent id.
	/// </summary>
	private static ActionResult SummaryAccess(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
	{
		using (var objData = Application.Actions.ToData(User, RunOption, User.Program(RunOption).ProgramId, true))
		{
			using (var objItems = new AdvObjectItems())
			{
				// Row numbers come from the [inc(_Index)] template and the column is 35 wide;
				// every other column is 75 wide.
				var RowCol = objItems.Add("Row", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Row));
				RowCol.Value = new ActionResult("[inc(_Index)]");
				RowCol.ItemWidth = 35m;
				// The columns after Row set no Value; their names match the data fields, such as
				// ObjectName and CanView.
				RowCol = objItems.Add("ObjectName", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Name));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("ObjectTitle", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Title));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("CanView", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.CanView));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("CanInsert", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.CanInsert));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("CanEdit", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.CanEdit));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("CanDelete", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.CanDelete));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("SourceId", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Source));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("SourcePlatform", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.SourcePlatform));
				RowCol.ItemWidth = 75m;
				// The button links to the quick access page for the row's object through the
				// [ObjectName] placeholder, using a full /admin/ path without BaseUrl.
				RowCol = objItems.Add("Access", ComponentType.Button, HtmlButtonType.Ultra);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Access));
				RowCol.ItemWidth = 75m;
				RowCol.Action = User.CreateUrl(RunOption, "/admin/access/quick/?ObjectName=[ObjectName]");
				// The grid takes the item list and data built above and is compiled before both
				// leave their using blocks.
				using (var objTable = new AdvObjectItem("Grid", ComponentType.Grid))
				{
					objTable.Items = objItems;
					objTable.Data = objData;
					return ElementCompiler.Compile(User, RunOption, objTable, RunOption.DrawOption, BaseDetail);
				}
			}
		}
	}

	/// <summary>
	/// Renders the mobile section with exactly the same columns and button as SummaryAccess, but
	/// fills the grid from the current program's web services. A layout change made to one of these
	/// two grids has to be repeated in the other to keep them alike.
	/// </summary>
	private static ActionResult SummaryMobile(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
	{
		// The data source is WebServices.ToData for the current program's id with the flag true,
		// the same call shape as Actions.ToData in SummaryAccess.
		using (var objData = Application.WebServices.ToData(User, RunOption, User.Program(RunOption).ProgramId, true))
		{
			using (var objItems = new AdvObjectItems())
			{
				var RowCol = objItems.Add("Row", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Row));
				RowCol.Value = new ActionResult("[inc(_Index)]");
				RowCol.ItemWidth = 35m;
				RowCol = objItems.Add("ObjectName", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Name));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("ObjectTitle", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Title));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("CanView", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.CanView));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("CanInsert", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.CanInsert));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("CanEdit", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.CanEdit));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("CanDelete", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.CanDelete));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("SourceId", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Source));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("SourcePlatform", ComponentType.Label);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.SourcePlatform));
				RowCol.ItemWidth = 75m;
				RowCol = objItems.Add("Access", ComponentType.Button, HtmlButtonType.Ultra);
				RowCol.Title = new AdvObjectPart(User.Title(Titles.Access));
				RowCol.ItemWidth = 75m;
				RowCol.Action = User.CreateUrl(RunOption, "/admin/access/quick/?ObjectName=[ObjectName]");
				using (var objTable = new AdvObjectItem("Grid", ComponentType.Grid))
				{
					objTable.Items = objItems;
					objTable.Data = objData;
					return ElementCompiler.Compile(User, RunOption, objTable, RunOption.DrawOption, BaseDetail);
				}
			}
		}
	}

	/// <summary>
	/// Renders the programs section as a grid of the programs returned for this user and parent,
	/// showing title, name, active and visible flags as images, and the source.
	/// </summary>
	private static ActionResult SummaryProgram(AdvUser User, RunOption RunOption, long UserId, long ParentId, DetailList BaseDetail)
	{
		using (var objBoard = new AdvObjectItem("Board", ComponentType.Board))
		{
			objBoard.Items = new AdvObjectItems();
			var objGrid = objBoard.Items.Add("Grid", ComponentType.Grid);
			// GetPrograms takes both the user id and the parent id; its result is converted to
			// grid data with the flags true and false.
			objGrid.Data = UserControl.GetPrograms(User, RunOption, UserId, ParentId).ToData(User, RunOption, true, false);
			objGrid.Items = new AdvObjectItems();
			// The title column takes class sp-c-4 and the other four take sp-c-2.
			var ProgramTitleCol = objGrid.Items.Add("ProgramTitle", ComponentType.Label);
			ProgramTitleCol.Value = new ActionResult("[ProgramTitle]");
			ProgramTitleCol.Class.Append("sp-c-4");
			ProgramTitleCol.Title = new AdvObjectPart(User.Title(Titles.Title));
			var ProgramNameCol = objGrid.Items.Add("ProgramName", ComponentType.Label);
			ProgramNameCol.Value = new ActionResult("[ProgramName]");
			ProgramNameCol.Class.Append("sp-c-2");
			ProgramNameCol.Title = new AdvObjectPart(User.Title(Titles.Name));
			var ActiveCol = objGrid.Items.Add("Active", ComponentType.Label);
			// The active and visible flags go through the boolimage template with argument 20
			// instead of being printed as raw values.
			ActiveCol.Value = new ActionResult("[boolimage(ProgramActive,20)]");
			ActiveCol.Class.Append("sp-c-2");
			ActiveCol.Title = new AdvObjectPart(User.Title(Titles.Active));
			var VisibleCol = objGrid.Items.Add("Visible", ComponentType.Label);
			VisibleCol.Value = new ActionResult("[boolimage(ProgramVisible,20)]");
			VisibleCol.Class.Append("sp-c-2");
			VisibleCol.Title = new AdvObjectPart(User.Title(Titles.Visible));
			var ProgramSourceCol = objGrid.Items.Add("ProgramSource", ComponentType.Label);
			ProgramSourceCol.Value = new ActionResult("[ProgramSource]");
			ProgramSourceCol.Class.Append("sp-c-2");
			ProgramSourceCol.Title = new AdvObjectPart(User.Title(Titles.Source));
			return ElementCompiler.Compile(User, RunOption, objBoard, RunOption.DrawOption, BaseDetail);
		}
	}

	/// <summary>
	/// Shared prefix for the summary path, the tab URLs, the back link and most action links. It
	/// ends with a slash, and the paths joined to it begin with one.
	/// </summary>
	private static string BaseUrl = "/admin/user/";
}

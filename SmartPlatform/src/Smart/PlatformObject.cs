/*
 * Numbers the platform's built-in pages and objects in three ranges. Login is 0, and the following
 * members count up to SelectBusiness at 27. Verify is pinned to 29, so 28 has no name.
 */
namespace Smart;

public enum PlatformObject
{
    Login = 0,
    Notification,
    ChangePass,
    RecoveryPassword,
    ConfirmMobile,
    ConfirmEmail,
    RecoveryEmail,
    RecoveryMobile,
    EmailRecovery,
    MessageRecovery,
    UserProfile,
    UserInfo,
    UserGroup,
    ReportFilter,
    ReportList,
    ShowWebLog,
    Confirm,
    UserSummary,
    ErrorInitial,
    QuickUser,
    Error400,
    Error403,
    Error404,
    Error405,
    Error500,
    DisableUser,
    SelectProgram,
    SelectBusiness,
    /// <summary>
    /// The members from here count up to RegisterVerify at 34. Values 35 to 41 have no name.
    /// </summary>
    Verify = 29,
    ReportPreview,
    Redirect,
    Upload,
    Register,
    RegisterVerify,

    /// <summary>
    /// All nine Manage members carry the Protected attribute and run from 42 to 50.
    /// </summary>
    [Protected] ManageUser = 42,
    [Protected] ManageApplication,
    [Protected] ManageProgram,
    [Protected] ManageBusiness,
    [Protected] ManageDashboard,
    [Protected] ManageGroup,
    [Protected] ManagePlatform,
    [Protected] ManageReport,
    [Protected] ManageMedia,

    /// <summary>
    /// DefaultPage restarts the numbering at 100, so UserNotification is 132. AppLogin and AppStart
    /// here are 113 and 114, not the values they have in PlatformAppObject.
    /// </summary>
    DefaultPage =100,
    DialogPage,
    InlinePage,
    QuickPage,
    Robots,
    VerifyApp,
    VerifyAuth,
    VerifySms,
    VerifyHard,
    VerifyBio,
    VerifySelection,
    OtpLogin,
    OtpConfirm,
    AppLogin,
    AppStart,
    AppVerify,
    Application,
    Backup,
    Dashboard,
    DashboardLayout,
    Email,
    Form,
    Information,
    ModelManageGroup,
    ObjectUser,
    Program,
    Recovery,
    Rewriting,
    Sms,
    TaskInsert,
    User,
    UserMessage,
    UserNotification,
}

/*
 * Lists the events an object can raise, such as load, save, delete, draw and validation steps.
 * Base is 0, so it is the default. The unprefixed Change, Compute and Draw are separate values
 * from OnChange and OnDraw.
 */
namespace Smart;

public enum ObjectEvent
{
    Base,
    OnLoad,
    OnLoadError,
    OnAlert,
    OnEnter,
    OnExit,
    OnError,
    OnCancel,
    OnTitle,
    OnPaging,
    OnSmartUrl,
    OnBeforeSave,
    OnBeforeError,
    OnSave,
    OnBeforeDelete,
    OnBeforeDeleteError,
    OnDelete,
    OnEdit,
    OnSend,

    OnShow,
    OnShowNote,
    OnDrawRow,
    OnCheck,

    OnEmailAttach,

    OnChange,
    OnFilter,
    OnNoSection,
    OnDetail,
    OnClick,
    OnDraw,
    OnContextMenu,
    OnSummary,
    OnValidation,
    OnOrder,
    OnCondition,
    Change,
    Compute,
    Draw,
    PostBack,


}

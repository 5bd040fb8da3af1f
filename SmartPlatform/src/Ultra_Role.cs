/// <summary>
/// Roles of an element in the ultra script; the names are written as they are spelled.
/// </summary>
public enum Ultra_Role
{
    Ajax,
    Back,
    Close,
    Copy,
    Create,
    Dialog,
    Help,
    JQuery,
    Popup,
    Select,
    Status,
    Text,
    Toggle,
    Update,
    WizardToggle,
    alignCenter,
    alignLeft,
    alignMiddle,
    alignbottom,
    alignhorizontal,
    alignright,
    alignvertical,
    close,
    i,
    moveable,
    resizeable,
    selectable,
    skeleton
}

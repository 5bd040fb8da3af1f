/// <summary>
/// Which script call an ultra behaviour builds: Ultra loads or opens, Form submits and Send posts.
/// Ultra is 0 and the default; Code.ToEnum reads the name, and the name is written as the
/// attribute prefix (for example Form-action), so members keep their spelling.
/// </summary>
public enum Ultra_Model
{
    Ultra,
    Form,
    Send,
    Ajax,
    Button,
    Complete,
    Control,
    Module,
    None,
    Normal,
    Post,
    Replace,
    Selected,
    Self,
    Vector,
    post,
    ultra
}

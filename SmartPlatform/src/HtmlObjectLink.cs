/// <summary>
/// Draws a link element by running a named application action instead of producing markup. The
/// item's action string names the action, which is looked up under the current program, or under
/// Code.UserProgram when there is none. A found action runs as ActType.Anonymouse in a derived run
/// option, with the detail wrapped as Parameters, and its result text is returned. A missing action
/// or an empty name returns a localized error message.
/// </summary>
public class HtmlObjectLink : OrganismElement
{
    public HtmlObjectLink()
    {
        _Id = (int)OrganismType.ObjectLink;
        _Name = OrganismType.ObjectLink.ToString();
        _Category = ComponentCategory.Global;
        _Icon = "/themes/base/images/elements/Custom.png";
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string ActionName = Item.Action.ToString();
        if (!string.IsNullOrEmpty(ActionName))
        {
            int PrgId = Code.UserProgram;
            if (User.Program(RunOption) != null)
            {
                PrgId = User.Program(RunOption).ProgramId;
            }
            ActionItem xAction = Application.Actions[PrgId, ActionName];
            if (xAction != null)
            {
                using RunOption xRunOption = new(RunOption, xAction, ActType.Anonymouse, RunOption.Variable);
                return new ActionResult(xAction.ActRun(User, xRunOption, new Parameters(BaseDetail)).ToString());
            }
            return new ActionResult(User.Message(Messages.ErrorNotFindAction));
        }
        return new ActionResult(User.Message(Messages.ErrorEmptyAction));
    }

    public override JsonList Options()
    {
        return null;
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }
}

/// <summary>
/// Embeds another frame by name, using the item's Type attribute as the frame identifier rather
/// than as a visual variant. Draw goes through the same deferred-loading switch as other components
/// before DrawWeb runs the named frame through Application.RunFrame, with a child RunOption whose
/// container is this item. Event looks up the frame in Application.WebFrames, builds a new
/// AdvObject parented to the current one, and dispatches to the item named by DrawOption.Event.
/// Both paths return an empty-action message when the Type attribute is empty.
/// </summary>
public class HtmlWebFrame : ComponentElement
{
    public HtmlWebFrame()
    {
        _Id = (int)ComponentType.WebFrame;
        _Name = ComponentType.WebFrame.ToString();
        _Category = ComponentCategory.Global;
        _Icon = Application.DefaultThemesBaseUrl + "/components/Frame.png";

        // No type choices are offered, because the Type attribute holds a frame name instead.
        _Types = new string[] { };
        _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable };
        _ReadOnlyAttribute = "disabled";
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        if (Item.IsLoading(DrawOption))
        {
            if (Item.ItemLoading != DrawLoading.None && Code.IsEmpty(Item.ItemLoadingUrl))
            {
                Item.ItemLoadingUrl = UltraObjectHandler.GetItemUrl(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
            switch (Item.ItemLoading)
            {
                case DrawLoading.Dynamic: return None(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.After: return After(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Continuous: return Continuous(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                case DrawLoading.Manual: return Manual(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
                default: return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
            }
        }
        return DrawWeb(User, RunOption, Item, DrawOption, DataRow, BaseDetail);
    }
    public ActionResult DrawWeb(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Data = "";
        // Data is the frame name. When the attribute is missing it stays empty, and the
        // ErrorEmptyAction message is returned.
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            Data = Item.GetAttribute(ItemAttribute.Type);
        }
        ActionResult Result;
        if (!Code.IsEmpty(Data))
        {
            // A child RunOption in draw mode carries the current object, with this item as
            // DrawOption.Container, into RunFrame. It is disposed once the frame result is
            // produced.
            using (RunOption Run = new RunOption(RunOption, ActType.Draw))
            {
                Run.Object = RunOption.Object;
                Run.DrawOption.Container = Item;
                Result = Application.RunFrame(User, Run, Data, new Parameters(BaseDetail));
            }
        }
        else
        {
            return Code.ShowMessage(User, RunOption, User.Message(Messages.ErrorEmptyAction), "");
        }
        return Result;
    }
    public override ActionResult Event(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
    {
        string Data = "";
        if (Item.CheckAttribute(ItemAttribute.Type))
        {
            Data = Item.GetAttribute(ItemAttribute.Type);
        }
        if (!Code.IsEmpty(Data))
        {
            using (RunOption Run = new RunOption(RunOption, ActType.Draw))
            {
                // Without a current object, an error note is returned before any frame lookup.
                if (Run.Object == null) return UltraPage.ShowNote(User, Run, ResultType.Error, Titles.Object, Messages.ErrorEmptyData, Suggestions.PleaseControlData, "", "");
                AdvObject oldAdvObject = Run.Object;
                // The frame definition is looked up by index 0 and the frame name.
                Run.ActionItem = Application.WebFrames[0, Data];
                // Run.Object is replaced by the frame's object, and the previous object becomes
                // its Parent. The frame object is disposed when this block ends.
                using (AdvObject frameAdvObject = Run.Object = new AdvObject(User, Run, BaseDetail))
                {
                    Run.Object.Parent = oldAdvObject;

                    Run.DrawOption.Container = Item;

                    if (Run.Object != null && Run.Object.Items != null)
                    {
                        // The target item is looked up by the DrawOption.Event name.
                        ObjectItem i = Run.Object.Items[DrawOption.Event];
                        if (i != null)
                        {
                            // A non-empty event name dispatches an event to the item. An empty one
                            // compiles the item as a whole.
                            if (!Code.IsEmpty(DrawOption.Event))
                                return ElementCompiler.EventItem(User, Run, i, Run.DrawOption, null, BaseDetail);
                            else
                                return ElementCompiler.Compile(User, Run, i, Run.DrawOption, BaseDetail);
                        }
                        // The message includes both the frame and event names to identify which
                        // lookup failed.
                        return Code.ShowMessage(User, RunOption, User.Message(Messages.ErrorFindItem), "Frame:" + Data + "-> Event :" + DrawOption.Event);
                    }
                    return Code.ShowMessage(User, RunOption, User.Message(Messages.ErrorFindFrame), "Frame:" + Data);
                }
            }
        }
        // This is reached only when Data is empty.
        return Code.ShowMessage(User, RunOption, User.Message(Messages.ErrorEmptyAction), Data);
    }
    public override JsonList Options()
    {
        // The frame component exposes no options.
        return null;
    }
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }

        // Disposal follows the same pattern as the accordion: the flag is set once, then
        // base.Dispose(true) is called.
        base.Dispose(true);
    }
}

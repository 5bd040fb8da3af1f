/// <summary>
/// Registers the Advance design type with an empty structure name followed by Diagram, Gantt,
/// Kanban, Pivot, Scheduler and Sheet, and resets the inherited attribute array to empty.
/// </summary>
internal class DesignObjectAdvance : DesignObject
{
    public DesignObjectAdvance(AdvUser User, RunOption RunOption)
    {
        // Add returns null when Advance is already registered, and the check then skips adding the
        // structures a second time.
        DesignItem i = DesignObjects.Add(UltraObjectType.Advance, Draw, "A5209271-1F6D-44DB-833B-D82A92854AAE", 2);
        if (i != null)
        {
            ///Diagram
            i.Add("", "");
            i.Add("Diagram", "");

            ///Gantt
            i.Add("Gantt", "");

            ///Kanban
            i.Add("Kanban", "");

            ///Pivot
            i.Add("Pivot", "");

            ///Scheduler
            i.Add("Scheduler", "");

            ///Sheet
            i.Add("Sheet", "");
        }

        ///Attributes
        _Attributes = [];
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        return new ActionResult(ResultType.SystemError, "DesignObjectAdvance Draw Method is not implemented yet.");
    }
}

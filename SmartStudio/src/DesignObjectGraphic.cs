/// <summary>
/// Registers the Graphic design type with the Image and Canvas structures and the PostBack and
/// Compute events, and dispatches Draw by the lowercased structure name.
/// </summary>
internal class DesignObjectGraphic : DesignObject
{
    public DesignObjectGraphic()
    {
        // The null check skips structure and event setup if Graphic was already registered, since
        // Add then returns null.
        DesignItem i = DesignObjects.Add(UltraObjectType.Graphic, Draw, "01A5E49F-D530-416C-B18F-CC2514059410", 3);
        if (i != null)
        {
            ///Image
            i.Add("Image", "");

            ///Canvas
            i.Add("Canvas", "");

            ///Events
            i.Events = [ObjectEvent.PostBack, ObjectEvent.Compute];
        }
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        ///Draw
        switch (Object.ObjectStructure.ToLower())
        {
            // Matching is case-insensitive, and any other value, including an empty one, goes to
            // ShowImage; a null ObjectStructure would make ToLower throw.
            case "image": return ShowImage(User, RunOption, Object, BaseDetail);
            case "canvas": return ShowCanvas(User, RunOption, Object, BaseDetail);
            default: return ShowImage(User, RunOption, Object, BaseDetail);
        }
    }

    private ActionResult ShowImage(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        // This is a placeholder implementation
        return new ActionResult("Image functionality is not implemented yet.");
    }

    private ActionResult ShowCanvas(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        // This is a placeholder implementation
        return new ActionResult("Canvas functionality is not implemented yet.");
    }
}

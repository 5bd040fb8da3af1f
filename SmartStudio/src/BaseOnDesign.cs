/// <summary>
/// Draws one object of a design kind; DesignObjects keeps one per UltraObjectType and each
/// DesignObject registers its Draw under it.
/// </summary>
public delegate ActionResult BaseOnDesign(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail);

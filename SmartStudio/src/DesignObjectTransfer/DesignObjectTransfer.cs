/*
 * Registers the transfer design object with Import and Export structures and dispatches Draw on
 * the structure name, returning a fixed message for each.
 */
using System;

class DesignObjectTransfer : DesignObject {
  public DesignObjectTransfer() {
    DesignItem D = DesignObjects.Add(UltraObjectType.Transfer, Draw, "96CF8010-A060-409A-AFEC-4484F256512A", 6);
    if (D != null) {
      D.Add("Import", "");
      D.Add("Export", "");
    } // if
  } // Constructor

  public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    // ToLowerInvariant makes the match culture-independent. Only "import" reaches ShowImport;
    // everything else, including "export" and an empty structure, goes to ShowExport.
    switch (Object.ObjectStructure.ToLowerInvariant()) {
    case "import":
      return ShowImport(User, RunOption, Object, BaseDetail);
    default:
      return ShowExport(User, RunOption, Object, BaseDetail);
    }
  } // Draw

  private ActionResult ShowImport(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Import functionality is not implemented yet.");
  } // ShowImport

  private ActionResult ShowExport(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Export functionality is not implemented yet.");
  } // ShowExport
} // class DesignObjectTransfer

/*
 * Registers a list design object with eight structures. When drawn, it wraps the object's own
 * items in a single design component compiled in design mode. Draw picks a method by the
 * lowercased ObjectStructure, but all four Show methods build the same page, so the structure
 * chosen does not change the output here.
 */
using System;
using System.Collections.Generic;

class DesignObjectList : DesignObject {
  public DesignObjectList() {
    // DesignObjects.Add registers Draw under the list type with a fixed identifier and number;
    // when it returns null, no structures are added.
    DesignItem D = DesignObjects.Add(UltraObjectType.List, Draw, "21167588-9255-40E2-BF30-B1014346F7AA", 1);
    if (D != null) {
      D.Add("Data", "");
      D.Add("Section", "");
      D.Add("Chart", "");
      D.Add("Object", "");
      // The Report structures have no case in Draw and reach ShowData through the default branch.
      D.Add("Report", "");
      D.Add("ReportSection", "");
      D.Add("ReportChart", "");
      D.Add("ReportObject", "");
    }
  }

  public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    // Matching is case-insensitive through ToLower, and a null ObjectStructure would throw before
    // any branch runs. Example: "ReportChart" becomes "reportchart", matches no case and is drawn
    // by ShowData.
    switch (Object.ObjectStructure.ToLower()) {
    case "data":
      return ShowData(User, RunOption, Object, BaseDetail);
    case "section":
      return ShowSection(User, RunOption, Object, BaseDetail);
    case "chart":
      return ShowChart(User, RunOption, Object, BaseDetail);
    case "object":
      return ShowObject(User, RunOption, Object, BaseDetail);
    default:
      return ShowData(User, RunOption, Object, BaseDetail);
    }
  } // Draw

  private ActionResult ShowData(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    using (AdvObjectItem O = new AdvObjectItem("Page", ComponentType.Collection)) {
      O.Items = new AdvObjectItems();
      AdvObjectItem I = O.Items.Add("Design", SystemElementType.Component, HtmlDesignType.Default);
      // The design component takes the object's item collection as its children instead of
      // building new items.
      I.Items = Object.Items;
      // Design flags are set on a DrawOption built from the run's options, not on
      // RunOption.DrawOption itself. The result of Compile is produced before both using blocks
      // dispose D and O.
      using (DrawOption D = new DrawOption(RunOption.DrawOption)) {
        D.IsDesign = true;
        D.DesignType = DesignType.Object;
        return ElementCompiler.Compile(User, RunOption, O, D, BaseDetail.GetList());
      } // using
    } // using
  } // ShowData

  private ActionResult ShowSection(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    using (AdvObjectItem O = new AdvObjectItem("Page", ComponentType.Collection)) {
      O.Items = new AdvObjectItems();
      AdvObjectItem I = O.Items.Add("Design", SystemElementType.Component, HtmlDesignType.Default);
      I.Items = Object.Items;
      using (DrawOption D = new DrawOption(RunOption.DrawOption)) {
        D.IsDesign = true;
        D.DesignType = DesignType.Object;
        return ElementCompiler.Compile(User, RunOption, O, D, BaseDetail.GetList());
      } // using
    } // using
  } // ShowSection

  private ActionResult ShowChart(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    using (AdvObjectItem O = new AdvObjectItem("Page", ComponentType.Collection)) {
      O.Items = new AdvObjectItems();
      AdvObjectItem I = O.Items.Add("Design", SystemElementType.Component, HtmlDesignType.Default);
      I.Items = Object.Items;
      using (DrawOption D = new DrawOption(RunOption.DrawOption)) {
        D.IsDesign = true;
        D.DesignType = DesignType.Object;
        return ElementCompiler.Compile(User, RunOption, O, D, BaseDetail.GetList());
      } // using
    } // using
  } // ShowChart

  private ActionResult ShowObject(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    using (AdvObjectItem O = new AdvObjectItem("Page", ComponentType.Collection)) {
      O.Items = new AdvObjectItems();
      AdvObjectItem I = O.Items.Add("Design", SystemElementType.Component, HtmlDesignType.Default);
      I.Items = Object.Items;
      using (DrawOption D = new DrawOption(RunOption.DrawOption)) {
        D.IsDesign = true;
        D.DesignType = DesignType.Object;
        return ElementCompiler.Compile(User, RunOption, O, D, BaseDetail.GetList());
      } // using
    } // using
  } // ShowObject
} // class DesignObjectList

/*
 * Registers the page design object with a fixed list of structures plus one per file found under
 * the DataShow folder, and draws it in design mode. Draw sends only "html" to Html, which puts the
 * object's ObjectValue into the design component. Every other structure, including the file-based
 * ones, goes to Page, which uses the object's items instead.
 */
using System;

class DesignObjectPage : DesignObject {
  public DesignObjectPage(AdvUser User, RunOption RunOption) {
    // When registration returns null, both the fixed structures and the folder scan are skipped,
    // but _Attributes is still set.
    DesignItem D = DesignObjects.Add(UltraObjectType.Page, Draw, "27672593-150D-4147-8AAC-FC29B93CEE4F", 0);
    if (D != null) {
      D.Add("", "");
      D.Add("Html", "");
      D.Add("Report", "");
      D.Add("Menu", "");
      D.Add("Chart", "");
      D.Add("Tree", "");
      D.Add("Calendar", "");

      // Any exception from the folder check or scan is swallowed, so the constructor still
      // finishes, and names added before the failure stay registered.
      try {
        string DataShowDirectory = Application.DefaultPlatformUrl + "Pages/Object/DataShow/";
        if (Application.Files.DirectoryExists(User, RunOption, DataShowDirectory) == true) {
          // The scan is recursive (AllDirectories) and adds each file name as a structure.
          using (AdvFiles AFS = Application.Files.Files(User, RunOption, DataShowDirectory, "*.*", System.IO.SearchOption.AllDirectories)) {
            if (AFS != null && AFS.Count > 0) {
              foreach (AdvFile AF in AFS) D.Add(AF.FileName, "");
            } // if
          } // using
        } // if
      } // try
      catch (Exception) {
      } // catch
    } // if
    _Attributes = new ObjectAttribute[] {
    }; // _Attributes
  } // Constructor

  public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    switch (Object.ObjectStructure.ToLower()) {
    case "html":
      return Html(User, RunOption, Object, BaseDetail);
    default:
      return Page(User, RunOption, Object, BaseDetail);
    } // switch
  } // Draw

  public ActionResult Html(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    using (AdvObjectItem P = new AdvObjectItem("Page", ComponentType.Collection)) {
      P.Items = new AdvObjectItems();
      AdvObjectItem D = P.Items.Add("Design", SystemElementType.Component, HtmlDesignType.Default);
      // ObjectValue becomes the component's value; no child items are set.
      D.Value = Object.ObjectValue;
      using (DrawOption DW = new DrawOption(RunOption.DrawOption)) {
        DW.IsDesign = true;
        DW.DesignType = DesignType.Object;
        return ElementCompiler.Compile(User, RunOption, P, DW, BaseDetail.GetList());
      } // using
    } // using
  } // Html

  public ActionResult Page(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    using (AdvObjectItem P = new AdvObjectItem("Page", ComponentType.Collection)) {
      P.Items = new AdvObjectItems();
      AdvObjectItem D = P.Items.Add("Design", SystemElementType.Component, HtmlDesignType.Default);
      D.Items = Object.Items;
      using (DrawOption DW = new DrawOption(RunOption.DrawOption)) {
        DW.IsDesign = true;
        DW.DesignType = DesignType.Object;
        return ElementCompiler.Compile(User, RunOption, P, DW, BaseDetail.GetList());
      } // using
    } // using
  } // Page
} // class DesignObjectPage

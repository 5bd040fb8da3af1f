/*
 * Routes a media object by its lowercased ObjectStructure to a file, upload or download method.
 * Each of these returns a fixed message ActionResult, and any other structure gets an
 * invalid-operation message.
 */
using System;

class DesignObjectMedia {
  public ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    // No base class and no registration here; Draw is an ordinary public method and matches
    // structures case-insensitively.
    switch (Object.ObjectStructure.ToLower()) {
    case "file":
      return ShowFile(User, RunOption, Object, BaseDetail);
    case "upload":
      return ShowUpload(User, RunOption, Object, BaseDetail);
    case "download":
      return ShowDownload(User, RunOption, Object, BaseDetail);
    default:
      return new ActionResult("Invalid media operation.");
    }
  } // Draw

  private ActionResult ShowFile(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("File functionality is not implemented yet.");
  } // ShowFile

  private ActionResult ShowUpload(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Upload functionality is not implemented yet.");
  } // ShowUpload

  private ActionResult ShowDownload(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Download functionality is not implemented yet.");
  } // ShowDownload
} // class DesignObjectMedia

/*
 * Registers the profile design object with an empty structure and five profile structures, then
 * dispatches Draw on the lowercased ObjectStructure. Every target method returns a fixed message
 * ActionResult rather than compiled page output. This includes ShowInitial, which handles the
 * empty or unmatched case.
 */
using System;

class DesignObjectProfile : DesignObject {
  public DesignObjectProfile() {
    // If registration returns null, none of the structures are added.
    DesignItem D = DesignObjects.Add(UltraObjectType.Profile, Draw, "649D7063-EE73-43EF-826C-1A98A290658F", 7);
    if (D != null) {
      D.Add("", "");
      D.Add(UltraObjectProfileType.Register, "");
      D.Add(UltraObjectProfileType.RegisterPage, "");
      D.Add(UltraObjectProfileType.OneTimPassword, "");
      D.Add(UltraObjectProfileType.Attach, "");
      D.Add(UltraObjectProfileType.AttachPage, "");
    } // if
  } // Constructor

  public override ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    // The case labels are lowercase literals, not the UltraObjectProfileType values used in the
    // constructor. A registered structure reaches its method only if its lowercased text equals
    // one of them; otherwise ShowInitial handles it.
    switch (Object.ObjectStructure.ToLower()) {
    case "register":
      return ShowRegister(User, RunOption, Object, BaseDetail);
    case "registerpage":
      return ShowRegisterPage(User, RunOption, Object, BaseDetail);
    // The label is spelled "onetimpassword" and is matched as it stands.
    case "onetimpassword":
      return ShowOneTimePassword(User, RunOption, Object, BaseDetail);
    case "attach":
      return ShowAttach(User, RunOption, Object, BaseDetail);
    case "attachpage":
      return ShowAttachPage(User, RunOption, Object, BaseDetail);
    default:
      return ShowInitial(User, RunOption, Object, BaseDetail);
    }
  } // Draw

  private ActionResult ShowRegister(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Register profile functionality is not implemented yet.");
  }

  private ActionResult ShowRegisterPage(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Register page profile functionality is not implemented yet.");
  }

  private ActionResult ShowOneTimePassword(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("One-time password profile functionality is not implemented yet.");
  }

  private ActionResult ShowAttach(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Attach profile functionality is not implemented yet.");
  }

  private ActionResult ShowAttachPage(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Attach page profile functionality is not implemented yet.");
  }

  /// <summary>
  /// Reached for the empty structure and any structure not listed above.
  /// </summary>
  private ActionResult ShowInitial(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Initial profile functionality is not implemented yet.");
  }
} // class DesignObjectProfile

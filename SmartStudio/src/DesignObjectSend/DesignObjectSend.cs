/*
 * Routes a send object by its lowercased ObjectStructure to the email, SMS, message or
 * notification method, each returning a fixed message ActionResult. Unmatched structures get
 * "Unknown structure type."
 */
using System;

class DesignObjectSend {
  public ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    // This class has no base class or registration, and Draw is a plain public method. A null
    // ObjectStructure would throw on ToLower.
    switch (Object.ObjectStructure.ToLower()) {
    case "email":
      return ShowEmail(User, RunOption, Object, BaseDetail);
    case "sms":
      return ShowSms(User, RunOption, Object, BaseDetail);
    case "message":
      return ShowMessage(User, RunOption, Object, BaseDetail);
    case "notification":
      return ShowNotification(User, RunOption, Object, BaseDetail);
    default:
      return new ActionResult("Unknown structure type.");
    }
  } // Draw

  /// <summary>
  /// The parameters are accepted but not read; the result is the same for every input.
  /// </summary>
  private ActionResult ShowEmail(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Email functionality is not implemented yet.");
  } // ShowEmail

  private ActionResult ShowSms(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("SMS functionality is not implemented yet.");
  } // ShowSms

  private ActionResult ShowMessage(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Message functionality is not implemented yet.");
  } // ShowMessage

  private ActionResult ShowNotification(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail) {
    return new ActionResult("Notification functionality is not implemented yet.");
  } // ShowNotification
} // class DesignObjectSend

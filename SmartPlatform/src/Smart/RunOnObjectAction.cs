/*
 * Delegate type for running a named action on an object.
 */
namespace Smart;

/// <summary>
/// The action receives the user, run options, target object, action name and a detail list, and
/// returns an ActionResult.
/// </summary>
public delegate ActionResult RunOnObjectAction(AdvUser User,RunOption RunOption,AdvObject Objects, string ActionName,JsonList BaseDetail);

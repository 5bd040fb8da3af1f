/*
 * Sets up the web object types and routes every object, web service and web app display request
 * through one dispatcher. _ShowObject resolves an object id from the current action item or from
 * an object name, then loads that object's row. It hands the request to the registered object type
 * named in the row, run under a child RunOption of kind ShowObject. Failures along the way are
 * logged as errors and answered with an InternalServerError note page.
 */
using System;
using System.Collections.Generic;


public static class UltraWeb
{
    public static void Initial(AdvUser User, RunOption RunOption)
    {
        // The instances are not stored here; each constructor is called only for its effects, and
        // two of them need the user and run options.
        new UltraObjectSend(); // Send

        new UltraObjectTransfer(); // Transfer
        new UltraObjectFilter(); // Filter
        new UltraObjectForm(); // Form
        new UltraObjectProfile(); // Profile

        new UltraObjectList(); // List
        new UltraObjectPage(User, RunOption); // Page

        new UltraObjectAdvance(User, RunOption); // Advance
        new UltraObjectDesign();

        // All three hooks point at the same dispatcher, so objects, web services and web apps are
        // resolved the same way.
        Application.OnShowObject = _ShowObject;
        Application.OnShowWebService = _ShowObject;
        Application.OnShowWebApp = _ShowObject;
    }
    /// <summary>
    /// ShowObject
    /// </summary>
    public static ActionResult _ShowObject(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        int _ObjectId = 0;
        // Only the presence of ObjectId is tested; its value is not read, and the id comes from
        // the action item or from the name lookup below.
        if (!BaseDetail.IsNullOrEmpty("ObjectId"))
        {
            //Action Message
            ActionMessage _Message;
            // An action item with a positive id takes priority over any name; GetActionId then
            // runs a second time to fetch that id.
            if (RunOption.ActionItem != null && RunOption.ActionItem.GetActionId(User, RunOption, out _Message) > 0)
            {
                ActionMessage _ActionMessage;
                _ObjectId = RunOption.ActionItem.GetActionId(User, RunOption, out _ActionMessage);
            }
            else
            {
                string _ObjectName = "";
                // ObjectName wins over act; with neither, the id stays 0 and the request ends in
                // the error branch.
                if (BaseDetail["ObjectName"] != null)
                {
                    _ObjectName = BaseDetail["ObjectName"].ToString();
                }
                else if (BaseDetail["act"] != null)
                {
                    _ObjectName = BaseDetail["act"].ToString();
                }
                // -- ObjectName
                if (!string.IsNullOrEmpty(_ObjectName))
                {
                    // The name lookup runs inside a SqlOption scope for the platform source, which
                    // closes when the using block ends.
                    using (new SqlOption(SqlSource.Platform))
                    {
                        ActionMessage _Messages;
                        _ObjectId = ObjectHandler.GetId(User, RunOption, User.ProgramId, _ObjectName, out _Messages);
                    }
                }
            }
        }
        if (_ObjectId != 0)
        {
            using (AdvData _Data = ObjectHandler.Load(User, RunOption, _ObjectId))
            {
                if (_Data.Read())
                {
                    // The resolved id is written back into the parameters so the object type being
                    // run can read it.
                    BaseDetail.AddReplace("ObjectId", _ObjectId);
                    if (RunOption.IsDebugMode())
                    {
                        Application.CreateConsole(User, RunOption, DebugType.System, "Object", RunOption.SaveToJson(User), _Data["ObjectName"].ToString());
                    }

                    if (!_Data.IsNullOrEmpty("ObjectTypeName"))
                    {
                        // The child RunOption gets run type RunSystem and is disposed once the
                        // object has run.
                        using (RunOption rTemp = new RunOption(RunOption, ActType.ShowObject))
                        {
                            rTemp.RunType = RunType.RunSystem;
                            // The types of each entry are registered in their own list (web apps' and
                            // web services' in AppObjects and ServiceObjects).
                            string _TypeName = _Data["ObjectTypeName"].ToString();
                            // Registries are searched in the order Objects, AppObjects,
                            // ServiceObjects, and the first match wins.
                            UltraObjectItem _O = Application.Objects[_TypeName] ?? Application.AppObjects[_TypeName] ?? Application.ServiceObjects[_TypeName];
                            if (_O != null)
                            {
                                return _O.ObjectRun(User, rTemp, BaseDetail);
                            }
                            else
                            {
                                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "ShowObject", "ObjectName:" + _Data["ObjectTypeName"].ToString(), User.Message(Messages.ErrorFindItem) + "Base Object");

                                return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, "ShowObject", "ObjectName:" + _Data["ObjectTypeName"].ToString(), "");
                            }
                        }
                    }
                    // Reached when the object row has an empty type name.
                    Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "ShowObject", "ObjectName:" + _Data["ObjectTypeName"].ToString(), User.Message(Messages.ErrorFindItem) + "Base Object");

                    return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, "ShowObject", "ObjectName:" + _Data["ObjectTypeName"].ToString(), "");
                }
                // Reached when no row exists for the resolved id.
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "ShowObject", "", User.Message(Messages.ErrorFindItem) + "Object in DataBase");
                return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, "ShowObject", "Object in DataBase", "");
            }
        }
        else
        {
            Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "ShowObject", "", "Can Not Param in Run Object(ObjectId)");

            return UltraPage.ShowNote(User, RunOption, ResultType.InternalServerError, "ShowObject", "Can Not Param in Run Object(ObjectId)", "");
        }
    }
}

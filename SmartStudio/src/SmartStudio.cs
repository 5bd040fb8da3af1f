/*
 * Acts as the plugin entry point: its constructor runs each studio module's static initialization
 * in a fixed order. DesignInitial runs last and is the only initializer given the user and run
 * options.
 */
using System;

public class SmartStudio : Plugin
{
    public SmartStudio(AdvUser User, RunOption RunOption)
    {
        // An exception in any initializer skips all the ones after it. It is logged with its
        // message and not rethrown, so construction still completes.
        try
        {
            Studio.Initial();
            StudioClassicObject.Initial();
            AnalyzeData.Initial();
            StudioCopy.Initial();
            StudioSetting.Initial();
            StudioReports.Initial();
            ObjectWizard.Initial();
            StudioObjectControl.Initial();
            StudioComponent.Initial();
            Database.Initial();
            StudioDataModel.Initial();
            StudioDevelop.Initial();
            StudioDebug.Initial();
            StudioDesign.Initial();
            StudioDeveloper.Initial();
            StudioTest.Initial();
            StudioDocument.Initial();
            StudioFunction.Initial();
            StudioInitialPage.Initial();
            StudioSettingPage.Initial();
            StudioShortcut.Initial();
            StudioJavaScript.Initial();
            StudioPermission.Initial();
            StudioPublish.Initial();
            DesignInitial.Initial(User, RunOption);
        }
        catch (Exception e)
        {
            Application.Savelog(User, RunOption, LogType.User, ResultType.DeveloperException, "InitialStudio", "Error in Initial", e.Message);
        }
    }
}

using System;
using System.IO;
using SmartPlatform.BaseScript;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// Needs SmartStudio.dll beside the tests: tests/SmartPortal.Tests.csproj gets
/// &lt;ProjectReference Include="../../005_SmartStudio/SmartStudio.csproj" /&gt;.
/// </summary>
public class SmartStudioPluginTests
{
    [Fact]
    public void StartLoadsSmartStudioAndRegistersTheStudioPages()
    {
        // A content root whose settings name the plugin and whose plugin folder holds its dll.
        string Root = Path.Combine(Path.GetTempPath(), "sp-studio-" + Guid.NewGuid().ToString("N"));
        string PluginFolder = Path.Combine(Root, Application.DefaultPluginUrl.Trim('/'), "SmartStudio");
        Directory.CreateDirectory(PluginFolder);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "SmartStudio.dll"), Path.Combine(PluginFolder, "SmartStudio.dll"));
        File.WriteAllText(Path.Combine(Root, Application.SettingFile), "{ \"AppPlugins\": \"SmartStudio\" }");
        try
        {
            using (AdvUser User = new AdvUser())
            using (RunOption RunOption = new RunOption("StartUp", ActType.Content))
            {
                // The program's start as Startup.Configure runs it, in the mode that needs no database.
                Assert.True(Application.Start(User, RunOption, Root));
                Assert.Equal("SmartStudio", Application.Option.Plugins);
                Application.ApplicationMode = ApplicationMode.Install;
                Application.Initial(User, RunOption, ApplicationInitial.GetSteps(Application.ApplicationMode), null);

                // InitialPlugin keeps "-<name>(t)" once the constructor has run and the plugin's
                // version (16.0.2) is not older than the platform's (16.00.02); "(t-old)" or any
                // "(f-...)" status means it was not loaded as it should be.
                PluginInfo Info = Application.Plugins["SmartStudio"];
                Assert.NotNull(Info);
                Assert.Equal("-SmartStudio(t)", Info.PluginStatus);

                // Each studio screen is reachable under its BaseUrl, with the handler of its class.
                (string Url, string Action)[] Pages =
                {
                    ("/admin/studio/", "ManageStudio"),
                    ("/admin/object/", "ManageObject"),
                    ("/admin/object/Analyze/", "AnalyzeData"),
                    ("/admin/studio/Copy/", "StudioCopy"),
                    ("/admin/studio/setting/", "StudioSetting"),
                    ("/admin/studio/report/", "StudioReports"),
                    ("/admin/object/wizard/", "ObjectWizard"),
                    ("/admin/object/control/", "ObjectControl"),
                    ("/admin/studio/Component/", "ManageComponent"),
                    ("/admin/studio/database/", "ManageDataBase"),
                    ("/admin/studio/datamodel/", "ManageDataModel"),
                    ("/admin/studio/develop/", "ManageDevelop"),
                    ("/admin/studio/debug/", "ManageDebug"),
                    ("/admin/studio/design/", "ManageDesign"),
                    ("/admin/studio/developer/", "ManageDeveloper"),
                    ("/admin/studio/test/", "StudioTest"),
                    ("/admin/studio/document/", "ManageDocument"),
                    ("/admin/studio/function/", "ManageFunction"),
                    ("/admin/studio/Initialpage/", "ManageInitial"),
                    ("/admin/studio/shortcut/", "ManageShortcut"),
                    ("/admin/studio/javascript/", "ManageJavaScript"),
                    ("/admin/studio/permission/", "StudioPermission"),
                    ("/admin/studio/publish/", "ManagePublish"),
                };
                foreach ((string Url, string Action) in Pages)
                {
                    ActionItem Item = Application.Actions[0, Url];
                    Assert.True(Item != null, "no page at " + Url);
                    Assert.Equal(Action, Item.ActAction);
                }
                ActionItem SettingPage = Application.Actions[0, UltraUrl.Combine(Application.DefaultAdminUrl, "/studio/settingpage/")];
                Assert.NotNull(SettingPage);
                Assert.Equal("ManageSettingPage", SettingPage.ActAction);
                // The object wizard saves through the "ManageObject" action, found by name.
                Assert.Same(Application.Actions[0, "/admin/object/"], Application.Actions[0, "ManageObject"]);
            }
        }
        finally
        {
            Directory.Delete(Root, true);
        }
    }
}

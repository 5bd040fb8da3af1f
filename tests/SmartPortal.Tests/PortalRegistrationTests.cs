using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using SmartPlatform.BaseLibrary;
using SmartPlatform.BaseScript;
using Xunit;

namespace SmartPortal.Tests;

/// <summary>
/// The start hands App_Code/Initial.InitialPortal to the software step (Application.InitialSoftware);
/// every page class it names must then be reached by its own BaseUrl: ActionList.CheckUrl finds an
/// entry that runs that class's page. The step runs again with the Local source and the web-API
/// and web-app features on, so that the pages it registers only then are checked too.
/// </summary>
[Collection("Portal")]
public class PortalRegistrationTests
{
    public PortalRegistrationTests(PortalHost Portal)
    {
    }

    [Fact]
    public void EveryPageThatInitialPortalNamesIsReachedByItsBaseUrl()
    {
        MethodInfo initialPortal = typeof(SmartPortal.App_Code.Initial).GetMethod("InitialPortal", BindingFlags.Public | BindingFlags.Static);
        Assert.Same(initialPortal, Application.InitialSoftware?.Method);

        using (var User = new AdvUser())
        using (var RunOption = new RunOption("Startup", ActType.Run))
        {
            Application.ApplicationSource = ApplicationSource.Local;
            Application.WebService = true;
            Application.Settings.AddReplace("AppWebAppActive", "true");
            InitialResult result = Application.InitialSoftware(User, RunOption);
            Assert.True(result.Status == InitialStatus.Success, "InitialPortal failed: " + result.Message);
        }

        List<Type> pages = CalledInitialTypes(initialPortal)
            .Where(t => t.GetField("BaseUrl", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic) != null)
            .ToList();
        // A broken scan must not pass with nothing to check.
        Assert.True(pages.Count >= 30, "only " + pages.Count + " page classes found");

        var missing = new List<string>();
        foreach (Type page in pages)
        {
            string baseUrl = (string)page.GetField("BaseUrl", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            ActionItem item = Application.Actions.CheckUrl(0, baseUrl);
            if (item == null || item.ActRun == null || !DeclaredIn(PageOf(item.ActRun), page))
            {
                missing.Add(page.Name + " " + baseUrl + (item == null ? " (no entry)" : " (entry of " + item.ActRun?.Method.DeclaringType?.Name + ")"));
            }
        }
        Assert.True(missing.Count == 0, "not reached by BaseUrl: " + string.Join(", ", missing));
    }

    /// <summary>
    /// The class of the page an entry runs; a page taking a DetailList or JsonList is registered
    /// through Application's wrapper, which holds the page's own delegate.
    /// </summary>
    private static Type PageOf(Delegate Run)
    {
        Delegate inner = Run.Target?.GetType().GetFields().Select(f => f.GetValue(Run.Target)).OfType<Delegate>().FirstOrDefault();
        return (inner ?? Run).Method.DeclaringType;
    }

    private static bool DeclaredIn(Type declaring, Type page)
    {
        for (Type t = declaring; t != null; t = t.DeclaringType)
        {
            if (t == page)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The declaring types of every static Initial method that the method body calls, read from
    /// its IL.
    /// </summary>
    private static IEnumerable<Type> CalledInitialTypes(MethodInfo method)
    {
        var oneByte = new Dictionary<short, OpCode>();
        var twoByte = new Dictionary<short, OpCode>();
        foreach (FieldInfo f in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            var op = (OpCode)f.GetValue(null);
            if ((op.Value & 0xFF00) == 0xFE00)
                twoByte[(short)(op.Value & 0xFF)] = op;
            else
                oneByte[op.Value] = op;
        }
        byte[] il = method.GetMethodBody().GetILAsByteArray();
        var found = new HashSet<Type>();
        int i = 0;
        while (i < il.Length)
        {
            OpCode op = il[i] == 0xFE ? twoByte[il[++i]] : oneByte[il[i]];
            i++;
            int size = op.OperandType switch
            {
                OperandType.InlineNone => 0,
                OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
                OperandType.InlineVar => 2,
                OperandType.InlineI8 or OperandType.InlineR => 8,
                OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
                _ => 4
            };
            if ((op == OpCodes.Call || op == OpCodes.Callvirt) && method.Module.ResolveMethod(BitConverter.ToInt32(il, i)) is MethodInfo called
                && called.IsStatic && called.Name == "Initial")
            {
                found.Add(called.DeclaringType);
            }
            i += size;
        }
        return found;
    }
}

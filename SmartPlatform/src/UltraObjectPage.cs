/*
 * Registers the Page object type with the application object registry and renders it by the loaded
 * object's ObjectStructure value. Draw first serves a cached result when the action allows
 * caching. Otherwise it loads an AdvObject into RunOption.Object and hands it to the matching
 * ObjectPage* renderer. Setting uses the same dispatch but skips the cache and expects
 * RunOption.Object to be set already.
 */
using System;

using System.Drawing.Imaging;

using Microsoft.Data.SqlClient;

using System.Net.Mail;
using System.Web;
using System.Runtime.CompilerServices;
using Microsoft.AspNetCore.Http;

public class UltraObjectPage : UltraObject
{
    public UltraObjectPage(AdvUser User, RunOption RunOption)
    {
        // Draw is registered as this type's handler under a fixed identifier, and the entries
        // added below are attached to that registry item.
        UltraObjectItem Item = Application.Objects.Add(UltraObjectType.Page, Draw, "27672593-150D-4147-8AAC-FC29B93CEE4F", 0);
        Item.Add("", "");
        Item.Add("Html", "");
        Item.Add("Report", "");
        Item.Add("Menu", "");
        Item.Add("Chart", "");
        Item.Add("Tree", "");
        Item.Add("Calendar", "");

        // This page type declares no object attributes.
        _Attributes = Array.Empty<ObjectAttribute>();
    }
    public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The cache is consulted only when an action item exists and its cache mode is not None;
        // otherwise rendering always goes through the object.
        if (RunOption.ActionItem != null && RunOption.ActionItem.ActionCache != ActionCache.None)
        {
            CacheItem Current = ObjectHandler.GetActionCache(User, RunOption, BaseDetail);
            if (Current != null && !Current.IsNullOrEmpty())
            {
                // A cache hit restores the stored page header only when that header is shown for
                // the current object, then returns the cached text as the result.
                if (RunOption.IsShowHeader(RunOption.ActionItem.Object))
                {
                    if (Current.Header != null) RunOption.Page.Header = new AdvPageHeader(Current.Header);
                }
                return new ActionResult(Current.ToString());
            }
        }

        // The using block assigns RunOption.Object and disposes it when Draw returns, so renderers
        // may use it only during this call.
        using (RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
        {
            if (RunOption.Object == null)
                return UltraPage.ShowNote(User, RunOption, ResultType.NoConent, Titles.Object, Messages.ErrorEmptyData, new Enum[] { Suggestions.PleaseControlData }, "", "");

            // An empty ObjectStructure selects the plain object renderer before the switch runs.
            if (string.IsNullOrEmpty(RunOption.Object.ObjectStructure))
                return ObjectPageObject.Draw(User, RunOption, this, BaseDetail);

            switch (Code.ToLower(RunOption.Object.ObjectStructure))
            {
                case "html": return ObjectPageHtml.Draw(User, RunOption, this, BaseDetail);
                case "menu": return ObjectPageMenu.Draw(User, RunOption, this, BaseDetail);
                case "chart": return ObjectPageChart.Draw(User, RunOption, this, BaseDetail);
                case "tree": return ObjectPageTree.Draw(User, RunOption, this, BaseDetail);
                case "report": return ObjectPageReport.Draw(User, RunOption, this, BaseDetail);
                case "calendar": return ObjectCalendar.Draw(User, RunOption, this, BaseDetail);
                case "json": return ObjectPageJson.Draw(User, RunOption, this, BaseDetail);
                // Any structure name not listed falls back to the theme renderer instead of
                // reporting an error.
                default: return ObjectPageTheme.Draw(User, RunOption, this, BaseDetail);
            }
        }
    }
    public override ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // Setting does not load the object itself and reads RunOption.Object, so a caller must
        // have set it first.
        if (string.IsNullOrEmpty(RunOption.Object.ObjectStructure))
            return ObjectPageObject.Setting(User, RunOption, this, BaseDetail);

        switch (RunOption.Object.ObjectStructure.ToLower())
        {
            case "html": return ObjectPageHtml.Setting(User, RunOption, this, BaseDetail);
            case "menu": return ObjectPageMenu.Setting(User, RunOption, this, BaseDetail);
            case "chart": return ObjectPageChart.Setting(User, RunOption, this, BaseDetail);
            case "tree": return ObjectPageTree.Setting(User, RunOption, this, BaseDetail);
            case "report": return ObjectPageReport.Setting(User, RunOption, this, BaseDetail);
            case "calendar": return ObjectCalendar.Setting(User, RunOption, this, BaseDetail);
            case "json": return ObjectPageJson.Setting(User, RunOption, this, BaseDetail);
            default: return ObjectPageTheme.Setting(User, RunOption, this, BaseDetail);
        }
    }

    /// <summary>
    /// The flag only records the first call; base.Dispose is called every time, and always with
    /// true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }

        base.Dispose(true);
    }
}

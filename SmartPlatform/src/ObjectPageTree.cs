/*
 * Draws an object as a tree page and handles its settings action. Draw first marks which base
 * actions the object offers, then lets UltraObjectHandler.LoadAndAction answer the request
 * outright if it can. Otherwise it opens a page header and runs the object's query into a Tree
 * item. It copies the object's options, events and attributes onto that item and compiles it into
 * the object's value if there is none yet. The compiled output is appended to the header result
 * before the page is shown. Setting passes the object's settings URL to Code.GetActionType and
 * always reports success.
 */
using System;
using System.Reflection;

using System.Drawing.Imaging;

using Microsoft.Data.SqlClient;

using System.Net.Mail;
using System.Web;
using Microsoft.AspNetCore.Http;
using System.Runtime.CompilerServices;

public static class ObjectPageTree
{
    public static ActionResult Draw(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
    {
        // Search, export and print are switched on and filter switched off before LoadAndAction
        // runs, and LoadAndAction receives this same Object.
        Object.BaseActions.Add("search", true);
        Object.BaseActions.Add("export", true);
        Object.BaseActions.Add("print", true);
        Object.BaseActions.Add("filter", false);

        // A non-null result ends the draw at once and is returned unchanged. The Action value
        // given back here is not read again in this method.
        ActionResult Result = UltraObjectHandler.LoadAndAction(User, RunOption, Object, BaseDetail.GetList(), out string Action);
        if (Result != null)
            return Result;

        // actionResult gathers the page body. Because the final Show call is inside this using
        // block, the result is disposed only after Show has returned.
        using (ActionResult actionResult = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
        {
            // An object with fewer than two items, such as a single item, gets an error note under
            // the object title before any query runs.
            if (RunOption.Object.Items.Count < 2)
                return UltraPage.ShowNote(User, RunOption, ResultType.Error, RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()), User.Message(Messages.ErrorNotEnoughParam), "", "", "");

            using (SqlOption SqlOption = new SqlOption(SqlSource.Program))
            {
                using (AdvObjectItem MainItem = new AdvObjectItem("Tree", ComponentType.Tree))
                {
                    // The object's ObjectQuery first has its short codes compiled against the base
                    // detail list, and the resulting SQL is then run with a program-sourced
                    // SqlOption.
                    MainItem.Data = User.Query(RunOption).ExecSQL(User, RunOption, SqlOption, ShortCodes.Compile(User, RunOption, RunOption.Object.ObjectQuery, null, BaseDetail.GetList()));
                    try
                    {
                        if (RunOption.Object.Options["Title"] != null)
                            MainItem.AddAttribute(ItemAttribute.Title, RunOption.Object.Options["Title"].ToString());

                        if (RunOption.Object.Options["value"] != null)
                            MainItem.AddAttribute(ItemAttribute.Value, RunOption.Object.Options["value"].ToString());

                        if (RunOption.Object.Options["ParentId"] != null)
                            MainItem.AddAttribute(ItemAttribute.ParentId, RunOption.Object.Options["ParentId"].ToString());

                        // The empty-data check comes after the Title, value and ParentId
                        // attributes are added. Returning from here still runs the finally block,
                        // so the data is disposed.
                        if (MainItem.Data.Empty())
                            return UltraPage.ShowNote(User, RunOption, ResultType.Error, RunOption.Object.ObjectTitle.ToString(User, RunOption, RunOption.DrawOption, null, BaseDetail.GetList()), User.Message(Messages.ErrorEmptyData), "", "", "");

                        if (RunOption.CheckEvent(ObjectEvent.OnDrawRow))
                            MainItem.AddEvent(ItemEvent.OnDrawRow, RunOption.GetEvent(ObjectEvent.OnDrawRow).ToString());

                        // Unlike OnDrawRow and OnClick, this event is built from the raw object
                        // option stored under the event's name rather than from GetEvent.
                        if (RunOption.CheckEvent(ObjectEvent.OnNoSection))
                            MainItem.AddEvent(new AdvObjectItemEvent(RunOption.Object.Options[ObjectEvent.OnNoSection.ToString()]));

                        if (RunOption.CheckEvent(ObjectEvent.OnClick))
                            MainItem.AddEvent(ItemEvent.OnClick, RunOption.GetEvent(ObjectEvent.OnClick));

                        if (RunOption.CheckAttribute(ObjectAttribute._IsMultiLine))
                            MainItem.AddAttribute(ItemAttribute._IsMultiLine, RunOption.GetAttribute(ObjectAttribute._IsMultiLine));

                        if (RunOption.CheckAttribute(ObjectAttribute._ResponsiveType))
                            MainItem.AddAttribute(ItemAttribute._ResponsiveType, RunOption.GetAttribute(ObjectAttribute._ResponsiveType));

                        if (RunOption.CheckAttribute(ObjectAttribute._IsEmptyRow))
                        {
                            MainItem.AddAttribute(ItemAttribute._IsEmptyRow, RunOption.GetAttribute(ObjectAttribute._IsEmptyRow));
                            if (RunOption.CheckAttribute(ObjectAttribute._EmptyCount))
                                MainItem.AddAttribute(ItemAttribute._EmptyCount, RunOption.GetAttribute(ObjectAttribute._EmptyCount));
                        }

                        if (RunOption.CheckAttribute(ObjectAttribute._MinimumRow))
                            MainItem.AddAttribute(ItemAttribute._MinimumRow, RunOption.GetAttribute(ObjectAttribute._MinimumRow));

                        if (RunOption.CheckAttribute(ObjectAttribute.IsShowHeader))
                            MainItem.AddAttribute(ItemAttribute.IsShowHeader, RunOption.GetAttribute(ObjectAttribute.IsShowHeader));

                        // When the object sets no IsShowFooter attribute, the footer flag falls
                        // back to whether MainItem itself carries an OnPaging event.
                        if (RunOption.CheckAttribute(ObjectAttribute.IsShowFooter))
                            MainItem.AddAttribute(ItemAttribute.IsShowFooter, RunOption.GetAttribute(ObjectAttribute.IsShowFooter));
                        else
                            MainItem.AddAttribute(ItemAttribute.IsShowFooter, MainItem.CheckEvent(ObjectEvent.OnPaging));

                        if (RunOption.CheckAttribute(ObjectAttribute.IsSelectColumn))
                            MainItem.AddAttribute(ItemAttribute.IsSelectColumn, RunOption.GetAttribute(ObjectAttribute.IsSelectColumn));

                        // The element compiler runs only when ObjectValue is empty. A value that
                        // is already set is kept, and it is compiled below together with
                        // ObjectQuery.
                        if (RunOption.Object.ObjectValue.Length == 0)
                            RunOption.Object.ObjectValue = ElementCompiler.Compile(User, RunOption, MainItem, RunOption.DrawOption, BaseDetail.GetList());

                        actionResult.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));

                    }
                    finally
                    {
                        // The query data is disposed on every path out of the try block, including
                        // both early ShowNote returns, whenever it implements IDisposable.
                        if (MainItem.Data is IDisposable RecordDis)
                            RecordDis.Dispose();
                    }
                }
            }

            return UltraPage.Show(User, RunOption, Object, actionResult, BaseDetail);
        }
    }
    /// <summary>
    /// The action type is resolved against the object URL with "/setting/" appended. Whatever
    /// GetActionType returns is discarded, and Success is always returned.
    /// </summary>
    public static ActionResult Setting(AdvUser User, RunOption RunOption, UltraObject Object, Parameters BaseDetail)
    {
        Code.GetActionType(User, RunOption, BaseDetail.GetList(), UltraUrl.Combine(RunOption.Object.GetObjectUrl(RunOption, false), "/setting/"));

        return new ActionResult(ResultType.Success);
    }
}

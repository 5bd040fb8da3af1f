/*
 * Renders a report filter page. Draw reads the "ReportName" detail and resolves it into a target
 * URL. It then either builds a form from the object's items, with Preview, Print and Export
 * buttons that submit to that URL, or compiles the object's own value when it has one. The
 * constructor registers Draw as the Filter handler in Application.Objects. During Draw,
 * RunOption.Object holds the request's AdvObject, UltraObjectHandler.LoadAndAction may end the
 * request early with its own result, and the assembled body is handed to UltraPage.Show.
 */
using System;
using SmartPlatform.Object;

namespace SmartPlatform.Ultras
{
    public class UltraObjectFilter : UltraObject
    {
        /// <summary>
        /// Each construction adds a Filter entry to Application.Objects whose page callback is this
        /// instance's Draw, and gives it the filter icon.
        /// </summary>
        public UltraObjectFilter()
        {
            UltraObjectItem Item = Application.Objects.Add(UltraObjectType.Filter, new BaseOnPage(Draw), "E9B6498C-6346-497F-A7BF-988D71C71E26", 6);
            Item.ObjectIcon = "/themes/base/svg/filter.svg";
            IsUpdateVariable = true;
        }

        /// <summary>
        /// Steps run in this order: check ReportName, build the object, let LoadAndAction
        /// short-circuit, resolve the URL, then render either the generated form or the object's
        /// value.
        /// </summary>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            JsonItem ReportName = RunOption.SelectDetail("ReportName", null, BaseDetail.GetList());
            // Without a ReportName the form has no target, so an error prolog naming the current
            // action is returned before any object is built.
            if (ReportName is null)
            {
                return Application.ShowProlog(User, RunOption, LogType.Error, ResultType.ApplicationError, User.Title(Titles.ReportFilter), User.Message(Messages.ErrorFindReport), User.Title(Titles.ObjectName) + ":" + RunOption.ActionName);
            }
            AdvObject Object;
            // The new AdvObject is stored on RunOption.Object and disposed when this block ends,
            // so everything that reads RunOption.Object must finish inside it, including the final
            // UltraPage.Show.
            using (Object = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                if (RunOption.Object is null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.NoContent, Titles.Object, Messages.ErrorEmptyData, new Enum[] { Suggestions.PleaseControlData });
                }
                ActionResult AR = UltraObjectHandler.LoadAndAction(User, RunOption, this, BaseDetail.GetList(), out string Action);
                // A non-null result means LoadAndAction produced the response itself, and it is
                // returned unchanged.
                if (AR is not null)
                {
                    return AR;
                }
                string URL = ReportName.ToString();
                // A ReportName that begins with '/' is used as the path as it is. Any other name
                // is looked up as an action in the user's program. For example, "Sales" whose
                // action has ActUrl "/r/sales" becomes "/r/sales"; if no such action or ActUrl
                // exists, it becomes DefaultPlatformUrl + "Sales".
                if (!URL.StartsWith('/'))
                {
                    // Code.UserProgram is the fallback program when User.Program(RunOption)
                    // returns null.
                    int ProgramId = Code.UserProgram;
                    if (User.Program(RunOption) is not null)
                    {
                        ProgramId = User.Program(RunOption).ProgramId;
                    }
                    ActionItem Act = Application.Actions[ProgramId, URL];
                    if (Act is not null && !string.IsNullOrEmpty(Act.ActUrl))
                    {
                        URL = Act.ActUrl;
                    }
                    else
                    {
                        URL = Application.DefaultPlatformUrl + URL;
                    }
                }
                using (ActionResult Result = UltraPage.PageHeader(User, RunOption, BaseDetail.GetList()))
                {
                    if (RunOption.Object.ObjectValue.IsNullOrEmpty())
                    {
                        // These attributes are written onto the items of RunOption.Object, because
                        // the form below uses that same Items collection.
                        foreach (AdvObjectItem Item in RunOption.Object.Items)
                        {
                            Item.AddAttribute(ItemAttribute.EmptyOption, true);
                            Item.AddAttribute(ItemAttribute.EmptyTitle, "");
                            Item.AddAttribute(ItemAttribute.EmptyTitle, "");
                            Item.AddAttribute(ItemAttribute.ColCount, "6");
                        }
                        using (AdvObjectItem Form = new AdvObjectItem("Form", ComponentType.Form))
                        {
                            // The form takes the object's Items collection directly, and the
                            // hidden _Filter input and the button group are then added through
                            // Form.Items.
                            Form.Items = RunOption.Object.Items;
                            Form.Action = new ActionResult(URL);
                            if (RunOption.CheckAttribute(ObjectAttribute.Class))
                            {
                                Form.Class.Append(RunOption.GetAttribute(ObjectAttribute.Class));
                            }
                            if (RunOption.CheckAttribute(ItemAttribute.ClassContainer))
                            {
                                Form.AddAttribute(ItemAttribute.ClassContainer, RunOption.GetAttribute(ItemAttribute.ClassContainer));
                            }
                            // Every submission of this form carries a hidden _Filter field with
                            // the value "true".
                            Form.Items.AddInput(ComponentType.Hidden, "_Filter", "true", "");
                            AdvObjectItem buttons = new AdvObjectItem("Buttons", ComponentType.Buttons);
                            buttons.AddAttribute(ItemAttribute.ColCount, "12");
                            buttons.Items = new AdvObjectItems();
                            // All three buttons submit the same form fields and differ only in
                            // Action and attributes. Preview goes to "/" and Print to "/preview/",
                            // both loaded as a page into JavaScript.SectionMain. Export goes to
                            // "/export/" with the _Blank type and no target section.
                            AdvObjectItem preview = buttons.Items.Add("Preview", ComponentType.Button, HtmlButtonType.Form);
                            preview.Title = new AdvObjectPart(User.Title(Titles.Preview));
                            preview.Class.Append(PlatformClass.sp_btn);
                            preview.Class.Append("sp-btn-preview");
                            preview.Action = new ActionResult("/");
                            preview.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);
                            preview.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                            AdvObjectItem print = buttons.Items.Add("Print", ComponentType.Button, HtmlButtonType.Form);
                            print.Title = new AdvObjectPart(User.Title(Titles.Print));
                            print.Class.Append(PlatformClass.sp_btn);
                            print.Class.Append("sp-btn-print");
                            print.Action = new ActionResult("/preview/");
                            print.AddAttribute(ItemAttribute.Ultra_Target, JavaScript.SectionMain);
                            print.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type.Page.ToString());
                            AdvObjectItem export = buttons.Items.Add("Export", ComponentType.Button, HtmlButtonType.Form);
                            export.Title = new AdvObjectPart(User.Title(Titles.Export));
                            export.Class.Append(PlatformClass.sp_btn);
                            export.Class.Append("sp-btn-export");
                            export.Action = new ActionResult("/export/");
                            export.AddAttribute(ItemAttribute.Ultra_Type, Ultra_Type._Blank.ToString());
                            Form.Items.Add(buttons);
                            Result.Append(ElementCompiler.ParserObject(User, RunOption, Form, RunOption.DrawOption, null, BaseDetail.GetList()));
                        }
                    }
                    else
                    {
                        Result.Append(UltraObjectHandler.Compile(User, RunOption, BaseDetail.GetList(), RunOption.Object.ObjectQuery, RunOption.Object.ObjectValue));
                    }
                    // IsFilter is cleared before the page is shown, on both the generated-form and
                    // the compiled-value paths.
                    IsFilter = false;
                    return UltraPage.Show(User, RunOption, this, Result, BaseDetail);
                }
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Sets disposed on the first call only, and always passes true to the base Dispose,
        /// whatever value disposing has.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            base.Dispose(true);
        }
        #endregion

    }

}

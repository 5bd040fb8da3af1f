
/*
 * Registers the design object type with Application.Objects when constructed and renders it by
 * choosing a report or form designer. The constructor passes Draw as a callback, adds an empty, a
 * Report and a Form sub-type, sets no attributes, and lists the load events. It also registers its
 * actions, where only design and insert run on enter. Draw wraps the current object, reads its
 * structure to pick the designer, and hands control to it.
 */
namespace SmartPlatform;

class UltraObjectDesign : UltraObject
{
    public UltraObjectDesign()
    {
        // Draw is passed as a method group, so the registry calls back into this instance.
        var AObjectDesign = Application.Objects.Add(UltraObjectType.Design, Draw, "BAFB615F-C3C3-4F9F-99BE-9179FEBA6314", 7);
        AObjectDesign.Add("", "");
        AObjectDesign.Add(UltraObjectDesignType.Report, "");
        AObjectDesign.Add(UltraObjectDesignType.Form, "");
        AObjectDesign.Attributes = new ObjectAttribute[0];
        // Only the load and load-error events are declared for this object type.
        AObjectDesign.Events = new ObjectEvent[]
        {
            ObjectEvent.OnLoad,
            ObjectEvent.OnLoadError,
        };
        //
        BaseActions.Add("design", true);
        BaseActions.Add("submit", false);
        BaseActions.Add("list", false);
        BaseActions.Add("preview", false);
        BaseActions.Add("print", false);
        //
        BaseActions.Add("insert", true);
        BaseActions.Add("edit", false);
        BaseActions.Add("save", false);
        BaseActions.Add("delete", false);
        BaseActions.Add("change", false);
        BaseActions.Add("edititem", false);
        BaseActions.Add("deleteitem", false);
        BaseActions.Add("cancel", false);
        BaseActions.Add("catch", false);
        BaseActions.Add("update", false);
    }

    public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // The new AdvObject is stored on RunOption.Object for the designers to read. The using
        // block disposes it when Draw returns.
        using (var o = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
        {
            if (RunOption.Object == null)
            {
                return UltraPage.ShowNote(User, RunOption, ResultType.NoContent, Titles.Object, Messages.ErrorEmptyData, Suggestions.PleaseControlData);
            }
            //
            var DesignType = UltraObjectDesignType.Report;
            // An empty or null structure keeps Report as the design type.
            if (!string.IsNullOrEmpty(RunOption.Object.ObjectStructure))
            {
                // Report is passed as the fallback for the conversion.
                DesignType = Code.ToEnum(RunOption.Object.ObjectStructure, UltraObjectDesignType.Report);
            }
            //
            if (DesignType == UltraObjectDesignType.Report)
            {
                return UltraObjectDesignReport.Draw(User, RunOption, this, BaseDetail);
            }
            // Any design type other than Report is drawn by the form designer.
            return UltraObjectDesignForm.Draw(User, RunOption, this, BaseDetail);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            disposed = true;
        }
        base.Dispose(true);
    }

    public override ActionResult Setting(AdvUser User, RunOption RunOption, Parameters BaseDetail)
    {
        // This object has no settings page, so it throws instead of returning the base error
        // title.
        throw new NotSupportedException();
    }
}

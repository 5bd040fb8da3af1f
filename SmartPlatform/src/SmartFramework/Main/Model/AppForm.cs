
/*
 * Registers a form object type and renders it by choosing an entry point from the object's
 * structure name. The constructor adds the registration and three structure items. Draw builds the
 * object from the request parameters, stores it on RunOption, and hands off to the detail or
 * master/detail entry point.
 */
namespace SmartFramework.Main.Model
{
    internal class AppForm : UltraObject
    {
        public AppForm()
        {
            UltraObjectItem Item = Application.AppObjects.Add(UltraObjectType.AppForm, Draw, "A0792D63-7711-4669-881B-06CB0032F88D", 2);
            Item.Add("", "");
            Item.Add("Detail", "");
            Item.Add("Master/Detail", "");
        }

        public override ActionResult Draw(AdvUser User, RunOption RunOption, Parameters BaseDetail)
        {
            using (AdvObject Base = RunOption.Object = new AdvObject(User, RunOption, BaseDetail.GetList()))
            {
                if (RunOption.Object == null)
                {
                    return UltraPage.ShowNote(User, RunOption, ResultType.DataNotFound, Titles.Object, Messages.ErrorEmptyData, new Enum[] { Suggestions.PleaseControlData });
                }
                // The name is compared lowercased, so the constructor's "Detail" and
                // "Master/Detail" match in any case; an empty or unknown structure falls to the
                // default, which passes false where "detail" passes true.
                switch (RunOption.Object.ObjectStructure.ToLower())
                {
                    case "detail":
                        return UltraObjectFormDetail._EnterDetail(User, RunOption, BaseDetail, true, this);

                    case "master/detail":
                        return UltraObjectFormMaster._EnterMasterDetail(User, RunOption, BaseDetail, this);

                    default:
                        return UltraObjectFormDetail._EnterDetail(User, RunOption, BaseDetail, false, this);
                }
            }
        }
    }
}

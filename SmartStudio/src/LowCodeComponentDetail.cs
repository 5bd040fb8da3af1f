/*
 * Shows a component's name, icon and code as read-only cells, plus an edit button. If the element
 * cannot be opened, a 404 note is returned instead. The cells sit in a flat table and each takes a
 * column span of 6.
 */
using System;

internal static class LowCodeComponentDetail
{
    private const string BaseUrl = "/admin/studio/lowcode/component/";

    internal static ActionResult Show(AdvUser User, RunOption RunOption, Parameters baseDetail, int programId, int ObjectElementId)
    {
        using (AdvObjectElement ObjectElement = ObjectElementHandler.Open(User, RunOption, ObjectElementId, false))
        {
            if (ObjectElement == null)
            {
                return UltraPage.ShowNote(User, RunOption,
                    ResultType.Stop404, Titles.ManageElement, Messages.ThisComponentNotExist,
                    new Enum[] { Suggestions.ConfirmExistElementId }, "", ""
                );
            }
            else
            {
                // The field labels come from User.Language.GetString, not from the Titles enum
                // used for the edit button.
                using (AdvObjectItem PageBody = new AdvObjectItem("Page", ComponentType.FlatTable))
                {
                    PageBody.Items = new AdvObjectItems();
                    PageBody.Class.Append("sp-p-flat");

                    AdvObjectItem ElementName = PageBody.Items.Add("ElementName", ComponentType.ClientData);
                    ElementName.Title = new AdvObjectPart(User.Language.GetString("Name"));
                    ElementName.Class.Append("sp-html");
                    // Values are taken straight from the opened element, so the table shows its
                    // state as it was when the element was opened.
                    ElementName.Value = new ActionResult(ObjectElement.ElementName);
                    ElementName.AddAttribute(ItemAttribute.HtmlColSpan, 6);

                    // The icon is drawn as an HtmlIcon with the stored icon value, not as plain
                    // text.
                    AdvObjectItem ElementIcon = PageBody.Items.Add("ElementIcon", ComponentType.HtmlIcon, HtmlIconType.Default);
                    ElementIcon.Title = new AdvObjectPart(User.Language.GetString("Icon"));
                    ElementIcon.Value = new ActionResult(ObjectElement.ElementIcon);
                    ElementIcon.Class.Append("sp-icon");
                    ElementIcon.AddAttribute(ItemAttribute.HtmlColSpan, 6);

                    AdvObjectItem ElementCode = PageBody.Items.Add("ElementCode", ComponentType.ClientData);
                    ElementCode.Title = new AdvObjectPart(User.Language.GetString("Code"));
                    ElementCode.Value = new ActionResult(ObjectElement.ElementCode);
                    ElementCode.AddAttribute(ItemAttribute.HtmlColSpan, 6);

                    AdvObjectItem Edit = PageBody.Items.Add("Edit", ComponentType.HtmlButton);
                    Edit.Title = new AdvObjectPart(User.Title(Titles.Edit));
                    // The edit URL carries ObjectElementId in the same query form as the tab URLs
                    // on the component page.
                    Edit.Action = User.CreateUrl(RunOption, BaseUrl, "/edit/?ObjectElementId=" + ObjectElementId);
                    Edit.Class.Append("sp-btn sp-btn-edit");
                    Edit.AddAttribute(ItemAttribute.HtmlColSpan, 6);

                    // A null parameter list is passed, so no request parameters reach the compiled
                    // table.
                    return ElementCompiler.Compile(User, RunOption, PageBody, RunOption.DrawOption, null);
                }
            }
        }
    }
}

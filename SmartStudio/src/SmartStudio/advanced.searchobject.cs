/*
 * Draws the advanced object search page under BaseUrl. The page has a text box, seven switches for
 * the kinds of object records to include, and a submit button that targets the SearchResult area.
 * AdvanceSearch first handles the search action: when ActType is set, only the result list is
 * returned. Otherwise it builds the form, normalises BaseDetail (Text becomes AdvancedText,
 * IsObject and IsObjectDetail default to on) and then calls Search with that same BaseDetail. This
 * way the first page already shows results, or a prompt to enter a search word.
 */
using SmartPlatform;
using SmartPlatform.Object;
using System.Text;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Sockets;

	static class ManageObjectSearch
	{
		/// <summary>
		/// Used for dispatch, as the form action and as the Back link target.
		/// </summary>
		private static string BaseUrl = "/admin/Object/research/";

        public static ActionResult AdvanceSearch(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
        {
            // The search action returns only the results when ActType is anything but none. With
            // none it falls through and the full page is drawn.
            switch (Code.GetActionType(User, RunOption, BaseDetail.GetList(), BaseUrl))
            {
                case "search":
                    if (RunOption.ActType != ActType.none)
                    {
                        return Search(User, RunOption, BaseDetail, ProgramId);
                    }
                    break;
            }
            using (AdvObjectItem BaseObject = new AdvObjectItem("Page", ComponentType.ObjectPage))
            {
                BaseObject.Items = new AdvObjectItems();
                AdvObjectItem FormGroup = BaseObject.Items.Add("Form", ComponentType.DivForm);
                FormGroup.Action = User.CreateUrl(RunOption, BaseUrl);
                FormGroup.Items = new AdvObjectItems();
                FormGroup.Class.Append(PlatformClass.FormRow_ltr);
                AdvObjectItem AdvancedText = FormGroup.Items.Add("AdvancedText", ComponentType.TextBox);
                AdvancedText.Title = new AdvObjectPart(User.Title(Titles.AdvancedSearch));
                // AdvancedText takes precedence. A plain Text parameter is moved into AdvancedText
                // and removed, so Search, which only checks AdvancedText, picks it up; Text=foo
                // becomes AdvancedText=foo.
                if (BaseDetail["AdvancedText"] != null)
                    AdvancedText.Value = new ActionResult(BaseDetail["AdvancedText"].ToString());
                else if (BaseDetail["Text"] != null)
                {
                    AdvancedText.Value = new ActionResult(BaseDetail["Text"].ToString());
                    BaseDetail.Add("AdvancedText", BaseDetail["Text"].ToString());
                    BaseDetail.Remove("Text");
                }
                AdvancedText.Class.Append("sp-ltr");
                AdvObjectItem IsObject = FormGroup.Items.Add("IsObject", ComponentType.CheckBoxSwitch);
                IsObject.Title = new AdvObjectPart(User.Language.GetString("IsObject"));
                // With no incoming value, IsObject and IsObjectDetail are shown on and are also
                // appended to BaseDetail, so the Search call below uses them too.
                if (BaseDetail["IsObject"] != null)
                    IsObject.Value = new ActionResult(BaseDetail["IsObject"].ToString());
                else
                {
                    IsObject.Value = new ActionResult("true");
                    BaseDetail.Append("IsObject", true);
                }
                IsObject.AddAttribute(ItemAttribute.CheckOpposite, 1);
                AdvObjectItem IsObjectDetail = FormGroup.Items.Add("IsObjectDetail", ComponentType.CheckBoxSwitch);
                IsObjectDetail.Title = new AdvObjectPart(User.Language.GetString("IsObjectDetail"));
                if (BaseDetail["IsObjectDetail"] != null)
                    IsObjectDetail.Value = new ActionResult(BaseDetail["IsObjectDetail"].ToString());
                else
                {
                    IsObjectDetail.Value = new ActionResult("true");
                    BaseDetail.Append("IsObjectDetail", true);
                }
                IsObjectDetail.AddAttribute(ItemAttribute.CheckOpposite, 1);
                // The remaining switches only echo incoming values. Nothing is written to
                // BaseDetail, so they start off.
                AdvObjectItem IsObjectOption = FormGroup.Items.Add("IsObjectOption", ComponentType.CheckBoxSwitch);
                IsObjectOption.Title = new AdvObjectPart(User.Language.GetString("IsObjectOption"));
                if (BaseDetail["IsObjectOption"] != null)
                    IsObjectOption.Value = new ActionResult(BaseDetail["IsObjectOption"].ToString());
                IsObjectOption.AddAttribute(ItemAttribute.CheckOpposite, 1);
                AdvObjectItem IsObjectMenu = FormGroup.Items.Add("IsObjectMenu", ComponentType.CheckBoxSwitch);
                IsObjectMenu.Title = new AdvObjectPart(User.Language.GetString("IsObjectMenu"));
                if (BaseDetail["IsObjectMenu"] != null)
                    IsObjectMenu.Value = new ActionResult(BaseDetail["IsObjectMenu"].ToString());
                IsObjectMenu.AddAttribute(ItemAttribute.CheckOpposite, 1);
                AdvObjectItem IsObjectRule = FormGroup.Items.Add("IsObjectRule", ComponentType.CheckBoxSwitch);
                IsObjectRule.Title = new AdvObjectPart(User.Language.GetString("IsObjectRule"));
                if (BaseDetail["IsObjectRule"] != null)
                    IsObjectRule.Value = new ActionResult(BaseDetail["IsObjectRule"].ToString());
                IsObjectRule.AddAttribute(ItemAttribute.CheckOpposite, 1);
                AdvObjectItem IsObjectHistory = FormGroup.Items.Add("IsObjectHistory", ComponentType.CheckBoxSwitch);
                IsObjectHistory.Title = new AdvObjectPart(User.Language.GetString("IsObjectHistory"));
                if (BaseDetail["IsObjectHistory"] != null)
                    IsObjectHistory.Value = new ActionResult(BaseDetail["IsObjectHistory"].ToString());
                IsObjectHistory.AddAttribute(ItemAttribute.CheckOpposite, 1);
                AdvObjectItem IsObjectDeleted = FormGroup.Items.Add("IsObjectDeleted", ComponentType.CheckBoxSwitch);
                IsObjectDeleted.Title = new AdvObjectPart(User.Language.GetString("IsObjectDeleted"));
                if (BaseDetail["IsObjectDeleted"] != null)
                    IsObjectDeleted.Value = new ActionResult(BaseDetail["IsObjectDeleted"].ToString());
                IsObjectDeleted.AddAttribute(ItemAttribute.CheckOpposite, 1);

                // The button's OptionRow names "SearchResult", the area added right after it, and
                // its Role is the Grid type.
                AdvObjectItem btnSearch = FormGroup.Items.Add("Search", ComponentType.Button, HtmlButtonType.Submit);
                btnSearch.Title = new AdvObjectPart(User.Language.GetString("Search"));
                btnSearch.Action = new ActionResult("/search/");
                btnSearch.Class.Append(PlatformClass.LeftBtn);
                btnSearch.Class.Append("sp-btn-search");
                btnSearch.AddAttribute(ItemAttribute.Role, Ultra_Type.Grid.ToString());
                btnSearch.AddAttribute(ItemAttribute.OptionRow, "SearchResult");

                AdvObjectItem SearchResult = FormGroup.Items.Add("SearchResult", ComponentType.ObjectPage);
                // Runs here with the already adjusted BaseDetail, so the defaults set above take
                // effect in the first results.
                SearchResult.Value = Search(User, RunOption, BaseDetail, ProgramId);
                // The footer holds only a Back link to BaseUrl and is disposed after ShowPage
                // returns.
                using (AdvObjectItem PageLinks = new AdvObjectItem("PageLinks", ComponentType.ObjectFooterPage))
                {
                    PageLinks.Items = new AdvObjectItems();
                    AdvObjectItem Back = PageLinks.Items.Add("Back", ComponentType.Button, HtmlButtonType.HyperLink);
                    Back.Action = User.CreateUrl(RunOption, BaseUrl);
                    Back.Title = new AdvObjectPart(User.Title(Titles.Back));
                    Back.Image = new AdvObjectImage(User.GetIcon(RunOption, "/object/back.png"));
                    return UltraPage.ShowPage(User, RunOption, BaseUrl, "Research", ElementCompiler.Compile(User, RunOption, BaseObject, RunOption.DrawOption, BaseDetail.GetList()), "Research", "", "", PageLinks, BaseDetail);
                }
            }
        }

		/// <summary>
		/// Public, and also called from AdvanceSearch both for the search action and for the first
		/// page.
		/// </summary>
		public static ActionResult Search(AdvUser User, RunOption RunOption, Parameters BaseDetail, int ProgramId)
		{
			// Only checks that the key is present, not what it contains. Without the key, a
			// warning note asks the user to enter a search word.
			if (BaseDetail["AdvancedText"] != null)
				return ObjectSearch.SearchObjects(User, RunOption, BaseDetail, ProgramId);
			else
				return UltraPage.ShowNote(User, RunOption, ResultType.Warning, Titles.Search, Messages.TypeYourSearch, new Enum[] { Suggestions.EnterYourSearchWord }, "", "");
		}
	}

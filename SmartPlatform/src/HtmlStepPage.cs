/*
 * Renders a step container as nested div HtmlTags: a header div, one div for each visible child
 * holding that child's title, and a body div holding the compiled output of a single active child.
 * The active child is the first child unless the page anchor names an existing child. Only that
 * child's content is compiled on each draw. The tag tree is drawn to a string before the using
 * block disposes it.
 */
using System;
using System.Data;

public class HtmlStepPage : SystemElement
{
		
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlStepPage" /> class.
        /// </summary>
        public HtmlStepPage()
        {
            _Id = (int)SystemElementType.StepPage;
            _Name = SystemElementType.StepPage.ToString();
			_Category=ComponentCategory.Global;
            _Icon = "/themes/base/images/elements/NotePage.png";
            _Types = new string[] { HtmlStepPageType.Process.ToString(), HtmlStepPageType.RootLine.ToString() };
            _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Disable };
            _ReadOnlyAttribute = "disabled";
		}

        /// <summary>
        /// Returns the specified element as an ActionResult.
        /// </summary>
        /// <param name="User">The user.</param> <param name="RunOption">The Run Option.</param> <param name="Item">The Object Item.</param> <param name="DrawOption">The DraOption.</param> <param name="DataRow">The Data Row.</param> <param name="BaseDetail">The JsonList.</param>
        /// <returns>ActionResult</returns>
        public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
        {
            // Every tag created below uses the item's or child's Id as TagId, which HtmlTag.Draw
            // writes as ultra-id unless it is "0". No html id attribute is written, because the Id
            // property is never set.
            using (HtmlTag RootTag = new HtmlTag(Item.Id.ToString(), "div"))
            {
                RootTag.Class.Append("sp-step");
                if (User.Language.IsRightToLeft)
                {
                    RootTag.Class.Append("sp-step-rtl");
                }

                // The header div is added first. Child title divs and then the body div are also
                // added to RootTag, so all of them render as siblings following the header, in
                // that order.
                HtmlTag HtmlTag = RootTag.Add(Item.Id.ToString(), "div");
                HtmlTag.Class.Append("sp-step-header");
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    foreach (ObjectItem CheckItem in Item.GetItems())
                    {
                        // A hidden child gets no title div, but it can still become the active
                        // child below, because that selection does not check visibility.
                        if (CheckItem.CheckVisible(User, RunOption, DrawOption, DataRow, BaseDetail))
                        {
                            HtmlTag HtmlTagPage = RootTag.Add(CheckItem.Id.ToString(), "div");
                            HtmlTagPage.Class.Append("sp-step-item");
                            HtmlTagPage.InnerHtml.Append(CheckItem.Title.ToString(User, RunOption, DrawOption, DataRow, BaseDetail));
                        }
                    }
                }

                var ActiveItem = "";
                // Like the checks above, a null child list is skipped here.
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    ActiveItem = Item.GetItems().GetByIndex(0).ItemName;
                }
                // The first child by position is the default, e.g. children [Intro, Details] make
                // Intro active. The anchor replaces it only when the anchor is non-empty and the
                // child list has an entry with that name; an unknown anchor keeps the first child.
                if (!string.IsNullOrEmpty(RunOption.Page.Anchor(BaseDetail)) && Item.GetItems() != null && Item.GetItems()[RunOption.Page.Anchor(BaseDetail)] != null)
                {
                    ActiveItem = RunOption.Page.Anchor(BaseDetail);
                }

                HtmlTag HtmlTagBody = RootTag.Add(Item.Id.ToString(), "div");
                HtmlTagBody.Class.Append("sp-step-body");
                if (Item.GetItems() != null && Item.GetItems().Count > 0)
                {
                    ObjectItem SelectedItem = Item.GetItems().GetByName(ActiveItem);
                    HtmlTagBody.InnerHtml.Append(ElementCompiler.Compile(User, RunOption, SelectedItem, DrawOption, BaseDetail));
                }

                // The HTML string is produced here, before RootTag and all its children are
                // disposed on leaving the using block.
                return new ActionResult(RootTag.Draw(User, RunOption, DrawOption, DataRow, BaseDetail));
            }
        }

        /// <summary>
        /// Returns the element as a JsonList.
        /// </summary>
        /// <returns>JsonList</returns>
        public override JsonList Options()
        {
            return null;
        }

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				disposed = true;
			}
			base.Dispose(true);
		}

} // End Class

/*
 * Builds a text report of how two AdvObjectItem descriptions differ. Compare runs a long series of
 * property checks one after another. For each mismatch it appends a dash-prefixed tag to a Success
 * ActionResult, then returns that result as a string. Only some tags name their property: Id,
 * ParentId, Parent, ObjectId, Alignment, Confirm, Title, Footer, FieldName, Default, Value,
 * Action, Ultra and InputMode. Every other check appends "-ObjectId", so that tag shows something
 * differed but not which property.
 */
using System;
using System.Linq;

namespace SmartPlatform.Base.Object.Control
{
    static class ObjectCompareItem
    {

        /// <summary>
        /// Base is the reference and Desc the item checked against it. CheckItemId decides whether
        /// an Id difference is reported at all. Desc must not be null, since it is read without a
        /// check in the first comparison.
        /// </summary>
        public static string Compare(AdvObjectItem Base, AdvObjectItem Desc, bool CheckItemId)
        {
            // A missing Base returns the literal "Null" before Desc is looked at.
            if (Base == null)
                return "Null";

            // Tags are appended in the order of the checks below. With CheckItemId false and only
            // ParentId and Title differing, the result holds "-ParentId" followed by "-Title".
            ActionResult Result = new ActionResult(ResultType.Success);
            if (CheckItemId && (Desc.Id != Base.Id))
            {
                Result.Append("-Id");
            }
            if (Desc.ParentId != Base.ParentId)
            {
                Result.Append("-ParentId");
            }
            if (Desc.Parent != Base.Parent)
            {
                Result.Append("-Parent");
            }
            if (Desc.ObjectId != Base.ObjectId)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemName != Base.ItemName)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ElementId != Base.ElementId)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemAlignment != Base.ItemAlignment)
            {
                Result.Append("-Alignment");
            }
            if (Desc.ItemConfirm != Base.ItemConfirm)
            {
                Result.Append("-Confirm");
            }
            if (Desc.FieldType != Base.FieldType)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemLocation != Base.ItemLocation)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemLoading != Base.ItemLoading)
            {
                Result.Append("-ObjectId");
            }
            // Title and Footer are compared against a new AdvObjectPart built from Base's part.
            // Whether equal content counts as equal depends on how AdvObjectPart defines !=.
            if (Desc.Title != new AdvObjectPart(Base.Title))
            {
                Result.Append("-Title");
            }
            if (Desc.Footer != new AdvObjectPart(Base.Footer))
            {
                Result.Append("-Footer");
            }
            if (Desc.FieldName != Base.FieldName)
            {
                Result.Append("-FieldName");
            }
            if (Desc.ItemDefault != Base.ItemDefault)
            {
                Result.Append("-Default");
            }
            // Value is compared only when Desc has one, by wrapping the string form of Base.Value
            // in a new ActionResult. Base.Value must then be non-null, since ToString is called on
            // it.
            if (Desc.Value != null && Desc.Value != new ActionResult(Base.Value.ToString()))
            {
                Result.Append("-Value");
            }
            // Action is compared by string form, so two actions that render to the same text count
            // as equal. Both must be non-null.
            if (Desc.Action.ToString() != Base.Action.ToString())
            {
                Result.Append("-Action");
            }
            if (Desc.ItemIsReadOnly != Base.ItemIsReadOnly)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemIsDisabled != Base.ItemIsDisabled)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemIsRequired != Base.ItemIsRequired)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemIsHidden != Base.ItemIsHidden)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemMatter != Base.ItemMatter)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemMinLength != Base.ItemMinLength)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemMaxLength != Base.ItemMaxLength)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemMinValue != Base.ItemMinValue)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemMaxValue != Base.ItemMaxValue)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemMinWidth != Base.ItemMinWidth)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemWidth != Base.ItemWidth)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemHeight != Base.ItemHeight)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.RealWidth != Base.RealWidth)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemFormat != Base.ItemFormat)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemRule != Base.ItemRule)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemTabIndex != Base.ItemTabIndex)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Hint != Base.Hint)
            {
                Result.Append("-ObjectId");
            }
            // Note, like Value, is skipped when Desc's is null.
            if (Desc.Note != null && Desc.Note != new AdvObjectPart(Base.Note))
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemPlaceHolder != Base.ItemPlaceHolder)
            {
                Result.Append("-ObjectId");
            }
            // Class, Style and Image are checked only when Base's value is present and non-empty.
            // An empty Base value is never reported, whatever Desc holds.
            if (Base.Class != null && !Base.Class.IsNullOrEmpty() && Desc.Class != new HtmlClass(Base.Class.ToString()))
            {
                Result.Append("-ObjectId");
            }
            if (Base.Style != null && !Base.Style.IsNullOrEmpty() && Desc.Style != new HtmlStyle(Base.Style.ToString()))
            {
                Result.Append("-ObjectId");
            }
            if (Base.Image != null && !Base.Image.IsNullOrEmpty() && Desc.Image != new AdvObjectImage(Base.Image))
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemValidate != Base.ItemValidate)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemVisible != Base.ItemVisible)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemShow != Base.ItemShow)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemReadOnly != Base.ItemReadOnly)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemExist != Base.ItemExist)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.UpdateDate != Base.UpdateDate)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemMandatory != Base.ItemMandatory)
            {
                Result.Append("-ObjectId");
            }
            // ItemLoading was already compared above, so a mismatch there adds its tag twice.
            if (Desc.ItemLoading != Base.ItemLoading)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ItemLoadingUrl != Base.ItemLoadingUrl)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Ultra != Base.Ultra)
            {
                Result.Append("-Ultra");
            }
            if (Desc.ItemMode != Base.ItemMode)
            {
                Result.Append("-InputMode");
            }
            // With no mismatches, the result is the string form of the untouched Success result.
            return Result.ToString();
        }

    }
}

using System;
using System.Linq;

namespace SmartPlatform.Base.Object.Control
{
    /// <summary>
    /// Reports which properties of two form items differ, as a string of "-Name" markers.
    /// </summary>
    static class ObjectCompareItem
    {

        /// <summary>
        /// CheckItemId lets callers ignore Id, for example when comparing copies that received new
        /// ids.
        /// </summary>
        public static string Compare(AdvObjectItem Base, AdvObjectItem Desc, bool CheckItemId)
        {
            // A null Base gives "Null". Desc is not checked, so a null Desc throws on the first
            // member access.
            if (Base == null)
                return "Null";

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
            if (Desc.Name != Base.Name)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ElementId != Base.ElementId)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Alignment != Base.Alignment)
            {
                Result.Append("-Alignment");
            }
            if (Desc.Confirm != Base.Confirm)
            {
                Result.Append("-Confirm");
            }
            if (Desc.FieldType != Base.FieldType)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Location != Base.Location)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Loading != Base.Loading)
            {
                Result.Append("-ObjectId");
            }
            // Base's Title, Footer and Note are wrapped in new parts before comparing. Whether
            // this counts as equal depends on the equality that AdvObjectPart defines.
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
            if (Desc.Default != Base.Default)
            {
                Result.Append("-Default");
            }
            // When Desc.Value is null, the Value check is skipped entirely. When Desc.Value is
            // set, Base.Value must also be non-null.
            if (Desc.Value != null && Desc.Value != new ActionResult(Base.Value.ToString()))
            {
                Result.Append("-Value");
            }
            // Actions are compared by their string form, so two distinct instances with the same
            // text count as equal.
            if (Desc.Action.ToString() != Base.Action.ToString())
            {
                Result.Append("-Action");
            }
            if (Desc.IsReadOnly != Base.IsReadOnly)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.IsDisabled != Base.IsDisabled)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.IsRequired != Base.IsRequired)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.IsHidden != Base.IsHidden)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Matter != Base.Matter)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.MinLength != Base.MinLength)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.MaxLength != Base.MaxLength)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.MinValue != Base.MinValue)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.MaxValue != Base.MaxValue)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.MinWidth != Base.MinWidth)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Width != Base.Width)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Height != Base.Height)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.RealWidth != Base.RealWidth)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Format != Base.Format)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Rule != Base.Rule)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.TabIndex != Base.TabIndex)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Hint != Base.Hint)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Note != null && Desc.Note != new AdvObjectPart(Base.Note))
            {
                Result.Append("-ObjectId");
            }
            if (Desc.PlaceHolder != Base.PlaceHolder)
            {
                Result.Append("-ObjectId");
            }
            // Class, Style and Image are compared only when Base has a non-empty value. An empty
            // Base value never reports a difference.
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
            if (Desc.Validate != Base.Validate)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Visible != Base.Visible)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Show != Base.Show)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.ReadOnly != Base.ReadOnly)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Exist != Base.Exist)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.UpdateDate != Base.UpdateDate)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Mandatory != Base.Mandatory)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Loading != Base.Loading)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.LoadingUrl != Base.LoadingUrl)
            {
                Result.Append("-ObjectId");
            }
            if (Desc.Ultra != Base.Ultra)
            {
                Result.Append("-Ultra");
            }
            if (Desc.InputMode != Base.InputMode)
            {
                Result.Append("-InputMode");
            }
            // An empty string means no listed property differed. Markers appear in the order the
            // checks run.
            return Result.ToString();
        }

    }
}

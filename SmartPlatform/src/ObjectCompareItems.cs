/// <summary>
/// 比較物件項目的相同(兩個設定物件比較)
/// </summary>
public class ObjectCompareItems : AdvCompare
{
    /// <summary>
    /// Compares two item collections matched by ItemName and stores the outcome in Message. A count
    /// mismatch adds one message. Otherwise each Desc item is looked up in Base and checked with
    /// the static Compare. That method builds a new ObjectCompareItems for child items, so nested
    /// item trees are compared recursively, one level per constructor call.
    /// </summary>
    public ObjectCompareItems(ObjectItems Base, ObjectItems Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        // With Base holding items, unequal counts end the check with "Item not Match". Per-item
        // differences and Sync marks are then not produced.
        if (Base != null && Base.Count > 0)
        {
            if (NewCount != Base.Count)
            {
                Result.Append("Item not Match");
            }
            else
            {
                foreach (AdvObjectItem objectItem in Desc)
                {
                    // Only Desc items are looked up, so with equal counts a Base item with no Desc
                    // counterpart is not named. A Desc item whose name appears twice is checked
                    // against the same Base item both times.
                    if (Base[objectItem.ItemName] != null)
                    {
                        string Message = Compare(objectItem, Base[objectItem.ItemName], false);
                        if (!string.IsNullOrEmpty(Message))
                        {
                            Result.Append(objectItem.ItemName + "<" + Message + ">");
                            // A differing item is reported as name<labels>, and Sync on the Desc
                            // item is set to Change. An item absent from Base is reported and
                            // marked Lack below. These marks are written onto the caller's
                            // objects.
                            objectItem.Sync = new Sync(objectItem.ItemName, SyncType.Change, SyncStatus.NotEqual);
                        }
                    }
                    else
                    {
                        Result.Append("Item not find" + objectItem.ItemName);
                        objectItem.Sync = new Sync(objectItem.ItemName, SyncType.Lack, SyncStatus.NotEqual);
                    }
                }
            }
        }
        else
        {
            // With Base null or empty, any Desc item is a mismatch, while both empty appends
            // nothing.
            if (NewCount != 0)
            {
                Result.Append("Item not Match");
            }
        }
        base.Message = Result.ToString();
    }
    /// <summary>
    /// 兩物件項目是否相等
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <param name="CheckItemId"></param>
    /// <returns></returns>
    public static string Compare(ObjectItem Base, ObjectItem Desc, bool CheckItemId)
    {
        // A null Base ends the comparison at once with the text "Null", which callers read as a
        // difference.
        if (Base == null)
        {
            return "Null";
        }
        ActionResult Result = new ActionResult(ResultType.Success);
        // Child items are compared whenever either side has them, by building a nested
        // ObjectCompareItems with Desc's children as its first argument. Any nested message is
        // wrapped as -Items(...).
        if (Base.GetItems() != null || Desc.GetItems() != null)
        {
            ObjectCompareItems ComparedItem = new ObjectCompareItems(Desc.GetItems(), Base.GetItems());
            if (!string.IsNullOrEmpty(ComparedItem.Message))
            {
                Result.Append("-Items(" + ComparedItem.Message + ")");
            }
        }
        // Attributes and events are compared only when Base has them. A Base without them adds
        // nothing here, whatever Desc holds.
        if (Base.Attributes != null)
        {
            ObjectCompareDictionary ComparedAttributes = new ObjectCompareDictionary(Desc.Attributes, Base.Attributes);
            if (!string.IsNullOrEmpty(ComparedAttributes.Message))
            {
                Result.Append("-Attributes(" + ComparedAttributes.Message + ")");
            }
        }
        if (Base.GetEvents() != null)
        {
            ObjectCompareEvents ObjectEvents = new ObjectCompareEvents(Desc.GetEvents(), Base.GetEvents());
            if (!string.IsNullOrEmpty(ObjectEvents.Message))
            {
                Result.Append("-Events(" + ObjectEvents.Message + ")");
            }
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
        // Title is compared through ObjectComparePart only when Desc has one, and Footer and Note
        // below follow the same rule. A nested message is wrapped in parentheses after the label.
        if (Desc.Title != null)
        {
            ObjectComparePart ObjectTitle = new ObjectComparePart(Desc.Title, Base.Title);
            if (!string.IsNullOrEmpty(ObjectTitle.Message))
            {
                Result.Append("-Title(" + ObjectTitle.Message + ")");
            }
        }
        if (Desc.Footer != null)
        {
            ObjectComparePart ObjectFooter = new ObjectComparePart(Desc.Footer, Base.Footer);
            if (!string.IsNullOrEmpty(ObjectFooter.Message))
            {
                Result.Append("-Footer(" + ObjectFooter.Message + ")");
            }
        }
        if (Desc.FieldName != Base.FieldName)
        {
            Result.Append("-FieldName");
        }
        if (Desc.ItemDefault != Base.ItemDefault)
        {
            Result.Append("-Default");
        }
        // Value, Action, Class and Style share one rule. Nothing is checked when Desc's value is
        // null. A null Base against a non-null Desc counts as a difference. Otherwise their text
        // forms are compared case-sensitively.
        if (Desc.Value != null)
        {
            if (Base.Value != null)
            {
                if (Desc.Value.ToString() != Base.Value.ToString())
                {
                    Result.Append("-Value");
                }
            }
            else
            {
                Result.Append("-Value");
            }
        }
        if (Desc.Action != null)
        {
            if (Base.Action != null)
            {
                if (Desc.Action.ToString() != Base.Action.ToString())
                {
                    Result.Append("-Action");
                }
            }
            else
            {
                Result.Append("-Action");
            }
        }
        if (Desc.ItemIsReadOnly != Base.ItemIsReadOnly)
        {
            Result.Append("-IsReadOnly");
        }
        if (Desc.ItemIsDisabled != Base.ItemIsDisabled)
        {
            Result.Append("-IsDisabled");
        }
        if (Desc.ItemIsRequired != Base.ItemIsRequired)
        {
            Result.Append("-IsRequired");
        }
        if (Desc.ItemIsHidden != Base.ItemIsHidden)
        {
            Result.Append("-IsHidden");
        }
        if (Desc.ItemMatter != Base.ItemMatter)
        {
            Result.Append("-Matter");
        }
        if (Desc.ItemMinLength != Base.ItemMinLength)
        {
            Result.Append("-MinLength");
        }
        if (Desc.ItemMaxLength != Base.ItemMaxLength)
        {
            Result.Append("-MaxLength");
        }
        if (Desc.ItemMinValue != Base.ItemMinValue)
        {
            Result.Append("-MinValue");
        }
        if (Desc.ItemMaxValue != Base.ItemMaxValue)
        {
            Result.Append("-MaxValue");
        }
        if (Desc.ItemMinWidth != Base.ItemMinWidth)
        {
            Result.Append("-MinWidth");
        }
        if (Desc.ItemWidth != Base.ItemWidth)
        {
            Result.Append("-Width");
        }
        if (Desc.ItemHeight != Base.ItemHeight)
        {
            Result.Append("-Height");
        }
        if (Desc.ItemFormat != Base.ItemFormat)
        {
            Result.Append("-Format");
        }
        if (Desc.ItemRule != Base.ItemRule)
        {
            Result.Append("-Rule");
        }
        if (Desc.ItemTabIndex != Base.ItemTabIndex)
        {
            Result.Append("-TabIndex");
        }
        if (Desc.Hint != Base.Hint)
        {
            Result.Append("-Hint");
        }
        if (Desc.Note != null)
        {
            ObjectComparePart ObjectNote = new ObjectComparePart(Desc.Note, Base.Note);
            if (!string.IsNullOrEmpty(ObjectNote.Message))
            {
                Result.Append("-Note(" + ObjectNote.Message + ")");
            }
        }
        if (Desc.ItemPlaceHolder != Base.ItemPlaceHolder)
        {
            Result.Append("-PlaceHolder");
        }
        if (Desc.Class != null)
        {
            if (Base.Class != null)
            {
                if (Desc.Class.ToString() != Base.Class.ToString())
                {
                    Result.Append("-Class");
                }
            }
            else
            {
                Result.Append("-Class");
            }
        }
        if (Desc.Style != null)
        {
            if (Base.Style != null)
            {
                if (Desc.Style.ToString() != Base.Style.ToString())
                {
                    Result.Append("-Style");
                }
            }
            else
            {
                Result.Append("-Style");
            }
        }
        // Image goes through ObjectCompareImage only when Base has one, and any message it sets is
        // wrapped as -Image(...).
        if (Base.Image != null)
        {
            ObjectCompareImage ObjectImage = new ObjectCompareImage(Desc.Image, Base.Image);
            if (!string.IsNullOrEmpty(ObjectImage.Message))
            {
                Result.Append("-Image(" + ObjectImage.Message + ")");
            }
        }
        if (Desc.ItemValidate != Base.ItemValidate)
        {
            Result.Append("-Validate");
        }
        if (Desc.ItemVisible != Base.ItemVisible)
        {
            Result.Append("-Visible");
        }
        if (Desc.ItemShow != Base.ItemShow)
        {
            Result.Append("-Show");
        }
        if (Desc.ItemReadOnly != Base.ItemReadOnly)
        {
            Result.Append("-ReadOnly");
        }
        if (Desc.ItemExist != Base.ItemExist)
        {
            Result.Append("-Exist");
        }
        if (Desc.ItemMandatory != Base.ItemMandatory)
        {
            Result.Append("-Mandatory");
        }
        if (Desc.ItemLoading != Base.ItemLoading)
        {
            Result.Append("-Loading");
        }
        if (Desc.ItemLoadingUrl != Base.ItemLoadingUrl)
        {
            Result.Append("-LoadingUrl");
        }
        // The Ultra comparer runs only when the two references differ, so a shared reference skips
        // it entirely.
        if (Desc.Ultra != Base.Ultra)
        {
            ObjectCompareUltra ObjectUltra = new ObjectCompareUltra(Desc.Ultra, Base.Ultra);
            if (!string.IsNullOrEmpty(ObjectUltra.Message))
            {
                Result.Append("-Ultra(" + ObjectUltra.Message + ")");
            }
        }
        if (Desc.ItemMode != Base.ItemMode)
        {
            Result.Append("-InputMode");
        }
        // Labels accumulate in the order of the checks above, each starting with a hyphen. For
        // example, a differing hidden flag and width add -IsHidden before -Width.
        return Result.ToString();
    }

    /// <summary>
    /// Returns the Message set by the constructor, so a nested comparer's text form is its
    /// difference report.
    /// </summary>
    public override string ToString()
    {
        return base.Message;
    }
}

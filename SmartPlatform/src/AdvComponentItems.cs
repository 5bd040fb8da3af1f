/// <summary>
/// Turns an object item into a detail list under fixed item and element key names.
/// </summary>
class AdvComponentItems:AdvObjectItems
{
    public DetailList ToDetailList(AdvObjectItem ObjectItem)
    {
        return ObjectItem.ToDetailList("Item", "ObjectElementItemId", "ObjectElementId");
    }
}

/// <summary>
///Tüm tasarım nesnelerin yönetildiği, listelendiği, organize edildiği sınıftır.
///Tüm nesneler burada toplanır ve UI tarafından erişilebilir.
/// </summary>
internal static class DesignObjects
{
    /// <summary>
    /// Holds one DesignItem per UltraObjectType, shared by every caller because the field is
    /// static.
    /// </summary>
    private static DisposableDictionary<UltraObjectType, DesignItem> Items = new DisposableDictionary<UltraObjectType, DesignItem>();

    public static DesignItem Add(UltraObjectType Type, BaseOnDesign ObjectRun, string ObjectCode, int Priority)
    {
        // The first registration of a type wins: a repeated type returns null and keeps the
        // existing item.
        if (Items != null && !Items.ContainsKey(Type))
        {
            DesignItem iItem = new DesignItem(Type.ToString(), ObjectRun, ObjectCode, Priority);
            iItem.ObjectRun = ObjectRun;
            iItem.ObjectCode = ObjectCode;
            Items.Add(Type, iItem);
            return iItem;
        }
        return null;
    }

    /// <summary>
    /// Looks up the item by the object's type and calls its ObjectRun callback. An unregistered
    /// type returns a SystemError whose message joins the text and the type name with no space, for
    /// example Find ObjectTypeForm.
    /// </summary>
    public static ActionResult Draw(AdvUser User, RunOption RunOption, AdvObject Object, Parameters BaseDetail)
    {
        //Draw
        if (Items != null && Items.ContainsKey(Object.UltraObjectType))
            return Items[Object.UltraObjectType].ObjectRun(User, RunOption, Object, BaseDetail);
        else
            return new ActionResult(ResultType.SystemError, "Find ObjectType" + Object.UltraObjectType.ToString());
    }
}

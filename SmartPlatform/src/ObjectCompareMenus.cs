/*
 * Compares two menu sets matched by MenuName and stores the appended differences in Message. After
 * a count check, each Desc menu found in Base goes through CompareMenu. Menus that differ or are
 * missing get a Sync mark written onto the Desc menu. CompareMenu in turn uses ObjectCompareList
 * for the menus' attribute lists, so attribute values are compared ignoring case.
 */
using System.Text;

/// <summary>
/// 比較操作選單的相同(兩個設定物件比較)
/// </summary>
public class ObjectCompareMenus : AdvCompare
{
    public ObjectCompareMenus(AdvObjectMenus Base, AdvObjectMenus Desc)
    {
        ActionResult Result = new ActionResult(ResultType.Success);
        int NewCount = 0;
        if (Desc != null && Desc.Count > 0)
        {
            NewCount = Desc.Count;
        }
        if (Base != null && Base.Count > 0)
        {
            // Unequal counts add one "Menu not Match", with no per-menu checks and no Sync marks.
            if (NewCount != Base.Count)
            {
                Result.Append("Menu not Match");
            }
            else
            {
                foreach (AdvObjectMenu objectMenu in Desc)
                {
                    if (Base[objectMenu.MenuName] != null)
                    {
                        string Message = CompareMenu(objectMenu, Base[objectMenu.MenuName]);
                        if (!string.IsNullOrEmpty(Message))
                        {
                            // The labels go in without the menu's name, though the Sync mark
                            // written next carries it.
                            Result.Append(Message);
                            objectMenu.Sync = new Sync(objectMenu.MenuName, SyncType.Change, SyncStatus.NotEqual);
                        }
                    }
                    else
                    {
                        Result.Append("Item not find" + objectMenu.MenuName);
                        // Lack marks a Desc menu that has no Base menu of the same name.
                        objectMenu.Sync = new Sync(objectMenu.MenuName, SyncType.Lack, SyncStatus.NotEqual);
                    }
                }
            }
        }
        else
        {
            if (NewCount != 0)
            {
                Result.Append("Menu not Match");
            }
        }
        base.Message = Result.ToString();
    }
    /// <summary>
    /// 單一操作項目比對
    /// </summary>
    /// <param name="Base"></param>
    /// <param name="Desc"></param>
    /// <returns></returns>
    internal string CompareMenu(AdvObjectMenu Base, AdvObjectMenu Desc)
    {
        StringBuilder Result = new StringBuilder();
        // Labels carry a leading underscore, in check order. For example, a differing kind and
        // order give "_Kind_Order".
        if (Desc.MenuRule != Base.MenuRule)
        {
            Result.Append("_Rule");
        }
        if (Desc.MenuType != Base.MenuType)
        {
            Result.Append("_Type");
        }
        if (Desc.MenuKind != Base.MenuKind)
        {
            Result.Append("_Kind");
        }
        if (Desc.MenuName != Base.MenuName)
        {
            Result.Append("_Name");
        }
        if (Desc.MenuImg != Base.MenuImg)
        {
            Result.Append("_Image");
        }
        if (Desc.MenuTitle != Base.MenuTitle)
        {
            Result.Append("_Title");
        }
        if (Desc.MenuValue != Base.MenuValue)
        {
            Result.Append("_Value");
        }
        if (Desc.MenuOrder != Base.MenuOrder)
        {
            Result.Append("_Order");
        }
        if (Desc.MenuPlatform != Base.MenuPlatform)
        {
            Result.Append("_Platform");
        }
        if (Desc.MenuVisible != Base.MenuVisible)
        {
            Result.Append("_Visible");
        }
        // Attributes are checked only when Desc has them, by case-insensitive value text for each
        // key. A nested difference is wrapped as _Attributes(...).
        if (Desc.Attributes != null)
        {
            ObjectCompareList objectList = new ObjectCompareList(Desc.Attributes, Base.Attributes);
            if (!string.IsNullOrEmpty(objectList.Message))
            {
                Result.Append("_Attributes(" + objectList.Message + ")");
            }
        }
        return Result.ToString();
    }
}

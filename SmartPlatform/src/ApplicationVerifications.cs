/*
 * Keeps named validation actions in insertion order. The list is created on the first Add, so a
 * new instance reports Count 0 and enumerates nothing.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 平台驗證程序
/// </summary>
public class ApplicationVerifications : Disposable
{
    /// <summary>
    /// 驗證程序
    /// </summary>
    private DisposableList<ApplicationValidation> Items;

    /// <summary>
    /// 驗證程序數量
    /// </summary>
    public int Count
    {
        get
        {
            if (Items != null)
            {
                return Items.Count;
            }
            return 0;
        }
    }

    /// <summary>
    /// 新增
    /// </summary>
    /// <param name="Name">驗證名稱</param>
    /// <param name="shortLinkValidation">驗證處理程序</param>
    /// <returns>新增的驗證程序</returns>
    public ApplicationValidation Add(string Name, BaseOnInitial shortLinkValidation)
    {
        // Items stays null until the first Add.
        if (Items == null)
        {
            Items = new DisposableList<ApplicationValidation>();
        }
        // Names are not checked for duplicates, so adding the same name twice keeps both entries.
        ApplicationValidation validation = new ApplicationValidation(Name, shortLinkValidation);
        Items.Add(validation);
        return validation;
    }

    public IEnumerator<ApplicationValidation> GetEnumerator()
    {
        if (Items != null && Items.Count > 0)
        {
            return Items.GetEnumerator();
        }
        return Enumerable.Empty<ApplicationValidation>().GetEnumerator();
    }
}

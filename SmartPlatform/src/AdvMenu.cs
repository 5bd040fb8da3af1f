using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// اطلاعات منوهای برنامه
/// </summary>
public class AdvMenu : AdvBase
{
    /// <summary>
    /// آیتم‌های تشکیل دهنده منو
    /// </summary>
    private DisposeList<AdvMenuItem> Items = new DisposeList<AdvMenuItem>();

    /// <summary>
    /// False when the items are shared with the menu this one was copied from.
    /// </summary>
    private bool OwnsItems = true;

    /// <summary>
    /// ایجاد منو
    /// </summary>
    public AdvMenu()
    {
    }

    /// <summary>
    /// ایجاد منو
    /// </summary>
    /// <param name="Base"></param>
    public AdvMenu(AdvMenu Base)
    {
        // Copies the item references as they are; the items are not rebuilt. A null Base gives an
        // empty menu.
        if (Base != null && Base.Items != null)
        {
            OwnsItems = false;
            foreach (AdvMenuItem Item in Base.Items)
                Items.Add(Item);
        }
    }

    /// <summary>
    /// تعداد آیتم‌های منو
    /// </summary>
    public int Count
    {
        get
        {
            // Items is null after Dispose, so Count then returns 0.
            if (Items != null)
                return Items.Count;
            else
                return 0;
        }
    }

    /// <summary>
    /// افزودن آیتم منوی دیگر به این منو
    /// </summary>
    /// <param name="Base">آیتم منو</param>
    /// <returns></returns>
    public AdvMenuItem Add(AdvMenuItem Base)
    {
        Items.Add(Base);
        return Base;
    }

    /// <summary>
    /// دریافت اطلاعات منو
    /// </summary>
    /// <param name="UserMenuId"></param>
    /// <returns></returns>
    public AdvMenuItem LoadMenu(AdvUser User, RunOption RunOption, int UserMenuId)
    {
        using (SqlOption SqlOption = new SqlOption())
        using (AdvData Data = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, "select top 1 * from UserMenus where (UserMenuId=" + UserMenuId.ToString() + ")and(deleted=0)"))
        {
            if (Data.Read())
            {
                // Uses only the first row. Returns null when there is no non-deleted menu with
                // this id.
                return new AdvMenuItem(new DetailList(Data.RowToDetail()));
            }
        }
        return null;
    }


    /// <summary>
    /// دریافت مجموعه اطلاعات منو
    /// </summary>
    /// <returns></returns>
    public IEnumerator<AdvMenuItem> GetEnumerator()
    {
        // After Dispose, enumeration yields nothing instead of throwing.
        if (Items != null)
            return Items.GetEnumerator();
        else
            return Enumerable.Empty<AdvMenuItem>().GetEnumerator();
    }

    /// <summary>
    /// تبدیل اطلاعات منو به داده برای ارائه به کاربر در داده‌گرید
    /// </summary>
    /// <param name="RunOption"></param>
    /// <returns></returns>
    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        var Data = new AdvData();
        try
        {
            // An empty menu still returns Success with no rows.
            if (Items != null && Items.Count > 0)
                foreach (AdvMenuItem Row in Items)
                {
                    Data.Table.Add(Row.ToDataRow(User, RunOption));
                }

            Data.SqlResult.ResultType = ResultType.Success;
        }
        catch (Exception ex)
        {
            // A conversion failure is logged and Data is still returned, marked Error. Rows added
            // before the failure remain in it.
            Application.Savelog(User, RunOption, LogType.Error, ResultType.None, Titles.Layout, Messages.ErrorConvertData, ex.Message);
            Data.SqlResult.ResultType = ResultType.Error;
        }
        return Data;
    }

    /// <summary>
    /// تبدیل آیتمهای منو به لیست جیسون
    /// </summary>
    /// <returns></returns>
    public DetailList ToJson()
    {
        var Detail = new DetailList();
        foreach (var Item in Items)
        {
            // Each item becomes an unnamed object entry whose value is MenuCode and whose Detail
            // holds the item's own JSON.
            var Out = Detail.Add(string.Empty, Item.MenuCode);
            Out.DetailType = DetailType.Object;
            Out.Detail = Item.ToJson();
        }

        return Detail;
    }

    #region Dispose
    private bool disposed = false;
    protected override void Dispose(bool disposing)
    {
        if (!this.disposed)
        {
            // Items are disposed only on an explicit Dispose and only when this menu owns them;
            // setting Items to null keeps Count and GetEnumerator working afterwards.
            if (disposing)
                if (Items != null)
                {
                    if (OwnsItems)
                        Items.Dispose();
                    Items = null;
                }
            this.disposed = true;
        }
        base.Dispose(disposing);
    }
    #endregion
}

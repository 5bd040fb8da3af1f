using System;

/// <summary>
/// 平台認證處理程序
/// </summary>
public class ApplicationValidation : Disposable
{
    /// <summary>
    /// 驗證程序名稱
    /// </summary>
    public string ValidateName { get; set; }

    /// <summary>
    /// 認證處理程序
    /// </summary>
    public BaseOnInitial ValidateAction { get; set; }

    /// <summary>
    /// 初始新執行程序
    /// </summary>
    /// <param name="Name">驗證名稱</param>
    /// <param name="Action">驗證處理程序</param>
    public ApplicationValidation(string Name, BaseOnInitial Action)
    {
        // Name and handler are stored as given, and no check is made on either.
        ValidateName = Name;
        ValidateAction = Action;
    }
}

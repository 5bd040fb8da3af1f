/// <summary>
/// برای ایجاد نتیجه داده ارائه شده در برنامه روی صفحه وب
/// </summary>
public class DataResult : AdvBase
{
    public ResultType ResultType;

    /// <summary>
    /// نتیجه داده ارائه شده بر روی صفحه وب
    /// </summary>
    public DetailList Result { get; set; }

    /// <summary>
    /// نوع نتیجه داده ارائه شده بر روی صفحه وب
    /// </summary>
    public DetailType DetailType { get; set; }

    /// <summary>
    /// یادداشت نتیجه عملیات
    /// </summary>
    public string Note { get; set; }



    /// <summary>
    /// ایجاد نتیجه‌داده ارائه شده بر روی صفحه وب
    /// </summary>
    /// <param name="Data"></param>
    /// <param name="ResultType"></param>
    public DataResult(DetailList Data, ResultType ResultType)
    {
        // Result is a new DetailList built from Data, not Data itself.
        this.Result = new DetailList(Data);
        this.ResultType = ResultType;
    }

    /// <summary>
    /// ایجاد نتیجه‌داده ارائه شده بر روی صفحه وب
    /// </summary>
    /// <param name="Data"></param>
    /// <param name="ResultType"></param>
    /// <param name="Note"></param>
    public DataResult(DetailList Data, ResultType ResultType, string Note)
    {
        this.Result = new DetailList(Data);
        this.ResultType = ResultType;
        this.Note = Note;
    }

    /// <summary>
    /// دریافت پیام بر اساس نوع خطای موجود در مجموعه نتایج
    /// </summary>
    public Messages Message
    {
        get
        {
            // Result types not listed here map to Messages.None. Success always maps to
            // SuccessSave, whatever the operation was.
            switch(ResultType)
            {
                case ResultType.Success:
                    return Messages.SuccessSave;
                case ResultType.Error:
                    return Messages.ErrorInSave;
                case ResultType.Exist:
                    return Messages.ErrorExist;
                case ResultType.ExistChild:
                    return Messages.ErrorExistChild;
                case ResultType.NotValid:
                    return Messages.ErrorNoValidate;
                case ResultType.NotExist:
                    return Messages.ErrorNoExist;
                default:
                    return Messages.None;
            }
        }
    }

    #region Dispose
    private bool disposed = false;
    protected override void Dispose(bool disposing)
    {
        // The flag limits clearing Result to the first call, while base.Dispose runs on every
        // call.
        if (!this.disposed)
        {
            if (disposing)
            {
                if (this.Result != null)
                    this.Result.Clear();
                this.Result = null;
            }
            this.disposed = true;
        }
        base.Dispose(disposing);
    }
    #endregion
}

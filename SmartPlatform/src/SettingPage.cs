/*
 * Describes one settings page and owns its list of SettingPageItem entries, disposing them with
 * the page. A page comes from a copy, a stored DetailList row or explicit values. Items are added
 * through the Add overloads or appended by Load, which reads the non-deleted SettingPageItems rows
 * for this page's SettingPageId. ToJson writes only page-level fields, never the items.
 */
using System;

public class SettingPage: AdvBase
{
    private BaseRun _OnPage;

    public int ProgramId = 0;

    public BaseRun OnPage
    {
        get { return _OnPage; }
        set { _OnPage = value; }
    }
    bool disposed;
    public DisposeList<SettingPageItem> Items = new DisposeList<SettingPageItem>();
    public readonly string Name = "";
    public ActionCategory Category = ActionCategory.Account;
    public SettingType Type =SettingType.Application;
    public readonly string Title = "";
    public readonly string Section = "";
    public readonly string Url = "";
    /// <summary>
    /// Stays -1 unless a DetailList row supplies it, so Load on a page built any other way queries
    /// SettingPageId=-1.
    /// </summary>
    public int SettingPageId = -1; 
    /// <summary>
    /// Base must be non-null. Items are cloned one by one, but SettingPageId, ProgramId and OnPage
    /// are not copied, so the copy has -1, 0 and null.
    /// </summary>
    public SettingPage(SettingPage Base)
    {
        Category = Base.Category;
        Type = Base.Type;
        Type = Base.Type;
        Name = Base.Name;
        Section = Base.Section;
        Title = Base.Title;
        Category = Base.Category;
        Url = Base.Url;
        if (Base.Items != null)
        {
            foreach (SettingPageItem Item in Base.Items)
            {
                Items.Add(new SettingPageItem(Item));
            }
        }
    }
    /// <summary>
    /// Missing keys keep the defaults. Type and category numbers are cast without range checks, so
    /// a SettingType of 7 becomes (SettingType)7 even if no member has that value.
    /// </summary>
    public SettingPage(DetailList  Base) {
        if (Base["SettingPageId"] != null)
        {
            int.TryParse(Base["SettingPageId"].ToString(), out SettingPageId);
        }
        if (Base["ProgramId"] != null)
        {
            int.TryParse(Base["ProgramId"].ToString(), out ProgramId);
        }
        if (Base["SettingType"] != null)
        {
            int LType;
            if (Int32.TryParse(Base["SettingType"].ToString(), out LType))
            {
                Type = (SettingType)LType;
            }
        }
        if (Base["SettingCategory"] != null)
        {
            int LCategory;
            if (Int32.TryParse(Base["SettingCategory"].ToString(), out LCategory))
            {
                Category =(ActionCategory)LCategory;
            }
        }
        if (Base["SettingName"] != null)
        {
            Name = Base["SettingName"].ToString();
        }
        if (Base["SettingSection"] != null)
        {
            Section = Base["SettingSection"].ToString();
        }
        if (Base["SettingTitle"] != null)
        {
            Title = Base["SettingTitle"].ToString();
        }
        if (Base["SettingUrl"] != null)
        {
            Url = Base["SettingUrl"].ToString();
        }
    }
    public SettingPage(SettingType Type,ActionCategory Category,string Name,string Section,string Title,string Url) {
        this.Type = Type;
        this.Name = Name;
        this.Section = Section;
        this.Title = Title;
        this.Category = Category;
        this.Url = Url;
    }

    /// <summary>
    /// The title becomes "language." plus the Title's ToString text, e.g. a Title that prints as
    /// Email gives "language.Email".
    /// </summary>
    public SettingPageItem Add(string Name,Titles Title, ComponentType Type, Enum Enum) {
        SettingPageItem LItem = new SettingPageItem(Type, Name, "language." + Title.ToString());
        Items.Add(LItem);
        return LItem;
    }
    public SettingPageItem Add(string Name, Titles Title, ComponentType Type)
    {
        SettingPageItem LItem = new SettingPageItem(Type, Name, "language." + Title.ToString());
        Items.Add(LItem);
        return LItem;
    }
    public SettingPageItem Add(string Name, string Title, ComponentType Type)
    {
        SettingPageItem LItem = new SettingPageItem(Type, Name, Title);
        Items.Add(LItem);
        return LItem;
    }
    public int Count
    {
        get { if (Items != null) { return Items.Count; } return 0; }
    }
    /// <summary>
    /// Out-of-range reads return null; the setter replaces only an existing non-null slot and never
    /// appends.
    /// </summary>
    public SettingPageItem this[int Index]
    {
        get { if (Index >= 0 && Index < Items.Count) { return Items[Index]; } return null; }
        set { if (this[Index] != null) { Items[Index] = value; } }
    }

    /// <summary>
    /// Rows are appended without clearing Items, so a second call duplicates every item. Returns
    /// true after reading all rows, even zero, and false on any exception; rows read before the
    /// failure stay in Items.
    /// </summary>
    public bool Load(AdvUser User,RunOption RunOption)
    {

        try
        {
            using (SqlOption Option = new SqlOption())
            {
                using (AdvData LAdvData = User.Business(RunOption).Query().ExecSQL(User, RunOption, Option, "Select * From SettingPageItems where (SettingPageId=" + SettingPageId + ")and(Deleted=0)"))
                {
                    while (LAdvData.Read())
                    {
                        Items.Add(new SettingPageItem(new DetailList(LAdvData.RowToDetail())));
                    }
                    return true;
                }
            }
        }
        catch (Exception)
        {
            return false;
        }
    }
    /// <summary>
    /// Disposes the owned items once; after that Items is null and Count returns 0.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (!disposed)
        {
            if (disposing)
            {
                if (Items != null)
                {
                    Items.Dispose();
                }
                Items = null;
            }
            disposed = true;
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Enum values are passed without a FieldType, and no items are included.
    /// </summary>
    internal string ToJson()
    {
        using (DetailList LDetail = new DetailList())
        {
            LDetail.Add("Category", Category);
            LDetail.Add("Type", Type);
            LDetail.Add("Name", Name);
            LDetail.Add("Section", Section);
            LDetail.Add("Title", Title);
            LDetail.Add("Category", Category);
            LDetail.Add("Url", Url);
            return DetailCompiler.SaveToJson(LDetail, DetailType.Object, '"');
        }
    }
    /// <summary>
    /// Joins with a dash only when both parts are set, e.g. "Mail" and "Smtp" give "Mail-Smtp";
    /// otherwise it returns Name alone, which may be empty or null.
    /// </summary>
    public override string ToString()
    {
        if (!string.IsNullOrEmpty(Name) && (!string.IsNullOrEmpty(Section)))
        {
            return Name + "-" + Section;
        }
        return Name;
    }
}

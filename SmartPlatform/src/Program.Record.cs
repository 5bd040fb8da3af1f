/*
 * Holds one program's settings and moves them through three paths: the DetailList constructor
 * reads a stored row, ToJson writes a typed subset as a double-quoted JSON object, and Update
 * copies another Program's values over this one. The paths carry different fields. ToJson leaves
 * out ProgramId, ProgramNote, ProgramSyncDate, ProgramSystemic and ProgramSource, and Update also
 * skips ProgramEdition. A field added to the class has to be added to each path that should carry
 * it.
 */
using System;

public class Program : AdvBase
{
    public NumberFormat NumberFormat = new NumberFormat("Default","",".",",");
    public int ProgramId { get; set; } 
    public string ProgramName { get; set; }
    public string ProgramCode { get; set; }
    public string ProgramTitle { get; set; }
    public bool ProgramSystemic { get; set; } = false;
    public AdvVersion ProgramVersion { get; set; }
    public AdvVersion ProgramEdition { get; set; }
    /// <summary>
    /// This path is kept whenever the row has an empty or missing ProgramIcon.
    /// </summary>
    public string ProgramIcon { get; set; } = "/themes/base/images/Page.png";
    public bool ProgramActive { get; set; }
    public bool ProgramVisible { get; set; }
    public string ProgramNote { get; set; }
    public int ProgramOrder { get; set; }
    public string ProgramUrl { get; set; }
    public string ProgramSyncDate { get; set; }
    public string ProgramSchema { get; set; }
    public ProgramSource ProgramSource { get; set; }
    public FileSystemType ProgramFile { get; set; }
    public Program() { }
    public Program(int ProgramId,string ProgramName,string ProgramTitle) {
        this.ProgramId = ProgramId;
        this.ProgramName = ProgramName;
        this.ProgramTitle = ProgramTitle;
    }
    /// <summary>
    /// Base must be non-null and Base["ProgramId"] must not be null, as both are dereferenced
    /// without a check; a non-numeric ProgramId leaves 0. Code, name, title and icon are skipped
    /// when empty, but the later fields are taken whenever they are not null, so an empty
    /// ProgramNote sets the note to "".
    /// </summary>
    public Program(DetailList Base)
    {
        int LProgramId = 0;
        if (Int32.TryParse(Base["ProgramId"].ToString(), out LProgramId))
        {
            ProgramId = LProgramId;
        }
        if (!Base.IsNullOrEmpty("ProgramCode"))
        {
            ProgramCode = Base["ProgramCode"].ToString();
        }
        if (!Base.IsNullOrEmpty("ProgramName"))
        {
            ProgramName = Base["ProgramName"].ToString();
        }
        if (!Base.IsNullOrEmpty("ProgramTitle"))
        {
            ProgramTitle = Base["ProgramTitle"].ToString();
        }
        if (!Base.IsNullOrEmpty("ProgramIcon"))
        {
            ProgramIcon = Base["ProgramIcon"].ToString();
        }
        if (Base["ProgramNote"] != null)
        {
            ProgramNote = Base["ProgramNote"].ToString();
        }
        if (Base["ProgramActive"] != null)
        {
            ProgramActive = Code.CheckBoolean(Base["ProgramActive"].ToString());
        }
        if (Base["ProgramVisible"] != null)
        {
            ProgramVisible = Code.CheckBoolean(Base["ProgramVisible"].ToString());
        }
        if (Base["ProgramSyncDate"] != null)
        {
            // The sync date is kept as lower-cased text and is not parsed as a date.
            ProgramSyncDate = Base["ProgramSyncDate"].ToString().ToLower();
        }
        if (Base["ProgramSchema"] != null)
        {
            ProgramSchema = Base["ProgramSchema"].ToString();
        }
        if (Base["ProgramVersion"] != null)
        {
            ProgramVersion = new AdvVersion(Base["ProgramVersion"].ToString());
        }
        if (Base["ProgramEdition"] != null)
        {
            ProgramEdition = new AdvVersion(Base["ProgramEdition"].ToString());
        }
        if (Base["ProgramUrl"] != null)
        {
            ProgramUrl = Base["ProgramUrl"].ToString();
        }
        // Only "ftp" in any letter case selects FtpSystem; any other value, such as "local",
        // selects WindowsSystem, and a null entry leaves the enum's zero value.
        if (Base["ProgramFile"] != null) {
            if (string.Equals(Base["ProgramFile"].ToString(), "ftp", StringComparison.OrdinalIgnoreCase))
            {
                ProgramFile = FileSystemType.FtpSystem;
            }
            else {
                ProgramFile = FileSystemType.WindowsSystem;
            }
        }
    }
    /// <summary>
    /// Name, code, title and icon pass through Code.Trim. The version and edition keys appear only
    /// when the value is non-null and not empty, so readers of this JSON must allow them to be
    /// missing. The list is serialized before the using block disposes it.
    /// </summary>
    public string ToJson()
    {
        using (DetailList LDetail = new DetailList())
        {
            LDetail.Add("ProgramName", Code.Trim(ProgramName), FieldType.nvarchar);
            LDetail.Add("ProgramCode", Code.Trim(ProgramCode), FieldType.UniqueIdentifier);
            LDetail.Add("ProgramTitle", Code.Trim(ProgramTitle), FieldType.nvarchar);
            LDetail.Add("ProgramIcon", Code.Trim(ProgramIcon), FieldType.nvarchar);
            LDetail.Add("ProgramSchema", ProgramSchema, FieldType.nvarchar);
            LDetail.Add("ProgramUrl", this.ProgramUrl, FieldType.nvarchar);
            LDetail.Add("ProgramFile", this.ProgramFile.ToString(), FieldType.nvarchar);
            if (ProgramVersion != null && !ProgramVersion.IsEmpty()) {
                LDetail.Add("ProgramVersion", ProgramVersion, FieldType.nvarchar);
            }
            if (ProgramEdition != null && !ProgramEdition.IsEmpty())
            {
                LDetail.Add("ProgramEdition", ProgramEdition, FieldType.nvarchar);
            }
            LDetail.Add("ProgramActive", this.ProgramActive, FieldType.Boolean);
            LDetail.Add("ProgramVisible", this.ProgramVisible, FieldType.Boolean);
            LDetail.Add("ProgramOrder", this.ProgramOrder, FieldType.Integer);
            return DetailCompiler.SaveToJson(LDetail, DetailType.Object, '"');
        }
    }
    /// <summary>
    /// Returns false and changes nothing for null; ProgramId is never copied, so this object keeps
    /// its own Id.
    /// </summary>
    public bool Update(Program selectProgram)
    {
        if (selectProgram != null)
        {
            ProgramName = selectProgram.ProgramName;
            ProgramCode = selectProgram.ProgramCode;
            ProgramTitle = selectProgram.ProgramTitle;
            ProgramIcon = selectProgram.ProgramIcon;
            ProgramSchema = selectProgram.ProgramSchema;
            ProgramUrl = selectProgram.ProgramUrl;
            ProgramFile = selectProgram.ProgramFile;
            ProgramVersion = selectProgram.ProgramVersion;
            ProgramActive = selectProgram.ProgramActive;
            ProgramVisible = selectProgram.ProgramVisible;
            ProgramOrder = selectProgram.ProgramOrder;
            return true;
        }
        return false;
    }
    public override string ToString()
    {
        return ProgramName;
    }
}

/*
 * Reads a program content entry from a DetailList and writes it back as a typed DetailList. Each
 * field is taken only when its key is non-empty and, for numbers, parses; otherwise the property
 * keeps its default of 0, null or the enum's zero value. ToString returns the name alone.
 */
using System;

public class AdvProgramContent : AdvBase
{
    public int ProgramContentId { get; set; }
    public string ContentCode { get; set; }
    public int ProgramId { get; set; }
    public ProgramContentType ContentType { get; set; }
    public string ContentName { get; set; }
    public string ContentText { get; set; }
    /// <summary>
    /// A null Base yields an entry with every property at its default.
    /// </summary>
    public AdvProgramContent(DetailList Base)
    {
        if (Base != null)
        {
            int LProgramContentId = 0;
            if (!Base.IsNullOrEmpty("ProgramContentId") &&  Int32.TryParse(Base["ProgramContentId"].ToString(), out LProgramContentId))
            {
                ProgramContentId = LProgramContentId;
            }
            int LProgramId = 0;
            if (!Base.IsNullOrEmpty("ProgramId") && Int32.TryParse(Base["ProgramId"].ToString(), out LProgramId))
            {
                ProgramId = LProgramId;
            }
            int LContentType = 0;
            if (!Base.IsNullOrEmpty("ContentType") && Int32.TryParse(Base["ContentType"].ToString(), out LContentType))
            {
                // The parsed number goes through Code.ToEnum with ReleaseNote as the second
                // argument; a missing or non-numeric ContentType skips this and leaves the enum's
                // zero value.
                ContentType = Code.ToEnum<ProgramContentType>(LContentType, ProgramContentType.ReleaseNote);
            }
            if (!Base.IsNullOrEmpty("ContentCode"))
            {
                ContentCode = Base["ContentCode"].ToString();
            }
            if (!Base.IsNullOrEmpty("ContentName"))
            {
                ContentName = Base["ContentName"].ToString();
            }
            if (!Base.IsNullOrEmpty("ContentText"))
            {
                ContentText = Base["ContentText"].ToString();
            }
        }
    }
    internal DetailList ToDetail()
    {
        DetailList LDetail = new DetailList();
        LDetail.Add("ProgramContentId", ProgramContentId,FieldType.AutoInc);
        LDetail.Add("ProgramId", ProgramId, FieldType.Integer);
        // The enum is stored as its integer, matching the integer the constructor parses back.
        LDetail.Add("ContentType", (int)ContentType, FieldType.Integer);
        LDetail.Add("ContentCode", ContentCode, FieldType.nvarchar);
        LDetail.Add("ContentName", ContentName, FieldType.nvarchar);
        LDetail.Add("ContentText", ContentText, FieldType.nvarchar);
        return LDetail;
    }
    public override string ToString()
    {
        return ContentName;
    }
}

using System;
using System.Text.Json.Serialization;

using static System.String;     //* need explicit using statement for C# compiler

/// <summary>
/// AdvObjectHelp class provides functionalities
/// to create and assemble AdvObjectHelp Module
/// </summary>
public class AdvObjectHelp : Disposable
{
    /// <summary>
    /// AdvObjectHelp ID
    /// </summary>
	[JsonIgnore]
	public int ObjectHelpId { get; set; }

	/// <summary>
	/// Adv Object ID
	/// </summary>
	[JsonIgnore]
	public int ObjectId { get; set; }

	/// <summary>
	/// Help Code
	/// </summary>
	[Equal]
	public String HelpCode { get; set; }

	/// <summary>
	/// Help Title
	/// </summary>
	[Equal]
	public String HelpTitle { get; set; }

	/// <summary>
	/// Help Note
	/// </summary>
	[Equal]
	public String HelpNote { get; set; }

	/// <summary>
	/// Help Image
	/// </summary>
	[Equal]
	public String HelpImage { get; set; }

	/// <summary>
	/// Help Type
	/// </summary>
	[Equal]
	public AdvObjectHelpType HelpType { get; set; } = AdvObjectHelpType.Help;

	/// <summary>
	/// AdvObjectHelp class constructor
	/// </summary>
	/// <param name="Base">AdvObjectHelp</param>
	public AdvObjectHelp(AdvObjectHelp Base)
    {
		// A null source leaves every field at its default, with HelpType still set to Help.
		if (Base != null)
		{
			Copy(Base);
		}
	}

	/// <summary>
	/// AdvObjectHelp class constructor
	/// </summary>
	/// <param name="Base">JsonList</param>
	public AdvObjectHelp(JsonList Base)
    {
		// The same holds for a null JSON list: no fields are loaded.
		if (Base != null)
		{
			Load(Base);
		}
	}

	//*--Action Result
	public override AdvDataRow ToData(int Index)
	{
		// The index becomes the row position in the table built by AdvObjectHelps.ToData.
		return new AdvDataRow(this, Index);
	}

	/// <summary>
	/// Only the flag is set here; this class holds no members of its own that need releasing.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (!disposed)
		{
			disposed = true;
		}
		base.Dispose(true);
	}
}

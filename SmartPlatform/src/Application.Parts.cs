/*
 * Holds the application-level model parts: tracking of initialization steps, manifests keyed by
 * device mode, notifications, named parameters, permissions, policies, roles and start entries.
 * Most collections keep a private store and return null from their indexers when nothing matches.
 * Their enumerators fall back to an empty sequence once Dispose has set the store to null. The
 * ToData methods turn items into AdvData tables and on an exception log it and return a result of
 * ErrorConvertData. The Equals(Other) methods build an AdvCompare: matched items are compared,
 * items found only here become Extra, and items found only in Other become Deficit.
 */
using System;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using System.Configuration;
using System.IO.Compression;
using System.Linq;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Text;
using System.Xml.Serialization;
using TwoFactorAuthNet;
using System.Management;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// Pairs an InitialStep with a BaseOnInitial action and two Messages values, one for success and
/// one for error; ToString gives only the step name.
/// </summary>
public class ApplicationInitialItem
{
  public InitialStep InitialStep { get; set; }
  public BaseOnInitial Action { get; set; }
  public Messages SucceccMessage { get; set; }
  public Messages ErrorMessage { get; set; }

  public ApplicationInitialItem(InitialStep InitialStep, BaseOnInitial Action, Messages SucceccMessage, Messages ErrorMessage)
  {
    this.InitialStep = InitialStep;
    this.Action = Action;
    this.SucceccMessage = SucceccMessage;
    this.ErrorMessage = ErrorMessage;
  }
  public override string ToString()
  {
    return InitialStep.ToString();
  }
}
/// <summary>
/// Keeps one InitialResult per registered step; Construct is registered by the constructor and
/// every other step must be registered through Add before Set can change it.
/// </summary>
public class InitialSteps : Disposable
{
  private Dictionary<InitialStep, InitialResult> Items = new Dictionary<InitialStep, InitialResult>();
  public bool InitialDatabase = false;
  /// <summary>
  /// Returns a copied list, so steps added later do not appear in a list a caller already holds.
  /// </summary>
  public IEnumerable<InitialStep> Keys { get { return Items.Keys.ToList(); } }
  /// <summary>
  /// Unregistered steps also read as None, so None does not show whether a step was registered; use
  /// ContainsKey for that.
  /// </summary>
  public InitialStatus this[InitialStep Step] { get { if (Items.ContainsKey(Step)) { return Items[Step].Status; } return InitialStatus.None; } }

  public InitialSteps()
  {
    Items.Add(InitialStep.Construct, new InitialResult(InitialStatus.None));
  }
  /// <summary>
  /// Dictionary.Add throws ArgumentException on a duplicate step, and that includes Construct,
  /// which the constructor has already registered.
  /// </summary>
  public void Add(params InitialStep[] steps)
  {
    foreach (var step in steps)
    {
      Items.Add(step, new InitialResult(InitialStatus.None));
    }
  }
  /// <summary>
  /// True only when the step is registered and its status is Success; None, Warning and Error all
  /// give false.
  /// </summary>
  public bool Check(InitialStep InitialStep)
  {
    return Items.ContainsKey(InitialStep) && this[InitialStep] == InitialStatus.Success;
  }
  /// <summary>
  /// Sets the Setting status back to None when Setting is not Available, meaning Warning or Error.
  /// An unregistered Setting also counts as not Available, but Set ignores unregistered steps, so
  /// nothing changes then. For example, Error becomes None while Success is left as it is. The
  /// method returns true in every case.
  /// </summary>
  public bool Reset()
  {
    if (Items.Count == 0)
    {
      Set(InitialStep.Setting, InitialStatus.None);
    }
    else if (!Available(InitialStep.Setting))
    {
      Set(InitialStep.Setting, InitialStatus.None);
    }
    return true;
  }
  /// <summary>
  /// A registered step counts as available unless its status is Warning or Error, so both None and
  /// Success give true.
  /// </summary>
  public bool Available(InitialStep InitialStep)
  {
    if (Items.ContainsKey(InitialStep))
    {
      if (Items[InitialStep].Status == InitialStatus.Warning || Items[InitialStep].Status == InitialStatus.Error)
      {
        return false;
      }
      return true;
    }
    return false;
  }
  /// <summary>
  /// Writes to the InitialResult object that is already stored instead of replacing it, and
  /// silently ignores steps that were never registered.
  /// </summary>
  internal void Set(InitialStep InitialStep, InitialStatus Status)
  {
    if (Items.ContainsKey(InitialStep))
    {
      Items[InitialStep].Status = Status;
    }
  }
  /// <summary>
  /// Returns the last entry in the dictionary's enumeration order. The fallback pair is built fresh
  /// and is never stored in Items.
  /// </summary>
  public KeyValuePair<InitialStep, InitialResult> LastStatus()
  {
    if (Items.Count > 0)
    {
      return Items.Last();
    }
    return new KeyValuePair<InitialStep, InitialResult>(InitialStep.Construct, new InitialResult(InitialStatus.None));
  }

  /// <summary>
  /// Having this public GetEnumerator is enough for foreach to iterate the step keys of an
  /// InitialSteps directly.
  /// </summary>
  public IEnumerator<InitialStep> GetEnumerator()
  {
    if (Items != null)
    {
      return Items.Keys.GetEnumerator();
    }
    return Enumerable.Empty<InitialStep>().GetEnumerator();
  }

  internal bool ContainsKey(InitialStep key)
  {
    return Items.ContainsKey(key);
  }
}
/// <summary>
/// Status paired with an optional text. ToString returns Message as it is, which can be null when
/// the one-argument constructor was used.
/// </summary>
public class InitialResult : Disposable
{
  public InitialStatus Status { get; set; }
  public string Message { get; set; }

  public InitialResult(InitialStatus Status)
  {
    this.Status = Status;
  }
  public InitialResult(InitialStatus Status, string Message)
  {
    this.Status = Status;
    this.Message = Message;
  }
  public override string ToString()
  {
    return Message;
  }
}
public class InitialStatuses : Disposable
{
  public DisposableList<InitialResult> Source = new DisposableList<InitialResult>();
  public void Add(InitialResult Result)
  {
    Source.Add(Result);
  }

  /// <summary>
  /// Walks the results in order and returns the first status that is not Success. Success comes
  /// back only if every result succeeded, and None comes back for an empty list. For example,
  /// [Success, Warning, Error] gives Warning, and [Success, Success] gives Success.
  /// </summary>
  public InitialStatus Total()
  {
    InitialStatus Result = InitialStatus.None;

    foreach (InitialResult Item in Source)
    {
      if (Item.Status == InitialStatus.Success)
      {
        Result = Item.Status;
      }
      else
      {
        return Item.Status;
      }
    }
    return Result;
  }
  /// <summary>
  /// Joins the messages with no separator. A null message appends nothing, because
  /// StringBuilder.Append ignores a null string.
  /// </summary>
  public override string ToString()
  {
    StringBuilder Result = new StringBuilder();

    if (Source != null)
    {
      foreach (InitialResult Item in Source)
      {
        Result.Append(Item.ToString());
      }
    }
    return Result.ToString();
  }
}
/// <summary>
/// Manifest for one device. The constructor loads the base fields from JSON, then adds the
/// ManifestOverride entries to display_override, and ToJson writes them back in the same field.
/// </summary>
public class ApplicationManifest : BaseManifest
{
  [JsonIgnore]
  public int ApplicationManifestId { get; set; }

  public ApplicationManifest(JsonList Base)
  {
    if (Base != null)
    {
      Load(Base);

      // ManifestOverride holds comma-separated integers or enum names, for example "2,3" or
      // "standalone,browser", and each one becomes a display mode. Pieces that are neither are
      // skipped, and Code.ToEnum is given browser as its fallback.
      if (!Base.IsNull("ManifestOverride"))
      {
        // Numeric pieces are not trimmed before int.TryParse, but its default number style accepts
        // leading and trailing spaces, so " 3" still parses.
        foreach (string hen in Base["ManifestOverride"].ToString().Split(','))
        {
          if (int.TryParse(hen, out int h))
          {
            display_override.Add(Code.ToEnum(h, ManifestDisplay.browser));
          }
          else if (Enum.TryParse(hen.Trim(), true, out ManifestDisplay d))
          {
            display_override.Add(d);
          }
        }
      }
    }
  }

  public override Json ToJson()
  {
    Json Base = new Json(this);

    // An empty display_override is written as an empty string. Splitting that gives a single empty
    // piece that parses neither way, so it loads back as no overrides.
    if (display_override != null)
    {
      // Writes the enum names joined by commas, for example "standalone,browser", which the
      // constructor reads back by name.
      string data = "";
      foreach (ManifestDisplay display in display_override)
      {
        if (!string.IsNullOrEmpty(data))
        {
          data += ",";
        }
        data += display.ToString();
      }
      Base.Add("ManifestOverride", data);
    }
    return Base;
  }
}

/// <summary>
/// Holds at most one manifest per DeviceMode, keyed by each manifest's ManifestDevice.
/// </summary>
public class ApplicationManifests : BaseManifests, ICompare<ApplicationManifests>
{
  [Equal]
  private DisposableDictionary<DeviceMode, ApplicationManifest> Items = new DisposableDictionary<DeviceMode, ApplicationManifest>();

  public override int Count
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
  /// Returns null for a device with no manifest instead of throwing.
  /// </summary>
  public ApplicationManifest this[DeviceMode Device]
  {
    get
    {
      if (Items.ContainsKey(Device))
      {
        return Items[Device];
      }
      return null;
    }
  }

  /// <summary>
  /// Adding a manifest for a device that already has one replaces the stored manifest, so the last
  /// one added wins. The argument itself is returned.
  /// </summary>
  public ApplicationManifest Add(ApplicationManifest Manifest)
  {
    if (!Items.ContainsKey(Manifest.ManifestDevice))
    {
      Items.Add(Manifest.ManifestDevice, Manifest);
    }
    else
    {
      Items[Manifest.ManifestDevice] = Manifest;
    }
    return Manifest;
  }
  public override IEnumerator<ApplicationManifest> GetEnumerator()
  {
    if (Items != null)
    {
      return Items.Values.GetEnumerator();
    }
    return Enumerable.Empty<ApplicationManifest>().GetEnumerator();
  }
  public void Clear()
  {
    Items.Clear();
  }

  /// <summary>
  /// Lists the device keys, each one followed by " | "; two entries give "A | B | ", trailing
  /// separator included.
  /// </summary>
  public override string ToString()
  {
    StringBuilder Result = new StringBuilder();

    if (Items != null && Items.Count > 0)
    {
      foreach (DeviceMode Item in Items.Keys)
      {
        Result.Append(Item.ToString() + " | ");
      }
    }
    return Result.ToString();
  }
  /// <summary>
  /// Manifests are matched by ManifestDevice. Deficit entries are built from Other's manifest,
  /// because this set has none for that device.
  /// </summary>
  public AdvCompare Equals(ApplicationManifests Other)
  {
    AdvCompare Compare = new AdvCompare();

    foreach (ApplicationManifest source in Items)
    {
      ApplicationManifest domain = Other[source.ManifestDevice];

      if (domain != null)
      {
        Compare.Append(new AdvCompare(source, domain));
      }
      else
      {
        Compare.Extra(new AdvCompareItem(source.ManifestName, source, null));
      }
    }

    foreach (ApplicationManifest source in Other.Items)
    {
      if (this[source.ManifestDevice] == null)
      {
        Compare.Deficit(new AdvCompareItem(source.ManifestName, source, null));
      }
    }
    return Compare;
  }

  /// <summary>
  /// After disposal Count reads 0 and enumeration yields nothing, but the indexer, Add and Clear
  /// reach the null store, so the object must not be used again.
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
          Items = null;
        }
      }
      disposed = true;
    }
    base.Dispose(true);
  }
}
public class ApplicationNotification : BaseNotification
{
  public ApplicationNotification()
  {
  }
}

/// <summary>
/// List of notifications with no key: Add never checks for duplicates, so identical notifications
/// can be stored more than once.
/// </summary>
public class ApplicationNotifications : BaseNotifications
{
  private List<ApplicationNotification> Items = new List<ApplicationNotification>();

  [LoadIgnore]
  public override int Count { get { return Items.Count; } }
  public override IEnumerator<BaseNotification> GetEnumerator()
  {
    if (Items != null && Items.Count > 0)
    {
      return Items.GetEnumerator();
    }
    return Enumerable.Empty<BaseNotification>().GetEnumerator();
  }
  /// <summary>
  /// Builds the notification from the arguments, appends it at the end and returns it, so the
  /// caller can set further fields on the stored instance.
  /// </summary>
  public ApplicationNotification Add(NotificationType Type, string Title, string Text, string Image, DateTime Date, bool Force)
  {
    ApplicationNotification Item = new ApplicationNotification();
    Item.NotificationType = Type;
    Item.NotificationTitle = Title;
    Item.NotificationText = Text;
    Item.NotificationImage = Image;
    Item.NotificationDate = Date;
    Item.NotificationForce = Force;
    Items.Add(Item);
    return Item;
  }
}

/// <summary>
/// Can be built from name, value and field type, by copying another parameter, or by loading JSON.
/// A null source leaves every field at its default.
/// </summary>
public class ApplicationParameter : BaseParameter
{
  [JsonIgnore]
  public int ApplicationParameterId { get; set; }

  public ApplicationParameter(string ParameterName, string ParameterValue, FieldType fieldType)
  {
    this.ParameterName = ParameterName;
    this.ParameterValue = ParameterValue;
    this.ParameterType = fieldType;
  }

  public ApplicationParameter(ApplicationParameter Base)
  {
    if (Base != null)
    {
      this.Copy(Base);
    }
  }
  public ApplicationParameter(JsonList Base)
  {
    if (Base != null)
    {
      this.Load(Base);
    }
  }

  public override AdvDataRow ToData(int Index)
  {
    return new AdvDataRow(this, Index);
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      disposed = true;
    }
    base.Dispose(true);
  }

}
/// <summary>
/// Parameter names are compared case-insensitively, so "Color" and "color" refer to the same entry.
/// </summary>
public class ApplicationParameters : BaseParameters, ICompare<ApplicationParameters>
{
  private Dictionary<string, ApplicationParameter> Items = new Dictionary<string, ApplicationParameter>(StringComparer.OrdinalIgnoreCase);

  public ApplicationParameters()
  {
  }
  /// <summary>
  /// Stores the source's own item instances, not copies, unlike Add(ApplicationParameter). A change
  /// to an item shows through both collections.
  /// </summary>
  public ApplicationParameters(ApplicationParameters Base)
  {
    if (Base != null && Base.Count > 0)
    {
      foreach (ApplicationParameter Item in Base)
      {
        Items.Add(Item.ParameterName, Item);
      }
    }
  }

  public override int Count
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
  public ApplicationParameter this[string name]
  {
    get
    {
      if (Items.ContainsKey(name))
      {
        return Items[name];
      }
      return null;
    }
  }
  /// <summary>
  /// Checks for a null or empty name first, because Dictionary.ContainsKey would throw on a null
  /// key in the indexer.
  /// </summary>
  public bool IsNull(string Name)
  {
    return string.IsNullOrEmpty(Name) || this[Name] == null;
  }
  public override IEnumerator<BaseParameter> GetEnumerator()
  {
    if (Items != null)
    {
      return Items.Values.GetEnumerator();
    }
    return Enumerable.Empty<BaseParameter>().GetEnumerator();
  }
  /// <summary>
  /// Stores and returns a copy of Base. It returns null for a null argument or for a name that
  /// already exists, ignoring case, and leaves the existing entry in place;
  /// ApplicationManifests.Add replaces instead.
  /// </summary>
  public ApplicationParameter Add(ApplicationParameter Base)
  {
    if (Base != null)
    {
      if (!Items.ContainsKey(Base.ParameterName))
      {
        ApplicationParameter Item = new ApplicationParameter(Base);
        Items.Add(Item.ParameterName, Item);
        return Item;
      }
      return null;
    }
    return null;
  }
  /// <summary>
  /// Same rule as the other Add: an existing name returns null and is not overwritten.
  /// </summary>
  public ApplicationParameter Add(string Name, string Value, FieldType FieldType)
  {
    if (!Items.ContainsKey(Name))
    {
      ApplicationParameter Item = new ApplicationParameter(Name, Value, FieldType);
      Items.Add(Item.ParameterName, Item);
      return Item;
    }
    return null;
  }
  /// <summary>
  /// Rows are numbered 0, 1, 2… in the dictionary's enumeration order. Any exception turns the
  /// whole result into ErrorConvertData instead of a partial table.
  /// </summary>
  internal AdvData ToData(AdvUser User, RunOption RunOption)
  {
    AdvData Result = new AdvData();

    try
    {
      if (Items != null && Items.Count > 0)
      {
        int Index = 0;
        foreach (ApplicationParameter Item in Items.Values)
        {
          Result.Table.Add(Item.ToData(Index++));
        }
      }

      Result.SqlResult.ResultType = ResultType.Success;
    }
    catch (Exception ex)
    {
      Application.Savelog(User, RunOption, LogType.DataConvert, ResultType.Fail, "", Application.Message(Messages.ErrorConvertData), ex.Message);
      Result.SqlResult = new SqlResult(ResultType.ErrorConvertData, -1, ex.Message);
    }
    return Result;
  }
  public void Clear()
  {
    if (Items != null)
    {
      Items.Clear();
    }
  }

  public override string ToString()
  {
    StringBuilder Result = new StringBuilder();

    if (Items != null && Items.Count > 0)
    {
      foreach (string Name in Items.Keys)
      {
        Result.Append(Name + " | ");
      }
    }
    return Result.ToString();
  }
  /// <summary>
  /// Parameters are matched by ParameterName, ignoring case, through the other collection's
  /// indexer.
  /// </summary>
  public AdvCompare Equals(ApplicationParameters Other)
  {
    AdvCompare Compare = new AdvCompare();
    foreach (ApplicationParameter source in Items.Values)
    {
      ApplicationParameter domain = Other[source.ParameterName];

      if (domain != null)
      {
        Compare.Append(new AdvCompare(source, domain));
      }
      else
      {
        Compare.Extra(new AdvCompareItem(source.ParameterName, source, null));
      }
    }

    foreach (ApplicationParameter source in Other.Items.Values)
    {
      if (this[source.ParameterName] == null)
      {
        Compare.Deficit(new AdvCompareItem(source.ParameterName, source, null));
      }
    }
    return Compare;
  }

  /// <summary>
  /// Clears the dictionary without disposing the parameters in it; they may still be shared through
  /// the copy constructor.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        if (Items != null)
        {
          Items.Clear();
        }
        Items = null;
      }
      disposed = true;
    }
    base.Dispose(true);
  }
}
/// <summary>
/// Permission record. PermissionSetId is stored as an id but is carried in JSON as the set's
/// SetCode, which the JSON constructor and ToJson translate through ProgramPermissionSetHandler.
/// </summary>
public class ApplicationPermission : Disposable, ICompare<ApplicationPermission>
{
  [JsonIgnore]
  public int ApplicationPermissionId { get; set; }

  [JsonIgnore]
  public int PermissionSetId { get; set; }
  [Equal]
  public string PermissionCode { get; private set; }
  [Equal]
  public string PermissionName { get; set; }
  [Equal]
  public string PermissionTitle { get; set; }
  [Equal]
  public string PermissionNote { get; set; }
  [Equal]
  public bool PermissionActive { get; set; } = true;
  [Equal]
  public DateTime StartDate { get; set; } = DateTime.MinValue;
  [Equal]
  public DateTime EndDate { get; set; } = DateTime.MinValue;
  [Equal]
  public int Order { get; set; } = 0;

  public ApplicationPermission(int ApplicationPermissionId)
  {
    this.ApplicationPermissionId = ApplicationPermissionId;
  }
  /// <summary>
  /// The message from GetByCode is discarded. When SetCode is absent, PermissionSetId stays 0.
  /// </summary>
  public ApplicationPermission(AdvUser User, RunOption RunOption, JsonList Base)
  {
    if (Base != null)
    {
      Load(Base);
      if (Base["SetCode"] != null)
      {
        PermissionSetId = ProgramPermissionSetHandler.GetByCode(User, RunOption, Base["SetCode"].ToString(), out ActionMessage Message);
      }
    }
  }

  public override string ToString()
  {
    return PermissionName;
  }
  /// <summary>
  /// Writes only the id, set id, name, title and note columns; the active flag, dates, order and
  /// code are left out of the row.
  /// </summary>
  public AdvDataRow ToDataRow(AdvUser User)
  {
    AdvDataRow Data = new AdvDataRow();

    Data.Add("ApplicationPermissionId", ApplicationPermissionId);
    Data.Add("PermissionSetId", PermissionSetId);
    Data.Add("PermissionName", PermissionName);
    Data.Add("PermissionTitle", PermissionTitle);
    Data.Add("PermissionNote", PermissionNote);

    return Data;
  }
  /// <summary>
  /// SetCode is added only when the set opens. Without it, loading this JSON back leaves
  /// PermissionSetId at 0.
  /// </summary>
  public Json ToJson(AdvUser User, RunOption RunOption)
  {
    var Result = base.ToJson(); ;

    ProgramPermissionSet Set = ProgramPermissionSetHandler.Open(User, RunOption, PermissionSetId);

    if (Set != null)
    {
      Result.Add("SetCode", Set.SetCode);
    }
    return Result;
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      disposed = true;
    }
    base.Dispose(true);
  }

  public AdvCompare Equals(ApplicationPermission Other)
  {
    return new AdvCompare(this, Other);
  }
}

/// <summary>
/// Ordered list with no uniqueness rule: Add accepts duplicates and null entries, and the lookups
/// and ToData skip nulls.
/// </summary>
public class ApplicationPermissions : Disposable
{
  private DisposableList<ApplicationPermission> Items = new DisposableList<ApplicationPermission>();

  public int Count { get { return Items.Count; } }
  public ApplicationPermission Add(ApplicationPermission permission)
  {
    Items.Add(permission);
    return permission;
  }
  public void Clear()
  {
    Items.Clear();
  }
  /// <summary>
  /// Names that fail Code.CheckName give null. A name starting with "#" is looked up by
  /// ApplicationPermissionId; Replace removes every "#", so "#12" and "#1#2" both look up id 12,
  /// and a non-numeric rest gives null. Any other name matches the first PermissionName equal to
  /// it, ignoring case.
  /// </summary>
  public ApplicationPermission this[string Name]
  {
    get
    {
      if (string.IsNullOrEmpty(Name) || !Code.CheckName(Name))
      {
        return null;
      }
      if (Count > 0)
      {
        if (Name.StartsWith("#"))
        {
          if (int.TryParse(Name.Replace("#", string.Empty), out int Index))
          {
            return Items.Find(x =>
            {
              return x != null && x.ApplicationPermissionId == Index;
            });
          }
          return null;
        }
        return Items.Find(x =>
        {
          return x != null && x.PermissionName != null && string.Equals(x.PermissionName, Name, StringComparison.OrdinalIgnoreCase);
        });
      }
      return null;
    }
  }
  /// <summary>
  /// Returns the inner list itself, so changes a caller makes to it change this collection.
  /// </summary>
  public List<ApplicationPermission> GetItems()
  {
    return Items;
  }
  public IEnumerator<ApplicationPermission> GetEnumerator()
  {
    if (Items != null)
    {
      return Items.GetEnumerator();
    }
    return Enumerable.Empty<ApplicationPermission>().GetEnumerator();
  }

  /// <summary>
  /// An empty or null Text returns every non-null permission; otherwise only those whose title or
  /// name contains Text.
  /// </summary>
  public AdvData ToData(AdvUser User, RunOption RunOption, string Text)
  {
    AdvData Result = new AdvData();
    try
    {
      if (string.IsNullOrEmpty(Text))
      {
        foreach (var Item in this)
        {
          if (Item != null)
          {
            Result.Table.Add(Item.ToDataRow(User));
          }
        }
      }
      else
      {
        foreach (var Item in this)
        {
          if (Item != null)
          {
            // The filter is case-sensitive, and a null PermissionTitle or PermissionName does not
            // match.
            if ((Item.PermissionTitle != null && Item.PermissionTitle.Contains(Text)) || (Item.PermissionName != null && Item.PermissionName.Contains(Text)))
            {
              Result.Table.Add(Item.ToDataRow(User));
            }
          }
        }
      }
      Result.SqlResult.ResultType = ResultType.Success;
    }
    catch (Exception ex)
    {
      Application.Savelog(User, RunOption, LogType.DataConvert, ResultType.Fail, Titles.Permission, Messages.ErrorConvertData, ex.Message);
      Result.SqlResult = new SqlResult(ResultType.ErrorConvertData, -1, ex.Message);
    }
    return Result;
  }

  /// <summary>
  /// Adds a Checked column to each row. The user policy for GroupId and UserId is tried first; when
  /// it gives null, the policy of the group's first role in the user's business is used. If the
  /// group is missing or has no roles, Checked stays null in the row.
  /// </summary>
  public AdvData ToData(AdvUser User, RunOption RunOption, int GroupId, int UserId, string Text)
  {
    AdvData Result = new AdvData();
    try
    {
      if (string.IsNullOrEmpty(Text))
      {
        foreach (var Item in this)
        {
          if (Item != null)
          {
            AdvDataRow Data = Item.ToDataRow(User);

            bool? Checked = UserPolicyHandler.Checked(User, RunOption, Item.ApplicationPermissionId, GroupId, UserId);

            if (Checked == null)
            {
              UserGroup Group = User.Business(RunOption).Groups[GroupId];

              if (Group != null && Group.GroupRoles != null && Group.GroupRoles.Count > 0)
              {
                Checked = ProgramPolicyHandler.Checked(User, RunOption, Item.ApplicationPermissionId, Group.GroupRoles.GetIndex(0));
              }
            }
            Data.Add("Checked", Checked);
            Result.Table.Add(Data);
          }
        }
      }
      else
      {
        foreach (var Item in this)
        {
          if (Item != null)
          {
            // The filter here is case-sensitive and matches on either the title or the name.
            if (Item.PermissionTitle.Contains(Text) || Item.PermissionName.Contains(Text))
            {
              AdvDataRow Data = Item.ToDataRow(User);

              bool? Checked = UserPolicyHandler.Checked(User, RunOption, Item.ApplicationPermissionId, GroupId, UserId);

              if (Checked == null)
              {
                UserGroup Group = User.Business(RunOption).Groups[GroupId];
                if (Group != null && Group.GroupRoles != null && Group.GroupRoles.Count > 0)
                {
                  Checked = ProgramPolicyHandler.Checked(User, RunOption, Item.ApplicationPermissionId, Group.GroupRoles.GetIndex(0));
                }
              }

              Data.Add("Checked", Checked);
              Result.Table.Add(Data);
            }
          }
        }
      }
      Result.SqlResult.ResultType = ResultType.Success;
    }
    catch (Exception ex)
    {
      Application.Savelog(User, RunOption, LogType.DataConvert, ResultType.Fail, Titles.Permission, Messages.ErrorConvertData, ex.Message);
      Result.SqlResult = new SqlResult(ResultType.ErrorConvertData, -1, ex.Message);
    }
    return Result;
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        if (Items != null)
        {
          Items.Dispose();
          Items = null;
        }
      }
      disposed = true;
    }
    base.Dispose(true);
  }
}

public class ApplicationPolicies
{
}

/// <summary>
/// ApplicationPermissionId is another name for ProgramPermissionId from BasePolicy; setting either
/// one changes the same value.
/// </summary>
public class ApplicationPolicy : BasePolicy
{
  [JsonIgnore]
  public int ApplicationPermissionId { get { return ProgramPermissionId; } set { ProgramPermissionId = value; } }
  [JsonIgnore]
  public int ApplicationPolicyId { get; set; }
  [JsonIgnore]
  public long ApplicationRoleId { get; set; }

  public ApplicationPolicy(long ApplicationRoleId, int ApplicationPermissionId)
  {
    this.ApplicationRoleId = ApplicationRoleId;
    this.ProgramPermissionId = ApplicationPermissionId;
  }
  public ApplicationPolicy(JsonList Base)
  {
    if (Base != null)
    {
      Load(Base);
    }
  }
}

/// <summary>
/// Role record; ToString returns RoleName, which can be null for a role built with the empty
/// constructor.
/// </summary>
public class ApplicationRole : Disposable, ICompare<ApplicationRole>
{
  [JsonIgnore]
  public int ApplicationRoleId { get; set; }
  [Equal]
  public string RoleCode { get; set; }
  [Equal]
  public string RoleName { get; set; }
  [Equal]
  public string RoleTitle { get; set; }
  [Equal]
  public string RoleNote { get; set; }

  public ApplicationRole()
  {
  }
  public ApplicationRole(JsonList Base)
  {
    if (Base != null)
    {
      Load(Base);
    }
  }
  public override string ToString()
  {
    return RoleName;
  }

  public AdvCompare Equals(ApplicationRole Other)
  {
    return new AdvCompare(this, Other);
  }

  public override AdvDataRow ToData(int Index)
  {
    return new AdvDataRow(this, Index);
  }
}

/// <summary>
/// Ordered role list. Duplicate ids or names are allowed, and the indexers return the first match.
/// </summary>
public class ApplicationRoles : Disposable, ICompare<ApplicationRoles>
{
  private DisposableList<ApplicationRole> Items = new DisposableList<ApplicationRole>();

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

  public ApplicationRole this[int ApplicationRoleId]
  {
    get
    {
      return Items.Find(x =>
      {
        return x != null && x.ApplicationRoleId == ApplicationRoleId;
      });
    }
  }
  /// <summary>
  /// The name match ignores case, and a null RoleName matches only a role whose RoleName is also
  /// null.
  /// </summary>
  public ApplicationRole this[string RoleName]
  {
    get
    {
      return Items.Find(x =>
      {
        return x != null && string.Equals(x.RoleName, RoleName, StringComparison.OrdinalIgnoreCase);
      });
    }
  }

  /// <summary>
  /// Returns null for an empty list, but an index out of range on a non-empty list throws
  /// ArgumentOutOfRangeException. ApplicationPermissions.ToData calls it with 0 only after checking
  /// that Count is greater than 0.
  /// </summary>
  public ApplicationRole GetIndex(int Index)
  {
    if (Items != null && Items.Count > 0)
    {
      return Items[Index];
    }
    return null;
  }
  public void Add(ApplicationRole Role)
  {
    Items.Add(Role);
  }
  public IEnumerator<ApplicationRole> GetEnumerator()
  {
    if (Items != null)
    {
      return Items.GetEnumerator();
    }
    return Enumerable.Empty<ApplicationRole>().GetEnumerator();
  }
  public void Clear()
  {
    Items.Clear();
  }
  /// <summary>
  /// Rows are numbered in list order; a null role would throw inside the loop and turn the result
  /// into ErrorConvertData.
  /// </summary>
  public AdvData ToData(AdvUser User, RunOption RunOption)
  {
    AdvData Result = new AdvData();

    try
    {
      int Index = 0;

      foreach (ApplicationRole Item in this)
      {
        Result.Table.Add(Item.ToData(Index++));
      }
      Result.SqlResult.ResultType = ResultType.Success;
    }
    catch (Exception ex)
    {
      Application.Savelog(User, RunOption, LogType.DataConvert, ResultType.Fail, "", Application.Message(Messages.ErrorConvertData), ex.Message);
      Result.SqlResult = new SqlResult(ResultType.ErrorConvertData, -1, ex.Message);
    }
    return Result;
  }
  public override string ToString()
  {
    StringBuilder Result = new StringBuilder();

    if (Items != null && Items.Count > 0)
    {
      foreach (ApplicationRole Item in Items)
      {
        Result.Append(Item.ToString() + " | ");
      }
    }
    return Result.ToString();
  }
  /// <summary>
  /// Roles are matched by RoleName, ignoring case. When a name occurs twice, only the first role
  /// with it in Other is compared.
  /// </summary>
  public AdvCompare Equals(ApplicationRoles Other)
  {
    AdvCompare Compare = new AdvCompare();

    foreach (ApplicationRole source in Items)
    {
      ApplicationRole domain = Other[source.RoleName];

      if (domain != null)
      {
        Compare.Append(new AdvCompare(source, domain));
      }
      else
      {
        Compare.Extra(new AdvCompareItem(source.RoleName, source, null));
      }
    }

    foreach (ApplicationRole source in Other.Items)
    {
      if (this[source.RoleName] == null)
      {
        Compare.Deficit(new AdvCompareItem(source.RoleName, source, null));
      }
    }
    return Compare;
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing)
      {
        if (Items != null)
        {
          Items.Dispose();
          Items = null;
        }
      }
      disposed = true;
    }
    base.Dispose(true);
  }
}

/// <summary>
/// Start entry linked to an ApplicationClass taken from Application.ApplicationInfo.Classes. Only
/// the class's ClassCode is written to JSON, while loading accepts either a numeric
/// ApplicationClassId or a ClassCode.
/// </summary>
public class ApplicationStart : BaseStart
{
  [JsonIgnore]
  public int ApplicationStartId { get; set; }
  [LoadIgnore]
  [JsonIgnore]
  public ApplicationClass ApplicationClass { get; set; }

  public ApplicationStart()
  {
  }
  public ApplicationStart(int ApplicationClassId)
  {
    this.ApplicationClass = Application.ApplicationInfo.Classes[ApplicationClassId];
  }
  public ApplicationStart(JsonList Base)
  {
    if (Base != null)
    {
      Load(Base);

      // A numeric ApplicationClassId takes precedence; ClassCode is used only when the id field is
      // missing or not an integer.
      if (Base["ApplicationClassId"] != null && int.TryParse(Base["ApplicationClassId"].ToString(), out int ApplicationClassId))
      {
        ApplicationClass = Application.ApplicationInfo.Classes[ApplicationClassId];
      }
      else if (Base["ClassCode"] != null)
      {
        ApplicationClass = Application.ApplicationInfo.Classes.GetByCode(Base["ClassCode"].ToString());
      }
    }
  }

  /// <summary>
  /// Copies the base fields and assigns the same ApplicationClass, since Copy is not relied on to
  /// carry this LoadIgnore property.
  /// </summary>
  public ApplicationStart(ApplicationStart Base)
  {
    if (Base != null)
    {
      Copy(Base);
      this.ApplicationClass = Base.ApplicationClass;
    }
  }

  /// <summary>
  /// Writes ClassCode as an empty string when no class is linked, so the field is always present in
  /// the output.
  /// </summary>
  public override Json ToJson()
  {
    Json Result = new Json(this);

    if (ApplicationClass != null)
    {
      Result.Add("ClassCode", ApplicationClass.ClassCode);
    }
    else
    {
      Result.Add("ClassCode", string.Empty);
    }
    return Result;
  }

  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      disposed = true;
    }
    base.Dispose(true);
  }
}

/*
 * Describes database schemas for the object-event and program tables and collects every platform
 * model into one named registry. It also defines a select-data form component, an event option
 * filled from an element-event row, and a component record with its list wrapper.
 * HtmlSelectData.Draw compiles its layout items and matches the item's current value against them.
 * If nothing matches, it may fall back to a configured index, then writes the resolved value into
 * the shared BaseDetail and always disposes the layout. AdvComponent and AdvComponentEvent are
 * filled either from a detail row, parsing each column only when present, or from another
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Text.Json.Serialization;

/// <summary>
/// Describes the dbo.ObjectEvents table: an integer identity key, then nullable-flagged columns.
/// The -1 length on EventResult and EventMessage follows the ADO.NET convention for nvarchar(max).
/// </summary>
class ObjectEventModel : ProgramModel
{
  public ObjectEventModel()
  {
    ModelType = DataModelType.Table;
    ModelSchema = "dbo";
    ModelName = "ObjectEvents";

    BaseModelItem p;
    // Only the key column is added with false as the last argument; every other column passes
    // true. Keep that pattern when adding columns.
    p = Add("ObjectEventId", FieldType.Integer, false);
    p.ItemIdentity = (int)IdentityType.TableId;
    Add("ObjectId", FieldType.Integer, true);
    Add("ObjectOptionId", FieldType.Integer, true);
    Add("EventGroup", FieldType.nvarchar, 50, true);
    Add("EventName", FieldType.nvarchar, 50, true);
    Add("EventResult", FieldType.nvarchar, -1, true);
    Add("EventDate", FieldType.DateTime, true);
    Add("EventMessage", FieldType.nvarchar, -1, true);
    Add("SaveDate", FieldType.DateTime, true);
    Add("Deleted", FieldType.Boolean, true);
  }
}

/// <summary>
/// Builds the full model catalogue once, in its constructor, so callers can look up any table,
/// view, stored procedure or function model by name.
/// </summary>
public class PlatformModel2 : Disposable
{
  /// <summary>
  /// Backing collection for all registered models; the indexer and the enumerator both read it.
  /// </summary>
  public ProgramModels Items = new ProgramModels();

  /// <summary>
  /// Registration order follows the groups in the listing: application, business, object, program,
  /// user and web tables, then the info views, then the Sp procedure models and the Fn function
  /// models. Whatever lookup rules ProgramModels applies to names happen at each Add call here.
  /// </summary>
  public PlatformModel2()
  {
    Add(new ApplicationModel());
    Add(new ApplicationBeginModel());
    Add(new ApplicationClassModel());
    Add(new ApplicationFunctionModel());
    Add(new ApplicationIconModel());
    Add(new ApplicationManifestModel());
    Add(new ApplicationParameterModel());
    Add(new ApplicationRoleModel());
    Add(new ApplicationSettingModel());
    Add(new ApplicationStartModel());
    Add(new ApplicationStatusModel());

    Add(new BusinessAuthorizationModel());
    Add(new BusinessBackupModel());
    Add(new BusinessBackupTypeModel());
    Add(new BusinessModel());
    Add(new BusinessBeginModel());
    Add(new BusinessBoardModel());
    Add(new BusinessBoardItemModel());
    Add(new BusinessDefaultModel());
    Add(new BusinessFileModel());
    Add(new BusinessIconModel());
    Add(new BusinessManifestModel());
    Add(new BusinessParameterModel());
    Add(new BusinessProgramModel());
    Add(new BusinessRestrictModel());
    Add(new BusinessRewritingModel());
    Add(new BusinessRuleModel());
    Add(new BusinessSettingModel());
    Add(new BusinessStartModel());
    Add(new BusinessStatusModel());
    Add(new BusinessTaskModel());

    Add(new ObjectCachingModel());
    Add(new ObjectDetailModel());
    Add(new ObjectElementItemModel());
    Add(new ObjectElementModel());
    Add(new ObjectElementEventModel());
    Add(new ObjectFilterModel());
    Add(new ObjectCategoryModel());
    Add(new ObjectHelpModel());
    Add(new ObjectMenuModel());
    Add(new ObjectOptionItemModel());
    Add(new ObjectOptionModel());
    Add(new ObjectParameterModel());
    Add(new ObjectRuleModel());
    Add(new ObjectModel());
    Add(new ObjectSettingModel());
    Add(new ObjectTagModel());
    Add(new ObjectTestModel());
    Add(new ObjectTypeModel());
    Add(new ObjectHistoryModel());
    Add(new ObjectLogModel());

    Add(new ProgramAccessModel());
    Add(new ProgramBoardModel());
    Add(new ProgramBoardItemModel());
    Add(new ProgramContentModel());
    Add(new ProgramDefaultModel());
    Add(new ProgramDocumentModel());
    Add(new ProgramInitialModel());
    Add(new ProgramMenuModel());
    Add(new ProgramModelItemModel());
    Add(new ProgramModelModel());
    Add(new ProgramModelTypeModel());
    Add(new ProgramParameterModel());
    Add(new ProgramPermissionItemModel());
    Add(new ProgramPermissionRuleModel());
    Add(new ProgramPermissionModel());
    Add(new ProgramPermissionSetModel());
    Add(new ProgramPolicyModel());
    Add(new Program2Model());
    Add(new ProgramSettingsModel());
    Add(new ProgramSettingPageItemModel());
    Add(new ProgramSettingPageModel());
    Add(new ProgramTaskModel());
    Add(new ProgramLogModel());
    Add(new ProgramLogTypeModel());

    Add(new UserAccessModel());
    Add(new UserBoardItemModel());
    Add(new UserBoardModel());
    Add(new UserBusinessModel());
    Add(new UserDefaultModel());
    Add(new UserGroupModel());
    Add(new UserMenuModel());
    Add(new UserMessageModel());
    Add(new UserMessageTagModel());
    Add(new UserNoteModel());
    Add(new UserNoteTagModel());
    Add(new UserNotificationModel());
    Add(new UserPolicyModel());
    Add(new UserProgramModel());
    Add(new UserRequestModel());
    Add(new UserRestrictModel());
    Add(new UserRoleModel());
    Add(new UserRuleModel());
    Add(new UserModel());
    Add(new UserSessionModel());
    Add(new UserSettingModel());
    Add(new UserStartModel());
    Add(new UserTaskItemModel());
    Add(new UserTaskModel());
    Add(new UserTaskLogModel());
    Add(new UserTokenModel());
    Add(new NotificationLogModel());
    Add(new UserLogModel());
    Add(new UserLogTypeModel());

    Add(new WebCountryModel());
    Add(new WebLogBrowserModel());
    Add(new WebLogLanguageModel());
    Add(new WeblogModel());
    Add(new WeblogStatusModel());
    Add(new WebLogTypeModel());
    Add(new WebLogVersionModel());
    Add(new WebRangeModel());

    Add(new BusinessBackupsInfoModel());
    Add(new GroupsModel());
    Add(new ObjectHelpsInfoModel());
    Add(new ObjectLogsInfoModel());
    Add(new ObjectsInfoModel());
    Add(new ProgramLogsInfoModel());
    Add(new ProgramPermissionsInfoModel());
    Add(new ProgramPoliciesInfoModel());
    Add(new ProgramAccessInfoModel());
    Add(new UserGroupsInfoModel());
    Add(new UserPoliciesInfoModel());
    Add(new UserRulesInfoModel());
    Add(new UserSessionsInfoModel());
    Add(new UsersInfoModel());
    Add(new BusinessRulesInfoModel());
    Add(new UserRolesInfoModel());
    Add(new WebLogsInfoModel());

    Add(new SpBaseObjectsModel());
    Add(new SpCheckRestrictModel());
    Add(new SpCheckUserModel());
    Add(new SpCheckUserSecurityModel());
    Add(new SpCheckUserSessionModel());
    Add(new SpConfirmFileModel());
    Add(new SpInsertFileModel());
    Add(new SpInsertObjLogsModel());
    Add(new SpInsertSessionModel());
    Add(new SpInsertUserSessionModel());
    Add(new SpInsertWebLogsModel());
    Add(new SpSaveUserSettingModel());
    Add(new SpSelectAccessModel());
    Add(new SpSelectBusinessesModel());
    Add(new SpSelectCountryModel());
    Add(new SpSelectGroupModel());
    Add(new SpSelectNextTaskModel());
    Add(new SpSelectObjectsModel());
    Add(new SpSelectTaskModel());
    Add(new SpSelectUserBusinessModel());
    Add(new SpSelectUserMenuModel());
    Add(new SpSelectUserObjectModel());
    Add(new SpSelectUserProgramModel());
    Add(new SpSelectUserRulesModel());
    Add(new SpSelectUsersModel());
    Add(new SpShowObjectMapModel());
    Add(new SpUpdateObjectModel());
    Add(new SpUpdateSessionModel());
    Add(new SpSaveUserTaskModel());
    Add(new SpSaveUserTaskItemModel());
    Add(new SpSelectBusinessModel());
    Add(new SpSelectObjectModel());
    Add(new SpSelectPolicyModel());
    Add(new SpSelectProgramModel());
    Add(new SpSelectProgramMenuModel());
    Add(new SpSelectProgramPolicyModel());
    Add(new SpSelectUserPermissionModel());
    Add(new SpSelectUserPolicyModel());

    Add(new FnGetCountryNameModel());
    Add(new FnGetDetailCountModel());
    Add(new FnGetDetailLogModel());
    Add(new FnGetDetailNoteModel());
    Add(new FnGetDetailUserModel());
    Add(new FnGetElementCountModel());
    Add(new FnGetItemCountModel());
  }

  /// <summary>
  /// The explicit cast throws InvalidCastException when the registered entry is a BaseModel that is
  /// not a ProgramModel.
  /// </summary>
  public ProgramModel this[string Name]
  {
    get
    {
      return (ProgramModel)Items[Name];
    }
  }

  public void Add(BaseModel Model)
  {
    Items.Add(Model);
  }

  /// <summary>
  /// A public GetEnumerator is enough for foreach over this class. A null Items yields an empty
  /// sequence instead of throwing.
  /// </summary>
  public System.Collections.Generic.IEnumerator<BaseModel> GetEnumerator()
  {
    if (Items != null) return Items.GetEnumerator();
    return Enumerable.Empty<BaseModel>().GetEnumerator();
  }
}

/// <summary>
/// Describes the dbo.Programs table, with ProgramId as the identity key and the other columns sized
/// by their nvarchar lengths, for example 250 for ConnectionString.
/// </summary>
public class Program2Model : ProgramModel
{
  public Program2Model()
  {
    ModelType = DataModelType.Table;
    ModelSchema = "dbo";
    ModelName = "Programs";

    BaseModelItem p;
    p = Add("ProgramId", FieldType.Integer, false);
    p.ItemIdentity = (int)IdentityType.TableId;
    Add("ParentId", FieldType.Integer, true);
    Add("ProgramName", FieldType.nvarchar, 50, true);
    Add("ProgramTitle", FieldType.nvarchar, 50, true);
    Add("ProgramIcon", FieldType.nvarchar, 150, true);
    Add("ConnectionString", FieldType.nvarchar, 250, true);
    Add("ProgramNote", FieldType.nvarchar, 500, true);
    Add("ProgramDataType", FieldType.nvarchar, 10, true);
    Add("ProgramActive", FieldType.Boolean, true);
    Add("ProgramVisible", FieldType.Boolean, true);
    Add("ProgramOrder", FieldType.Integer, true);
    Add("ProgramCode", FieldType.nvarchar, 64, true);
    Add("ProgramFile", FieldType.nvarchar, 15, true);
    Add("ProgramDataVersion", FieldType.nvarchar, 15, true);
    Add("ProgramEdition", FieldType.nvarchar, 64, true);
    Add("ProgramVersion", FieldType.nvarchar, 64, true);
    Add("ProgramUrl", FieldType.nvarchar, 64, true);
    Add("ProgramSchema", FieldType.nvarchar, 64, true);
    Add("Deleted", FieldType.Boolean, true);
  }
}

/// <summary>
/// Select-style form component that renders from a data collection and offers nine layout types,
/// from plain lists to drop-down, multi-select and tree variants.
/// </summary>
public class HtmlSelectData : HtmlSelectBase
{
  public HtmlSelectData()
  {
    _Id = 87;
    _Name = ComponentType.SelectData.ToString();
    _Category = ComponentCategory.Form;
    _Icon = "/themes/base/components/Select.png";
    _Types = new string[] { "Normal", "NormalTree", "NormalMulti", "DropDown", "DropMulti", "Select", "SelectMulti", "DropTree", "SelectTree" };
    _Attributes = new ComponentAttribute[] { ComponentAttribute.Class, ComponentAttribute.Style, ComponentAttribute.Readonly, ComponentAttribute.Disable, ComponentAttribute.Required, ComponentAttribute.TabIndex, ComponentAttribute.DataIndex };
    _Events = new ComponentEvent[] { ComponentEvent.Focus, ComponentEvent.Blur, ComponentEvent.Change };
    // HTML select elements have no readonly attribute, so the read-only state is expressed through
    // disabled.
    _ReadOnlyAttribute = "disabled";
  }

  /// <summary>
  /// Draws one select item for a data row. The layout items built by CompileCollection live only
  /// for this call and are released in the finally block, even if a step throws.
  /// </summary>
  public override ActionResult Draw(AdvUser User, RunOption RunOption, ObjectItem Item, DrawOption DrawOption, AdvDataRow DataRow, JsonList BaseDetail)
  {
    JsonList LayoutItems;
    bool LayoutCreated;
    LayoutItems = CompileCollection(User, RunOption, Item, DrawOption, DataRow, BaseDetail, out LayoutCreated);
    try
    {
      string layoutValue, viewValue;
      // CheckValue matches the item's current value against the layout items. It returns the
      // stored value and gives back the display text through viewValue.
      layoutValue = CheckValue(LayoutItems, Item.GetValue(User, RunOption, DrawOption, DataRow, BaseDetail), out viewValue);

      int selectIndex;
      // Falls back to SelectIndex only when no value matched and the SelectIndex attribute exists
      // and parses as an integer. For example, "2" enables the fallback while "x" or a missing
      // attribute skips it.
      if (string.IsNullOrEmpty(layoutValue) && Item.CheckAttribute(ItemAttribute.SelectIndex) && int.TryParse(Item.GetAttribute(ItemAttribute.SelectIndex), out selectIndex))
      {
        layoutValue = CheckValue(LayoutItems, SelectIndex(User, RunOption, Item, DataRow, BaseDetail, LayoutItems), out viewValue);
      }

      // Records the resolved value under the item's field name only if BaseDetail has no entry
      // yet, so an existing value wins. Later items reading BaseDetail then see the selection.
      if (!string.IsNullOrEmpty(layoutValue))
      {
        string fieldName = Item.GetFieldName(User, RunOption, DataRow, BaseDetail);
        if (BaseDetail[fieldName] == null)
        {
          BaseDetail.Add(fieldName, layoutValue);
        }
      }

      string[] attributes = new string[0];
      // The Attributes value is pipe-separated, so "a|b" gives two entries; without the attribute
      // the array stays empty.
      if (Item.CheckAttribute(ItemAttribute.Attributes))
      {
        attributes = Item.GetAttribute(ItemAttribute.Attributes).Split("|");
      }

      string format = string.Empty;

      if (Item.CheckAttribute(ItemAttribute.Ultra_Map))
      {
        format = Item.GetAttribute(ItemAttribute.Ultra_Map);
      }

      using (ActionResult r = new ActionResult(ResultType.Success))
      {
      }
      return new ActionResult(ResultType.Success);
    }
    finally
    {
      if (LayoutItems != null)
      {
        LayoutItems.Dispose();
      }
    }
  }

  /// <summary>
  /// This component exposes no options and returns an empty JSON array.
  /// </summary>
  public override JsonList Options()
  {
    return new JsonArray();
  }

  /// <summary>
  /// Sets the disposed flag once and always forwards to the base with true, whatever disposing was.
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

/// <summary>
/// Event option for a component element, filled from an element-event detail row or copied from
/// another event.
/// </summary>
public class AdvComponentEvent : AdvObjectOption
{
  /// <summary>
  /// Maps element-event columns onto the option properties: ObjectElementEventId to ObjectOptionId,
  /// ObjectElementId to ObjectId and ObjectElementItemId to ObjectDetailId. A missing or
  /// non-numeric column leaves the property at its base value.
  /// </summary>
  public AdvComponentEvent(AdvUser User, RunOption RunOption, DetailList DataOption)
    : base()
  {
    int id;
    if (DataOption["ObjectElementEventId"] != null && int.TryParse(DataOption["ObjectElementEventId"].ToString(), out id))
    {
      ObjectOptionId = id;
    }

    int ed;
    if (DataOption["ObjectElementId"] != null && int.TryParse(DataOption["ObjectElementId"].ToString(), out ed))
    {
      ObjectId = ed;
    }

    int en;
    if (DataOption["ObjectElementItemId"] != null && int.TryParse(DataOption["ObjectElementItemId"].ToString(), out en))
    {
      ObjectDetailId = en;
    }

    if (DataOption["EventCode"] != null)
    {
      OptionCode = DataOption["EventCode"].ToString();
    }

    if (DataOption["EventName"] != null)
    {
      OptionName = DataOption["EventName"].ToString();
    }

    if (DataOption["EventValue"] != null)
    {
      OptionValue = DataOption["EventValue"].ToString();
    }

    if (DataOption["EventDebug"] != null)
    {
      // Text flags go through Code.CheckBoolean rather than bool.Parse.
      OptionDebug = Code.CheckBoolean(DataOption["EventDebug"].ToString());
    }

    if (DataOption["EventLog"] != null)
    {
      OptionLog = Code.CheckBoolean(DataOption["EventLog"].ToString());
    }

    if (DataOption["EventSecure"] != null)
    {
      OptionSecure = Code.CheckBoolean(DataOption["EventSecure"].ToString());
    }

    int t;
    if (DataOption["EventType"] != null && int.TryParse(DataOption["EventType"].ToString(), out t))
    {
      // Code.ToEnum gets Option as its fallback. EventStructure below uses Script the same way.
      OptionType = Code.ToEnum<ObjectOptionType>(t, ObjectOptionType.Option);
    }

    int v;
    if (DataOption["EventStructure"] != null && int.TryParse(DataOption["EventStructure"].ToString(), out v))
    {
      OptionStructure = Code.ToEnum<ObjectOptionStructure>(v, ObjectOptionStructure.Script);
    }

    // IsNullOrEmpty skips both missing and empty notes, unlike the plain null checks above.
    if (!DataOption.IsNullOrEmpty("EventNote"))
    {
      OptionNote = DataOption["EventNote"].ToString();
    }

    // A RuleCode column takes precedence: the rule is resolved by code through ObjectRuleHandler,
    // and the constructor returns, so EventRule is never read.
    if (DataOption["RuleCode"] != null)
    {
      OptionRule = ObjectRuleHandler.GetByCode(User, RunOption, DataOption["RuleCode"].ToString());
      return;
    }
    
    if (DataOption["EventRule"] != null)
    {
      // When EventRule is present but not numeric, TryParse sets rule to 0. For example, "abc"
      // stores OptionRule 0.
      int.TryParse(DataOption["EventRule"].ToString(), out int rule);
      OptionRule = rule;
    }
  }

  /// <summary>
  /// Copies each option property from Base. Items is rebuilt through the AdvObjectOptionItems
  /// constructor, while UltraItems is assigned directly.
  /// </summary>
  public AdvComponentEvent(AdvComponentEvent Base)
    :base()
  {
    if (Base.UltraItems != null)
    {
      UltraItems = Base.UltraItems;
    }
    ObjectId = Base.ObjectId;
    ObjectOptionId = Base.ObjectOptionId;
    OptionCode = Base.OptionCode;
    OptionName = Base.OptionName;
    OptionValue = Base.OptionValue;
    OptionType = Base.OptionType;
    OptionStructure = Base.OptionStructure;
    OptionRule = Base.OptionRule;
    OptionDebug = Base.OptionDebug;
    OptionLog = Base.OptionLog;
    OptionSecure = Base.OptionSecure;
    OptionNote = Base.OptionNote;
    if (Base.Items != null)
    {
      Items = new AdvObjectOptionItems(Base.Items);
    }
    if (Base.UltraItems != null)
    {
      UltraItems = Base.UltraItems;
    }
  }
}

/// <summary>
/// Component definition record with keys, display properties and child items, comparable through
/// ICompare.
/// </summary>
public class AdvComponent : Disposable, ICompare<AdvComponent>
{
  // keys
  [JsonIgnore]
  public int ObjectElementId { get; set; }

  [JsonIgnore]
  public int ProgramId { get; set; }

  // properties

  [Equal]
  public int ElementCategory { get; set; }

  [Equal]
  public string ElementCode { get; set; }

  [Equal]
  public string ElementName { get; set; }

  [Equal]
  public string ElementIcon { get; set; }

  [Equal]
  public string ElementOnDraw { get; set; }

  // items
  [Equal]
  public AdvObjectItems Items { get; set; }

  /// <summary>
  /// A null Base leaves every property at its default. Items is rebuilt through the AdvObjectItems
  /// constructor rather than assigned.
  /// </summary>
  public AdvComponent(AdvComponent Base)
  {
    if (Base != null)
    {
      ObjectElementId = Base.ObjectElementId;
      ProgramId = Base.ProgramId;
      ElementCategory = Base.ElementCategory;
      ElementCode = Base.ElementCode;
      ElementName = Base.ElementName;
      ElementIcon = Base.ElementIcon;
      ElementOnDraw = Base.ElementOnDraw;
      if (Base.Items != null)
      {
        Items = new AdvObjectItems(Base.Items);
      }
    }
  }

  /// <summary>
  /// Fills properties from a detail row. A null row, or a missing or unparsable numeric column,
  /// leaves the property at 0 or null.
  /// </summary>
  public AdvComponent(DetailList DataDetail)
  {
    if (DataDetail != null)
    {
      int id;
      if (DataDetail["ObjectElementId"] != null && int.TryParse(DataDetail["ObjectElementId"].ToString(), out id))
      {
        ObjectElementId = id;
      }

      int pv;
      if (DataDetail["ProgramId"] != null && int.TryParse(DataDetail["ProgramId"].ToString(), out pv))
      {
        ProgramId = pv;
      }

      int ec;
      if (DataDetail["ElementCategory"] != null && int.TryParse(DataDetail["ElementCategory"].ToString(), out ec))
      {
        ElementCategory = ec;
      }
      
      if (DataDetail["ElementCode"] != null)
      {
        ElementCode = DataDetail["ElementCode"].ToString();
      }

      if (DataDetail["ElementName"] != null)
      {
        ElementName = DataDetail["ElementName"].ToString();
      }

      if (DataDetail["ElementCode"] != null)
      {
        ElementCode = DataDetail["ElementCode"].ToString();
      }

      if (DataDetail["ElementIcon"] != null)
      {
        ElementIcon = DataDetail["ElementIcon"].ToString();
      }

      if (DataDetail["ElementOnDraw"] != null)
      {
        ElementOnDraw = DataDetail["ElementOnDraw"].ToString();
      }
    }
  }

  public AdvDataRow ToData()
  {
    return new AdvDataRow();
  }

  /// <summary>
  /// Writes the element properties in a fixed order, then an Items entry that is always present and
  /// typed as an array. It is filled only when Items is not null, so a component without items
  /// serialises an empty Items value.
  /// </summary>
  internal Json ToJson(AdvUser User, RunOption RunOption)
  {
    Json result = new Json();
    result.Add("ElementCode", ElementCode);
    result.Add("ElementCategory", ElementCategory);
    result.Add("ElementName", ElementName);
    result.Add("ElementIcon", ElementIcon);
    result.Add("ElementOnDraw", ElementOnDraw);
    JsonItem items = result.Add("Items", "");
    items.Type = DataType.Array;
    if (Items != null)
    {
      ActionMessage message;
      items.Items = Items.ToJson(User, RunOption, out message);
    }
    return result;
  }

  public override string ToString()
  {
    return ElementName;
  }

  /// <summary>
  /// Releases the child items only on an explicit dispose, and the disposed flag stops a second
  /// pass. The base call always receives true.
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
    base.Dispose(true);
  }

  /** ICompare **/

  public AdvCompare Equals(AdvComponent other)
  {
    return new AdvCompare(this, other);
  }
}

/// <summary>
/// Owning list of components; disposing the wrapper disposes the underlying DisposableList.
/// </summary>
public class Components : Disposable
{
  private DisposableList<AdvComponent> Items = new DisposableList<AdvComponent>();

  public Components()
  {
  }

  /// <summary>
  /// Adds the same component instances as Base rather than copies, unlike Add. An empty or null
  /// Base gives an empty list.
  /// </summary>
  public Components(Components Base)
  {
    if (Base != null && Base.Count > 0)
    {
      foreach (AdvComponent item in Base)
      {
        Items.Add(item);
      }
    }
  }

  /// <summary>
  /// Reports 0 once the list has been released by Dispose.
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
  /// Index lookups at or past Count return null, and setting such an index is ignored.
  /// </summary>
  public AdvComponent this[int index]
  {
    get
    {
      if (index < Count)
      {
        return Items[index];
      }
      return null;
    }
    set
    {
      if (index < Count)
      {
        Items[index] = value;
      }
    }
  }

  public AdvComponent this[string name]
  {
    get
    {
      // Returns the first component whose ElementName matches ignoring case, skipping null entries
      // and unnamed components. It returns null when none match.
      return Items.Find(x => x != null && x.ElementName != null && string.Equals(x.ElementName, name, StringComparison.OrdinalIgnoreCase));
    }
  }

  public IEnumerator<AdvComponent> GetEnumerator()
  {
    if (Items != null) return Items.GetEnumerator();
    return Enumerable.Empty<AdvComponent>().GetEnumerator();
  }

  internal void Clear()
  {
    Items.Clear();
  }

  /// <summary>
  /// Stores a copy made by the AdvComponent copy constructor and returns that copy, so later edits
  /// to Base do not reach the list.
  /// </summary>
  public AdvComponent Add(AdvComponent Base)
  {
    AdvComponent result = new AdvComponent(Base);
    Items.Add(result);
    return result;
  }

  /// <summary>
  /// Builds one table row per component from AdvComponent.ToData, in list order.
  /// </summary>
  public AdvData ToData(AdvUser User, RunOption RunOption)
  {
    AdvData Result = new AdvData();
    foreach (AdvComponent item in Items)
      Result.Table.Add(item.ToData());
    return Result;
  }

  /// <summary>
  /// Disposes and drops the list only on an explicit dispose. After that, Count reports 0 and
  /// enumeration yields nothing.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (!disposed)
    {
      if (disposing && Items != null)
      {
        Items.Dispose();
        Items = null;
      }
      disposed = true;
    }
    base.Dispose(true);
  }
}

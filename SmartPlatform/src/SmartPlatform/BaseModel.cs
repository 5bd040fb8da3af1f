/*
 * Describes database objects (tables, views, procedures, functions, schemas) as models, each
 * holding named field items, and compares or scripts them. Model and item collections flatten into
 * AdvData rows, and item collections also flatten into JSON. DataModelChecker pairs the models of
 * two sets by name. For each pair it produces a DataModelSync that carries an overall SyncStatus
 * and SyncType plus per-field DataModelSyncItem entries. DataModelFixer turns a model and its
 * counterpart into SQL script text, and it can pick a migration script for fields a target lacks.
 * DataModelSyncs gathers the sync results and turns them into one row per model.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Security.Cryptography;

namespace SmartPlatform
{
    /// <summary>
    /// One database object; subclasses supply the field, index and trigger collections that the
    /// checker and fixer read through GetItems.
    /// </summary>
    public abstract class BaseModel : Disposable
    {
        [System.Text.Json.Serialization.JsonIgnore, LoadIgnore]
        public abstract int Count { get; }
        public abstract void Clear();
        public abstract BaseModelItems GetIndexes();
        public abstract BaseModelItems GetItems();
        public abstract BaseModelItems GetTriggers();


        [System.Text.Json.Serialization.JsonIgnore]
        public int ModelId { get; set; } = 0;
        public string ModelCode { get; set; }
        public string ModelName { get; set; }
        public string ModelTitle { get; set; }
        public string ModelSchema { get; set; }
        public string ModelScript { get; set; }
        /// <summary>
        /// When both sides of a pair have a non-empty hash, Check compares only these, ignoring
        /// case, and skips the field-level comparison entirely.
        /// </summary>
        public string ModelHash { get; set; }
        /// <summary>
        /// Defaults to Table. Check and the single-model Check send every type other than View,
        /// StoreProcedure and Function to the table comparison.
        /// </summary>
        public DataModelType ModelType { get; set; } = DataModelType.Table;

        public BaseModel() { }
        /// <summary>
        /// A null Base leaves every property at its default.
        /// </summary>
        public BaseModel(BaseModel Base)
        {
            if (Base != null)
                Copy(Base);
        }
        public BaseModel(string ModelSchema, string ModelName, string ModelScript, DataModelType ModelType)
        {
            this.ModelName = ModelName;
            this.ModelSchema = ModelSchema;
            this.ModelScript = ModelScript;
            this.ModelType = ModelType;
        }

        /// <summary>
        /// BaseModels.ToData calls this with a running index, so rows are numbered 0, 1, 2 in
        /// enumeration order.
        /// </summary>
        public AdvDataRow ToDataRow(int Index)
        {
            return new AdvDataRow(this, Index);
        }

        public override string ToString()
        {
            return ModelName;
        }

        #region Disposable Support
        /// <summary>
        /// Only ModelName is cleared; the disposed flag makes a repeated call skip the clearing and
        /// go straight to the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                ModelName = null;
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// One column of a model, with its SQL type details; Fix reads it to build column definitions
    /// and checkTables compares it field by field.
    /// </summary>
    public class BaseModelItem : Disposable
    {
        [System.Text.Json.Serialization.JsonIgnore, LoadIgnore]
        public int Index { get; internal set; } = -1;
        public int TableId { get; set; } = 0;
        public int FieldId { get; set; } = 0;
        public string ItemName { get; set; } = "";
        public string ItemTitle { get; set; } = "";
        public string ItemScript { get; set; }
        public FieldType FieldType { get; set; }
        public string ItemType { get; set; }
        /// <summary>
        /// Used by SqlType as the length for char and binary types, where 0 or a negative value
        /// gives max, and as the precision for decimal.
        /// </summary>
        public int ItemLength { get; set; }
        public int ItemScale { get; set; }
        public bool ItemIsNull { get; set; }
        public string ItemCollation { get; set; }
        public string ItemDefault { get; set; }
        public string ItemDescription { get; set; }
        public bool ItemPrimary { get; set; }
        /// <summary>
        /// Fix treats any non-zero value as an identity column, and that column also becomes the
        /// primary key in a new table.
        /// </summary>
        public int ItemIdentity { get; set; }
        public string ItemPosition { get; set; }
        public int ItemOrder { get; set; } = 0;
        [System.Text.Json.Serialization.JsonIgnore, LoadIgnore]
        public BaseModelItems Items { get; set; }

        public BaseModelItem() { }
        public BaseModelItem(BaseModelItem Base)
        {
            if (Base != null)
                Copy(Base);
        }
        /// <summary>
        /// Each Field parameter lands on the matching Item property. FieldId, ItemTitle,
        /// ItemScript, ItemType and ItemDescription keep their defaults.
        /// </summary>
        public BaseModelItem(int TableId, string FieldName, FieldType FieldType, int FieldLength, int FieldScale, bool FieldIsNull, string FieldCollation, string FieldDefault, bool FieldPrimary, int FieldIdentity, string FieldPosition)
        {
            this.TableId = TableId;
            ItemName = FieldName;
            this.FieldType = FieldType;
            ItemLength = FieldLength;
            ItemScale = FieldScale;
            ItemIsNull = FieldIsNull;
            ItemCollation = FieldCollation;
            ItemDefault = FieldDefault;
            ItemPrimary = FieldPrimary;
            ItemIdentity = FieldIdentity;
            ItemPosition = FieldPosition;
        }

        public virtual AdvDataRow ToDataRow(int Index)
        {
            return new AdvDataRow(this, Index);
        }

        public override string ToString()
        {
            return ItemName;
        }

        #region Disposable Support
        /// <summary>
        /// Clears the string properties that hold column details, once, guarded by the disposed
        /// flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                ItemName = null;
                ItemCollation = null;
                ItemDefault = null;
                ItemPosition = null;
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// Named collection of field items. Every caller in this file treats a null from the name
    /// indexer as "no such field", and the checker and fixer depend on that.
    /// </summary>
    public abstract class BaseModelItems : Disposable
    {
        [System.Text.Json.Serialization.JsonIgnore, LoadIgnore]
        public abstract int Count { get; }

        [System.Text.Json.Serialization.JsonIgnore, LoadIgnore]
        public abstract BaseModelItem this[string Name] { get; }

        public abstract BaseModelItem Add(BaseModelItem Base);
        /// <summary>
        /// Builds a BaseModelItem from the loose values and hands it to the subclass's Add, so any
        /// bookkeeping in Add applies to it as well.
        /// </summary>
        public BaseModelItem Add(int TableId, string FieldName, FieldType FieldType, int FieldLength, int FieldScale, bool FieldIsNull, string FieldCollation, string FieldDefault, bool FieldPrimary, int FieldIdentity, string FieldPosition) { return Add(new BaseModelItem(TableId, FieldName, FieldType, FieldLength, FieldScale, FieldIsNull, FieldCollation, FieldDefault, FieldPrimary, FieldIdentity, FieldPosition)); }
        public abstract void Remove(string FieldName);
        public abstract void Clear();

        public abstract IEnumerator<BaseModelItem> GetEnumerator();
        /// <summary>
        /// Fix uses this to tell whether a column definition is the last one, which decides whether
        /// a comma follows it.
        /// </summary>
        public abstract bool End(BaseModelItem Item);

        #region Convert
        /// <summary>
        /// Each item becomes one row numbered from 0. On an exception the error is logged, and the
        /// result carries ConvertError with the id that Savelog returned; rows added before the
        /// failure stay in the table.
        /// </summary>
        public virtual AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Result = new AdvData();
            try
            {
                // With no items the table stays empty, but the result is still OK.
                if (Count > 0)
                {
                    int Index = 0;
                    foreach (BaseModelItem Model in this)
                    {
                        Result.Table.Add(Model.ToDataRow(Index++));
                    }
                }
                Result.SqlResult.ResultType = ResultType.OK;
            }
            catch (Exception ex1)
            {
                long LogId = Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", Application.Message(Messages.ErrorConvertData), ex1.Message);
                Result.SqlResult = new SqlResult(ResultType.ConvertError, LogId, ex1.Message);
            }
            return Result;
        }
        /// <summary>
        /// Builds a JSON array with one object per field, holding its Name, Length, Scale and
        /// Default. No other item properties are included.
        /// </summary>
        public virtual JsonList ToJson(AdvUser User, RunOption RunOption)
        {
            JsonList Result = new JsonArray();
            foreach (BaseModelItem ColumnModel in this)
            {
                // Appends an entry with an empty name and value, then turns it into an object with
                // its own array, so each field's properties nest under it.
                JsonItem ColumnItem = Result.Append("", "");
                ColumnItem.Items = new JsonArray();
                ColumnItem.Type = DataType.Object;
                ColumnItem.Items.Add("Name", ColumnModel.ItemName);
                ColumnItem.Items.Add("Length", ColumnModel.ItemLength);
                ColumnItem.Items.Add("Scale", ColumnModel.ItemScale);
                ColumnItem.Items.Add("Default", ColumnModel.ItemDefault);
            }
            return Result;
        }
        #endregion

        #region Disposable Support
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }


    /// <summary>
    /// Named and indexed collection of models. Check relies on the name indexer returning null for
    /// a model that isn't there.
    /// </summary>
    public abstract class BaseModels : Disposable
    {
        public abstract IEnumerator<BaseModel> GetEnumerator();
        [System.Text.Json.Serialization.JsonIgnore, LoadIgnore]
        public abstract int Count { get; }
        [System.Text.Json.Serialization.JsonIgnore ,LoadIgnore]
        public abstract BaseModel this[int index] { get; }
        [System.Text.Json.Serialization.JsonIgnore, LoadIgnore]
        public abstract BaseModel this[string Name] { get; }

        public abstract BaseModel Add(BaseModel Base);
        public abstract BaseModel Add(string TableShema, string TableName, string TableScript, DataModelType TableType);
        public abstract void Remove(string TableName);
        public abstract void Clear();

        #region Convert
        /// <summary>
        /// Same flattening as the item version, but the log id is not kept: a conversion failure
        /// stores -1 in the SqlResult.
        /// </summary>
        public virtual AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Result = new AdvData();
            try
            {
                int Index = 0;
                foreach (BaseModel Model in this)
                {
                    Result.Table.Add(Model.ToDataRow(Index++));
                }
                Result.SqlResult.ResultType = ResultType.OK;
            }
            catch (Exception ex1)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", Application.Message(Messages.ErrorConvertData), ex1.Message);
                Result.SqlResult = new SqlResult(ResultType.ConvertError, -1, ex1.Message);
            }
            return Result;
        }
        #endregion

        #region Disposable Support
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }

    /// <summary>
    /// Compares a source model, or a set of them, with a counterpart model and reports the
    /// differences as DataModelSync records.
    /// </summary>
    public static class DataModelChecker
    {

        /// <summary>
        /// Works in two passes. The first goes over Source and looks each name up in Desc; the
        /// second adds every Desc model whose name Source lacks. For Source {A, B} and Desc {B, C}:
        /// A becomes Addition "Not find Model", B is compared, and C becomes Lack "Not find". If
        /// either set is null, the result is an empty ConvertError. If an exception occurs, the
        /// entries gathered so far are kept and the type is set to ConvertError.
        /// </summary>
        public static DataModelSyncs Check(AdvUser User, RunOption RunOption, BaseModels Source, BaseModels Desc)
        {
            DataModelSyncs Result = new DataModelSyncs();
            try
            {
                if (Source == null || Desc == null)
                {
                    Result.ResultType = ResultType.ConvertError;
                    return Result;
                }
                foreach (BaseModel Model in Source)
                {
                    BaseModel DescModel = Desc[Model.ModelName];
                    if (DescModel != null)
                    {
                        // The hash shortcut needs both hashes to be present; ignoring case lets
                        // upper- and lower-case hex match. Otherwise the comparison falls through
                        // to the type-specific check.
                        if (!string.IsNullOrEmpty(DescModel.ModelHash) && !string.IsNullOrEmpty(Model.ModelHash))
                        {
                            DataModelSync Sync = new DataModelSync(Model.ModelName, Model.ModelCode);
                            Sync.ModelType = Model.ModelType;
                            Sync.ModelSchema = Model.ModelSchema;
                            if (string.Equals(DescModel.ModelHash, Model.ModelHash, System.StringComparison.OrdinalIgnoreCase))
                            {
                                Sync.SyncStatus = SyncStatus.Equal;
                                Sync.SyncType = SyncType.Equal;
                                Sync.SyncNote = "";
                            }
                            else
                            {
                                Sync.SyncStatus = SyncStatus.NotEqual;
                                Sync.SyncType = SyncType.Change;
                                Sync.SyncNote = "Hash check NotValid";
                            }
                            Result.Add(Sync);
                        }
                        else
                        {
                            // The Desc model is passed in the first model slot, so the resulting
                            // entry takes its name, code, schema and type from the Desc side. The
                            // Source model is compared against it.
                            switch (Model.ModelType)
                            {
                                case DataModelType.View:
                                    Result.Add(CheckViews(User, RunOption, DescModel, Model));
                                    break;
                                case DataModelType.StoreProcedure:
                                    Result.Add(checkProcedures(User, RunOption, DescModel, Model));
                                    break;
                                case DataModelType.Function:
                                    Result.Add(checkFunctions(User, RunOption, DescModel, Model));
                                    break;
                                default:
                                    Result.Add(checkTables(User, RunOption, DescModel, Model));
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // The model exists only in Source, so it is reported as an Addition with
                        // no field details.
                        DataModelSync Sync = new DataModelSync(Model.ModelName, Model.ModelCode);
                        Sync.ModelSchema = Model.ModelSchema;
                        Sync.ModelType = Model.ModelType;
                        Sync.SyncNote = "Not find Model";
                        Sync.SyncStatus = SyncStatus.NotEqual;
                        Sync.SyncType = SyncType.Addition;
                        Result.Add(Sync);
                    }
                }
                // Second pass: a model that exists only in Desc is reported as Lack. Its code is
                // left empty because Source has nothing to supply it.
                foreach (BaseModel ToModel in Desc)
                {
                    if (Source[ToModel.ModelName] == null)
                    {
                        DataModelSync Sync = new DataModelSync(ToModel.ModelName, "");
                        Sync.ModelSchema = ToModel.ModelSchema;
                        Sync.ModelType = ToModel.ModelType;
                        Sync.SyncNote = "Not find";
                        Sync.SyncStatus = SyncStatus.NotEqual;
                        Sync.SyncType = SyncType.Lack;
                        Result.Add(Sync);
                    }
                }
                Result.ResultType = ResultType.OK;
                return Result;
            }
            catch (Exception)
            {
                Result.ResultType = ResultType.ConvertError;
                return Result;
            }
        }

        /// <summary>
        /// Single-model variant: it dispatches on Model's type. When Model is null, it reports
        /// Source as Lack, the same way the set version treats a Desc-only model.
        /// </summary>
        public static DataModelSync Check(AdvUser User, RunOption RunOption, BaseModel Source, BaseModel Model)
        {
            if (Model != null)
            {
                switch (Model.ModelType)
                {
                    case DataModelType.View:
                        return CheckViews(User, RunOption, Source, Model);
                    case DataModelType.StoreProcedure:
                        return checkProcedures(User, RunOption, Source, Model);
                    case DataModelType.Function:
                        return checkFunctions(User, RunOption, Source, Model);
                    default:
                        return checkTables(User, RunOption, Source, Model);
                }
            }
            else
            {
                DataModelSync Sync = new DataModelSync(Source.ModelName, "");
                Sync.ModelSchema = Source.ModelSchema;
                Sync.ModelType = Source.ModelType;
                Sync.SyncNote = "Not find";
                Sync.SyncStatus = SyncStatus.NotEqual;
                Sync.SyncType = SyncType.Lack;
                return Sync;
            }
        }

        /// <summary>
        /// Field-level table comparison. First it walks DataModel's fields and looks each one up by
        /// name in SourceModel: a missing field is recorded as Lack, and a present one is checked
        /// for type, default, length and position. Then every SourceModel field that DataModel
        /// lacks is recorded as Addition. The overall type starts from whatever the DataModelSync
        /// constructor set, and it is only raised away from Equal, never lowered back.
        /// </summary>
        public static DataModelSync checkTables(AdvUser User, RunOption RunOption, BaseModel SourceModel, BaseModel DataModel)
        {
            DataModelSync Sync = new DataModelSync(SourceModel.ModelName, SourceModel.ModelCode);
            Sync.ModelSchema = SourceModel.ModelSchema;
            Sync.ModelType = SourceModel.ModelType;
            if (DataModel == null || SourceModel == null)
            {
                Sync.SyncStatus = SyncStatus.NotEqual;
                Sync.SyncType = SyncType.Error;
                Sync.SyncNote = User.Message(Messages.ErrorNameIsEmpty);
            }
            else
            {
                if (string.IsNullOrEmpty(DataModel.ModelName))
                {
                    Sync.SyncStatus = SyncStatus.NotEqual;
                    Sync.SyncType = SyncType.Error;
                    Sync.SyncNote = User.Message(Messages.ErrorNameIsEmpty);
                }
                else
                {
                    BaseModelItems ToLines = SourceModel.GetItems();
                    BaseModelItems ToLines2 = DataModel.GetItems();
                    // If SourceModel yields no item collection, the result is reported as Error
                    // with the not-found message.
                    if (ToLines != null)
                    {
                        foreach (BaseModelItem ToLine in ToLines2)
                        {
                            BaseModelItem LineModel = ToLines[ToLine.ItemName];
                            if (LineModel == null)
                            {
                                // A field present only in DataModel sets NotEqual. If the type is
                                // still Equal, it becomes Change.
                                Sync.Add(ToLine.ItemName, SyncType.Lack);
                                Sync.SyncStatus = SyncStatus.NotEqual;
                                // Level Correction
                                if (Sync.SyncType == SyncType.Equal)
                                    Sync.SyncType = SyncType.Change;
                            }
                            else
                            {
                                // Every field found on both sides is listed as a Change item, even
                                // when it matches. Only SyncStatus and SyncNote show whether
                                // anything differed.
                                Sync.Add(ToLine.ItemName, SyncType.Change);
                                // NoOk collects the differences for this one field. Its text is
                                // copied into SyncNote before the using block disposes it.
                                using (JsonList NoOk = new JsonArray())
                                {
                                    if (LineModel.FieldType != ToLine.FieldType)
                                        NoOk.Add("Types", LineModel.FieldType.ToString() + "!=" + ToLine.FieldType.ToString());
                                    // Defaults are compared ignoring case, and two null defaults
                                    // count as equal.
                                    if (!string.Equals(LineModel.ItemDefault, ToLine.ItemDefault, StringComparison.OrdinalIgnoreCase))
                                        NoOk.Add("Defult", LineModel.ItemDefault + "!=" + ToLine.ItemDefault);
                                    if (LineModel.ItemLength != ToLine.ItemLength)
                                        NoOk.Add("Length", LineModel.ItemLength.ToString() + "!=" + ToLine.ItemLength.ToString());
                                    // Catches reordered columns. A field at position 2 on one side
                                    // and 3 on the other adds "2!=3" under NoOrder.
                                    if (LineModel.Index != ToLine.Index)
                                        NoOk.Add("NoOrder", LineModel.Index.ToString() + "!=" + ToLine.Index.ToString());
                                    if (NoOk.Count != 0)
                                    {
                                        Sync.SyncStatus = SyncStatus.NotEqual;
                                        // SyncNote is overwritten for each field that differs, so
                                        // after the loop it holds only the details of the last
                                        // differing field.
                                        Sync.SyncNote = NoOk.ToString();
                                        // Level Correction
                                        if (Sync.SyncType == SyncType.Equal)
                                            Sync.SyncType = SyncType.Change;
                                    }
                                    else if (Sync.SyncStatus == SyncStatus.Equal)
                                    {
                                        Sync.SyncStatus = SyncStatus.Equal;
                                        Sync.SyncType = SyncType.Equal;
                                    }
                                }
                            }
                        }
                        // Second pass: fields that only SourceModel has are listed as Addition.
                        // The overall type becomes Addition only if no earlier difference already
                        // set it.
                        foreach (BaseModelItem ToLine in ToLines)
                        {
                            if (ToLines2[ToLine.ItemName] == null)
                            {
                                Sync.Add(ToLine.ItemName, SyncType.Addition);
                                Sync.SyncStatus = SyncStatus.NotEqual;
                                if (Sync.SyncType == SyncType.Equal)
                                    Sync.SyncType = SyncType.Addition;
                            }
                        }
                    }
                    else
                    {
                        Sync.SyncStatus = SyncStatus.NotEqual;
                        Sync.SyncType = SyncType.Error;
                        Sync.SyncNote = User.Message(Messages.ErrorNotFindData);
                    }
                }
            }
            return Sync;
        }

        /// <summary>
        /// View comparison by column names and positions only; types and lengths are not checked. A
        /// null DataModel gives Addition, a nameless one gives Error, and one with no columns gives
        /// Error with the empty-column message. When SourceModel has no columns, the constructor's
        /// state is returned unchanged. The passes below touch only SyncType and the item list.
        /// </summary>
        public static DataModelSync CheckViews(AdvUser User, RunOption RunOption, BaseModel SourceModel, BaseModel DataModel)
        {
            DataModelSync Sync = new DataModelSync(SourceModel.ModelName, SourceModel.ModelCode);
            Sync.ModelSchema = SourceModel.ModelSchema;
            Sync.ModelType = SourceModel.ModelType;
            if (DataModel != null)
            {
                if (string.IsNullOrEmpty(DataModel.ModelName))
                {
                    Sync.SyncStatus = SyncStatus.NotEqual;
                    Sync.SyncType = SyncType.Error;
                    Sync.SyncNote = User.Message(Messages.ErrorNameIsEmpty);
                }
                else
                {
                    if (DataModel.Count == 0)
                    {
                        Sync.SyncStatus = SyncStatus.NotEqual;
                        Sync.SyncType = SyncType.Error;
                        Sync.SyncNote = User.Message(Messages.ErrorEmptyColumn);
                        return Sync;
                    }
                    if (SourceModel.Count > 0)
                    {
                        BaseModelItems ToLines = SourceModel.GetItems();
                        BaseModelItems ToLines2 = DataModel.GetItems();
                        // Starting from Equal lets the first pass that finds a difference set the
                        // type. For example, a view that lacks X and has an extra Y ends up with
                        // type Lack, and both items are listed.
                        Sync.SyncType = SyncType.Equal;
                        foreach (BaseModelItem ToLine in ToLines2)
                        {
                            if (ToLines[ToLine.ItemName] == null)
                            {
                                Sync.Add(ToLine.ItemName, SyncType.Lack);
                                if (Sync.SyncType == SyncType.Equal)
                                    Sync.SyncType = SyncType.Lack;
                            }
                        }
                        foreach (BaseModelItem ToLine in ToLines)
                        {
                            if (ToLines2[ToLine.ItemName] == null)
                            {
                                Sync.Add(ToLine.ItemName, SyncType.Addition);
                                if (Sync.SyncType == SyncType.Equal)
                                    Sync.SyncType = SyncType.Addition;
                            }
                        }
                        // The order pass runs only for names present on both sides, and it
                        // compares their Index values.
                        foreach (BaseModelItem ToLine in ToLines2)
                        {
                            if (ToLines[ToLine.ItemName] != null && ToLines[ToLine.ItemName].Index != ToLine.Index)
                            {
                                Sync.Add(ToLine.ItemName, SyncType.Order);
                                if (Sync.SyncType == SyncType.Equal)
                                    Sync.SyncType = SyncType.Order;
                            }
                        }
                        return Sync;
                    }
                }
            }
            else
            {
                Sync.SyncStatus = SyncStatus.NotEqual;
                Sync.SyncType = SyncType.Addition;
                Sync.SyncNote = User.Message(Messages.ErrorNoValidate);
            }
            return Sync;
        }

        /// <summary>
        /// Procedures are compared by their whole script text, ignoring case only. Any other
        /// difference, whitespace included, counts as Change. A null DataModel gives Addition.
        /// </summary>
        public static DataModelSync checkProcedures(AdvUser User, RunOption RunOption, BaseModel SourceModel, BaseModel DataModel)
        {
            DataModelSync Sync = new DataModelSync(SourceModel.ModelName, SourceModel.ModelCode);
            Sync.ModelSchema = SourceModel.ModelSchema;
            Sync.ModelType = SourceModel.ModelType;
            if (DataModel != null)
            {
                if (string.IsNullOrEmpty(DataModel.ModelName))
                {
                    Sync.SyncStatus = SyncStatus.NotEqual;
                    Sync.SyncType = SyncType.Error;
                    Sync.SyncNote = User.Message(Messages.ErrorNameIsEmpty);
                }
                else
                {
                    if (string.Equals(SourceModel.ModelScript, DataModel.ModelScript, StringComparison.OrdinalIgnoreCase))
                    {
                        Sync.SyncStatus = SyncStatus.Equal;
                        Sync.SyncType = SyncType.Equal;
                        Sync.SyncNote = "";
                    }
                    else
                    {
                        Sync.SyncStatus = SyncStatus.NotEqual;
                        Sync.SyncType = SyncType.Change;
                        Sync.SyncNote = User.Message(Messages.ErrorNoValidate);
                    }
                }
            }
            else
            {
                Sync.SyncStatus = SyncStatus.NotEqual;
                Sync.SyncType = SyncType.Addition;
                Sync.SyncNote = User.Message(Messages.ErrorNoValidate);
            }
            return Sync;
        }

        /// <summary>
        /// Same rule as checkProcedures: the full script text is compared ignoring case, and a null
        /// DataModel gives Addition.
        /// </summary>
        public static DataModelSync checkFunctions(AdvUser User, RunOption RunOption, BaseModel SourceModel, BaseModel DataModel)
        {
            DataModelSync Sync = new DataModelSync(SourceModel.ModelName, SourceModel.ModelCode);
            Sync.ModelSchema = SourceModel.ModelSchema;
            Sync.ModelType = SourceModel.ModelType;
            if (DataModel != null)
            {
                if (string.IsNullOrEmpty(DataModel.ModelName))
                {
                    Sync.SyncStatus = SyncStatus.NotEqual;
                    Sync.SyncType = SyncType.Error;
                    Sync.SyncNote = User.Message(Messages.ErrorNameIsEmpty);
                }
                else
                {
                    if (string.Equals(SourceModel.ModelScript, DataModel.ModelScript, StringComparison.OrdinalIgnoreCase))
                    {
                        Sync.SyncStatus = SyncStatus.Equal;
                        Sync.SyncType = SyncType.Equal;
                        Sync.SyncNote = "";
                    }
                    else
                    {
                        Sync.SyncStatus = SyncStatus.NotEqual;
                        Sync.SyncType = SyncType.Change;
                        Sync.SyncNote = User.Message(Messages.ErrorNoValidate);
                    }
                }
            }
            else
            {
                Sync.SyncStatus = SyncStatus.NotEqual;
                Sync.SyncType = SyncType.Addition;
                Sync.SyncNote = User.Message(Messages.ErrorNoValidate);
            }
            return Sync;
        }

        /// <summary>
        /// For a schema only existence matters: any non-null DataModel is Equal.
        /// </summary>
        internal static DataModelSync checkSchema(AdvUser User, RunOption runOption, PlatformModel SourceModel, BaseModel DataModel)
        {
            DataModelSync Sync = new DataModelSync(SourceModel.ModelName, SourceModel.ModelCode);
            Sync.ModelSchema = SourceModel.ModelSchema;
            Sync.ModelType = SourceModel.ModelType;
            if (DataModel != null)
            {
                Sync.SyncStatus = SyncStatus.Equal;
                Sync.SyncType = SyncType.Equal;
                Sync.SyncNote = "";
            }
            else
            {
                Sync.SyncStatus = SyncStatus.NotEqual;
                Sync.SyncType = SyncType.Addition;
                Sync.SyncNote = User.Message(Messages.ErrorNoValidate);
            }
            return Sync;
        }

    }

    /// <summary>
    /// Produces SQL script text for bringing a model into existence or in line with its
    /// counterpart, plus migration script selection.
    /// </summary>
    public static class DataModelFixer
    {
        /// <summary>
        /// The type names that take a length in parentheses; SqlType also uses them to decide which
        /// ones fall back to max.
        /// </summary>
        private static string[] BaseVarTypes = new string[] { "char", "varchar", "nchar", "nvarchar", "binary", "varbinary" };

        /// <summary>
        /// The SQL Server type of a model field: the field types that name one column type (as
        /// Code.StrToFieldType reads them back) write that type, every other one a string. The char
        /// and binary families take the length (0 or -1: max); the decimal family its scale.
        /// For example, String with length 50 gives "nvarchar(50)", Switch gives "bit".
        /// </summary>
        private static string SqlType(BaseModelItem Field)
        {
            string Type = Field.FieldType switch
            {
                FieldType.Integer or FieldType.Int or FieldType.INT or FieldType.Int32 or FieldType.ftInteger or FieldType.Number or FieldType.Counter or FieldType.AutoInc or FieldType.Autoinc or FieldType.Identity or FieldType.Id => "int",
                FieldType.BigInt or FieldType.Int64 or FieldType.Long => "bigint",
                FieldType.Smallint or FieldType.SmallInt or FieldType.Short => "smallint",
                FieldType.Tinyint or FieldType.TinyInt or FieldType.Byte => "tinyint",
                FieldType.Boolean or FieldType.Bool or FieldType.Bit or FieldType.Switch or FieldType.ftBool or FieldType.Logical or FieldType.TrueFalse => "bit",
                FieldType.Decimal or FieldType.Numeric or FieldType.Numaric => "decimal",
                FieldType.Money or FieldType.Currency => "money",
                FieldType.Float or FieldType.Double or FieldType.ftDouble => "float",
                FieldType.Real => "real",
                FieldType.Date or FieldType.ftDate => "date",
                FieldType.Time or FieldType.ftTime => "time",
                FieldType.DateTime or FieldType.Datetime or FieldType.ftDateTime or FieldType.DateCurrent => "datetime",
                FieldType.DateTime2 => "datetime2",
                FieldType.SmallDateTime => "smalldatetime",
                FieldType.Guid or FieldType.ftGuid or FieldType.UniqueIdentifier => "uniqueidentifier",
                FieldType.Version or FieldType.RowVersion or FieldType.ftRowVersion or FieldType.Timestamp or FieldType.TimeStamp => "rowversion",
                FieldType.Binary or FieldType.binary => "binary",
                FieldType.VarBinary or FieldType.Varbinary => "varbinary",
                FieldType.Image => "image",
                FieldType.Char => "char",
                FieldType.NChar => "nchar",
                FieldType.VarChar or FieldType.varchar or FieldType.Asc => "varchar",
                _ => "nvarchar"
            };
            // A positive length is written as-is; for example, VarChar with length 20 gives
            // "varchar(20)".
            if (Array.IndexOf(BaseVarTypes, Type) != -1 && Field.ItemLength > 0)
                return Type + "(" + Field.ItemLength + ")";
            // Only the var types take max, so a fixed one without a length becomes its var type.
            if (Array.IndexOf(BaseVarTypes, Type) != -1)
                return (Type == "char" || Type == "binary" ? "var" + Type : Type == "nchar" ? "nvarchar" : Type) + "(max)";
            // Length is used as precision here; for example, length 10 and scale 2 give
            // "decimal(10,2)". Without a length, a bare "decimal" is written.
            if (Type == "decimal" && Field.ItemLength > 0)
                return Type + "(" + Field.ItemLength + "," + Field.ItemScale + ")";
            return Type;
        }

        /// <summary>
        /// Builds the script for Model relative to Desc. A null Model gives a drop of Desc. A
        /// schema gets a create schema statement. A table gets column alters when Desc has fields,
        /// and a full create table otherwise. Any other type gets a drop when the object already
        /// exists, then its own stored script.
        /// </summary>
        public static ActionResult Fix(AdvUser User, RunOption RunOption, BaseModel Model, BaseModel Desc)
        {
            ActionResult Result = new ActionResult(ResultType.OK);
            if (Model == null)
            {
                // The drop keyword is the type name with "store" removed, ignoring case, so
                // StoreProcedure gives "drop Procedure dbo.X" and View gives "drop View dbo.X".
                Result.AppendLine("drop " + Desc.ModelType.ToString().Replace("store", "", StringComparison.OrdinalIgnoreCase) + " " + Desc.ModelSchema + "." + Desc.ModelName);
            }
            else
            {
                // The SqlOption is only used by the existence lookup for non-table types, and it
                // is disposed when the block ends.
                using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
                {
                    if (Model.ModelType == DataModelType.Schema)
                    {
                        Result.AppendLine("Create Schema [" + Model.ModelSchema + "]");
                    }
                    else if (Model.ModelType == DataModelType.Table)
                    {
                        BaseModelItems FieldModels = Model.GetItems();
                        // The alter path needs a Desc with at least one field; otherwise the table
                        // is scripted from scratch.
                        if (Desc != null && Desc.GetItems() != null && Desc.GetItems().Count > 0)
                        {
                            // The using block disposes the collection that GetItems returned once
                            // the add and drop lines are written.
                            using (BaseModelItems FieldItems = Desc.GetItems())
                            {
                                // Drop lines for columns that only Desc has are written before the
                                // add lines for columns that only Model has.
                                foreach (BaseModelItem FieldItem in FieldItems)
                                {
                                    if (FieldModels[FieldItem.ItemName] == null)
                                    {
                                        Result.AppendLine("alter table [" + Model.ModelSchema + "].[" + Model.ModelName + "] drop column [" + FieldItem.ItemName + "]");
                                    }
                                }
                                foreach (BaseModelItem FieldModel in FieldModels)
                                {
                                    if (FieldItems[FieldModel.ItemName] == null)
                                    {
                                        // An added column gets only its name and the type from
                                        // SqlType, with no null, identity or default clause.
                                        Result.AppendLine("alter table [" + Model.ModelSchema + "].[" + Model.ModelName + "] add " + FieldModel.ItemName + " " + SqlType(FieldModel));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Full create: one line per column, then a clustered primary key on
                            // the identity column.
                            Result.AppendLine("Create Table [" + Model.ModelSchema + "].[" + Model.ModelName + "](");
                            string PrimaryField = "";
                            foreach (BaseModelItem FieldModel in FieldModels)
                            {
                                Result.Append("[" + FieldModel.ItemName + "] " + SqlType(FieldModel));
                                // If more than one field has a non-zero ItemIdentity, the last one
                                // becomes the key column.
                                if (FieldModel.ItemIdentity != 0)
                                {
                                    PrimaryField = FieldModel.ItemName;
                                    Result.Append(" IDENTITY(1, 1)");
                                }
                                if (FieldModel.ItemIsNull)
                                    Result.Append(" NULL");
                                else
                                    Result.Append(" NOT NULL ");
                                // Every column but the last is followed by a comma, so the
                                // constraint line comes right after the final column.
                                if (!FieldModels.End(FieldModel))
                                    Result.AppendLine(",");
                                else
                                    Result.AppendLine(string.Empty);
                            }
                            Result.AppendLine(" CONSTRAINT[PK_" + Model.ModelName + "] PRIMARY KEY CLUSTERED");
                            Result.AppendLine(" ( [" + PrimaryField + "] ASC )) ON [PRIMARY]");
                        }
                    }
                    else
                    {
                        // A non-empty text from ScriptHelper for schema.name is taken to mean the
                        // object already exists and must be dropped first.
                        if (!string.IsNullOrEmpty(Application.Query.ScriptHelper(User, RunOption, SqlOption, Model.ModelSchema + "." + Model.ModelName)))
                        {
                            Result.AppendLine("drop " + Model.ModelType.ToString().Replace("store", "", StringComparison.OrdinalIgnoreCase) + " " + Model.ModelSchema + "." + Model.ModelName);
                            // SQL Server requires CREATE VIEW, PROCEDURE and FUNCTION to start
                            // their own batch, so GO separates the drop from the create script.
                            Result.AppendLine("GO");
                        }
                        // The model's stored script is written as-is, after any drop.
                        Result.AppendLine(Model.ModelScript);
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Walks the sync items and looks up a migration under each item name. The first migration
        /// whose TargetField is missing from TargetModel's fields has its script returned. If none
        /// applies, or there are no migrations, the result is a plain OK.
        /// </summary>
        public static ActionResult Migration(AdvUser User, RunOption RunOption, PlatformModel SourceModel, BaseModel TargetModel, DataModelSync ModelSync)
        {
            if (SourceModel.Migrations != null)
            {
                foreach (DataModelSyncItem Item in ModelSync)
                {
                    PlatformModelMigration Migration = SourceModel.Migrations[Item.ItemName];
                    if (Migration != null && TargetModel.GetItems()[Migration.TargetField] == null)
                    {
                        return new ActionResult(Migration.Script);
                    }
                }
            }
            return new ActionResult(ResultType.OK);
        }
    }

    /// <summary>
    /// The comparison outcome for one model: the status, type and note inherited from Sync, plus a
    /// list of per-field differences.
    /// </summary>
    public class DataModelSync : Sync
    {
        /// <summary>
        /// Stays null until the first Add, and Count and GetEnumerator both handle the null case. A
        /// sync with no field differences therefore allocates no list.
        /// </summary>
        private DisposableList<DataModelSyncItem> Items;

        /// <summary>
        /// Read-only views of the base Sync values that the constructor filled from ModelName and
        /// ModelCode.
        /// </summary>
        public string ModelCode { get { return SyncCode; } }
        public string ModelName { get { return SyncName; } }
        public string ModelHash { get { return SyncHash; } }

        public DataModelSync(string ModelName, string ModelCode) : base(ModelName, ModelCode) { }

        public string ModelSchema { get; set; }
        public DataModelType ModelType { get; set; }

        public int Count { get { return (Items != null) ? Items.Count : 0; } }

        /// <summary>
        /// Appends without any duplicate check, so the same field name can be listed more than once
        /// under different types.
        /// </summary>
        public DataModelSyncItem Add(string ItemName, SyncType ItemType)
        {
            if (Items == null)
                Items = new DisposableList<DataModelSyncItem>();
            DataModelSyncItem Item = new DataModelSyncItem(ItemName, ItemType);
            Items.Add(Item);
            return Item;
        }

        /// <summary>
        /// This public GetEnumerator is what lets foreach, as in Migration, run over the items.
        /// </summary>
        public IEnumerator<DataModelSyncItem> GetEnumerator()
        {
            if (Items != null)
                return Items.GetEnumerator();
            else
                return Enumerable.Empty<DataModelSyncItem>().GetEnumerator();
        }

        /// <summary>
        /// Only sets the disposed flag here; releasing the item list is left to the base Dispose.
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
    /// One field-level difference: the field name and how it differs, such as Lack, Addition,
    /// Change or Order.
    /// </summary>
    public class DataModelSyncItem : Disposable
    {
        public string ItemName { get; set; }
        public SyncType SyncType { get; set; }

        public DataModelSyncItem(string ItemName, SyncType ItemType)
        {
            SyncType = ItemType;
            this.ItemName = ItemName;
        }

        public override string ToString()
        {
            return ItemName;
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
    /// Collects DataModelSync results, for example from DataModelChecker.Check, and turns them into
    /// a table.
    /// </summary>
    public class DataModelSyncs : Syncs
    {
        public int ObjectCount { get; set; }

        public DataModelSyncs() { }
        public DataModelSyncs(ActionMessage Message) : base(Message) { }

        #region Convert
        /// <summary>
        /// Writes one row per sync, numbered from 0, with fixed column names. The foreach casts
        /// each entry to DataModelSync, so any other entry type throws, is logged, and yields
        /// ConvertError with log id -1.
        /// </summary>
        public override AdvData ToData(AdvUser User, RunOption RunOption)
        {
            AdvData Result = new AdvData();
            int Index = 0;
            try
            {
                foreach (DataModelSync Sync in Items)
                {
                    AdvDataRow Row = new AdvDataRow();
                    Row.Add("Index", Index++);
                    Row.Add("ModelCode", Sync.ModelCode);
                    Row.Add("ModelSchema", Sync.ModelSchema);
                    Row.Add("ModelName", Sync.ModelName);
                    Row.Add("ModelHash", Sync.ModelHash);
                    Row.Add("ModelType", Sync.ModelType);
                    Row.Add("SyncStatus", Sync.SyncStatus);
                    Row.Add("SyncType", Sync.SyncType);
                    Row.Add("SyncNote", Sync.SyncNote);
                    Row.Add("SaveDate", Sync.SaveDate);
                    Result.Table.Add(Row);
                }
                Result.SqlResult.ResultType = ResultType.OK;
            }
            catch (Exception ex1)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", Application.Message(Messages.ErrorConvertData), ex1.Message);
                Result.SqlResult = new SqlResult(ResultType.ConvertError, -1, ex1.Message);
            }
            return Result;
        }
        #endregion
    }

    public class FieldAction : Disposable
    {
        #region "Constructors / Destructors"

        public FieldAction()
        {

        }

        public bool CompareFields(AdvUser User, RunOption RunOption, Parameters FieldDetailList1, Parameters FieldDetailList2)
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Error, "", "CompareFields", ex.Message);
                throw;
            }
        }

        #endregion

        #region "Helper Methods"
        public static string NewTableFieldScript(Parameters FieldDetailList)
        {
            ActionResult result = new ActionResult(ResultType.OK);
            return result.ToString();
        }

        public string ExtraFieldScript()
        {
            ActionResult result = new ActionResult(ResultType.OK);
            return result.ToString();
        }

        public string ExtraRepoFieldScript(int TableId)
        {
            ActionResult result = new ActionResult(ResultType.OK);
            return result.ToString();
        }

        public string RemovedFieldScript()
        {
            ActionResult result = new ActionResult(ResultType.OK);
            return result.ToString();
        }

        public string RemovedRepoFieldScript(int TableId)
        {
            ActionResult result = new ActionResult(ResultType.OK);
            return result.ToString();
        }

        public void FieldScript(AdvUser User, RunOption RunOption, Parameters BaseDetail, string TableName, int TableId, ref bool isTableOK)
        {
            int ProgramId = 0;
            // If the ProgramId value doesn't parse as an integer, TryParse leaves ProgramId at 0.
            int.TryParse(BaseDetail["ProgramId"].ToString(), out ProgramId);
            ActionResult result = new ActionResult(ResultType.OK);
        }
        #endregion

        #region Disposable Support
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(true);
        }
        #endregion
    }
}

/*
 * Keeps the DataModels and DataModelItems rows of a program in step with the tables, views,
 * procedures and functions in that program's database, and reads those rows back. GetModelId and
 * GetModelItemId find live rows by name and return -1 when none exists. SaveModel, SaveTable,
 * SaveView and SaveScript each branch on that value to choose between insert and update. Update
 * walks the default schema in a fixed order: tables, views, procedures, then functions. It
 * converts each listing through AsTables, AsFields and AsIndexes, hands each object to the
 * matching save method and collects one status row per object. LoadFormDataBase and LoadDataBase
 * use the same listings to build models that are not saved, while Load, LoadModel and UpdateHash
 * work on rows already stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

// 通常の元テーブルから直接作成するデータモデル

public static class DataModelControl
{
    /// <summary>
    /// Looks up the id of the live (not deleted) model for this program, schema and name. Returns
    /// -1 whenever the scalar query does not report success, so callers treat -1 as "not registered
    /// yet".
    /// </summary>
    public static int GetModelId(AdvUser User, RunOption RunOption, int ProgramId, string ModelSchema, string ModelName)
    {
        // The conditions appended below are combined into one scalar query on DataModels that
        // reads back the column named in Output.
        using (var SqlOption = new AdvSql("DataModels"))
        {
            SqlOption.Output = "DataModelId";
            SqlOption.Append("ModelSchema", ModelSchema, FieldType.nvarchar);
            SqlOption.Append("ModelName", ModelName, FieldType.nvarchar);
            SqlOption.Append("ProgramId", ProgramId, FieldType.Integer, "=");
            // Soft-deleted rows are skipped. Once a model is marked Deleted, the next save of the
            // same schema and name gets -1 here and inserts a new row rather than reviving the old
            // one.
            SqlOption.Append("Deleted", false, FieldType.Boolean);

            // Only ResultType is checked. If the query succeeds with a value that Convert.ToInt32
            // cannot read, this throws rather than returning -1.
            var Result = Application.Query.ExecSQLScaler(User, RunOption, SqlOption.SqlOption, SqlOption.Create(), "DataModelId");
            if (Result.ResultType == ResultType.Success) { return Convert.ToInt32(Result.ResultId); }
            else { return -1; }
        }
    }
    /// <summary>
    /// ProgramId is accepted but never added to the filter. The item is found by ModelId, ItemName
    /// and Deleted=false only, and -1 means no live item.
    /// </summary>
    public static int GetModelItemId(AdvUser User, RunOption RunOption, int ProgramId, int ModelId, string FieldName)
    {
        // Items are looked up within one model, so the same field name under two models gives two
        // separate rows.
        using (var SqlOption = new AdvSql("DataModelItems"))
        {
            SqlOption.Output = "DataModelItemId";
            SqlOption.Append("ModelId", ModelId, FieldType.Integer, "=");
            SqlOption.Append("ItemName", FieldName, FieldType.nvarchar);
            // As with models, soft-deleted items are ignored, so saving a deleted item's name
            // again inserts a fresh row.
            SqlOption.Append("Deleted", false, FieldType.Boolean);

            var Result = Application.Query.ExecSQLScaler(User, RunOption, SqlOption.SqlOption, SqlOption.Create(), "DataModelItemId");
            if (Result.ResultType == ResultType.Success) { return Convert.ToInt32(Result.ResultId); }
            else { return -1; }
        }
    }



    // レスポンス

    public static DataModels Load(AdvUser User, RunOption RunOption, int ProgramId, int PageIndex, out int ModelCount)
    {
        var res = new DataModels();

        // The paging object takes PageIndex and Application.MaxRowCount, so each call reads one
        // page of live models ordered by DataModelId. ProgramId is an int, so concatenating it
        // only adds digits to the SQL text.
        using (var SqlOption = new SqlOption())
        using (var Paging = new SqlPaging(PageIndex, Application.MaxRowCount))
        using (var Table = User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption, Paging,
          "Select * from DataModels where (ProgramId=" + ProgramId.ToString() + ")"
        + "and(Deleted=0)"
        + " order by DataModelId"))
        {
            // Each row is copied into a DetailList and passed to the DataModel constructor
            // together with the user and run option.
            while (Table.Read())
            {
                res.Add(new DataModel(User, RunOption, new DetailList(Table.RowToDetail())));
            }
            // ModelCount comes from Paging.DataCount rather than res.Count, so it is the count the
            // paged query reports.
            ModelCount = Paging.DataCount;
            return res;
        }
    }
    /// <summary>
    /// Returns the live items of one model. These include both fields (ItemKind 0) and indexes
    /// (ItemKind 1) as written by SaveTable.
    /// </summary>
    public static AdvData LoadModel(AdvUser User, RunOption RunOption, int ModelId)
    {
        // No Output column is set here, so the full matching item rows come back as an AdvData
        // table rather than a single id.
        using (var SqlOption = new AdvSql("DataModelItems"))
        {
            SqlOption.Append("ModelId", ModelId, FieldType.Integer, "=");
            SqlOption.Append("Deleted", false, FieldType.Boolean);
            // The query runs inside the using block, and the AdvData it returns is handed to the
            // caller after SqlOption is disposed.
            return User.Business(RunOption).Query().ExecSQL(User, RunOption, SqlOption.SqlOption, SqlOption.Create());
        }
    }

    /// <summary>
    /// Builds unsaved models straight from the program's database, in the default schema only.
    /// Tables come first, then views, procedures and functions. Only tables get indexes, and
    /// procedures and functions get no fields.
    /// </summary>
    public static DataModels LoadFormDataBase(AdvUser User, RunOption RunOption, ProgramBase SelectProgram)
    {
        // Models are added in listing order within each kind, so the result holds every table
        // before any view, procedure or function.
        var res = new DataModels();
        using (var SqlOption = new SqlOption())
        {
            // Setting ProgramId on the shared SqlOption makes every listing and detail call below
            // run with this program's id.
            SqlOption.ProgramId = SelectProgram.ProgramId;

            // Only DatabaseSetting.DefaultSchema is listed, so objects in other schemas are not
            // turned into models here.
            using (var BaseTabels = SelectProgram.Query(User, RunOption).Tables(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                // AsTables is lazy, so the enumeration must stay inside this using block, because
                // the listing is disposed when the block ends.
                foreach (TableItem BaseTable in AsTables(BaseTabels))
                {
                    // Fields and indexes cost one query each per table. A schema with 10 tables
                    // therefore issues 1 listing query plus 20 detail queries in this loop.
                    BaseTable.Fields = AsFields(SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, BaseTable.TableSchema, BaseTable.TableName));
                    BaseTable.Indexes = AsIndexes(SelectProgram.Query(User, RunOption).Indexes(User, RunOption, SqlOption, BaseTable.TableSchema, BaseTable.TableName));

                    // ModelType is set after construction, so whatever the constructor sets is
                    // overwritten by the kind of listing the object came from.
                    var work = new DataModel(BaseTable);
                    work.ModelType = DataModelType.Table;
                    res.Add(work);
                }
            }
            using (var BaseViews = SelectProgram.Query(User, RunOption).Views(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (TableItem BaseView in AsTables(BaseViews))
                {
                    // Views get fields but no indexes, so their Indexes stay as the TableItem
                    // constructor left them.
                    BaseView.Fields = AsFields(SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, BaseView.TableSchema, BaseView.TableName));

                    var work = new DataModel(BaseView);
                    work.ModelType = DataModelType.View;
                    res.Add(work);
                }
            }
            // Procedures and functions carry only the schema, name, script and type that AsTables
            // copies.
            using (var BaseProcedures = SelectProgram.Query(User, RunOption).Procedures(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (TableItem BaseProcedure in AsTables(BaseProcedures))
                {
                    var work = new DataModel(BaseProcedure);
                    work.ModelType = DataModelType.StoreProcedure;
                    res.Add(work);
                }
            }
            using (var BaseFunctions = SelectProgram.Query(User, RunOption).Functions(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (TableItem BaseFunction in AsTables(BaseFunctions))
                {
                    var work = new DataModel(BaseFunction);
                    work.ModelType = DataModelType.Function;
                    res.Add(work);
                }
            }
        }

        // Nothing is written to DataModels here. The result reflects the database only as it stood
        // during this call.
        return res;
    }
    /// <summary>
    /// ModelName is never used. Each case returns the first object the matching listing yields, or
    /// null when that listing is empty. Any type that is not View, StoreProcedure or Function is
    /// handled as a table.
    /// </summary>
    public static DataModel LoadDataBase(AdvUser User, RunOption RunOption, ProgramBase SelectProgram, DataModelType ModelType, string ModelName)
    {
        using (var SqlOption = new SqlOption())
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;

            // Each branch lists every object of that kind in the default schema and returns on the
            // first one, so at most one model comes back even when many exist.
            switch (ModelType)
            {
                case DataModelType.View:
                    using (var BaseViews = SelectProgram.Query(User, RunOption).Views(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
                    {
                        foreach (TableItem BaseView in AsTables(BaseViews))
                        {
                            // Fields are queried only for the object that is returned, because the
                            // return follows straight after.
                            BaseView.Fields = AsFields(SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, BaseView.TableSchema, BaseView.TableName));

                            var work = new DataModel(BaseView);
                            work.ModelType = DataModelType.View;
                            return work;
                        }
                    }
                    // break is reached only when the listing yields nothing, which leads to the
                    // null return at the end.
                    break;
                case DataModelType.StoreProcedure:
                    using (var BaseProcedures = SelectProgram.Query(User, RunOption).Procedures(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
                    {
                        foreach (TableItem BaseProcedure in AsTables(BaseProcedures))
                        {
                            var work = new DataModel(BaseProcedure);
                            work.ModelType = DataModelType.StoreProcedure;
                            return work;
                        }
                    }
                    break;
                case DataModelType.Function:
                    using (var BaseFunctions = SelectProgram.Query(User, RunOption).Functions(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
                    {
                        foreach (TableItem BaseFunction in AsTables(BaseFunctions))
                        {
                            var work = new DataModel(BaseFunction);
                            work.ModelType = DataModelType.Function;
                            return work;
                        }
                    }
                    break;
                // Table and any other enum value land here, and only this branch loads indexes.
                default:
                    using (var BaseTabels = SelectProgram.Query(User, RunOption).Tables(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
                    {
                        foreach (TableItem BaseTable in AsTables(BaseTabels))
                        {
                            BaseTable.Fields = AsFields(SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, BaseTable.TableSchema, BaseTable.TableName));
                            BaseTable.Indexes = AsIndexes(SelectProgram.Query(User, RunOption).Indexes(User, RunOption, SqlOption, BaseTable.TableSchema, BaseTable.TableName));

                            var work = new DataModel(BaseTable);
                            work.ModelType = DataModelType.Table;
                            return work;
                        }
                    }
                    break;
            }
        }
        // Null means the chosen listing was empty, so callers must check for it before using the
        // model.
        return null;
    }

    // 更新

    public static AdvData Update(AdvUser User, RunOption RunOption, ProgramBase SelectProgram)
    {
        // One AdvDataRow is added per object processed, so this table works as a report of what
        // each save did.
        var Table = new AdvData();
        using (var SqlOption = new SqlOption())
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;

            // テーブル元からデータモデルを更新・作成
            using (var BaseTabels = SelectProgram.Query(User, RunOption).Tables(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (TableItem BaseTable in AsTables(BaseTabels))
                {
                    // Fields and indexes must be loaded before SaveTable, because SaveTable writes
                    // the items from BaseTable.Fields and BaseTable.Indexes rather than querying
                    // them again.
                    BaseTable.Fields = AsFields(SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, BaseTable.TableSchema, BaseTable.TableName));
                    BaseTable.Indexes = AsIndexes(SelectProgram.Query(User, RunOption).Indexes(User, RunOption, SqlOption, BaseTable.TableSchema, BaseTable.TableName));

                    // The ResultType of this result is the combined outcome of the model row and
                    // every item row for this table.
                    var result = SaveTable(User, RunOption, SelectProgram, BaseTable);

                    // 処理結果
                    var DetailResult = new AdvDataRow();
                    // Type, Schema, Name and Status are written for all four kinds. Views,
                    // procedures and functions add Script, and procedures and functions also add
                    // Md5.
                    DetailResult.Add("Type", (object)DataModelType.Table); // モデル種別
                    DetailResult.Add("Schema", BaseTable.TableSchema);
                    DetailResult.Add("Name", BaseTable.TableName);
                    DetailResult.Add("Status", result.ResultType.ToString());
                    // Rows are appended in processing order, with tables first and functions last.
                    Table.Table.Add(DetailResult);
                }
            }

            // ビュー元からデータモデルを更新・作成
            using (var BaseViews = SelectProgram.Query(User, RunOption).Views(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (TableItem BaseView in AsTables(BaseViews))
                {
                    // SaveView does not read BaseView.Fields and runs its own field query, so each
                    // view costs two field queries per run.
                    BaseView.Fields = AsFields(SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, BaseView.TableSchema, BaseView.TableName));

                    var result = SaveView(User, RunOption, SelectProgram, BaseView);

                    // 処理結果
                    var DetailResult = new AdvDataRow();
                    DetailResult.Add("Type", (object)DataModelType.View); // モデル種別
                    DetailResult.Add("Schema", BaseView.TableSchema);
                    DetailResult.Add("Name", BaseView.TableName);
                    DetailResult.Add("Script", BaseView.TableScript);
                    DetailResult.Add("Status", result.ResultType.ToString());
                    Table.Table.Add(DetailResult);
                }
            }

            using (var BaseProcedures = SelectProgram.Query(User, RunOption).Procedures(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (TableItem BaseProcedure in AsTables(BaseProcedures))
                {
                    // The type is passed explicitly because SaveScript serves both procedures and
                    // functions and stores (int)ModelType as ModelTypeId.
                    var result = SaveScript(User, RunOption, SelectProgram, DataModelType.StoreProcedure, BaseProcedure);

                    // 処理結果
                    var DetailResult = new AdvDataRow();
                    DetailResult.Add("Type", (object)DataModelType.StoreProcedure); // モデル種別
                    DetailResult.Add("Schema", BaseProcedure.TableSchema);
                    DetailResult.Add("Name", BaseProcedure.TableName);
                    DetailResult.Add("Script", BaseProcedure.TableScript);
                    // The Md5 of the script lets callers compare procedure or function bodies
                    // between runs without diffing the full text.
                    DetailResult.Add("Md5", Code.CreateMD5(BaseProcedure.TableScript));
                    DetailResult.Add("Status", result.ResultType.ToString());
                    Table.Table.Add(DetailResult);
                }
            }
            // Functions follow the same path as procedures, with DataModelType.Function as the
            // stored type.
            using (var BaseFunctions = SelectProgram.Query(User, RunOption).Functions(User, RunOption, SqlOption, SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (TableItem BaseFunction in AsTables(BaseFunctions))
                {
                    var result = SaveScript(User, RunOption, SelectProgram, DataModelType.Function, BaseFunction);

                    // 処理結果
                    var DetailResult = new AdvDataRow();
                    DetailResult.Add("Type", (object)DataModelType.Function); // モデル種別
                    DetailResult.Add("Schema", BaseFunction.TableSchema);
                    DetailResult.Add("Name", BaseFunction.TableName);
                    DetailResult.Add("Script", BaseFunction.TableScript);
                    DetailResult.Add("Md5", Code.CreateMD5(BaseFunction.TableScript));
                    DetailResult.Add("Status", result.ResultType.ToString());
                    Table.Table.Add(DetailResult);
                }
            }
        }
        // The overall result is Success with id -1 whatever the per-object outcomes were. A
        // failure shows only in that object's Status column.
        Table.SqlResult = new SqlResult(ResultType.Success, -1, "");
        return Table;
    }

    /// <summary>
    /// Registers a model from a request row and adds any fields not yet stored. Fields that already
    /// exist are left unchanged. TableType defaults to 1 (table) when it is missing, and also when
    /// it cannot be parsed, since TryParse then sets type to 0.
    /// </summary>
    public static SqlResult SaveModel(AdvUser User, RunOption RunOption, DetailList BaseDetail)
    {
        // ProgramId comes from User.Program(RunOption), not from BaseDetail, so the model is
        // registered under whichever program that call returns.
        int ProgramId = User.Program(RunOption).ProgramId;

        // Schema and TableName must be present. The indexer can return null, as the TableType
        // check shows, and ToString on null throws.
        string schema = BaseDetail["Schema"].ToString();
        string name = BaseDetail["TableName"].ToString();
        int type = 1;
        if (BaseDetail["TableType"] != null)
            int.TryParse(BaseDetail["TableType"].ToString(), out type);


        SqlResult Result = new SqlResult();
        using (var SqlOption = new SqlOption())
        {
            // GetModelId returns -1 when no model exists, so the insert runs only for new models.
            // A failed insert leaves ModelId at -1 and skips the field step.
            int ModelId = GetModelId(User, RunOption, ProgramId, schema, name);
            if (ModelId <= -1)
            {
                using (var work = new DetailList())
                {
                    work.Add("ProgramId", ProgramId, FieldType.Integer);
                    // Any integer TableType is stored unchecked, for example 7, because TryParse
                    // accepts it and nothing compares it to DataModelType.
                    work.Add("ModelTypeId", type.ToString(), FieldType.Integer);   //1:テーブル 2:ビュー
                    work.Add("ModelName", name, FieldType.nvarchar);
                    work.Add("ModelSchema", schema, FieldType.nvarchar);
                    work.Add("ModelTitle", name, FieldType.nvarchar);
                    // A fresh GUID becomes ModelCode only on insert. Existing models keep theirs
                    // because this whole block is skipped for them.
                    work.Add("ModelCode", Code.GetGuid(), FieldType.nvarchar);
                    work.Add("Deleted", "false", FieldType.Boolean);

                    // The returned Result only reflects the model insert. When the model already
                    // existed, it stays a fresh SqlResult, and field insert results are dropped.
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "DataModels", work, "DataModelId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        // Convert.ToInt32 reads the new id from ResultId, so a non-numeric id
                        // would throw here.
                        ModelId = Convert.ToInt32(Result.ResultId);
                    }
                }
            }
            // This covers both a model found by GetModelId and one just inserted. An id of 0 is
            // excluded as well as -1.
            if (ModelId > 0)
            {
                // フィールド登録
                using (var Fields = User.Program(RunOption, ProgramId).Query(User, RunOption).Fields(User, RunOption, SqlOption, schema, name))
                {
                    foreach (FieldItem Field in Fields)
                    {
                        // Each field costs one lookup query before any insert.
                        int ItemId = GetModelItemId(User, RunOption, ProgramId, ModelId, Field.FieldName);
                        if (ItemId <= -1)
                        {
                            using (var work = new DetailList())
                            {
                                // Unlike SaveTable, no ItemKind is written, and unlike SaveView,
                                // no ItemCode is written.
                                work.Add("ModelId", ModelId, FieldType.Integer);
                                work.Add("ItemType", Field.FieldType.ToString(), FieldType.nvarchar);
                                work.Add("ItemName", Field.FieldName, FieldType.nvarchar);
                                work.Add("ItemTitle", Field.FieldName, FieldType.nvarchar);
                                work.Add("Deleted", "false", FieldType.Boolean);
                                var WorkResult = Application.Query.ProInsert(User, RunOption, SqlOption, "DataModelItems", work, "DataModelItemId");
                            }
                        }
                    }
                }
            }
        }
        return Result;
    }

    /// <summary>
    /// Inserts or updates the table's model, then upserts one item per field (ItemKind 0) and per
    /// index (ItemKind 1). Items are matched by name, so a field and an index with the same name
    /// share one row. The returned result combines every step.
    /// </summary>
    public static SqlResult SaveTable(AdvUser User, RunOption RunOption, ProgramBase Selectprogram, TableItem Table)
    {
        // テーブル
        using (var SqlOption = new SqlOption())
        {
            // SqlResults collects one entry per step under a key: the model, each field and each
            // index.
            var Result = new SqlResults();
            int ModelId = GetModelId(User, RunOption, Selectprogram.ProgramId, Table.TableSchema, Table.TableName);

            // モデル登録
            using (var ModelDetail = new DetailList())
            {
                // The same columns are used for insert and update. Only ModelCode and the
                // DataModelId key differ between the two branches.
                ModelDetail.Add("ProgramId", Selectprogram.ProgramId, FieldType.Integer);
                ModelDetail.Add("ModelTypeId", (int)DataModelType.Table, FieldType.Integer);   // 1:テーブル 2:ビュー
                ModelDetail.Add("ModelSchema", Table.TableSchema, FieldType.nvarchar);
                ModelDetail.Add("ModelName", Table.TableName, FieldType.nvarchar);
                ModelDetail.Add("ModelTitle", Table.TableName, FieldType.nvarchar);
                ModelDetail.Add("ModelScript", Table.TableScript, FieldType.nvarchar);
                ModelDetail.Add("Deleted", "false", FieldType.Boolean);
                // Only an exact -1 inserts, which matches the not-found value of GetModelId.
                if (ModelId == -1)
                {
                    // 新規作成
                    ModelDetail.Add("ModelCode", Code.GetGuid());
                    var ModelResult = Application.Query.ProInsert(User, RunOption, SqlOption, "DataModels", ModelDetail, "DataModelId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        ModelId = Convert.ToInt32(ModelResult.ResultId);
                    }
                    Result.Add("DataModels", ModelResult);
                }
                else
                {
                    // 更新
                    ModelDetail.Add("ModelCode", Table.TableCode);
                    // DataModelId is added as the key column named in the ProUpdate call.
                    // ModelCode above is written from Table.TableCode, so whatever the TableItem
                    // holds replaces the stored code.
                    ModelDetail.Add("DataModelId", ModelId, FieldType.Integer);
                    Result.Add("DataModels", Application.Query.ProUpdate(User, RunOption, SqlOption, "DataModels", ModelDetail, "DataModelId"));
                    // A failed model update sets ModelId to -1, so no items are written against a
                    // model that could not be saved.
                    if (Result.ResultType != ResultType.Success) ModelId = -1;
                }
            }

            // Items are written only for a model with a positive id.
            if (ModelId > 0)
            {
                // フィールド登録
                foreach (FieldItem Field in Table.Fields)
                {
                    using (var ModelDetail = new DetailList())
                    {
                        ModelDetail.Add("ModelId", ModelId, FieldType.Integer);
                        // ItemKind 0 marks a field row. LoadModel returns both kinds, so readers
                        // tell fields from indexes by this value.
                        ModelDetail.Add("ItemKind", 0, FieldType.Integer);
                        ModelDetail.Add("ItemType", Field.FieldType.ToString(), FieldType.nvarchar);
                        ModelDetail.Add("ItemName", Field.FieldName, FieldType.nvarchar);
                        ModelDetail.Add("ItemTitle", Field.FieldName, FieldType.nvarchar);
                        ModelDetail.Add("Deleted", "false", FieldType.Boolean);
                        // The lookup runs after ModelDetail is built. On a match, the same detail
                        // is reused with the item id appended as the update key.
                        int ItemId = GetModelItemId(User, RunOption, Selectprogram.ProgramId, ModelId, Field.FieldName);
                        if (ItemId == -1)
                        {
                            // 新規作成
                            Result.Add(Field.FieldName, Application.Query.ProInsert(User, RunOption, SqlOption, "DataModelItems", ModelDetail, "DataModelItemId"));
                        }
                        else
                        {
                            // 更新
                            ModelDetail.Add("DataModelItemId", ItemId, FieldType.Integer);
                            // The update rewrites ItemType and ItemTitle from the database, so a
                            // title edited elsewhere is reset to the field name on the next save.
                            Result.Add(Field.FieldName, Application.Query.ProUpdate(User, RunOption, SqlOption, "DataModelItems", ModelDetail, "DataModelItemId"));
                        }
                    }
                }
                // インデックス登録
                foreach (IndexItem Index in Table.Indexes)
                {
                    using (var ModelDetail = new DetailList())
                    {
                        ModelDetail.Add("ModelId", ModelId, FieldType.Integer);
                        ModelDetail.Add("ItemKind", 1, FieldType.Integer);
                        // IndexType and IndexScript come straight from AsIndexes, which copies
                        // only name, type and script.
                        ModelDetail.Add("ItemType", Index.IndexType, FieldType.nvarchar);
                        ModelDetail.Add("ItemName", Index.IndexName, FieldType.nvarchar);
                        ModelDetail.Add("ItemScript", Index.IndexScript, FieldType.nvarchar);
                        ModelDetail.Add("ItemTitle", Index.IndexName, FieldType.nvarchar);
                        ModelDetail.Add("Deleted", "false", FieldType.Boolean);
                        int ItemId = GetModelItemId(User, RunOption, Selectprogram.ProgramId, ModelId, Index.IndexName);
                        if (ItemId == -1)
                        {
                            // 新規作成
                            Result.Add("Index." + Index.IndexName, Application.Query.ProInsert(User, RunOption, SqlOption, "DataModelItems", ModelDetail, "DataModelItemId"));
                        }
                        else
                        {
                            // 更新
                            ModelDetail.Add("DataModelItemId", ItemId, FieldType.Integer);
                            // Index results are keyed "Index." plus the name, so an index entry
                            // does not take the key of a field with the same name.
                            Result.Add("Index." + Index.IndexName, Application.Query.ProUpdate(User, RunOption, SqlOption, "DataModelItems", ModelDetail, "DataModelItemId"));
                        }
                    }
                }
            }
            // Only the combined ResultType is passed back. The new or existing ModelId is not
            // returned to the caller.
            return new SqlResult(Result.ResultType, -1, "");
        }
    }
    /// <summary>
    /// Same flow as SaveTable for a view, using ModelTypeId 2. Fields are queried again here rather
    /// than taken from View.Fields. Only new items get an ItemCode, and item results do not affect
    /// the returned model result.
    /// </summary>
    public static SqlResult SaveView(AdvUser User, RunOption RunOption, ProgramBase Selectprogram, TableItem View)
    {
        // ビュー
        using (var SqlOption = new SqlOption())
        {
            // A single SqlResult is kept, so the return value is whatever the model insert or
            // update produced.
            var Result = new SqlResult();
            int ModelId = GetModelId(User, RunOption, Selectprogram.ProgramId, View.TableSchema, View.TableName);

            // モデル登録
            using (var ModelDetail = new DetailList())
            {
                ModelDetail.Add("ProgramId", Selectprogram.ProgramId, FieldType.Integer);
                ModelDetail.Add("ModelTypeId", (int)DataModelType.View, FieldType.Integer);   // 1:テーブル 2:ビュー
                ModelDetail.Add("ModelSchema", View.TableSchema, FieldType.nvarchar);
                ModelDetail.Add("ModelName", View.TableName, FieldType.nvarchar);
                ModelDetail.Add("ModelTitle", View.TableName, FieldType.nvarchar);
                ModelDetail.Add("ModelScript", View.TableScript, FieldType.nvarchar);
                ModelDetail.Add("Deleted", "false", FieldType.Boolean);
                if (ModelId == -1)
                {
                    // 新規作成
                    ModelDetail.Add("ModelCode", Code.GetGuid(), FieldType.nvarchar);
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "DataModels", ModelDetail, "DataModelId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        ModelId = Convert.ToInt32(Result.ResultId);
                    }
                }
                else
                {
                    // 更新
                    ModelDetail.Add("ModelCode", View.TableCode, FieldType.nvarchar);
                    // As in SaveTable, ModelCode is overwritten from View.TableCode on update.
                    ModelDetail.Add("DataModelId", ModelId, FieldType.Integer);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "DataModels", ModelDetail, "DataModelId");
                    if (Result.ResultType != ResultType.Success) ModelId = -1;
                }
            }

            // Items are written only when the model row was found, or when the insert or update
            // succeeded.
            if (ModelId > 0)
            {
                // フィールド登録
                using (var FieldList = Selectprogram.Query(User, RunOption).Fields(User, RunOption, SqlOption, View.TableSchema, View.TableName))
                {
                    foreach (FieldItem Field in FieldList)
                    {
                        using (var ModelDetail = new DetailList())
                        {
                            // No ItemKind is written for view items, unlike the field rows
                            // SaveTable writes with ItemKind 0.
                            ModelDetail.Add("ModelId", ModelId, FieldType.Integer);
                            ModelDetail.Add("ItemType", Field.FieldType.ToString(), FieldType.nvarchar);
                            ModelDetail.Add("ItemName", Field.FieldName, FieldType.nvarchar);
                            ModelDetail.Add("ItemTitle", Field.FieldName, FieldType.nvarchar);
                            ModelDetail.Add("Deleted", "false", FieldType.Boolean);
                            int ItemId = GetModelItemId(User, RunOption, Selectprogram.ProgramId, ModelId, Field.FieldName);
                            // New items get a GUID ItemCode, and updates leave ItemCode out of the
                            // detail.
                            if (ItemId == -1)
                            {
                                // 新規作成
                                ModelDetail.Add("ItemCode", Code.GetGuid(), FieldType.nvarchar);
                                var Work1 = Application.Query.ProInsert(User, RunOption, SqlOption, "DataModelItems", ModelDetail, "DataModelItemId");
                            }
                            else
                            {
                                // 更新
                                ModelDetail.Add("DataModelItemId", ItemId, FieldType.Integer);
                                var Work2 = Application.Query.ProUpdate(User, RunOption, SqlOption, "DataModelItems", ModelDetail, "DataModelItemId");
                            }
                        }
                    }
                }
            }
            return Result;
        }
    }
    /// <summary>
    /// Saves only the model row, with the script, for a procedure or function. ModelTypeId is the
    /// enum's integer value, so the DataModelType numbering must stay in step with stored rows.
    /// </summary>
    public static SqlResult SaveScript(AdvUser User, RunOption RunOption, ProgramBase Selectprogram, DataModelType ModelType, TableItem Table)
    {
        // ストアド・ファンクション
        using (var SqlOption = new SqlOption())
        {
            var Result = new SqlResult();
            // The lookup uses schema and name only, without the type. A procedure and a function
            // with the same name in one schema map to one model row, and the later save overwrites
            // ModelTypeId.
            int ModelId = GetModelId(User, RunOption, Selectprogram.ProgramId, Table.TableSchema, Table.TableName);

            // モデル登録
            using (var ModelDetail = new DetailList())
            {
                ModelDetail.Add("ProgramId", Selectprogram.ProgramId, FieldType.Integer);
                ModelDetail.Add("ModelTypeId", (int)ModelType, FieldType.Integer);
                ModelDetail.Add("ModelSchema", Table.TableSchema, FieldType.nvarchar);
                ModelDetail.Add("ModelName", Table.TableName, FieldType.nvarchar);
                ModelDetail.Add("ModelTitle", Table.TableName, FieldType.nvarchar);
                ModelDetail.Add("ModelScript", Table.TableScript, FieldType.nvarchar);
                ModelDetail.Add("Deleted", "false", FieldType.Boolean);
                if (ModelId == -1)
                {
                    // 新規作成
                    ModelDetail.Add("ModelCode", Code.GetGuid(), FieldType.nvarchar);
                    Result = Application.Query.ProInsert(User, RunOption, SqlOption, "DataModels", ModelDetail, "DataModelId");
                    if (Result.ResultType == ResultType.Success)
                    {
                        ModelId = Convert.ToInt32(Result.ResultId);
                    }
                }
                else
                {
                    // 更新
                    ModelDetail.Add("ModelCode", Table.TableCode, FieldType.nvarchar);
                    ModelDetail.Add("DataModelId", ModelId, FieldType.Integer);
                    Result = Application.Query.ProUpdate(User, RunOption, SqlOption, "DataModels", ModelDetail, "DataModelId");
                    if (Result.ResultType != ResultType.Success) ModelId = -1;
                }
            }
            // The result is the insert or update outcome of the model row alone.
            return Result;
        }
    }


    // ハッシュ更新

    public static SqlResult UpdateHash(AdvUser User, RunOption RunOption, DataModel model)
    {
        using (var SqlOption = new SqlOption())
        {
            // 登録
            using (var work = new DetailList())
            {
                // Only DataModelId and ModelHash are supplied, with DataModelId as the update key,
                // so model.DataModelId must be the stored id.
                work.Add("DataModelId", model.DataModelId, FieldType.Integer);
                // The hash is taken over the JSON form of the model, so any change that alters
                // that JSON changes ModelHash.
                work.Add("ModelHash", Code.Md5(model.SaveToJson().SaveToJson()), FieldType.nvarchar);
                return Application.Query.ProUpdate(User, RunOption, SqlOption, "DataModels", work, "DataModelId");
            }
        }
    }

    // The query layer hands back models and model items; these turn them into the TableItem form
    // that the methods above read and save.
    private static IEnumerable<TableItem> AsTables(BaseModels Base)
    {
        // Each TableItem is built only when the caller's foreach asks for it, so the source
        // listing must still be open at that point.
        foreach (BaseModel Model in Base)
            yield return new TableItem(Model.ModelSchema, Model.ModelName, Model.ModelScript, Model.ModelType);
    }
    private static FieldList AsFields(BaseModelItems Base)
    {
        var Fields = new FieldList();
        // ItemIdentity is numeric here, and any non-zero value becomes true.
        foreach (BaseModelItem Item in Base)
            Fields.Add(Item.TableId, Item.ItemName, Item.FieldType, Item.ItemLength, Item.ItemScale, Item.ItemIsNull, Item.ItemCollation, Item.ItemDefault, Item.ItemPrimary, Item.ItemIdentity != 0, Item.ItemPosition);
        return Fields;
    }
    private static IndexList AsIndexes(BaseModelItems Base)
    {
        var Indexes = new IndexList();
        // Only name, type and script are copied, and other values the listing holds for an index
        // are dropped.
        foreach (BaseModelItem Item in Base)
            Indexes.Add(new IndexItem { IndexName = Item.ItemName, IndexType = Item.ItemType, IndexScript = Item.ItemScript });
        return Indexes;
    }
}

/*
 * Keeps the platform's catalogue of database models (tables, views, procedures, functions) and
 * their items in the ProgramModels and ProgramModelItems tables, and reads live structure from a
 * program's own database. Load pages through the stored models and attaches each model's items,
 * read through ProgramModelItemHandler.Loads. LoadFormDataBase and LoadDataBase build ProgramModel
 * objects from the target database's catalogue. Update passes each model by ModelType to
 * SaveModel, SaveView or SaveScript. Those three find an existing row through GetModelId by
 * program, schema and name, then insert or update it. Run sends a model's script to a supplied
 * query object, and most methods create and dispose their own platform SqlOption.
 */
using System.Data;
using System.Xml.Serialization;
using Microsoft.AspNetCore.Http.Features;

public static class ProgramModelHandler
{
    /// <summary>
    /// 模型
    /// </summary>
    /// <param name="User">连接基础参数</param>
    /// <param name="RunOption">执行配置参数</param>
    /// <param name="ProgramId">程序标识</param>
    public static AdvData GetTables(AdvUser User, RunOption RunOption, int ProgramId)
    {
        // Rows with Deleted=0 are the only ones returned, so soft-deleted models never appear; the
        // AdvData reader is handed to the caller, which then owns its disposal.
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramModels where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)");
        }
    }

    /// <summary>
    /// 获取表信息
    /// </summary>
    /// <param name="User">连接</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="IsPlatform">是否平台</param>
    /// <param name="ModelName">模型名</param>
    /// <param name="TableId">返回表ID</param>
    public static string GetTableTitle(AdvUser User, RunOption RunOption, bool IsPlatform, string ModelName, out string TableId)
    {
        string RetVal = "";
        TableId = "";
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (AdvData TabelData = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from Tables where (ModelName=" + Code.Quote(ModelName,"'") + ")and(Deleted=0)"))
            {
                // Only the first matching Tables row is read; when there is none, TableId stays ""
                // and RetVal stays "".
                if (TabelData.Read())
                {
                    TableId = TabelData["TableId"].ToString();
                    RetVal = TabelData["TableTitle"].ToString();
                }

                // An empty title falls back to the model name: with ModelName "Orders" and no
                // matching row, the method returns "Orders" and TableId is "".
                if (!string.IsNullOrEmpty(RetVal)) { return RetVal; }
                return ModelName;
            }
        }
    } 


    /// <summary>
    /// 获取字段名称
    /// </summary>
    /// <param name="User">基本用户</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="IsPlatform">是否平台</param>
    /// <param name="TableId">表Id</param>
    /// <param name="FieldName">字段名</param>
    public static string GetFieldTitle(AdvUser User,RunOption RunOption, bool IsPlatform,int TableId, string FieldName)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The scalar query reads FieldTitle for this table and field, and the result is turned
            // into text so that an empty title can fall back to FieldName below.
            string RetValue = Application.Query.ExecSQLScaler(User, RunOption, SqlOption, "Select FieldTitle from ProgramModelItems where (TableId=" + TableId.ToString() + ")and(FieldName="+Code.Quote(FieldName,"'")+")", "FieldTitle").Result.ToString();
            if (!string.IsNullOrEmpty(RetValue)) { return RetValue; }
            return FieldName;
        }
    }

    /// <summary>
    /// 读取模型数据
    /// </summary>
    /// <param name="User">连接</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="ProgramId">程序Id</param>
    /// <param name="ModelSchema">模型构造</param>
    /// <param name="ModelName">模型名称</param>
    public static int GetModelId(AdvUser User, RunOption RunOption, int ProgramId, string ModelSchema, string ModelName)
    {
        using (AdvSql AdvSql = new AdvSql(SqlSource.Platform, "ProgramModels"))
        {
            // Output names the column that the scalar query returns; each Append below adds one
            // condition to the WHERE clause.
            AdvSql.Output = "ProgramModelId";
            AdvSql.Append("ModelSchema", ModelSchema, FieldType.String, "=");
            AdvSql.Append("ModelName", ModelName, FieldType.String, "=");
            AdvSql.Append("ProgramId", ProgramId, FieldType.Int, "=");
            AdvSql.Append("Deleted", false, FieldType.Bool);
            // The match key is program, schema and name among rows that are not deleted, so the
            // same name in two schemas gives two separate models.
            SqlResult RetVal = Application.Query.ExecSQLScaler(User, RunOption, AdvSql.SqlOption, AdvSql.Create(), "ProgramModelId");
            // Only a Success result yields an id; every other result type returns -1, which
            // SaveModel, SaveView and SaveScript read as "no row yet, insert one".
            if (RetVal.ResultType == ResultType.Success)
            {
                return Convert.ToInt32(RetVal.ResultId);
            }
            return -1;
        }
    }

    /// <summary>
    /// 读取模型数据
    /// </summary>
    /// <param name="User">连接</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="ProgramId">程序Id</param>
    /// <param name="ModelId">模型Id</param>
    /// <param name="FieldName">字段名</param>
    public static int GetModelItemId(AdvUser User, RunOption RunOption, int ProgramId, int ModelId, string FieldName)
    {
        using (AdvSql AdvSql = new AdvSql(SqlSource.Platform, "ProgramModelItems"))
        {
            AdvSql.Output = "ProgramModelItemId";
            // Items are matched by their owning model id and item name among rows that are not
            // deleted.
            AdvSql.Append("ModelId", ModelId, FieldType.Int, "=");
            AdvSql.Append("ItemName", FieldName, FieldType.String, "=");
            AdvSql.Append("Deleted", false, FieldType.Bool);
            SqlResult RetVal = Application.Query.ExecSQLScaler(User, RunOption, AdvSql.SqlOption, AdvSql.Create(), "ProgramModelItemId");
            // -1 means no matching item, and the save methods then insert instead of update.
            if (RetVal.ResultType == ResultType.Success)
            {
                return Convert.ToInt32(RetVal.ResultId);
            }
            return -1;
        }
    }

    /// <summary>
    /// 读取模型数据
    /// </summary>
    /// <param name="User">连接</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="ProgramId">程序Id</param>
    /// <param name="PageIndex">分页号</param>
    /// <param name="ModelCount">返回模型数量</param>
    public static ProgramModels Load(AdvUser User, RunOption RunOption, int ProgramId, int PageIndex, out int ModelCount)
    {
        ProgramModels RetVal = new ProgramModels();

        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Page size comes from Application.MaxRowCount, and PageIndex selects the page.
            using (SqlPaging SqlPaging = new SqlPaging(PageIndex,Application.MaxRowCount))
            {
                // Ordering by ProgramModelId keeps page boundaries stable between calls.
                using (AdvData DataModelsTabel = Application.Query.ExecSQL(User, RunOption, SqlOption, SqlPaging, "Select * from ProgramModels where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0) order by ProgramModelId"))
                {
                    while (DataModelsTabel.Read())
                    {
                        // RowToDetail turns the current row into the detail the ProgramModel
                        // constructor reads.
                        ProgramModel Model = new ProgramModel(DataModelsTabel.RowToDetail());
                        // A model whose id is not positive gets no items loaded, but it is still
                        // added to the result at the end of the loop body.
                        if (Model.ProgramModelId > 0)
                        {
                            using (AdvData ModelItems = ProgramModelItemHandler.Loads(User, RunOption, Model.ProgramModelId))
                            {
                                while (ModelItems.Read())
                                {
                                    ProgramModelItem ModelItem = new ProgramModelItem(ModelItems.RowToDetail());
                                    // ItemKind decides where each stored item goes: Index rows go
                                    // to AddIndex, Trigger rows go to AddTrigger, and every other
                                    // kind, fields included, goes to Add.
                                    switch (ModelItem.ItemKind)
                                    {
                                        case DataModelKind.Index: Model.AddIndex(ModelItem); break;
                                        case DataModelKind.Trigger: Model.AddTrigger(ModelItem); break;
                                        default: Model.Add(ModelItem); break;
                                    }
                                }
                            }
                        }
                        RetVal.Add(Model);
                    }
                    // ModelCount is read from the paging object only after all rows of the page
                    // have been read.
                    ModelCount = SqlPaging.DataCount;
                    return RetVal;
                }
            }
        }
    }

    /// <summary>
    /// 读取数据库字段
    /// </summary>
    /// <param name="User">连接</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="SelectProgram">数据连接</param>
    public static ProgramModels LoadFormDataBase(AdvUser User, RunOption RunOption, ProgramBase SelectProgram)
    {
        // Reads the program's default schema in a fixed order: tables with their fields and
        // indexes, then views with their fields, then procedures and functions with no items.
        ProgramModels ?Models = new ProgramModels();
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // ProgramId is set on the option before any catalogue call, so every Tables, Fields,
            // Indexes, Views, Procedures and Functions call below carries the same program.
            SqlOption.ProgramId = SelectProgram.ProgramId;
            using (BaseModels Tables = SelectProgram.Query(User, RunOption).Tables(User, RunOption, SqlOption,
                                                                          SelectProgram.DatabaseSetting.DefaultSchema,""))
            {
                foreach (BaseModel Table in Tables)
                {
                    // Each database object becomes a new ProgramModel whose ModelType is set by
                    // the branch that found it; ModelType is what Update later uses to choose a
                    // save path.
                    ProgramModel? Model = new ProgramModel(Table);
                    Model.ModelType = DataModelType.Table;
                    // Query(User, RunOption) is called again for each catalogue lookup, once per
                    // table for fields and again for indexes.
                    foreach (BaseModelItem ModelItem in SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, Table.ModelSchema, Table.ModelName))
                    {
                        Model.Add(ModelItem);
                    }
                    foreach (BaseModelItem ModelIndex in SelectProgram.Query(User, RunOption).Indexes(User, RunOption, SqlOption, Table.ModelSchema, Table.ModelName))
                    {
                        Model.AddIndex(ModelIndex);
                    }
                    Models.Add(Model);
                }
            }

            using (BaseModels Views = SelectProgram.Query(User, RunOption).Views(User, RunOption, SqlOption,
                                                                           SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (BaseModel View in Views)
                {
                    // Views get their fields but no indexes.
                    ProgramModel Model = new ProgramModel(View);
                    Model.ModelType = DataModelType.View;
                    foreach (BaseModelItem ModelItem in SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, View.ModelSchema, View.ModelName))
                    {
                        Model.Add(ModelItem);
                    }
                    Models.Add(Model);
                }
            }

            using (BaseModels Procedures = SelectProgram.Query(User, RunOption).Procedures(User, RunOption, SqlOption,
                                                                                     SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (BaseModel Procedure in Procedures)
                {
                    // Procedures and functions are added with their catalogue data only; no Fields
                    // or Indexes call is made for them.
                    ProgramModel Model = new ProgramModel(Procedure);
                    Model.ModelType = DataModelType.StoreProcedure;
                    Models.Add(Model);
                }
            }

            using (BaseModels Functions = SelectProgram.Query(User, RunOption).Functions(User, RunOption, SqlOption,
                                                                                 SelectProgram.DatabaseSetting.DefaultSchema, ""))
            {
                foreach (BaseModel Function in Functions)
                {
                    ProgramModel Model = new ProgramModel(Function);
                    Model.ModelType = DataModelType.Function;
                    Models.Add(Model);
                }
            }


        }
            return Models;
    }

    /// <summary>
    /// 读取数据库字段
    /// </summary>
    /// <param name="User">连接</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="SelectProgram">数据连接</param>
    /// <param name="ModelSchema">模型构适</param>
    /// <param name="ModelName">模型名称</param>
    public static ProgramModel LoadDataBase(AdvUser User, RunOption RunOption, ProgramBase SelectProgram,string ModelSchema,string ModelName)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;
            // Finds the object in the SQL Server catalogue by name and by the id that SCHEMA_ID
            // returns for the schema, and takes at most one row.
            using (AdvData ModelTypeData = SelectProgram.Query(User, RunOption).ExecSQL(User, RunOption, SqlOption, @"select top 1 * from sys.objects where name = " + Code.Quote(ModelName,"'") + " and schema_id = SCHEMA_ID(" + Code.Quote(ModelSchema,"'") + ")"))
            {
                // Table is the default when no row is found or the type code matches no case
                // below.
                DataModelType DataModelType = DataModelType.Table;
                if (ModelTypeData.Read())
                {
                    // The type code is lower-cased and trimmed before matching, so a padded code
                    // such as "FN " becomes "fn" and maps to Function; u maps to Table, v to View,
                    // p to StoreProcedure, and if or fn to Function.
                    switch (ModelTypeData["Type"].ToString().ToLower().Trim())
                    {
                        case "u": DataModelType = DataModelType.Table; break;
                        case "v": DataModelType = DataModelType.View; break;
                        case "p": DataModelType = DataModelType.StoreProcedure; break;
                        case "if":
                        case "fn": DataModelType = DataModelType.Function; break;
                    }
                }
                // The resolved type picks the catalogue call in the overload below.
                return LoadDataBase(User, RunOption, SelectProgram, DataModelType, ModelSchema, ModelName);
            }
        }
    }

        /// <summary>
        /// 读取数据库字段
        /// </summary>
        /// <param name="User">连接</param>
        /// <param name="RunOption">执行参数</param>
        /// <param name="SelectProgram">数据连接</param>
        /// <param name="ModelType">模型类型</param>
        /// <param name="ModelSchema">模型构适</param>
        /// <param name="ModelName">模型名称</param>
    public static ProgramModel LoadDataBase(AdvUser User, RunOption RunOption, ProgramBase SelectProgram, DataModelType ModelType,string ModelSchema,string ModelName)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            SqlOption.ProgramId = SelectProgram.ProgramId;
            // Each branch returns the first object that the catalogue call yields, or null when it
            // yields none; Table and any other type fall to the default branch.
            switch (ModelType)
            {
                case DataModelType.View:
                    using (BaseModels ?Views = SelectProgram.Query(User, RunOption).Views(User, RunOption, SqlOption, ModelSchema, ModelName))
                     {
                        foreach (BaseModel View in Views)
                        {
                            ProgramModel Model = new ProgramModel(View);
                            Model.ModelType = DataModelType.View;
                            foreach (BaseModelItem ModelItem in SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, View.ModelSchema, View.ModelName))
                            {
                                Model.Add(ModelItem);
                            }
                            // Returning inside the loop means that only the first matching view is
                            // used.
                            return Model;
                        }
                    } return null;
                    case DataModelType.StoreProcedure:
                        using (BaseModels ?Procedures = SelectProgram.Query(User, RunOption).Procedures(User, RunOption, SqlOption, ModelSchema, ModelName))
                        {
                            foreach (BaseModel Procedure in Procedures)
                            {
                                ProgramModel Model = new ProgramModel(Procedure);
                                Model.ModelType = DataModelType.StoreProcedure;
                                return Model;
                            }
                        }
                    return null;
                case DataModelType.Function:
                        using (BaseModels ?Functions = SelectProgram.Query(User, RunOption).Functions(User, RunOption, SqlOption, ModelSchema, ModelName))
                        {
                            foreach (BaseModel Function in Functions)
                            {
                                ProgramModel Model = new ProgramModel(Function);
                                Model.ModelType = DataModelType.Function;
                                return Model;
                            }
                        }
                    return null;
                default:
                    // The table branch is the only one that loads both fields and indexes, like
                    // the table pass in LoadFormDataBase.
                    using (BaseModels ?Tables = SelectProgram.Query(User, RunOption).Tables(User, RunOption, SqlOption, ModelSchema, ModelName))
                    {
                        foreach (BaseModel Table in Tables)
                        {
                            ProgramModel Model = new ProgramModel(Table);
                            Model.ModelType = DataModelType.Table;
                            foreach (BaseModelItem ModelItem in SelectProgram.Query(User, RunOption).Fields(User, RunOption, SqlOption, Table.ModelSchema, Table.ModelName))
                            {
                                Model.Add(ModelItem);
                            }
                            foreach (BaseModelItem ModelIndex in SelectProgram.Query(User, RunOption).Indexes(User, RunOption, SqlOption, Table.ModelSchema, Table.ModelName))
                            {
                                Model.AddIndex(ModelIndex);
                            }
                            return Model;
                        }
                    } return null;
            }
        }
    }

    /// <summary>
    /// 修改模型
    /// </summary>
    /// <param name="User">连接</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="SelectProgram">数据连接</param>
    /// <param name="DataModels">数据模型</param>
    public static AdvData Update(AdvUser User, RunOption RunOption, ProgramBase SelectProgram,ProgramModels? DataModels)
    {
        // Builds a result table with one row per saved model; models whose type is not Table,
        // View, StoreProcedure or Function get no row.
        AdvData RetVal = new AdvData();
        foreach (ProgramModel DataModel in DataModels)
        {
            // ProgramId is copied onto each model before saving, because SaveModel reads
            // Model.ProgramId, while SaveView and SaveScript take it from SelectProgram.
            DataModel.ProgramId = SelectProgram.ProgramId;
            switch (DataModel.ModelType)
            {
                case DataModelType.Table:
                    // Tables go through SaveModel, which also writes field and index items.
                    SqlResult SqlResultTable = SaveModel(User, RunOption, DataModel);
                    AdvDataRow AdvDataRowTable = new AdvDataRow();
                    AdvDataRowTable.Add("Type",DataModelType.Table);
                    AdvDataRowTable.Add("Schema", DataModel.ModelSchema);
                    AdvDataRowTable.Add("Name", DataModel.ModelName);
                    // Status holds the name of the ResultType, so a caller can tell per model
                    // whether its save worked.
                    AdvDataRowTable.Add("Status", SqlResultTable.ResultType.ToString());
                    RetVal.Table.Add(AdvDataRowTable);
                    break;
                case DataModelType.View:
                    SqlResult SqlResultView = SaveView(User, RunOption, SelectProgram,DataModel);
                    AdvDataRow AdvDataRowView = new AdvDataRow();
                    AdvDataRowView.Add("Type", DataModelType.View);
                    AdvDataRowView.Add("Schema", DataModel.ModelSchema);
                    AdvDataRowView.Add("Name", DataModel.ModelName);
                    AdvDataRowView.Add("Script", DataModel.ModelScript);
                    AdvDataRowView.Add("Status", SqlResultView.ResultType.ToString());
                    RetVal.Table.Add(AdvDataRowView);
                    break;
                case DataModelType.StoreProcedure:
                    SqlResult SaveScriptResult = SaveScript(User, RunOption, SelectProgram,DataModelType.StoreProcedure, DataModel);
                    AdvDataRow AdvDataRowProc = new AdvDataRow();
                    AdvDataRowProc.Add("Type", DataModelType.StoreProcedure);
                    AdvDataRowProc.Add("Schema", DataModel.ModelSchema);
                    AdvDataRowProc.Add("Name", DataModel.ModelName);
                    AdvDataRowProc.Add("Script", DataModel.ModelScript);
                    // Procedure and function rows carry an MD5 of their script next to the script
                    // itself.
                    AdvDataRowProc.Add("Md5", Code.CreateMD5(DataModel.ModelScript));
                    AdvDataRowProc.Add("Status", SaveScriptResult.ResultType.ToString());
                    RetVal.Table.Add(AdvDataRowProc);
                    break;
                case DataModelType.Function:
                    SqlResult SaveScriptFunction = SaveScript(User, RunOption, SelectProgram,DataModelType.Function, DataModel);
                    AdvDataRow AdvDataRowFunction = new AdvDataRow();
                    AdvDataRowFunction.Add("Type", DataModelType.Function);
                    AdvDataRowFunction.Add("Schema", DataModel.ModelSchema);
                    AdvDataRowFunction.Add("Name", DataModel.ModelName);
                    AdvDataRowFunction.Add("Script", DataModel.ModelScript);
                    AdvDataRowFunction.Add("Md5", Code.CreateMD5(DataModel.ModelScript));
                    AdvDataRowFunction.Add("Status", SaveScriptFunction.ResultType.ToString());
                    RetVal.Table.Add(AdvDataRowFunction);
                    break;

            }
        }

        // The overall result is Success with id -1 whatever the rows say; outcomes for each model
        // are only in the Status column.
        RetVal.SqlResult = new SqlResult(ResultType.Success, -1, "");
        return RetVal;
    }

    /// <summary>
    /// 写入模型
    /// </summary>
    /// <param name="User">连接</param>
    /// <param name="RunOption">执行参数</param>
    /// <param name="Model">模型</param>
    public static SqlResult SaveModel(AdvUser User, RunOption RunOption, ProgramModel Model)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Every insert or update result is collected under a key, and the final ResultType is
            // taken from this collection.
            SqlResults RetVal = new SqlResults();
            // -1 here means no stored model with this program, schema and name.
            int ModelId = GetModelId(User, RunOption, Model.ProgramId, Model.ModelSchema, Model.ModelName);
            using (JsonList Form = new JsonArray())
            {
                if (string.IsNullOrEmpty(Model.ModelCode))
                {
                    // A missing ModelCode gets a new GUID, written back onto the passed model so
                    // that the caller sees the code that was stored.
                    Model.ModelCode = Code.GetGuid();
                }
                Form.Add("ProgramId", Model.ProgramId, FieldType.Int);
                Form.Add("ModelTypeId", 1, FieldType.Int);
                Form.Add("ModelSchema", Model.ModelSchema, FieldType.String);
                Form.Add("ModelName", Model.ModelName, FieldType.String);
                Form.Add("ModelTitle", Model.ModelTitle, FieldType.String);
                Form.Add("ModelScript", Model.ModelScript, FieldType.String);
                Form.Add("ModelCode", Model.ModelCode, FieldType.String);
                Form.Add("ModelLeft", Model.ModelLeft, FieldType.Int);
                Form.Add("ModelTop", Model.ModelTop, FieldType.Int);
                Form.Add("Deleted", "false", FieldType.Bool);
                // On insert, a Success result gives the new ProgramModelId through ResultId; a
                // failed insert leaves ModelId at -1.
                if (ModelId == -1)
                {
                    SqlResult SqlResult = Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramModels", Form, "ProgramModelId");
                    if (SqlResult.ResultType == ResultType.Success)
                    {
                        ModelId = Convert.ToInt32(SqlResult.ResultId);
                    }
                    RetVal.Add("Model", SqlResult);
                }
                else
                {
                    // The key is added only for updates, and ProUpdate uses ProgramModelId to find
                    // the row.
                    Form.Add("ProgramModelId", ModelId, FieldType.Int);
                    RetVal.Add("Model", Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramModels", Form, "ProgramModelId"));
                    // The collection's ResultType is checked after the update is added; a
                    // non-Success result resets ModelId to -1.
                    if (RetVal.ResultType != ResultType.Success)
                    {
                        ModelId = -1;
                    }
                }
            }

            if (Model.Items != null)
            {
                // Each field item is inserted or updated by owning model id and item name, and its
                // ItemKind is always stored as Field.
                foreach (ProgramModelItem ModelItem in Model.Items)
                {
                    using (JsonList Form = new JsonArray())
                    {
                        Form.Add("ModelId", ModelId, FieldType.Int);
                        Form.Add("ItemKind", (int)DataModelKind.Field, FieldType.Int);
                        Form.Add("ItemType", ModelItem.ItemType.ToString(), FieldType.String);
                        Form.Add("ItemName", ModelItem.ItemName, FieldType.String);
                        Form.Add("ItemTitle", ModelItem.ItemName, FieldType.String);
                        Form.Add("Deleted", "false", FieldType.Bool);


                        // The item lookup runs after the form is built, so the key is appended
                        // only when a row already exists.
                        int ItemId = GetModelItemId(User, RunOption, Model.ProgramId, ModelId, ModelItem.ItemName);
                        if (ItemId == -1)
                        {
                            RetVal.Add("ProgramModelItems", Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramModelItems", Form, "ProgramModelItemId"));
                        }
                        else
                        {
                            Form.Add("ProgramModelItemId", ItemId, FieldType.Int);
                            RetVal.Add("ProgramModelItems", Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramModelItems", Form, "ProgramModelItemId"));
                        }
                    }
                }
            }

            if (Model.Indexes != null)
            {
                // Index items follow the same upsert pattern as fields, but are stored with kind
                // Index and also carry ItemScript.
                foreach (ProgramModelItem ModelItem in Model.Indexes)
                {
                    using (JsonList Form = new JsonArray())
                    {
                        Form.Add("ModelId", ModelId, FieldType.Int);
                        Form.Add("ItemKind", (int)DataModelKind.Index, FieldType.Int);
                        Form.Add("ItemType", ModelItem.ItemType, FieldType.String);
                        Form.Add("ItemName", ModelItem.ItemName, FieldType.String);
                        Form.Add("ItemScript", ModelItem.ItemScript, FieldType.String);
                        Form.Add("ItemTitle", ModelItem.ItemName, FieldType.String);
                        Form.Add("Deleted", "false", FieldType.Bool);

                        int ItemId = GetModelItemId(User, RunOption, Model.ProgramId, ModelId, ModelItem.ItemName);
                        if (ItemId == -1)
                        {
                            RetVal.Add("ProgramModelItems", Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramModelItems", Form, "ProgramModelItemId"));
                        }
                        else
                        {
                            Form.Add("ProgramModelItemId", ItemId, FieldType.Int);
                            RetVal.Add("ProgramModelItems", Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramModelItems", Form, "ProgramModelItemId"));
                        }
                    }
                }
            }
            // Only the combined result type is returned, with id -1, so the caller does not learn
            // the model id.
            return new SqlResult(RetVal.ResultType,-1,"");
        }
    }

    /// <summary>
    /// 保存视图
    /// </summary>
    public static SqlResult SaveView(AdvUser User, RunOption RunOption, ProgramBase Selectprogram, ProgramModel View)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            SqlResult RetVal = new SqlResult();
            // The lookup uses the program id from Selectprogram, not from the model.
            int ModelId = GetModelId(User, RunOption, Selectprogram.ProgramId, View.ModelSchema, View.ModelName);
            using (JsonList Form = new JsonArray())
            {
                Form.Add("ProgramId", Selectprogram.ProgramId, FieldType.Int);
                Form.Add("ModelTypeId", 2, FieldType.Int);
                Form.Add("ModelSchema", View.ModelSchema, FieldType.String);
                Form.Add("ModelName", View.ModelName, FieldType.String);
                Form.Add("ModelTitle", View.ModelName, FieldType.String);
                Form.Add("ModelScript", View.ModelScript, FieldType.String);
                Form.Add("Deleted", "false", FieldType.Bool);
                // A new row gets a fresh GUID ModelCode; an existing row keeps the code that the
                // View object already holds.
                if (ModelId == -1)
                {
                    Form.Add("ModelCode", Code.GetGuid(), FieldType.String);
                    RetVal = Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramModels", Form, "ProgramModelId");
                    if (RetVal.ResultType == ResultType.Success)
                    {
                        ModelId = Convert.ToInt32(RetVal.ResultId);
                    }
                }
                else
                {
                    Form.Add("ModelCode",View.ModelCode, FieldType.String);
                    Form.Add("ProgramModelId", ModelId, FieldType.Int);
                    RetVal = Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramModels", Form, "ProgramModelId");
                    if (RetVal.ResultType != ResultType.Success)
                    {
                        ModelId = -1;
                    }
                }
            }
            // Items are written only when the model row was found or saved, so a failed insert or
            // update skips them all.
            if (ModelId > 0)
            {
                foreach (ProgramModelItem ModelItem in View.Items)
                {
                    using (JsonList Form = new JsonArray())
                    {
                        Form.Add("ModelId", ModelId, FieldType.Int);
                        Form.Add("ItemType", ModelItem.ItemType.ToString(), FieldType.String);
                        Form.Add("ItemName", ModelItem.ItemName, FieldType.String);
                        Form.Add("ItemTitle", ModelItem.ItemName, FieldType.String);
                        Form.Add("Deleted", "false", FieldType.Bool);

                        int ItemId = GetModelItemId(User, RunOption, Selectprogram.ProgramId, ModelId, ModelItem.ItemName);
                        if (ItemId == -1)
                        {
                            // A new item gets a fresh GUID ItemCode; item results are not
                            // collected, so the return value reflects only the model row.
                            Form.Add("ItemCode",Code.GetGuid(), FieldType.String);
                            Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramModelItems", Form, "ProgramModelItemId");
                        }
                        else
                        {
                            Form.Add("ProgramModelItemId", ItemId, FieldType.Int);
                            Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramModelItems", Form, "ProgramModelItemId");
                        }
                    }
                }
            }
            return RetVal;
        }
    }

    /// <summary>
    /// 保存脚本
    /// </summary>
    public static SqlResult SaveScript(AdvUser User, RunOption RunOption, ProgramBase Selectprogram,DataModelType ModelType, ProgramModel Table)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            SqlResult RetVal = new SqlResult();
            // Script models are upserted like views, but no items are written.
            int ModelId = GetModelId(User, RunOption, Selectprogram.ProgramId, Table.ModelSchema, Table.ModelName);
            using (JsonList Form = new JsonArray())
            {
                Form.Add("ProgramId", Selectprogram.ProgramId, FieldType.Int);
                // ModelTypeId stores the numeric value of the DataModelType passed in by Update.
                Form.Add("ModelTypeId", (int)ModelType, FieldType.Int);
                Form.Add("ModelSchema", Table.ModelSchema, FieldType.String);
                Form.Add("ModelName", Table.ModelName, FieldType.String);
                Form.Add("ModelTitle", Table.ModelName, FieldType.String);
                Form.Add("ModelScript", Table.ModelScript, FieldType.String);
                Form.Add("Deleted", "false", FieldType.Bool);
                if (ModelId == -1)
                {
                    Form.Add("ModelCode", Code.GetGuid(), FieldType.String);
                    RetVal = Application.Query.ProInsert(User, RunOption, SqlOption, "ProgramModels", Form, "ProgramModelId");
                    if (RetVal.ResultType == ResultType.Success)
                    {
                        ModelId = Convert.ToInt32(RetVal.ResultId);
                    }
                }
                else
                {
                    Form.Add("ModelCode", Table.ModelCode, FieldType.String);
                    Form.Add("ProgramModelId", ModelId, FieldType.Int);
                    RetVal = Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramModels", Form, "ProgramModelId");
                    if (RetVal.ResultType != ResultType.Success)
                    {
                        ModelId = -1;
                    }
                }
            }
            // The result is that of the model row's insert or update.
            return RetVal;
        }
    }

    /// <summary>
    /// 更新哈码
    /// </summary>
    public static SqlResult UpdateHash(AdvUser User, RunOption RunOption, ProgramModel model)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Form = new JsonArray())
            {
                Form.Add("ProgramModelId", model.ProgramModelId, FieldType.Int);
                // The hash is the MD5 of the model's JSON form, so any change to the serialized
                // model changes ModelHash; the form carries only the key and this hash.
                Form.Add("ModelHash",Code.Md5(model.SaveToJson().ToString()), FieldType.String);
                return Application.Query.ProUpdate(User, RunOption, SqlOption, "ProgramModels", Form, "ProgramModelId");
            }
        }
    }

    /// <summary>
    /// 执行模型
    /// </summary>
    public static SqlResult Run(AdvUser User, RunOption RunOption, AdvQueryBase Query, ProgramModel Model)
    {
        // View, StoreProcedure, Function and Triger run the stored script; Schema goes to
        // RunSchema; Table and any other type go to RunTable.
        switch (Model.ModelType)
        {
            case DataModelType.Schema: return RunSchema(User, RunOption, Query, Model);
            case DataModelType.View: return RunScript(User, RunOption,Query, Model);
            case DataModelType.StoreProcedure: return RunScript(User, RunOption, Query,Model);
            case DataModelType.Function: return RunScript(User, RunOption,Query,Model);
            case DataModelType.Triger: return RunScript(User, RunOption,Query,Model);
            default: return RunTable(User, RunOption, Query,Model);
        }
    }
/// <summary>
/// 运行架构变化
/// </summary>
    public static SqlResult RunSchema(AdvUser User, RunOption RunOption, AdvQueryBase Query, ProgramModel Model)
    {
        return new SqlResult();
    }

    /// <summary>
    /// 执行
    /// </summary>
    public static SqlResult RunTable(AdvUser User, RunOption RunOption, AdvQueryBase Query, ProgramModel Model)
    {
        return new SqlResult();
    }

    public static SqlResult RunScript(AdvUser User, RunOption RunOption, AdvQueryBase Query, ProgramModel Model)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // The script is executed through the supplied Query object, not Application.Query, so
            // it runs wherever that query object points.
            return  Query.RunSQL(User, RunOption, SqlOption, Model.ModelScript);
        }
    }

    /// <summary>
    /// 载入程序模型
    /// </summary>
    public static ProgramModel Load(AdvUser User, RunOption RunOption, int ProgramModelId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Returns null when no row exists or the row is soft-deleted; unlike the paged Load,
            // no items are attached.
            using (AdvData DataModelsTabel = Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramModels where (ProgramModelId=" + ProgramModelId.ToString() + ")and(Deleted=0)"))
            {
                if (DataModelsTabel.Read())
                {
                    return new ProgramModel(DataModelsTabel.RowToDetail());
                }
                    
            }
        }
        return null;
    }

    public static AdvData Loads(AdvUser User, RunOption RunOption, int ProgramId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            // Same filter as GetTables; the caller owns and disposes the returned reader.
            return Application.Query.ExecSQL(User, RunOption, SqlOption, "Select * from ProgramModels where (ProgramId=" + ProgramId.ToString() + ")and(Deleted=0)");
        }
    }

    public static SqlResult Delete(AdvUser User, RunOption RunOption, string ProgramModelItemId)
    {
        using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
        {
            using (JsonList Form = new JsonArray())
            {
                // The key is the ProgramModelItems id, passed through as text with FieldType.None,
                // and logging is switched off on the option before the delete.
                Form.Add("ProgramModelItemId", ProgramModelItemId, FieldType.None);
                SqlOption.LogSave = false;
                return Application.Query.ProDelete(User,RunOption, SqlOption, "ProgramModelItems", Form, "ProgramModelItemId");
            }
        }
    }
}

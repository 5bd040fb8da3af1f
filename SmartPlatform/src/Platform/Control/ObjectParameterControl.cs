/*
 * Saves, looks up and deletes rows of the ObjectParameters table that belong to one object.
 * SaveObjectParameters walks a list and either maps each parameter onto an existing non-deleted
 * row with the same name through GetByName, or forces a new row with a fresh GUID code, then hands
 * each parameter to SaveObjectParameter. SaveObjectParameter validates the name, checks the code
 * through GuidCode, and rejects a name that another non-deleted parameter of the same object
 * already uses before it updates or inserts. Deletion works on one id taken from a DetailList, or
 * on all rows of an object.
 */
using System;
using System.Data;
using System.Linq;
using System.Security;

/******************************************************************
**    リリース管理情報
+-----------------------------------------------------------------+
| バージョン | 年月日   | 担　当  |                 変更内容        |
|------------|----------|---------|---------------------------------|
+-----------------------------------------------------------------+
|  1.00      | 20150615 | = = =   | = = = = = = = = = = = = = = = = |
+-----------------------------------------------------------------+
******************************************************************/

    /// <summary>
    /// オブジェクトパラメータコントロールクラス
    /// </summary>
    public static class ObjectParameterControl
    {
        public static SqlResult SaveObjectParameters(AdvUser User, RunOption RunOption, AdvObjectParameters ObjectParameters, int ObjectId, Boolean Replace)
        {
            SqlResult result = new SqlResult();
            foreach (AdvObjectParameter parameter in ObjectParameters)
            {
                if (Replace)
                {
                    // Replace mode matches by parameter name, not by code. The id is 0 when no
                    // non-deleted row with that name exists, so the parameter is inserted. The
                    // lookup message is discarded.
                    parameter.ObjectParameterId = GetByName(User, RunOption, ObjectId, parameter.ParameterName, out ActionMessage message);
                }
                else
                {
                    parameter.ObjectParameterId = 0;
                    // Without replace, each parameter becomes a new row under a new GUID code.
                    parameter.ParameterCode = Code.GetGuid();
                }
                parameter.ObjectId = ObjectId;
                // A save that does not succeed is kept as the result; the other parameters are
                // still saved.
                SqlResult saveResult = SaveObjectParameter(User, RunOption, parameter);
                // Only the last failing save is reported; earlier failures are overwritten.
                if (saveResult.ResultType != ResultType.Success)
                {
                    result = saveResult;
                }
            }
            return result;
        }

        /// <summary>
        /// オブジェクトパラメータの保存
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="ObjectParameter"></param>
        /// <returns></returns>
        public static SqlResult SaveObjectParameter(AdvUser User, RunOption RunOption, AdvObjectParameter ObjectParameter)
        {
            SqlResult result = new SqlResult();
            // The checks run in order: empty name gives NotValid, a name Code.CheckName rejects
            // gives Error, and a reserved name gives Error. Each one returns before any database
            // call.
            if (String.IsNullOrEmpty(ObjectParameter.ParameterName))
            {
                result.ResultType = ResultType.NotValid;
                result.ResultMessage = User.Message(Messages.ErrorNameIsEmpty);
                return result;
            }
            if (!Code.CheckName(ObjectParameter.ParameterName))
            {
                result.ResultType = ResultType.Error;
                result.ResultMessage = User.Message(Messages.ErrorNameIsNotValid);
                return result;
            }
            // The name is lowercased before the lookup, so "OrderBy" becomes "orderby", is found
            // in ObjectBaseParameter, and is refused.
            if (Array.IndexOf<String>(ObjectBaseParameter, ObjectParameter.ParameterName.ToLower()) >= 0)
            {
                result.ResultType = ResultType.Error;
                result.ResultMessage = User.Message(Messages.ErrorObjectIsBase);
                return result;
            }
            using (SqlOption sqlOption = new SqlOption())
            {
                // This code check runs before a blank ParameterCode is replaced with a GUID
                // further down.
                using (GuidCode code = new GuidCode("ObjectParameters", ObjectParameter.ParameterCode))
                {
                    if (!code.CheckExist(User, RunOption, "ObjectParameterId", ObjectParameter.ObjectParameterId, "ParameterCode", out ActionMessage msg))
                    {
                        result.ResultType = msg.ResultType;
                        result.ResultMessage = User.Message(msg.Message);
                        return result;
                    }
                }
                // The row being saved is excluded by id, so re-saving a parameter under its own
                // name passes. For example, if object 5 has "size" at id 12, saving id 12 as
                // "size" finds nothing, while saving a new parameter (id 0) as "size" finds row 12
                // and returns Exist.
                using (AdvData data = User.Business(RunOption).Query().ExecSQL(User, RunOption, sqlOption, "Select ObjectParameterId from ObjectParameters where (ObjectParameterId!=" + ObjectParameter.ObjectParameterId.ToString() + ")" +
                        "and(ObjectId=" + ObjectParameter.ObjectId.ToString() + ")" +
                        "and(ParameterName=" + Code.Quote(ObjectParameter.ParameterName) + ")" +
                        "and(Deleted=0)"))
                {
                    if (!data.Empty())
                    {
                        result.ResultType = ResultType.Exist;
                        result.ResultMessage = User.Message(Messages.ErrorExistData);
                        return result;
                    }
                }
                using (DetailList detail = new DetailList())
                {
                    // A blank code gets a fresh GUID, which is written back to the parameter
                    // object.
                    if (String.IsNullOrEmpty(ObjectParameter.ParameterCode))
                    {
                        ObjectParameter.ParameterCode = Code.GetGuid();
                    }
                    detail.Add("ObjectId", ObjectParameter.ObjectId, FieldType.Integer);
                    detail.Add("ParameterCode", ObjectParameter.ParameterCode);
                    // Name and value are stored trimmed; the checks above ran on the name as
                    // given.
                    detail.Add("ParameterName", ObjectParameter.ParameterName.Trim());
                    detail.Add("ParameterValue", ObjectParameter.ParameterValue.Trim());
                    detail.Add("ParameterType", (int)ObjectParameter.ParameterType, FieldType.Integer);
                    detail.Add("Deleted", "false", FieldType.Boolean);

                    // Only a positive id leads to an update. After an insert, the new id is not
                    // copied back to the parameter object.
                    if (ObjectParameter.ObjectParameterId > 0)
                    {
                        detail.Add("ObjectParameterId", ObjectParameter.ObjectParameterId, FieldType.AutoInc);
                        result = User.Business(RunOption).Query().ProUpdate(User, RunOption, sqlOption, "ObjectParameters", detail, "ObjectParameterId");
                    }
                    else
                    {
                        result = User.Business(RunOption).Query().ProInsert(User, RunOption, sqlOption, "ObjectParameters", detail, "ObjectParameterId");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// オブジェクトパラメータの削除
        /// </summary>
        /// <param name="User"></param>
        /// <param name="RunOption"></param>
        /// <param name="BaseDetail"></param>
        /// <returns></returns>
        public static SqlResult DeleteObjectParameter(AdvUser User, RunOption RunOption, DetailList BaseDetail)
        {
            SqlResult result = new SqlResult();
            using (DetailList detail = new DetailList())
            {
                // The id must be present in BaseDetail; otherwise a NotExist result with "Not find
                // Id" is returned and no database call is made.
                if (!BaseDetail.IsNullOrEmpty("ObjectParameterId"))
                {
                    detail.Add("ObjectParameterId", BaseDetail["ObjectParameterId"].ToString(), FieldType.AutoInc);
                    using (SqlOption sqlOption = new SqlOption())
                    {
                        result = User.Business(RunOption).Query().ProDelete(User, RunOption, sqlOption, "ObjectParameters", detail, "ObjectParameterId");
                    }
                }
                else
                {
                    result = new SqlResult(ResultType.NotExist, null, "Not find Id");
                }
            }
            return result;
        }

        public static int GetByName(AdvUser User, RunOption RunOption, int ObjectId, String ParameterName, out ActionMessage Message)
        {
            // A business context and a non-empty name are required; otherwise 0 is returned with
            // an error message about the missing business.
            if (User.Business(RunOption) != null && !String.IsNullOrEmpty(ParameterName))
            {
                using (AdvSql sql = new AdvSql("ObjectParameters"))
                {
                    sql.Output = "ObjectParameterId";
                    sql.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                    sql.Append("ParameterName", ParameterName, FieldType.nvarchar);
                    // Only rows not marked deleted match, so a soft-deleted parameter with this
                    // name gives no id.
                    sql.Append("Deleted", false, FieldType.Boolean);
                    SqlResult result = User.Business(RunOption).Query().ExecSQLScaler(User, RunOption, sql.SqlOption, sql.Create(), "ObjectParameterId");
                    if (result.ResultType == ResultType.Success)
                    {
                        Message = new ActionMessage(ResultType.Success);
                        int id = 0;
                        // A scalar that does not parse as an integer gives 0 with a Success
                        // message, which callers read as "no match".
                        if (int.TryParse(result.ToString(), out id))
                            return id;
                        return 0;
                    }
                    // A failed query also returns 0, with the query's type and messages passed on
                    // through Message.
                    Message = new ActionMessage(result.ResultType, result.Message, result.ResultMessage);
                    return 0;
                }
            }
            else
            {
                Message = new ActionMessage(ResultType.Error, Messages.ErrorFindBusiness, "");
                return 0;
            }
        }

        public static SqlResult DeleteObjectParameters(AdvUser User, RunOption RunOption, int ObjectId)
        {
            using (AdvSql db = new AdvSql("ObjectParameters"))
            {
                // No Deleted condition is added, so every parameter row of the object is removed.
                db.Append("ObjectId", ObjectId, FieldType.Integer, "=");
                return User.Business(RunOption).Query().RunSQL(User, RunOption, db.SqlOption, db.CreateDelete());
            }
        }

        /// <summary>
        /// These names are reserved and cannot be used as parameter names. They are compared
        /// against the lowercased name, so entries must themselves be lowercase to match.
        /// </summary>
        private static string[] ObjectBaseParameter = new string[] { "orderby" };
    }

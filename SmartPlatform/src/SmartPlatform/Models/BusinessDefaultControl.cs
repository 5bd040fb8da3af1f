/*
 * Stores the per-language default settings of a business in BusinessDefaults. Save looks up the
 * business and language pair with Get and updates the found row, or inserts when Get returns null,
 * so one row per pair is kept. Get and Load return the first matching non-deleted row or null.
 * Loads collects every non-deleted row of a business, keyed by language.
 */
using System;
using System.IO;

namespace SmartPlatform.Models
{
    public static class BusinessDefaultControl
    {
        #region public Save
        public static SqlResult Save(AdvUser User,RunOption RunOption, int BusinessId, int LanguageId,BusinessDefault Default)
        {
            using (DetailList Details=new DetailList())
            {
                // An empty DefaultCode is replaced by a generated one on the passed object before
                // its columns are collected.
                if(string.IsNullOrEmpty(Default.DefaultCode))
                {
                    Default.DefaultCode=Code.GetGuid(0,"");
                }

                Details.Add("BusinessId", BusinessId, FieldType.Integer);
                Details.Add("LanguageId", LanguageId, FieldType.Integer);
                // Default.Active is stored in the LanguageActive column.
                Details.Add("LanguageActive", Default.Active, FieldType.Boolean);
                Details.Add("DefaultCode", Default.DefaultCode, FieldType.nvarchar);
                Details.Add("DefaultName", Default.Name, FieldType.nvarchar);
                Details.Add("DefaultTitle", Default.Title, FieldType.nvarchar);
                Details.Add("DefaultProgram",Default.DefaultProgram,FieldType.nvarchar);
                Details.Add("DefaultPage",Default.DefaultPage,FieldType.nvarchar);
                Details.Add("DefaultDescription", Default.Description, FieldType.nvarchar);
                Details.Add("DefaultKeywords", Default.Keywords, FieldType.nvarchar);
                Details.Add("DefaultRobots", Default.Robots, FieldType.nvarchar);
                Details.Add("DefaultGenerator", Default.Generator, FieldType.nvarchar);
                Details.Add("DefaultStatistics", Default.Statistics, FieldType.nvarchar);
                Details.Add("DefaultThemes", Default.DefaultThemes, FieldType.nvarchar);
                Details.Add("DefaultEditor", Default.Editor, FieldType.nvarchar);
                Details.Add("DefaultAccess",Default.Access,FieldType.nvarchar);

                // Each of these tag and compatibility flags is stored as a Boolean column of the
                // same name.
                Details.Add("IsViewPortTag", Default.IsViewPortTag, FieldType.Boolean);
                Details.Add("IsCompatibleEdge", Default.IsCompatibleEdge, FieldType.Boolean);
                Details.Add("IsBaseTag", Default.IsBaseTag, FieldType.Boolean);
                Details.Add("IsCanonicalTag", Default.IsCanonicalTag, FieldType.Boolean);
                Details.Add("IsShortLinkTag", Default.IsShortLinkTag, FieldType.Boolean);
                Details.Add("IsKeywordTag", Default.IsKeywordTag, FieldType.Boolean);
                Details.Add("IsLanguageTag", Default.IsLanguageTag, FieldType.Boolean);
                Details.Add("IsRssTag", Default.IsRssTag, FieldType.Boolean);
                Details.Add("IsCompatibleHTML5", Default.IsCompatibleHTML5, FieldType.Boolean);
                Details.Add("IsSearchTag",Default.IsSearchTag, FieldType.Boolean);
                Details.Add("IsOpenGraphTag",Default.IsOpenGraphTag,FieldType.Boolean);
                Details.Add("IsTwitterTag",Default.IsTwitterTag,FieldType.Boolean);
                // Deleted is written as false on every save, including updates of an existing row.
                Details.Add("Deleted", false);

                using (SqlOption SqlOption = new SqlOption())
                {
                    // The existing row is found only by the BusinessId and LanguageId arguments;
                    // any key carried in Default is not consulted. Get reads through
                    // Application.Query, while the write goes through the user's business query.
                    BusinessDefault Temp= Get(User,RunOption, BusinessId, LanguageId);
                    if (Temp != null)
                    {
                        // Sending the key of the found row makes ProUpdate target that row rather
                        // than add a second one for the same language.
                        Details.Add("BusinessDefaultId", Temp.BusinessDefaultId, FieldType.AutoInc);
                        return User.Business(RunOption).Query().ProUpdate(User, RunOption, SqlOption, "BusinessDefaults", Details, "BusinessDefaultId");
                    }
                    else return User.Business(RunOption).Query().ProInsert(User, RunOption, SqlOption, "BusinessDefaults", Details, "BusinessDefaultId");
                }
            }
        }
        #endregion

        #region public Get
        public static BusinessDefault Get(AdvUser User,RunOption RunOption, int BusinessId, int LanguageId)
        {
            // Builds a filtered select on BusinessDefaults; the query object and its data reader
            // are disposed before the method returns.
            using (AdvSql Query = new AdvSql("BusinessDefaults"))
            {
                // Only the first match is read, so if several non-deleted rows share the pair just
                // one is returned.
                Query.Output = "top 1 *";
                Query.Append("BusinessId", BusinessId, FieldType.Integer, "=");
                Query.Append("LanguageId",LanguageId,FieldType.Integer, "=");
                Query.Append("Deleted",false, FieldType.Boolean);                
                using (AdvData AdvData = Application.Query.ExecSQL(User, RunOption, Query.SqlOption, Query.Create()))
                {
                    // No row gives null, which Save treats as a new default.
                    if(AdvData.Read())
                    {
                        return new BusinessDefault(AdvData.RowToDetail());
                    }
                    else return null;
                }                
            }
        }
        #endregion

        #region public Load
        /// <summary>
        /// Matches on both the business and the row key, so a key belonging to another business
        /// yields null.
        /// </summary>
        public static BusinessDefault Load(AdvUser User,RunOption RunOption,int BusinessId,int BusinessDefaultId)
        {
            using (AdvSql Query = new AdvSql("BusinessDefaults"))
            {
                Query.Output = "top 1 *";
                Query.Append("BusinessId", BusinessId, FieldType.Integer, "=");
                Query.Append("BusinessDefaultId", BusinessDefaultId, FieldType.Integer, "=");
                Query.Append("Deleted", false, FieldType.Boolean);
                using (AdvData AdvData = Application.Query.ExecSQL(User,RunOption,Query.SqlOption,Query.Create()))
                {
                    if(AdvData.Read())
                    {
                        return new BusinessDefault(AdvData.RowToDetail());                        
                    }
                    else return null;
                }
            }
        }
        #endregion

        #region public Loads
        public static BusinessDefaults Loads(AdvUser User,RunOption RunOption,int BusinessId)
        {
            using (AdvSql Query = new AdvSql("BusinessDefaults"))
            {
                // All columns of every non-deleted row for the business are read.
                Query.Output = "*";
                Query.Append("BusinessId", BusinessId, FieldType.Integer, "=");
                Query.Append("Deleted", false, FieldType.Boolean);

                using (AdvData AdvData = Application.Query.ExecSQL(User,RunOption,Query.SqlOption,Query.Create()))
                {
                    // With no rows the collection is returned empty rather than null.
                    BusinessDefaults Result = new BusinessDefaults();
                    while(AdvData.Read())
                    {
                        BusinessDefault Temp=new BusinessDefault(AdvData.RowToDetail());
                        // Each row is keyed by the Language value of the built BusinessDefault.
                        Result.Add(Temp.Language, Temp);                        
                    }
                    return Result;
                }
            }
        }
        #endregion

    }
}

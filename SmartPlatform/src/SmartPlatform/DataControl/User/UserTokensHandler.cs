/*
 * Stores and reads users' authenticator tokens in the UserTokens table, switching a token off by
 * setting Deleted instead of removing its row. Save first asks IsExistProvider for the user's
 * active GoogleAuthenticator row. It then updates that row, inserts a new one, or marks it
 * deleted, according to SetTwoFactorStatus. GetUserToken returns the signed-in user's active
 * token. User ids and token ids reach the SQL text through SqlValue.
 */
using System;
using Microsoft.Data.SqlClient;


using TwoFactorAuthNet;

using UserTokens = SmartPlatform.User.TwoFactor.UserTokens;
using System.Security.Claims;

namespace SmartPlatform.DataControl.User
{
    public class UserTokensHandler
    {
        /// <summary>
        /// Shared TwoFactorAuthNet instance; the constructor argument is the issuer label that
        /// authenticator apps show next to the account.
        /// </summary>
        public static TwoFactorAuth TwoFactorManager = new TwoFactorAuth("SmartPortal");

        /// <summary>
        /// Returns the token row for one user and token id with no Deleted filter, so deleted
        /// tokens come back too, together with their Deleted flag.
        /// </summary>
        public static AdvData Load(AdvUser user, RunOption runOption,string  userTokenId,string userId)
         {
             using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
             {
                 return user.Business(runOption).Query().ExecSQL(user, runOption, SqlPalOption, "Select TokenProvider,TokenValue,SaveDate,Deleted from UserTokens where (UserId=" + SqlValue(userId) + ")and(UserTokenId =" + SqlValue(userTokenId) + ")");
             }
         }


         /// <summary>
         /// Returns the UserTokenId of the user's first active GoogleAuthenticator row, or -1 as
         /// the not-found marker that Save tests for; int.Parse throws if the id text is not an
         /// integer.
         /// </summary>
         public static int IsExistProvider(AdvUser User, RunOption RunOption, Parameters BaseDetail)
         {
             string TokenProvider = SecurityThirdPartyType.GoogleAuthenticator.ToString(); ;
             string UId = BaseDetail["UserId"].ToString();
             using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
             {
                 using (AdvData AData = Application.Query.ExecSQL(User, RunOption, SqlPalOption, "select top 1 * from UserTokens where (UserId=" + SqlValue(UId) + ")and(TokenProvider=" + Code.Quote(TokenProvider, "'") + ")and(Deleted=0)"))
                 {
                     if (AData.Read())
                     {
                         return int.Parse(AData["UserTokenId"].ToString());
                     }
                     else
                     {
                         return -1;
                     }
                 }
             }
         }


         public static SqlResult Save(AdvUser User, RunOption RunOption, Parameters BaseDetail)
         {
             using (JsonList Params = new JsonObject())
             {
                 // Looked up before the branch because both paths need it. Enabling uses it to
                 // choose update or insert, and disabling needs the row to mark. Only rows with
                 // Deleted=0 are found, so enabling again after a disable inserts a fresh row
                 // rather than reviving the old one.
                 int UTID = IsExistProvider(User, RunOption, BaseDetail);
                 // Convert.ToBoolean accepts "True" or "False" in any case; any other text throws
                 // FormatException before anything is written.
                 if (System.Convert.ToBoolean(BaseDetail["SetTwoFactorStatus"].ToString()))
                 {
                     Params.Add("UserId", BaseDetail["UserId"].ToString(), FieldType.NTL);
                     Params.Add("TokenProvider", SecurityThirdPartyType.GoogleAuthenticator.ToString(), FieldType.NVR);
                     Params.Add("TokenValue", BaseDetail["Token"].ToString(), FieldType.NVR);
                     Params.Add("Deleted", false, FieldType.BLN);

                     using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
                     {
                         if (UTID != -1)
                         {
                             Params.Add("UserTokenId", UTID, FieldType.NTL);
                             return Application.Query.ProUpdate(User, RunOption, SqlPalOption, "UserTokens", Params, "UserTokenId");
                         }
                         else
                             return Application.Query.ProInsert(User, RunOption, SqlPalOption, "UserTokens", Params, "UserTokenId");
                     }
                 }
                 else
                 {
                     // Disabling puts only Deleted and the row id in the field list; without an
                     // active row there is nothing to mark, so an error result is returned.
                     Params.Add("Deleted", true, FieldType.BLN);
                     using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
                     {
                         if (UTID != -1)
                         {
                             Params.Add("UserTokenId", UTID, FieldType.NTL);
                             return Application.Query.ProUpdate(User, RunOption, SqlPalOption, "UserTokens", Params, "UserTokenId");
                         }
                         else
                             return new SqlResult(ResultType.Error, "Couldn't find token");
                     }
                 }
             }
         }



         /// <summary>
         /// Reads the first active token of any provider for the current user, taken from
         /// User.UserId rather than from BaseDetail, or returns null when there is none.
         /// </summary>
         public static UserTokens GetUserToken(AdvUser User, RunOption RunOption, JsonList BaseDetail)
         {
             using (SqlOption SqlPalOption = new SqlOption(SqlSource.Platform))
             {
                 using (AdvData AData = Application.Query.ExecSQL(User, RunOption, SqlPalOption, "select TokenProvider,TokenValue from UserTokens where (UserId=" + User.UserId.ToString() + ")and(Deleted=0)"))
                 {
                     if (AData.Read())
                     {
                         // A null provider falls back to GoogleAuthenticator; text that names no
                         // SecurityThirdPartyType member makes Enum.Parse throw ArgumentException.
                         SecurityThirdPartyType ThirdParty = (SecurityThirdPartyType)Enum.Parse(typeof(SecurityThirdPartyType), AData["TokenProvider"]?.ToString() ?? "GoogleAuthenticator");
                         return new UserTokens
                         {
                             TokenProvider = ThirdParty,
                             TokenValue = AData["TokenValue"]?.ToString()
                         };
                     }
                     else
                         return null;
                 }
             }
         }


         /// <summary>
         /// Plain int addition; in the default unchecked context int.MaxValue + 1 wraps to
         /// int.MinValue.
         /// </summary>
         public static int GetTheNumber(int a, int b)
         {
             return (a + b);
         }

         /// <summary>
         /// Doubles single quotes inside an N'' literal, e.g. "7" gives N'7', and null gives N''.
         /// </summary>
         private static string SqlValue(string Value)
         {
             return "N'" + (Value ?? "").Replace("'", "''") + "'";
         }
    }
}

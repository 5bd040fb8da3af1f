/*
 * Copies a user's saved name/value settings for one object from UserData into that object's
 * UserSetting collection.
 */
using System;
using System.Linq;

namespace SmartPlatform
{
    static public class UserDataHandler
    {
        static public bool LoadUserData(AdvUser User, RunOption RunOption, AdvObject Object)
        {
            // A user without a positive id gets false, and no query is run.
            if (User.UserId <= 0)
                return false;

            using (SqlOption SqlOption = new SqlOption(SqlSource.Platform))
            {
                AdvData AdvData = Application.Query.ExecSQL(User, RunOption, SqlOption, $"Select DataName,DataValue from UserData where (UserId={User.UserId.ToString()})and(ObjectId={Object.ObjectId.ToString()})and(Deleted=0)");
                try
                {
                    while (AdvData.Read())
                    {
                        Object.UserSetting.Add(AdvData["DataName"].ToString(), AdvData["DataValue"].ToString());
                    }
                    // True once every row is read, even when no row matched.
                    return true;
                }
                finally
                {
                    AdvData?.Dispose();
                }
            }
        }


    }
}

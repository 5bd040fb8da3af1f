/*
 * Registers a data-list provider under the name "BusinessObject". The provider ignores its paging,
 * row and detail arguments and returns BusinessObjectHandler.Loads for the user's BusinessId.
 */
using System.Data;
using System.Web;
using System.Xml.Serialization;

internal static class DataListBusiness
{
    public static void Initial()
    {
        DataList.Add("BusinessObject", SettingToDataList);
    }

    static AdvData SettingToDataList(AdvUser User, RunOption RunOption, SqlPaging SqlPaging, AdvDataRow DataRow, JsonList BaseDetail)
    {
        return BusinessObjectHandler.Loads(User, RunOption, User.BusinessId);
    }
}

/*
 * Keeps one BusinessAuthorization per provider name and turns them into rows of sign-in links. Add
 * keys each authorization by its provider name and attaches the provider implementation found
 * under that name. ToData makes sure the session holds an OAuthState value, then emits one row per
 * provider, sorted by name, whose RequestURL carries that state so
 * BusinessAuthorization.GetUserInfo can check it when the provider sends the user back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;

/// <summary>
/// 業者認證集合
/// </summary>
public class BusinessAuthorizations : Disposable
{
    /// <summary>
    /// 認證集合
    /// </summary>
    private DisposableDictionary<string, BusinessAuthorization> Items = new DisposableDictionary<string, BusinessAuthorization>();

    /// <summary>
    /// 索引值
    /// </summary>
    /// <param name="ProviderName">認證提供者名稱</param>
    /// <returns>對應的業者認證或 null</returns>
    public BusinessAuthorization this[string ProviderName]
    {
        get
        {
            // An unknown provider name gives null instead of an exception.
            if (Items.ContainsKey(ProviderName))
            {
                return Items[ProviderName];
            }
            return null;
        }
    }

    /// <summary>
    /// 新增
    /// </summary>
    /// <param name="Authorization">業者認證</param>
    public void Add(BusinessAuthorization Authorization)
    {
        // Authorizations with no provider name, or with a name already present, are ignored, so
        // the first one added for a name is the one kept.
        if (!string.IsNullOrEmpty(Authorization.AuthorizationProvider) && !Items.ContainsKey(Authorization.AuthorizationProvider))
        {
            Items.Add(Authorization.AuthorizationProvider, Authorization);
            // The provider implementation is attached only when the entry is accepted; an ignored
            // duplicate keeps whatever Provider it already had.
            Authorization.Provider = Authorizations.Get(Authorization.AuthorizationProvider);
        }
    }

    public AdvData ToData(AdvUser User, RunOption RunOption)
    {
        AdvData advData = new AdvData();
        try
        {
            // Each link carries the state of this session (a random value kept in the session),
            // which BusinessAuthorization.GetUserInfo asks back with the provider's code.
            string State = RunOption.Page.Context.Session.GetString("OAuthState");
            // The state is created once per session and reused, so every link shown within one
            // session carries the same value.
            if (string.IsNullOrEmpty(State))
            {
                // 16 random bytes become 32 hex characters.
                State = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16));
                RunOption.Page.Context.Session.SetString("OAuthState", State);
            }
            // Sorting by provider name makes the rows come out in the same order on every call.
            foreach (BusinessAuthorization query in Items.Values.ToList().OrderBy(i => i.AuthorizationProvider).ToList())
            {
                AdvDataRow advDataRow = new AdvDataRow();
                advDataRow.Add("Provider", query.AuthorizationProvider);
                // The state is appended with "&", so it joins a query string the request URL is
                // expected to have already.
                advDataRow.Add("RequestURL", query.GetRequestURL() + "&state=" + State);
                // Without a provider implementation, the row has no Icon column.
                if (query.Provider != null)
                {
                    advDataRow.Add("Icon", User.GetIcon(RunOption, query.Provider.Icon));
                }
                advData.Table.Add(advDataRow);
            }
            advData.SqlResult.ResultType = ResultType.OK;
        }
        catch (Exception ex)
        {
            Application.Savelog(User, RunOption, LogType.ERROR, ResultType.False, "", Application.Message(Messages.ErrorConvertData), ex.Message);
            advData.SqlResult = new SqlResult(ResultType.Alert, -1, ex.Message);
        }
        return advData;
    }

    public IEnumerator<BusinessAuthorization> GetEnumerator()
    {
        if (Items != null)
        {
            return Items.Values.GetEnumerator();
        }
        return Enumerable.Empty<BusinessAuthorization>().GetEnumerator();
    }
}

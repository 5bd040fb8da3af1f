/*
 * Holds token status as public fields: a support end date, an expiry date, and flags for public
 * key presence and validity, token presence, expiry and support. It has no behaviour.
 */
using System;

public class BusinessToken : Disposable
{
    #region Span Fields"

    public DateTime EndSupportDate;
    public DateTime ExpireDate;
    public bool HasPublicKey;
    public bool isValidPublicKey;
    public bool HasToken;
    public bool IsExipred;
    public bool HasSupport;

    #endregion Span Fields"

}

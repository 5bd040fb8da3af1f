/*
 * Checks a signed business token against the RSA public key from platform settings and turns its
 * claims into a BusinessToken. ValidateToken converts the key through ConvertStringPemToRsa,
 * verifies the signature with the JWT handler, then checks the guid and date claims. Each failure
 * returns null with a FailedValidation message naming the reason. Expiry and end of support are
 * reported as flags on the result rather than causing rejection.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Security.Claims;
using Microsoft.IdentityModel.Tokens;
using SmartFramework;
using System.IdentityModel.Tokens.Jwt;
using System.IO;

public static class BusinessTokenHandler
{
    public static BusinessToken ValidateToken(string BusinessCode, string token, out ActionMessage Message)
    {
        if (string.IsNullOrEmpty(token.Trim()))
        {
            Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData, "Tokeyn is Empty");
            return null;
        }
        string PublicKey = Application.GetSetting(PlatformSettingBase.PublicKey).Trim() ?? "";
        if (string.IsNullOrEmpty(PublicKey))
        {
            Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData, "PublicKey is Empty");
            return null;
        }
        RSA RsaPublicKey = ConvertStringPemToRsa(PublicKey);
        if (RsaPublicKey == null)
        {
            Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData, "Public Cannot Convert");
            return null;
        }
        var securityKey = new RsaSecurityKey(RsaPublicKey);

        var tokenHandler = new JwtSecurityTokenHandler();

        // Of the issuer, audience and signing key, only the key is checked. ClockSkew of zero
        // means the handler's default lifetime check allows no tolerance.
        var ValidationParameters = new TokenValidationParameters
        {
            ValidateIssuerSigningKey = true,
            IssuerSigningKey = securityKey,
            ValidateIssuer = false,
            ValidateAudience = false,
            ClockSkew = TimeSpan.Zero
        };
        try
        {
            var principal = tokenHandler.ValidateToken(token.Trim(), ValidationParameters, out var securityToken);

            // استخراج claims
            var guid = principal.FindFirst("guid")?.Value;
            var endSupport = principal.FindFirst("endSupportDate")?.Value;
            var expire = principal.FindFirst("expireDate")?.Value;
            var CreateToken = principal.FindFirst("createdDate")?.Value;

            // The guid claim must equal BusinessCode exactly, case included, so a token issued for
            // another business is refused.
            if (string.IsNullOrEmpty(guid) || !BusinessCode.Equals(guid))
            {
                Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData, "Public Cannot Convert");
                return null;
            }

            if (endSupport == null || expire == null)
            {
                Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData, "Support Date or Expire is null");
                return null;
            }
            if (string.IsNullOrEmpty(CreateToken))
            {
                Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData, "Create Date is null");
                return null;
            }
            // A createdDate later than now rejects the token. The claim is parsed with
            // DateTime.Parse under the current culture and converted to UTC, and a value it cannot
            // parse throws into the catch below.
            if (DateTime.Parse(CreateToken).ToUniversalTime() > DateTime.UtcNow)
            {
                Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData, "Create Date is not Validate");
                return null;
            }
            var BusinessToken = new BusinessToken
            {
                EndSupportDate = DateTime.Parse(endSupport).ToUniversalTime(),
                ExpireDate = DateTime.Parse(expire).ToUniversalTime(),
                HasPublicKey = true,
                isValidPublicKey = true,
                HasToken = true,

            };
            // An expired token still returns success. IsExipred turns true once now passes
            // expireDate, and HasSupport stays true only until endSupportDate.
            BusinessToken.IsExipred = DateTime.UtcNow > DateTime.Parse(expire).ToUniversalTime();
            BusinessToken.HasSupport = DateTime.UtcNow < DateTime.Parse(endSupport).ToUniversalTime();
            Message = new ActionMessage(ResultType.SuccessOperation, Messages.Success);
            return BusinessToken;
        }
        catch (Exception e)
        {
            Message = new ActionMessage(ResultType.FailedValidation, Messages.ErrorEmptyData, e.Message);
            return null;
        }
    }

    /// <summary>
    /// Accepts PEM text with BEGIN/END PUBLIC KEY lines, or bare base64. It strips those lines and
    /// line breaks, then imports the bytes as a SubjectPublicKeyInfo structure. Any decoding or
    /// import error returns null, which ValidateToken reports as a conversion failure.
    /// </summary>
    private static RSA ConvertStringPemToRsa(string pem)
    {
        try
        {
            string publicKey;
            if (pem.Contains("BEGIN"))
            {
                publicKey = pem.Replace("-----BEGIN PUBLIC KEY-----", "").Replace("-----END PUBLIC KEY-----", "")
                    .Replace("\n", "").Replace("\r", "");
            }
            else
            {
                publicKey = pem;
            }
            var bytes = Convert.FromBase64String(publicKey);

            var rsa = RSA.Create();
            rsa.ImportSubjectPublicKeyInfo(bytes, out _);

            return rsa;
        }
        catch (Exception)
        {
            return null;
        }
    }
}

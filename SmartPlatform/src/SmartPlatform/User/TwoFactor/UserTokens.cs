namespace SmartPlatform.User.TwoFactor
{
    /// <summary>
    /// One two-factor token row of a user (UserTokens table): the provider and its secret value,
    /// as read by UserTokensHandler.GetUserToken.
    /// </summary>
    public class UserTokens
    {
        public SecurityThirdPartyType TokenProvider { get; set; }
        public string TokenValue { get; set; }
    }
}

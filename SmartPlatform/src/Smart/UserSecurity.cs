namespace Smart;

/// <summary>
/// Sign-in security that a start or program default asks for. None (0) asks for nothing beyond
/// being signed in; Base, Normal and High are the choices the start and default pages offer.
/// </summary>
public enum UserSecurity
{
    None,
    Base,
    Normal,
    High
}

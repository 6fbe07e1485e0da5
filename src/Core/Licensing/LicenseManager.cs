namespace PrivacyApp.Core.Licensing;

/// <summary>
/// Holds the Pro state, which only the licence server's answer can set.
/// </summary>
public static class LicenseManager
{
    public static bool IsPro { get; private set; }

    public static bool Activate(string key, string email)
    {
        IsPro = LicenseServer.Verify(key, email);
        return IsPro;
    }
}

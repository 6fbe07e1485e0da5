/*
 * Stand-in for the licence server, which can't be had here. It refuses every key, so no key
 * unlocks Pro.
 */
namespace PrivacyApp.Core.Licensing;

public static class LicenseServer
{
    public static bool Verify(string key, string email) => false;
}

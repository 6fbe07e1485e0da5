namespace PrivacyApp.Core.Licensing;

/// <summary>
/// Answers whether a Pro feature may run; every feature that the program gates is a Pro feature.
/// </summary>
public static class FeatureGate
{
    public static bool IsPro => LicenseManager.IsPro;

    public static bool Allow(string feature) => IsPro;
}

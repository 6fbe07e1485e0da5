/*
 * Confirms a refused key leaves IsPro false, and so FeatureGate.Allow denies any feature name.
 */
using PrivacyApp.Core.Licensing;
using Xunit;

namespace PrivacyApp.Tests;

public class LicensingTests
{
    [Fact]
    public void TheTestKeyDoesNotUnlockPro()
    {
        Assert.False(LicenseManager.Activate("TEST-1234-ABCD-5678", "user@example.com"));
        Assert.False(LicenseManager.IsPro);
        Assert.False(FeatureGate.Allow("Clipboard"));
    }
}

/*
 * Checks which query parameters Clean drops, that cleaning twice changes nothing, and that an
 * unchanged link comes back as the same instance.
 */
using PrivacyApp.Core.UrlCleaner;
using Xunit;

namespace PrivacyApp.Tests;

public class UrlCleanerTests
{
    [Fact]
    public void DropsTrackingParametersAndKeepsTheRest()
    {
        string cleaned = UrlCleaner.Clean(
            "https://shop.example.com/item?UTM_Source=news&id=42&fbclid=abc&color=red#reviews");

        Assert.Equal("https://shop.example.com/item?id=42&color=red#reviews", cleaned);
        Assert.Equal(cleaned, UrlCleaner.Clean(cleaned));
        Assert.Equal("https://example.com/a#top", UrlCleaner.Clean("https://example.com/a?gclid=1&utm_medium=x#top"));
    }

    [Fact]
    public void ReturnsALinkWithNothingToDropAsItWas()
    {
        // utm_source appears only as a value here; IsTracking tests just the part before '=', so
        // nothing is dropped.
        const string url = "https://example.com/search?q=utm_source&page=2";

        Assert.Same(url, UrlCleaner.Clean(url));
    }
}

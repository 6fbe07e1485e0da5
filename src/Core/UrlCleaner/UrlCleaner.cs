using System;
using System.Linq;

namespace PrivacyApp.Core.UrlCleaner;

/// <summary>
/// Drops tracking parameters from a link's query, keeping everything else as it was.
/// </summary>
public static class UrlCleaner
{
    private static readonly string[] TrackingParameters =
    {
        "fbclid", "gclid", "dclid", "msclkid", "yclid", "igshid", "mc_cid", "mc_eid", "_hsenc", "_hsmi"
    };

    /// <summary>
    /// Returns the input itself when there is nothing to drop, so cleaning twice gives the same
    /// text and the clipboard loop stops after one write.
    /// </summary>
    public static string Clean(string url)
    {
        int hash = url.IndexOf('#');
        string fragment = hash >= 0 ? url.Substring(hash) : "";
        string beforeFragment = hash >= 0 ? url.Substring(0, hash) : url;

        int question = beforeFragment.IndexOf('?');
        if (question < 0)
            return url;

        string[] parameters = beforeFragment.Substring(question + 1).Split('&');
        string[] kept = parameters.Where(p => !IsTracking(p.Split('=')[0])).ToArray();
        if (kept.Length == parameters.Length)
            return url;

        string query = kept.Length > 0 ? "?" + string.Join("&", kept) : "";
        return beforeFragment.Substring(0, question) + query + fragment;
    }

    private static bool IsTracking(string name) =>
        name.StartsWith("utm_", StringComparison.OrdinalIgnoreCase) ||
        TrackingParameters.Contains(name, StringComparer.OrdinalIgnoreCase);
}

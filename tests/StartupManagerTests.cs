/*
 * Exercises StartupManager against the real HKCU Run key: it adds two uniquely named values,
 * checks their scores and recommendations, disables one plus a missing name, and removes both in
 * finally.
 */
using Microsoft.Win32;
using PrivacyApp.Core.Utils;
using Xunit;

namespace PrivacyApp.Tests;

public class StartupManagerTests
{
    private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

    [Fact]
    public void ListsRunKeyValuesWithScoresAndDisablesOnlyTheNamedOne()
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKeyPath))
        {
            // The command path contains Spotify, one of the heavy apps, so this entry scores 8 and
            // reaches the Disable threshold of 7; the notes entry matches none and scores 5.
            key.SetValue("PrivacyShieldTestMusic", @"C:\Apps\Spotify\Spotify.exe --minimized");
            key.SetValue("PrivacyShieldTestNotes", @"C:\Apps\Notes\notes.exe");
        }
        try
        {
            var manager = new StartupManager();
            var items = manager.GetStartupItems();
            var heavy = Assert.Single(items, i => i.Name == "PrivacyShieldTestMusic");
            var light = Assert.Single(items, i => i.Name == "PrivacyShieldTestNotes");
            Assert.Equal((8, "Disable"), (heavy.ImpactScore, heavy.Recommendation));
            Assert.Equal((5, "Keep"), (light.ImpactScore, light.Recommendation));

            manager.Disable("PrivacyShieldTestMusic");
            // A name absent from the key must not throw, because Disable passes
            // throwOnMissingValue false.
            manager.Disable("PrivacyShieldTestMissing");

            items = manager.GetStartupItems();
            Assert.DoesNotContain(items, i => i.Name == "PrivacyShieldTestMusic");
            Assert.Contains(items, i => i.Name == "PrivacyShieldTestNotes");
        }
        finally
        {
            using RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKeyPath);
            key.DeleteValue("PrivacyShieldTestMusic", false);
            key.DeleteValue("PrivacyShieldTestNotes", false);
        }
    }
}

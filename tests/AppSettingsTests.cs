/*
 * Checks that AppSettings.Load gives false for both flags without a settings file and reads them
 * from one, using the real user file and putting it back afterwards.
 */
using System;
using System.IO;
using PrivacyApp.Core.Settings;
using Xunit;

namespace PrivacyApp.Tests;

public class AppSettingsTests
{
    [Fact]
    public void LoadReadsTheSettingsFileAndGivesFalseWithoutOne()
    {
        string folder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PrivacyShield");
        string path = Path.Combine(folder, "settings.xml");
        // The user's existing file is kept in memory so the finally block can restore it; null
        // means there was none, and the test's file is deleted instead.
        string? saved = File.Exists(path) ? File.ReadAllText(path) : null;
        try
        {
            File.Delete(path);
            var defaults = AppSettings.Load();
            Assert.False(defaults.EnableClipboard);
            Assert.False(defaults.RunAtStartup);

            Directory.CreateDirectory(folder);
            File.WriteAllText(path,
                "<AppSettings><EnableClipboard>true</EnableClipboard><RunAtStartup>false</RunAtStartup></AppSettings>");
            var settings = AppSettings.Load();
            Assert.True(settings.EnableClipboard);
            Assert.False(settings.RunAtStartup);
        }
        finally
        {
            if (saved != null)
                File.WriteAllText(path, saved);
            else
                File.Delete(path);
        }
    }
}

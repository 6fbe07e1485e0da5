using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;

namespace PrivacyApp.Core.Utils;

/// <summary>
/// Reads and removes the current user's start-up programs, the values of the HKCU Run key.
/// </summary>
public class StartupManager
{
    private const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

    /// <summary>
    /// Start-up apps known to slow the boot; a name or command that contains one scores 8.
    /// </summary>
    private static readonly string[] HeavyApps =
    {
        "OneDrive", "Teams", "Skype", "Spotify", "Discord", "Steam", "Dropbox", "Zoom"
    };

    public List<StartupItem> GetStartupItems()
    {
        var items = new List<StartupItem>();
        using RegistryKey? key = Registry.CurrentUser.OpenSubKey(RunKeyPath);
        if (key == null)
            return items;

        foreach (string name in key.GetValueNames())
        {
            string command = key.GetValue(name)?.ToString() ?? "";
            bool heavy = HeavyApps.Any(app =>
                name.IndexOf(app, StringComparison.OrdinalIgnoreCase) >= 0 ||
                command.IndexOf(app, StringComparison.OrdinalIgnoreCase) >= 0);
            items.Add(new StartupItem(name, heavy ? 8 : 5));
        }
        return items;
    }

    public void Disable(string name)
    {
        using RegistryKey? key = Registry.CurrentUser.OpenSubKey(RunKeyPath, writable: true);
        key?.DeleteValue(name, throwOnMissingValue: false);
    }
}

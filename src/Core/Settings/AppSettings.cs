/*
 * Loads the two boolean settings from an XML file in the roaming application-data folder, or
 * returns defaults when that file does not exist.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace PrivacyApp.Core.Settings;

/// <summary>
/// The saved settings that seed MainWindow's checkboxes, read from
/// %APPDATA%\PrivacyShield\settings.xml.
/// </summary>
public class AppSettings
{
    public bool EnableClipboard { get; set; }

    public bool RunAtStartup { get; set; }

    public static AppSettings Load()
    {
        string path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "PrivacyShield", "settings.xml");
        // Without a file, both properties keep their default of false.
        if (!File.Exists(path))
            return new AppSettings();

        using var stream = File.OpenRead(path);
        // Element names must match the property names, as in the test's sample file.
        return (AppSettings)new XmlSerializer(typeof(AppSettings)).Deserialize(stream);
    }
}

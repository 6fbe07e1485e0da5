namespace PrivacyApp.Core.Utils;

/// <summary>
/// One program that starts with Windows for the current user, as listed by StartupManager.
/// </summary>
public class StartupItem
{
    public StartupItem(string name, int impactScore)
    {
        Name = name;
        ImpactScore = impactScore;
    }

    public string Name { get; }

    public int ImpactScore { get; }

    /// <summary>
    /// "Disable" from a score of 7, the threshold that MainWindow uses for its recommendations.
    /// </summary>
    public string Recommendation => ImpactScore >= 7 ? "Disable" : "Keep";
}

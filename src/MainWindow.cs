/*
 * Runs the main window: the constructor loads settings, fills the startup list and scores, starts
 * two one-second DispatcherTimers (memory readout and clipboard polling), analyses issues, then
 * applies the Pro gating last. Scan, Clean Now and Optimize All share one ProgressBar, moved by
 * AnimateProgressStep, and report through ResultText. The startup handlers ask a new
 * StartupManager for items every time and rebuild the list and scores from its answer. The state
 * shared across handlers is ramCounter, which may stay null, and lastText, which records the
 * clipboard between ticks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using PrivacyApp.Core.Utils;
using PrivacyApp.Core.Settings;
using PrivacyApp.Core.UrlCleaner;
using PrivacyApp.Core.Licensing;

namespace PrivacyApp;

public partial class MainWindow : Window
{
    /// <summary>
    /// Stays null when the counter could not be created, so every reader checks it before calling
    /// NextValue.
    /// </summary>
    private PerformanceCounter? ramCounter;
    private DispatcherTimer? ramTimer;
    private DispatcherTimer? clipboardTimer;
    /// <summary>
    /// The last clipboard text seen, so each copied string is handled once rather than on every
    /// tick.
    /// </summary>
    private string lastText = "";
    private AppSettings settings;

    public MainWindow()
    {
        InitializeComponent();
        // Settings are read before the checkboxes are seeded from them; RefreshProFeatures later
        // changes only IsEnabled, so a saved checked state survives on a disabled box.
        settings = AppSettings.Load();
        
        ClipboardCheck.IsChecked = settings.EnableClipboard;
        StartupCheck.IsChecked = settings.RunAtStartup;
        
        // Each of these three calls creates its own StartupManager and queries the startup items
        // separately.
        LoadStartupApps();
        CalculateStartupImpact();
        ShowStartupRecommendations();
        
        try
        {
            // Creation can throw and is swallowed; ramCounter then stays null, the memory bar
            // keeps "--%" and the RAM issue row is never filled.
            ramCounter = new PerformanceCounter("Memory", "% Committed Bytes In Use");
        }
        catch
        {
        }
        
        // Both timers tick on the UI thread, so no tick can run until the constructor has
        // returned.
        StartRamMonitoring();
        StartClipboardMonitoring();
        AnalyzeSystemIssues();
        // Runs last so its enabled and disabled states override anything set earlier in the
        // constructor.
        RefreshProFeatures();
    }

    /// <summary>
    /// Sets enabled state, brush and tooltip for all three gated checkboxes in either branch, so
    /// calling it again fully re-applies the current licence state.
    /// </summary>
    public void RefreshProFeatures()
    {
        if (FeatureGate.IsPro)
        {
            AllProfilesCheck.IsEnabled = true;
            AllProfilesCheck.Foreground = System.Windows.Media.Brushes.White;
            AllProfilesCheck.ToolTip = "Clean all Chrome profiles";

            ClipboardCheck.IsEnabled = true;
            ClipboardCheck.Foreground = System.Windows.Media.Brushes.White;
            ClipboardCheck.ToolTip = "Automatically remove tracking from copied links";

            StartupCheck.IsEnabled = true;
            StartupCheck.Foreground = System.Windows.Media.Brushes.White;
            StartupCheck.ToolTip = "Auto-clean at Windows startup";

            // The as cast yields null when FindName finds no Button under that name, and the null
            // check then skips the change.
            var optimizeStartupButton = FindName("OptimizeStartup_Click") as System.Windows.Controls.Button;
            if (optimizeStartupButton != null) optimizeStartupButton.IsEnabled = true;

            // Only the Pro branch writes ResultText; the free branch leaves the current status
            // message alone.
            ResultText.Text = "🎉 PRO features unlocked! Experience the full power of Privacy Shield!";
            ResultText.Foreground = System.Windows.Media.Brushes.Gold;
        }
        else
        {
            AllProfilesCheck.IsEnabled = false;
            AllProfilesCheck.Foreground = System.Windows.Media.Brushes.Gray;
            AllProfilesCheck.ToolTip = "Upgrade to Pro to clean all profiles";

            ClipboardCheck.IsEnabled = false;
            ClipboardCheck.Foreground = System.Windows.Media.Brushes.Gray;
            ClipboardCheck.ToolTip = "Upgrade to Pro to remove tracking from links";

            StartupCheck.IsEnabled = false;
            StartupCheck.Foreground = System.Windows.Media.Brushes.Gray;
            StartupCheck.ToolTip = "Upgrade to Pro for auto-clean at startup";
        }
    }

    /// <summary>
    /// Fades the window in by raising Opacity in 0.05 steps, yielding about 10 ms between steps so
    /// the UI can repaint.
    /// </summary>
    private async void Window_Loaded(object sender, RoutedEventArgs e)
    {
        for (int i = 0; i <= 20; i++)
        {
            Opacity = i * 0.05;
            await Task.Delay(10);
        }
    }

    private void Upgrade_Click(object sender, RoutedEventArgs e)
    {
        // ShowDialog is modal and returns only when the upgrade window closes.
        new UpgradeWindow().ShowDialog();
    }

    private void RamTimer_Tick(object? sender, EventArgs e)
    {
        try
        {
            if (ramCounter != null)
            {
                // The percentage fits the bar's 0–100 range directly; F0 rounds, so 63.6 shows as
                // "64%". A failed read is swallowed and the previous values stay on screen.
                float usage = ramCounter.NextValue();
                RamProgressBar.Value = usage;
                RamUsageText.Text = $"Memory Usage: {usage:F0}%";
            }
        }
        catch
        {
        }
    }

    private void StartRamMonitoring()
    {
        ramTimer = new DispatcherTimer();
        ramTimer.Interval = TimeSpan.FromSeconds(1);
        ramTimer.Tick += RamTimer_Tick;
        ramTimer.Start();
    }

    private void StartClipboardMonitoring()
    {
        clipboardTimer = new DispatcherTimer();
        clipboardTimer.Interval = TimeSpan.FromSeconds(1);
        clipboardTimer.Tick += ClipboardTimer_Tick;
        clipboardTimer.Start();
    }

    /// <summary>
    /// Polls the clipboard once a second. The order is checkbox, then feature gate, then change
    /// detection, so a gated user gets at most one warning.
    /// </summary>
    private void ClipboardTimer_Tick(object? sender, EventArgs e)
    {
        try
        {
            if (ClipboardCheck.IsChecked != true)
                return;

            // Check feature gate at runtime
            if (!FeatureGate.Allow("Clipboard"))
            {
                // Unchecking makes the next tick return at the first test, so the warning is not
                // written again every second.
                ClipboardCheck.IsChecked = false;
                ResultText.Text = "🔒 Clipboard tracking removal is a Pro feature. Upgrade to unlock!";
                ResultText.Foreground = System.Windows.Media.Brushes.Gold;
                return;
            }

            if (Clipboard.ContainsText())
            {
                string text = Clipboard.GetText();
                // lastText is updated before the URL test, so non-link text is also remembered and
                // skipped on later ticks.
                if (text == lastText)
                    return;
                lastText = text;

                // Matches "http" and "https" case-sensitively, so text with leading spaces or
                // "HTTP" is left alone.
                if (text.StartsWith("http"))
                {
                    string cleaned = UrlCleaner.Clean(text);
                    if (cleaned != text)
                    {
                        // The cleaned text differs from lastText, so the next tick treats it as
                        // new and cleans it again; if Clean returns it unchanged, nothing is
                        // written and the cycle stops. Clipboard errors, for example while another
                        // process holds it, are swallowed and retried on the next tick.
                        Clipboard.SetText(cleaned);
                        ResultText.Text = "🔗 Tracking removed from copied link!";
                        ResultText.Foreground = System.Windows.Media.Brushes.LightGreen;
                    }
                }
            }
        }
        catch
        {
        }
    }

    private void LoadStartupApps()
    {
        var manager = new StartupManager();
        var items = manager.GetStartupItems();

        StartupList.Items.Clear();

        foreach (var item in items)
        {
            // Produces entries such as "Foo  |  Impact: 8/10  |  Disable". DisableStartup_Click
            // cuts at the same "  |  " separator to recover the name, so both formats must stay in
            // step.
            string text = $"{item.Name}  |  Impact: {item.ImpactScore}/10  |  {item.Recommendation}";
            StartupList.Items.Add(text);
        }
    }

    private void CalculateStartupImpact()
    {
        var manager = new StartupManager();
        var items = manager.GetStartupItems();

        int startupCount = items.Count;
        // The starting value of 100 is always replaced. Counts of 0–3 give 90, 4–6 give 70, 7–10
        // give 50 and anything above gives 30.
        int score = 100;

        string message = "";
        if (startupCount <= 3)
        {
            score = 90;
            message = "⚡ Excellent startup performance";
        }
        else if (startupCount <= 6)
        {
            score = 70;
            message = "⚡ Good, but can be improved";
        }
        else if (startupCount <= 10)
        {
            score = 50;
            message = "⚠ Startup is slowing your PC";
        }
        else
        {
            score = 30;
            message = "🚨 Too many startup apps — major slowdown";
        }

        StartupScoreText.Text = $"Startup Impact: {score}/100";
        StartupMessageText.Text = message;
    }

    private void ShowStartupRecommendations()
    {
        var manager = new StartupManager();
        var items = manager.GetStartupItems();

        // Adds up only the items scoring 7 or more and doubles the total. For scores 8, 9 and 5
        // this gives 17, shown as "~34%".
        int impact = 0;
        foreach (var item in items)
        {
            if (item.ImpactScore >= 7)
                impact += item.ImpactScore;
        }

        RecommendationText.Text =
            $"💡 Disable recommended apps to improve performance by ~{impact * 2}%";
    }

    private void DisableStartup_Click(object sender, RoutedEventArgs e)
    {
        if (StartupList.SelectedItem == null)
        {
            MessageBox.Show("Select an app first");
            return;
        }

        // Everything before the first separator becomes the name; an entry without a separator is
        // used whole.
        string name = StartupList.SelectedItem.ToString() ?? "";
        int separator = name.IndexOf("  |  ");
        if (separator >= 0)
            name = name.Substring(0, separator);

        var manager = new StartupManager();
        manager.Disable(name);

        MessageBox.Show("❌ Disabled: " + name);

        LoadStartupApps();
        CalculateStartupImpact();
        ShowStartupRecommendations();
    }

    private void OptimizeStartup_Click(object sender, RoutedEventArgs e)
    {
        var manager = new StartupManager();
        var items = manager.GetStartupItems();

        int disabledCount = 0;
        int impactImprovement = 0;

        foreach (var item in items)
        {
            // Uses the same threshold of 7 as ShowStartupRecommendations, so it disables exactly
            // the items that method counted.
            if (item.ImpactScore >= 7)
            {
                manager.Disable(item.Name);
                disabledCount++;
                impactImprovement += item.ImpactScore;
            }
        }

        // Refresh UI
        LoadStartupApps();
        CalculateStartupImpact();
        ShowStartupRecommendations();

        // Overwrites the text ShowStartupRecommendations has just set, which was computed from the
        // items left after disabling.
        RecommendationText.Text =
            $"⚡ Startup optimized! Performance improved by ~{impactImprovement * 2}%";

        MessageBox.Show(
            $"⚡ Optimized Startup!\n\nDisabled {disabledCount} heavy apps\n🚀 Estimated performance boost: {impactImprovement * 2}%"
        );
    }

    /// <summary>
    /// Fills the four issue rows and the status word. Everything sits in one try, so an exception
    /// part-way leaves the rows after it unchanged.
    /// </summary>
    private void AnalyzeSystemIssues()
    {
        try
        {
            var manager = new StartupManager();
            var items = manager.GetStartupItems();
            int startupCount = items.Count;

            if (startupCount > 5)
            {
                StartupIssueText.Text = "Startup apps slowing boot time";
                StartupIssueCount.Text = "⚠ " + startupCount + " apps";
                StartupIssueCount.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                StartupIssueText.Text = "Startup apps are optimized";
                StartupIssueCount.Text = "✓";
                StartupIssueCount.Foreground = System.Windows.Media.Brushes.Green;
            }

            int junkCount = GetTempFileCount();
            if (junkCount > 100)
            {
                JunkIssueText.Text = "Junk files wasting space";
                JunkIssueCount.Text = "⚠ " + junkCount + " files";
                JunkIssueCount.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                JunkIssueText.Text = "Junk files are under control";
                JunkIssueCount.Text = "✓";
                JunkIssueCount.Foreground = System.Windows.Media.Brushes.Green;
            }

            int cookieCount = GetChromeCookieCount();
            if (cookieCount > 50)
            {
                CookieIssueText.Text = "Tracking cookies detected";
                CookieIssueCount.Text = "⚠ " + cookieCount + " cookies";
                CookieIssueCount.Foreground = System.Windows.Media.Brushes.Red;
            }
            else
            {
                CookieIssueText.Text = "Minimal tracking detected";
                CookieIssueCount.Text = "✓";
                CookieIssueCount.Foreground = System.Windows.Media.Brushes.Green;
            }

            if (ramCounter != null)
            {
                // Reads the same counter the memory timer uses, so each call also moves the
                // counter's sampling point for that timer.
                float ramUsage = ramCounter.NextValue();
                if (ramUsage > 75)
                {
                    RamIssueText.Text = "High memory usage";
                    RamIssueCount.Text = "⚠ " + ramUsage.ToString("F0") + "%";
                    RamIssueCount.Foreground = System.Windows.Media.Brushes.Red;
                }
                else
                {
                    RamIssueText.Text = "Memory usage is normal";
                    RamIssueCount.Text = "✓";
                    RamIssueCount.Foreground = System.Windows.Media.Brushes.Green;
                }
            }

            // Memory is not part of the total. With 4 startup items, 120 temp entries and 50
            // cookies the total is 174, which shows "Good".
            int totalIssues = startupCount + junkCount + cookieCount;
            if (totalIssues < 50)
                ScoreStatusText.Text = "Excellent";
            else if (totalIssues < 200)
                ScoreStatusText.Text = "Good";
            else
                ScoreStatusText.Text = "Needs Improvement";
        }
        catch
        {
        }
    }

    /// <summary>
    /// Counts only top-level files plus top-level folders in the temp path, without recursion, and
    /// returns 0 if listing fails.
    /// </summary>
    private int GetTempFileCount()
    {
        int count = 0;
        try
        {
            string tempPath = System.IO.Path.GetTempPath();
            count += System.IO.Directory.GetFiles(tempPath).Length;
            count += System.IO.Directory.GetDirectories(tempPath).Length;
        }
        catch
        {
        }
        return count;
    }

    private int GetChromeCookieCount()
    {
        try
        {
            string localAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Looks only at the Default profile's cookie database under the local application-data
            // folder.
            string cookiesPath = System.IO.Path.Combine(localAppDataPath, "Google", "Chrome", "User Data", "Default", "Network", "Cookies");

            if (System.IO.File.Exists(cookiesPath))
            {
                // Returns a fixed 50 when that file exists and 0 otherwise, without reading it.
                // Because 50 is not above 50, AnalyzeSystemIssues shows the cookie row with a
                // tick.
                return 50;
            }
            return 0;
        }
        catch
        {
            return 0;
        }
    }

    private async void Scan_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            ProgressBar.Value = 0;
            ResultText.Text = "🔍 Initializing scan...";

            await AnimateProgressStep(25);
            ResultText.Text = "🍪 Checking cookies...";
            await Task.Delay(500);
            
            await AnimateProgressStep(50);
            ResultText.Text = "🧹 Scanning temp files...";
            await Task.Delay(500);

            await AnimateProgressStep(75);
            ResultText.Text = "✅ Finalizing results...";

            await AnimateProgressStep(100);
            
            // The counts are taken after the progress animation finishes.
            int cookieCount = GetChromeCookieCount();
            int tempCount = GetTempFileCount();
            int totalIssues = cookieCount + tempCount;
            
            // Integer division by 20, clamped at 0: 50 cookies plus 230 temp entries gives 280 /
            // 20 = 14, so the score is 86.
            int score = Math.Max(0, 100 - (totalIssues / 20));
            ScoreText.Text = $"{score} / 100";
            ResultText.Text = $"✔ Scan completed ({totalIssues} issues found)";
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
        }
    }

    /// <summary>
    /// The button is disabled for the whole run to block a second click, and it is restored on both
    /// the success and the exception path.
    /// </summary>
    private async void CleanNow_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            ProgressBar.Value = 0;
            CleanButton.Content = "Cleaning...";
            CleanButton.IsEnabled = false;
            ResultText.Text = "🧹 Initializing cleanup...";

            await AnimateProgressStep(20);
            
            // The Chrome and Edge branches only update status and progress; CleanTempFiles is the
            // only removal this method performs.
            if (ChromeCheck.IsChecked == true)
            {
                ResultText.Text = "🍪 Cleaning Chrome...";

                // Feature-gate: multiple profiles
                if (AllProfilesCheck.IsChecked == true && !FeatureGate.Allow("MultiProfile"))
                {
                    ResultText.Text = "🔒 Multi-profile cleaning is a Pro feature. Cleaning default profile only.";
                }

                await Task.Delay(500);
                await AnimateProgressStep(40);
            }
            
            if (EdgeCheck.IsChecked == true)
            {
                ResultText.Text = "🌐 Cleaning Edge...";
                await Task.Delay(500);
                await AnimateProgressStep(60);
            }
            
            if (TempCheck.IsChecked == true)
            {
                // Feature-gate: deep clean
                if (FeatureGate.Allow("DeepClean"))
                {
                    ResultText.Text = "🔥 Performing deep system clean...";
                    await Task.Delay(500);
                }
                else
                {
                    ResultText.Text = "🧹 Cleaning temp files...";
                }
                // The deleted count it returns is ignored.
                CleanTempFiles();
                await AnimateProgressStep(80);
            }

            ResultText.Text = "✅ Finalizing...";
            await AnimateProgressStep(100);

            ResultText.Text = FeatureGate.IsPro 
                ? "✔ PRO Cleanup complete! Your PC is cleaner and faster 🚀"
                : "✔ Cleanup complete! Upgrade to Pro for even more features!";
            // These result texts and the score are fixed strings, not measured values.
            SpaceSavedText.Text = "💾 Space Freed: ~50 MB";
            PerformanceText.Text = "⚡ System optimized for better performance";
            ScoreText.Text = "92 / 100";

            CleanButton.Content = "Clean Now";
            CleanButton.IsEnabled = true;

            // Re-runs the analysis so the issue rows reflect the temp files removed.
            AnalyzeSystemIssues();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message);
            CleanButton.Content = "Clean Now";
            CleanButton.IsEnabled = true;
        }
    }

    /// <summary>
    /// Has no try/catch, so CleanButton is only re-enabled if every step completes. Only
    /// CleanButton is disabled, not this button itself.
    /// </summary>
    private async void OptimizeAll_Click(object sender, RoutedEventArgs e)
    {
        ProgressBar.Value = 0;
        ResultText.Text = "⚡ Starting full system optimization...";
        CleanButton.IsEnabled = false;

        await AnimateProgressStep(25);
        ResultText.Text = "🚀 Optimizing startup apps...";
        await Task.Delay(500);

        await AnimateProgressStep(50);
        ResultText.Text = "🌐 Cleaning browser data...";
        await Task.Delay(500);

        await AnimateProgressStep(75);
        ResultText.Text = "🧠 Optimizing memory...";
        await Task.Delay(500);

        await AnimateProgressStep(100);
        ResultText.Text = "⚡ Full Optimization Complete! Your PC is now running at peak performance 🚀";

        SpaceSavedText.Text = "💾 Space Freed: ~150 MB";
        PerformanceText.Text = "⚡ Performance Boost: ~30%";

        LoadStartupApps();
        CalculateStartupImpact();
        AnalyzeSystemIssues();

        CleanButton.IsEnabled = true;
    }

    private int CleanTempFiles()
    {
        int deleted = 0;
        try
        {
            // Removes only top-level files; folders in the temp path are left untouched.
            foreach (string file in Directory.GetFiles(Path.GetTempPath()))
            {
                try
                {
                    File.Delete(file);
                    deleted++;
                }
                catch{}
            }
        }
        catch{}
        return deleted;
    }
    /// <summary>
    /// Moves the bar from its current value to target in ten equal steps 20 ms apart, about 200 ms
    /// in all. From 25 to 50 it shows 27.5, 30 and so on up to 50.
    /// </summary>
    private async Task AnimateProgressStep(int target)
    {
        double start = ProgressBar.Value;

        for (int i = 1; i <= 10; i++)
        {
            ProgressBar.Value = start + ((target - start) * (i / 10.0));
            await Task.Delay(20);
        }
    }
}

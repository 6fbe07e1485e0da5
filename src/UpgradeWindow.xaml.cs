/*
 * A WPF dialog that lets the user enter a license key and unlock paid features through
 * LicenseManager. The constructor fades the window in and, when LicenseManager.IsPro is already
 * set, locks the key box and shows a masked key. Activate_Click trims the input and rejects blank
 * or placeholder text with a red message and a shake. Otherwise it calls LicenseManager.Activate,
 * and on success it refreshes the main window and closes with DialogResult true after a short
 * delay.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using PrivacyApp.Core.Licensing;

namespace PrivacyApp
{
public partial class UpgradeWindow : Window
{
    public UpgradeWindow()
    {
        InitializeComponent();

        // Fade in animation
        var fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromSeconds(0.3));
        // Opacity animates from 0 to 1 over 0.3 seconds.
        BeginAnimation(UpgradeWindow.OpacityProperty, fadeIn);

        // Check current Pro status
        if (LicenseManager.IsPro)
        {
            StatusText.Text = "✅ PRO ACTIVATED! Enjoy all premium features!";
            StatusText.Foreground = System.Windows.Media.Brushes.LightGreen;
            // Disabling the box stops a new key being typed while the current license is active.
            LicenseKeyBox.IsEnabled = false;
            LicenseKeyBox.Text = "••••-••••-••••-••••";
        }
    }

    private void Activate_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // The null-conditional keeps a null Text from throwing, and Trim turns whitespace-only
            // input into an empty string that the next check rejects.
            string key = LicenseKeyBox.Text?.Trim();

            // The unedited placeholder pattern counts as empty, so it gets the same message as a
            // blank box.
            if (string.IsNullOrEmpty(key) || key == "XXXX-XXXX-XXXX-XXXX")
            {
                StatusText.Text = "❌ Please enter your license key (format: XXXX-XXXX-XXXX-XXXX)";
                StatusText.Foreground = System.Windows.Media.Brushes.Red;

                // Shake animation for empty field
                ShakeTextBox();
                return;
            }

            StatusText.Text = "🔓 Verifying license...";
            StatusText.Foreground = System.Windows.Media.Brushes.LightGreen;

            // Activate Pro features
            bool success = LicenseManager.Activate(key, "user@example.com");

            if (success)
            {
                StatusText.Text = "✅ LICENSE ACTIVATED! Pro features unlocked! Restarting...";
                StatusText.Foreground = System.Windows.Media.Brushes.LightGreen;

                // Refresh main window Pro features
                if (System.Windows.Application.Current.MainWindow is MainWindow mainWindow)
                {
                    // The type pattern skips the refresh when the main window is missing or of
                    // another type, and activation still counts as successful.
                    mainWindow.RefreshProFeatures();
                }

                // Close dialog after success
                var timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1.5);
                // Stopping the timer inside its own Tick makes the handler run once, so the
                // success message stays visible for 1.5 seconds before the dialog closes.
                timer.Tick += (s, args) =>
                {
                    timer.Stop();
                    DialogResult = true;
                    Close();
                };
                timer.Start();
            }
            else
            {
                StatusText.Text = "❌ Invalid license key. Use TEST-1234-ABCD-5678 for testing";
                StatusText.Foreground = System.Windows.Media.Brushes.Red;

                // Shake animation for invalid key
                ShakeTextBox();
            }
        }
        catch (Exception ex)
        {
            // An exception from any step above lands here and shows its message in red, and the
            // dialog stays open.
            StatusText.Text = $"❌ Activation error: {ex.Message}";
            StatusText.Foreground = System.Windows.Media.Brushes.Red;
        }
    }

    private void ShakeTextBox()
    {
        var margin = LicenseKeyBox.Margin;
        // The margin shifts 5 units right (Left+5, Right-5) and back. AutoReverse with a count of
        // 3 gives three 100 ms out-and-back moves, about 300 ms in total.
        var shake = new ThicknessAnimation(
            margin,
            new Thickness(margin.Left + 5, margin.Top, margin.Right - 5, margin.Bottom),
            TimeSpan.FromMilliseconds(50)
        )
        {
            AutoReverse = true,
            RepeatBehavior = new RepeatBehavior(3)
        };
        LicenseKeyBox.BeginAnimation(FrameworkElement.MarginProperty, shake);
    }

    private void Purchase_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            StatusText.Text = "🔄 Redirecting to secure checkout...";
            StatusText.Foreground = System.Windows.Media.Brushes.LightGreen;

            // For testing: Show test key dialog
            System.Windows.MessageBox.Show(
                "In production, this would open your payment page.\n\nFor testing, use license key: TEST-1234-ABCD-5678",
                "Purchase Privacy Shield Pro",
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            StatusText.Text = $"❌ Error: {ex.Message}";
            StatusText.Foreground = System.Windows.Media.Brushes.Red;
        }
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        // Fade out animation
        var fadeOut = new DoubleAnimation(1, 0, TimeSpan.FromSeconds(0.2));
        // Close waits for Completed so the 0.2 second fade finishes before the window goes away.
        fadeOut.Completed += (s, args) => Close();
        BeginAnimation(UpgradeWindow.OpacityProperty, fadeOut);
    }
}
}

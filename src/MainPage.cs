/*
 * Builds the app's bottom tab bar of five pages that share one Settings object loaded at
 * construction, and opens on the tutorial tab until a stored "IsTutorialView" value exists,
 * otherwise on the scanner tab. Tab changes drive the scanner: it resumes and settings are
 * archived when the scanner tab becomes current, and it pauses when any other tab is chosen.
 * Choosing the no-codes tab opens a URL on Android, and on other platforms sets
 * Configuration.IsFromNoCodes and pushes a feedback-mode MenuSectionDetailsView. On Android, each
 * appearance also schedules a one-shot pause and conditional resume of the scanner 200 ms later.
 */
using System;
using AlvoNix.Views;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace AlvoNix
{
    public class MainPage : Xamarin.Forms.TabbedPage
    {
        /// <summary>
        /// Loaded once in the constructor and handed to the menu, scanner and no-code views; this
        /// field is what gets archived whenever the scanner tab becomes current.
        /// </summary>
        Settings settings;
        ScannerView scannerView;
        MenuCustomizedView menuView;
        HowToVerifyView howToVerifyView;
        EnterCodeManualView enterCodeManualView;
        NoCodePresentView nocodePresentView;
        SettingsView settingsView;

        public MainPage()
        {
            settings = SettingsArchiver.UnarchiveSettings();
            NavigationPage.SetHasNavigationBar(this, false);
            // The stored flag is text: a missing value defaults to "True", and only the exact
            // string "True" means left-to-right, so any other stored text gives right-to-left.
            Configuration.IsLTR = DependencyService.Get<ISettingService>().GetValueOrDefault("IsLTR", "True").Equals("True");
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            menuView = new MenuCustomizedView(settings, this);
            menuView.IconImageSource = "menu.png";
            scannerView = new ScannerView(settings, this);
            scannerView.IconImageSource = "scan.png";
            howToVerifyView = new HowToVerifyView(this, false);
            howToVerifyView.IconImageSource = "tutorial.png";
            enterCodeManualView = new EnterCodeManualView(this);
            enterCodeManualView.IconImageSource = "enter.png";
            nocodePresentView = new NoCodePresentView(settings, this);
            nocodePresentView.IconImageSource = "nocodes.png";
            this.On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);

            this.SelectedTabColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);

            this.UnselectedTabColor = Color.FromHex(ColourConstants.PAGE_BG_COLOR_CODE);

            this.BarBackgroundColor = Color.FromHex(ColourConstants.HEADER_FOOTER_BG_COLOR_CODE);
            // The order of these adds sets the tab order: menu, scanner, tutorial, manual entry,
            // no-codes.
            this.Children.Add(menuView);

            this.Children.Add(scannerView);

            this.Children.Add(howToVerifyView);

            this.Children.Add(enterCodeManualView);

            this.Children.Add(nocodePresentView);
            // An empty or missing stored value shows the tutorial first; any non-empty value
            // starts on the scanner.
            if (String.IsNullOrEmpty(DependencyService.Get<ISettingService>().GetValueOrDefault("IsTutorialView", string.Empty)))
            {
                this.CurrentPage = howToVerifyView;
            }
            else
            {
                this.CurrentPage = scannerView;
            }
        }

        /// <summary>
        /// Re-reads Configuration.IsLTR, which can change after construction, so the direction is
        /// refreshed on each appearance.
        /// </summary>
        public void SetFlowDirection()
        {
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetFlowDirection();
            if (Device.RuntimePlatform == Device.Android)
            {
                // doResumeScanner returns false, so this timer fires once rather than repeating.
                Device.StartTimer(TimeSpan.FromMilliseconds(200), doResumeScanner);
            }
        }
        private bool doResumeScanner()
        {
            // The scanner is paused and then resumed so that scanning restarts after the page
            // reappears, on the scanner tab only.
            scannerView.PauseScanning();
            if (CurrentPage is ScannerView)
                scannerView.ResumeScanning();
            return false;
        }

        /// <summary>
        /// When this changes the current page, OnCurrentPageChanged then resumes scanning and
        /// archives settings.
        /// </summary>
        public void SetMainPage()
        {
            this.SelectedItem = scannerView;
            this.CurrentPage = scannerView;
        }

        public void ShowTutorial()
        {
            this.SelectedItem = howToVerifyView;
            this.CurrentPage = howToVerifyView;
        }
        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            if (CurrentPage is ScannerView)
            {
                scannerView.ResumeScanning();
                // Settings are archived on every switch to the scanner tab.
                SettingsArchiver.ArchiveSettings(settings);
            }
            else if (CurrentPage is NoCodePresentView)
            {
                //Analytics
                Analytics.TrackEvent("No Code Present URL Tapped");

                // Scanning is paused before leaving for the URL or the pushed page, so the camera
                // is not running behind it.
                scannerView.PauseScanning();
                if (Device.RuntimePlatform == Device.Android)
                {
                    nocodePresentView.OpenUrl();
                }
                else
                {
                    Configuration.IsFromNoCodes = true;
                    // The push is not awaited, so this method returns before the navigation
                    // finishes.
                    Navigation.PushAsync(new MenuSectionDetailsView(true));
                }
            }
            else
            {
                scannerView.PauseScanning();
            }
        }
    }
}

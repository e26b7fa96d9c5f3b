/*
 * Builds the settings menu page. The constructor keeps the main page reference, inflates the XAML,
 * binds a MenuViewModel, sets header padding by device type, shows the app version, and then fills
 * in localized text and colours. Each time the page appears, the text is reloaded and the account
 * area is refreshed. ShowDeviceID and ShowLoggedInUser share a persisted "IsShowDeviceId" setting:
 * once ShowDeviceID has saved it, later ShowLoggedInUser calls update the login label.
 * LoadLanguageSpecificContent resets loginLbl, so ShowLoggedInUser must run after it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlvoNix.ViewModels;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace AlvoNix
{
    public partial class MenuView : ContentPage
    {
        private Settings settings;
        private MenuViewModel menuViewModel;
        /// <summary>
        /// LoadLanguageSpecificContent calls SetFlowDirection on this page, so it must be assigned
        /// before the constructor reaches that call.
        /// </summary>
        MainPage pageRef;
        public MenuView(Settings settings, MainPage page)
        {
            this.settings = settings;
            this.pageRef = page;

            // Named XAML elements such as headerLayout are only usable after this call, so every
            // element access comes after it.
            InitializeComponent();
            Configuration.IsClosingScanner = false;
            this.FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            NavigationPage.SetHasNavigationBar(this, false);

            menuViewModel = new MenuViewModel(this.Navigation, this);
            BindingContext = menuViewModel;

            // Phones on iOS get a 40 top inset and other phones get 15. Every non-phone idiom gets
            // 20/40/20/15.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    this.headerLayout.Padding = new Thickness(10, 40, 10, 10);
                }
                else
                {
                    this.headerLayout.Padding = new Thickness(10, 15, 10, 8);
                }
            }
            else
            {
                this.headerLayout.Padding = new Thickness(20, 40, 20, 15);
            }


            Version.Text = $"v{DependencyService.Get<ISettingService>().GetVersionNumber()}";
            this.LoadLanguageSpecificContent();
            this.LoadColorSpecifications();

            // A zero height hides the terms row when its URL constant is empty, and 40 shows it.
            // The same check is repeated on each language reload.
            termsAndConditionsLayout.HeightRequest = !string.IsNullOrEmpty(URLConstants.TERMS_AND_CONDITIONS_VAL) ? 40 : 0;
        }

        public string GetDeviceId()
        {
            // Holds the identifier that LoadLanguageSpecificContent copied from
            // GetDeviceIdentifier.
            return this.DeviceId.Text;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Analytics.TrackEvent("Menu Tapped");
            Configuration.IsForceLanguageSelection = false;
            // The language may have changed while another page was on top. This reload also resets
            // loginLbl, which ShowLoggedInUser then overwrites.
            this.LoadLanguageSpecificContent();

            ShowLoggedInUser();
        }

        public void ShowLoggedInUser()
        {
            // The flag only needs to be non-empty. When it is missing, the account area and login
            // label stay as they already are.
            if (!string.IsNullOrEmpty(DependencyService.Get<ISettingService>().GetValueOrDefault("IsShowDeviceId", string.Empty)))
            {
                // Rewrites and saves the same flag on every call, which is harmless because the
                // value is always "True".
                ShowDeviceID();
                var status = DependencyService.Get<ISettingService>().GetValueOrDefault("LoggedInUser", string.Empty);
                if (!string.IsNullOrEmpty(status))
                {
                    // A stored user name replaces the login prompt, and the device ID copy row is
                    // hidden. With no stored user, the prompt and copy row are shown instead.
                    this.loginLbl.Text = status;
                    this.DeviceIdCopyLayout.IsVisible = false;
                }
                else
                {
                    this.loginLbl.Text = LanguageConstants.LOGIN_VAL;
                    this.DeviceIdCopyLayout.IsVisible = true;
                }
            }
        }

        public void SetSelectedLanguage(int position)
        {

        }

        public void ShowDeviceID()
        {
            accountLayout.IsVisible = true;

            // Persisting the flag lets later ShowLoggedInUser calls pass their check, even across
            // app restarts.
            DependencyService.Get<ISettingService>().AddOrUpdateValue("IsShowDeviceId", "True");
            DependencyService.Get<ISettingService>().Save();
        }

        private void LoadColorSpecifications()
        {
            this.headerLayout.BackgroundColor = Color.FromHex(ColourConstants.HEADER_FOOTER_BG_COLOR_CODE);

            this.prefBox.BackgroundColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            this.helpBox.BackgroundColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            this.aboutBox.BackgroundColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
        }

        public void LoadLanguageSpecificContent()
        {
            try
            {

                this.FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
                // Keeps the main page's layout direction in step with this page after a language
                // switch.
                pageRef.SetFlowDirection();
                this.headerLabel.Text = LanguageConstants.SETTINGS_VAL;
                this.prefLbl.Text = LanguageConstants.PREFERENCES_VAL;
                this.langLbl.Text = LanguageConstants.LANGUAGE_VAL;
                this.helpLbl.Text = LanguageConstants.HELP_VAL;
                this.schemeInfoLbl.Text = LanguageConstants.SCHEME_VAL;
                this.howToLbl.Text = LanguageConstants.VERIFY_VAL;
                this.termsAndConditionsLbl.Text = LanguageConstants.TERMS_AND_CONDITIONS_VAL;
                this.aboutLbl.Text = LanguageConstants.ABOUT_VAL;
                this.accountLbl.Text = LanguageConstants.ACCOUNT_VAL;
                this.loginLbl.Text = LanguageConstants.LOGIN_VAL;
                this.DeviceId.Text = DependencyService.Get<ISettingService>().GetDeviceIdentifier();

                termsAndConditionsLayout.HeightRequest = !string.IsNullOrEmpty(URLConstants.TERMS_AND_CONDITIONS_VAL) ? 40 : 0;
                // Makes the label invisible as well as collapsing its row when there is no terms
                // URL.
                termsAndConditionsLbl.TextColor = !string.IsNullOrEmpty(URLConstants.TERMS_AND_CONDITIONS_VAL) ? Color.Black : Color.Transparent;

                // Right-to-left languages show the year first with no © sign. Left-to-right
                // languages show "© name year".
                if (!Configuration.IsLTR)
                {
                    try
                    {
                        this.CopyRight.Text = DateTime.Now.ToString("yyyy") + " " + LanguageConstants.JalneNor_VAL;
                    }
                    catch (Exception e)
                    {
                        // Falls back to a fixed year literal if formatting the current year
                        // throws.
                        this.CopyRight.Text = "2020 " + LanguageConstants.JalneNor_VAL;
                    }
                }
                else
                {
                    this.CopyRight.Text = "© " + LanguageConstants.JalneNor_VAL + " " + DateTime.Now.ToString("yyyy");
                }
            }
            catch (Exception e)
            {

            }

        }

        public async Task OpenPicker()
        {
            // Pushes onto this page's navigation stack. When that page is popped, OnAppearing runs
            // again and reapplies any newly chosen language.
            await Navigation.PushAsync(new LanguageSelectionView(true));
        }

    }
}

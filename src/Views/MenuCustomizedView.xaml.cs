/*
 * Builds the settings menu page and keeps its labels, colours and visibility in step with the
 * current language and with values persisted through ISettingService. The constructor stores the
 * main page, attaches a MenuCustomizedViewModel, sets header padding per device and loads texts
 * and colours once. OnAppearing reloads the texts and then the account section each time the page
 * is shown. ShowDeviceID persists the IsShowDeviceId flag that ShowLoggedInUser checks, so the
 * account section stays visible in later sessions. LoadLanguageSpecificContent calls back into the
 * stored MainPage, so that reference must be set before it runs.
 */
using System;
using System.Threading.Tasks;
using AlvoNix.ViewModels;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlvoNix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuCustomizedView : ContentPage
    {

        public MenuCustomizedView(Settings settings, MainPage page)
        {                       
            // pageRef is assigned here, before LoadLanguageSpecificContent runs further down,
            // because that method calls pageRef.SetFlowDirection.
            this.settings = settings;
            this.pageRef = page;
            // Named controls such as headerLayout and Version exist only after
            // InitializeComponent, so every assignment to them below must follow it.
            InitializeComponent();
            Configuration.IsClosingScanner = false;
            // LoadLanguageSpecificContent sets this again, so a language change picked up in
            // OnAppearing also flips the layout direction.
            this.FlowDirection = (Configuration.IsLTR) ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            NavigationPage.SetHasNavigationBar(this, false);
            menuCustomizedViewModel = new MenuCustomizedViewModel(Navigation, this);
            BindingContext = menuCustomizedViewModel;
            // Thickness order is left, top, right, bottom: iOS phones get (10,40,10,10), other
            // phones (10,15,10,8), and every non-phone idiom (20,40,20,15).
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    headerLayout.Padding = new Thickness(10, 40, 10, 10);
                }else{
                    headerLayout.Padding = new Thickness(10, 15, 10, 8);
                }              
            }
            else
            {
                headerLayout.Padding = new Thickness(20, 40, 20, 15);
            }
            // The platform version string is prefixed with "v", so "2.1" is shown as "v2.1".
            Version.Text = "v"+DependencyService.Get<ISettingService>().GetVersionNumber();
            LoadLanguageSpecificContent();
            LoadColorSpecifications();

            // With no terms URL configured, the terms row collapses to height 0 instead of 40.
            termsAndConditionsLayout.HeightRequest = (!string.IsNullOrEmpty(URLConstants.TERMS_AND_CONDITIONS_VAL)) ? 40 : 0;        

        }
        Settings settings;
        MenuCustomizedViewModel menuCustomizedViewModel;
        MainPage pageRef;


        /// <summary>
        /// Returns the label text that LoadLanguageSpecificContent fills from GetDeviceIdentifier.
        /// </summary>
        public string GetDeviceId()
        {
            return DeviceId.Text;
        }

        /// <summary>
        /// Order matters: LoadLanguageSpecificContent resets loginLbl to the login text, and
        /// ShowLoggedInUser then replaces it with the stored user name if one exists.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            Analytics.TrackEvent("Menu Tapped");
            Configuration.IsForceLanguageSelection = false;
            LoadLanguageSpecificContent();
            ShowLoggedInUser();
        }

        public void ShowLoggedInUser()
        {
            // The account section appears only once IsShowDeviceId is non-empty. ShowDeviceID then
            // re-saves the same flag on every call.
            if (!string.IsNullOrEmpty(DependencyService.Get<ISettingService>().GetValueOrDefault("IsShowDeviceId", string.Empty)))
            {
                ShowDeviceID();
                string userName = DependencyService.Get<ISettingService>().GetValueOrDefault("LoggedInUser", string.Empty);
                // When a user name is stored, it replaces the login text and the device-id copy
                // row is hidden. With no user name, the login text stays and the row is shown.
                if (!string.IsNullOrEmpty(userName))
                {
                    loginLbl.Text = userName;
                    DeviceIdCopyLayout.IsVisible = false;
                }
                else
                {
                    loginLbl.Text = LanguageConstants.LOGIN_VAL;
                    DeviceIdCopyLayout.IsVisible = true;
                }
            }
        }

        public void SetSelectedLanguage(int position)
        {
        }

        /// <summary>
        /// Makes the account section visible and saves the flag, so later calls to ShowLoggedInUser
        /// keep it visible.
        /// </summary>
        public void ShowDeviceID()
        {
            accountLayout.IsVisible = true;
            DependencyService.Get<ISettingService>().AddOrUpdateValue("IsShowDeviceId", "True");
            DependencyService.Get<ISettingService>().Save();
        }

        private void LoadColorSpecifications()
        {
            // The three section boxes share one selected-icon colour, and the rows below share the
            // menu styling colour.
            headerLayout.BackgroundColor = Color.FromHex(ColourConstants.HEADER_FOOTER_BG_COLOR_CODE);
            prefBox.BackgroundColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            helpBox.BackgroundColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            aboutSchemeBox.BackgroundColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            //other background colors
            contactNumberLayout.BackgroundColor = Color.FromHex(ColourConstants.MENU_STYLING_BG_COLOR_CODE);
            emailLayout.BackgroundColor = Color.FromHex(ColourConstants.MENU_STYLING_BG_COLOR_CODE);
            termsAndConditionsLayout.BackgroundColor = Color.FromHex(ColourConstants.MENU_STYLING_BG_COLOR_CODE);
            languageLayout.BackgroundColor = Color.FromHex(ColourConstants.MENU_STYLING_BG_COLOR_CODE);
            howtoVerifyLayout.BackgroundColor = Color.FromHex(ColourConstants.MENU_STYLING_BG_COLOR_CODE);
            schemeInfoLayout.BackgroundColor = Color.FromHex(ColourConstants.MENU_STYLING_BG_COLOR_CODE);
        }

        public void LoadLanguageSpecificContent()
        {
            try
            {
                this.FlowDirection = (Configuration.IsLTR) ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
                pageRef.SetFlowDirection();
                headerLabel.Text = LanguageConstants.SETTINGS_VAL;
                prefLbl.Text = LanguageConstants.PREFERENCES_VAL;
                langLbl.Text = LanguageConstants.LANGUAGE_VAL;
                aboutSchemeLbl.Text = LanguageConstants.ABOUT_SCHEME_VAL;
                schemeInfoLbl.Text = LanguageConstants.SCHEME_VAL;
                howToLbl.Text = LanguageConstants.VERIFY_VAL;
                policyLbl.Text = LanguageConstants.ABOUT_VAL;
                termsAndConditionsLbl.Text = LanguageConstants.TERMS_AND_CONDITIONS_VAL;
                helpLbl.Text = LanguageConstants.HELP_VAL;

                // The comparison is exact and case-sensitive, so only the stored value "true"
                // shows help. A value such as "True" hides it.
                string isContactDetailsAvailable = DependencyService.Get<ISettingService>().GetValueOrDefault("IsContactInfoAvailable", string.Empty);
                if (string.Equals(isContactDetailsAvailable, "true"))
                {
                    helpLbl.IsVisible = helpBox.IsVisible = true;
                }
                else
                {
                    helpLbl.IsVisible = helpBox.IsVisible = false;
                }
                string contactNumber = DependencyService.Get<ISettingService>().GetValueOrDefault("ContactNumber", string.Empty);
                if (!string.IsNullOrEmpty(contactNumber))
                {
                    contactNumberLayout.IsVisible = true;
                    contactLbl.Text = LanguageConstants.CONTACT_NUMBER_VAL + " - ";
                    contactLblVal.Text = contactNumber;
                    // The number label is forced left-to-right so its digits keep their order even
                    // when the page runs right-to-left.
                    contactLblVal.FlowDirection = FlowDirection.LeftToRight;

                }
                else
                {
                    contactNumberLayout.IsVisible = false;
                    contactLbl.Text = string.Empty;
                    contactLblVal.Text =string.Empty;
                }
                string emailId = DependencyService.Get<ISettingService>().GetValueOrDefault("ContactEmail", string.Empty);
                if (!string.IsNullOrEmpty(emailId))
                {
                    emailLayout.IsVisible = true;
                    // Label and address are joined with " - " into one label, for example
                    // EMAIL_VAL, then " - ", then the stored email.
                    emailLbl.Text = LanguageConstants.EMAIL_VAL + " - " + emailId;
                }
                else
                {
                    emailLayout.IsVisible = false;
                    emailLbl.Text = string.Empty;
                }
                accountLbl.Text = LanguageConstants.ACCOUNT_VAL;
                // This always resets to the login text. OnAppearing then calls ShowLoggedInUser,
                // which may overwrite it.
                loginLbl.Text = LanguageConstants.LOGIN_VAL;
                DeviceId.Text = DependencyService.Get<ISettingService>().GetDeviceIdentifier();
                termsAndConditionsLayout.HeightRequest = (!string.IsNullOrEmpty(URLConstants.TERMS_AND_CONDITIONS_VAL)) ? 40 : 0;
                // With no terms URL, the label is also made transparent, alongside the height of
                // 0.
                termsAndConditionsLbl.TextColor = (!string.IsNullOrEmpty(URLConstants.TERMS_AND_CONDITIONS_VAL)) ? Color.White : Color.Transparent;
                // The year is the four-digit year of the current local date.
                CopyRight.Text = "© " + LanguageConstants.JalneNor_VAL +" "+ DateTime.Now.ToString("yyyy");
            }
            catch (Exception)
            {

            }
        }

        public async Task OpenPicker()
        {
            // Passes true to LanguageSelectionView. When that page is popped, this page's
            // OnAppearing runs again and reloads the texts in the chosen language.
            await Navigation.PushAsync(new LanguageSelectionView(true));
        }
    }
}

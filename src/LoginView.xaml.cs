/*
 * Builds the login page and binds it to a LoginViewModel that receives this page's navigation and
 * the page itself. The constructor hides the navigation bar, binds, inflates the XAML and clears
 * Configuration.IsClosingScanner. It then sizes the header padding and styles the two entry
 * fields. Colours are fixed once at construction. Labels, texts and reading direction are
 * reapplied on every appearance from Configuration and LanguageConstants.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        LoginViewModel loginViewModel;

        public LoginView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // The binding context is set before InitializeComponent, so the XAML elements inherit
            // it as they are created.
            loginViewModel = new LoginViewModel(base.Navigation, this);
            this.BindingContext = loginViewModel;
            InitializeComponent();
            Configuration.IsClosingScanner = false;

            // Phones on iOS get 40 units of top padding against 15 on other platforms; any
            // non-phone idiom gets 20 on the sides and 40 on top.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    headerLayout.Padding = new Thickness(10, 40, 10, 10);
                }
                else
                {
                    headerLayout.Padding = new Thickness(10, 15, 10, 8);
                }
            }
            else
            {
                headerLayout.Padding = new Thickness(20, 40, 20, 15);
            }

            userEntry.BorderRadius = 5f;
            userEntry.BackgroundColor = Color.White;
            userEntry.BorderWidth = 2f;
            userEntry.TextColor = Color.Black;
            passEntry.BorderRadius = 5f;
            passEntry.BackgroundColor = Color.White;
            passEntry.BorderWidth = 2f;
            passEntry.TextColor = Color.Black;
            this.LoadColorSpecifications();
            // Each entry gets 80% of the screen width less 60; for example, ScreenWidth 400 gives
            // (340 * 8) / 10 = 272.
            this.userEntry.WidthRequest = ((Configuration.ScreenWidth - 60) * 8) / 10;
            this.passEntry.WidthRequest = ((Configuration.ScreenWidth - 60) * 8) / 10;

        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            // Pops this page off the navigation stack without awaiting the returned task.
            this.Navigation.PopAsync();
        }

        #region Load
        private void LoadColorSpecifications()
        {
            this.headerLayout.BackgroundColor = Color.FromHex(ColourConstants.HEADER_FOOTER_BG_COLOR_CODE);
            this.userEntry.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            this.passEntry.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
        }

        /// <summary>
        /// Direction comes from Configuration.IsLTR and texts from LanguageConstants, so the page
        /// reflects whatever language is current when it runs.
        /// </summary>
        private void LoadLanguageSpecificContent()
        {
            this.FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            this.userLabel.FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            this.passLabel.FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            this.userEntry.FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            this.passEntry.FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;

            this.headerLabel.Text = LanguageConstants.LOGIN_VAL;
            this.userLabel.Text = LanguageConstants.USERNAME_VAL;
            this.passLabel.Text = LanguageConstants.PWD_VAL;

            this.userEntry.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            this.passEntry.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
        }
        #endregion

        protected override void OnAppearing()
        {
            base.OnAppearing();
            this.FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            // Called on each appearance rather than once in the constructor, so values changed
            // while the page was hidden apply when it is shown again.
            this.LoadLanguageSpecificContent();
        }
    }
}

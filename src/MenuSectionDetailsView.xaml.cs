/*
 * Shows a full-screen web view page in one of two modes fixed at construction: scheme information
 * with a localized header, or feedback mode, which loads the feedback URL under an empty header
 * and hooks the web view's navigation events. In feedback mode, a reload request sets the shared
 * Configuration.isrefreshed flag, and a following navigation to the no-codes URL is cancelled
 * while the flag is set; a one-shot 200 ms timer then clears it, and any completed navigation
 * clears it at once. Header padding depends on phone versus other idioms and on iOS versus other
 * platforms, and OnAppearing adds a bottom margin from a stored safe-area value.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuSectionDetailsView : ContentPage
    {
        /// <summary>
        /// IsSubmitFeedbackRef selects the mode for the page's whole lifetime; IsRefreshStopped is
        /// set only when a no-codes navigation is cancelled.
        /// </summary>
        bool IsSubmitFeedbackRef, IsRefreshStopped;

        public MenuSectionDetailsView(bool IsSubmitFeedback)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            IsSubmitFeedbackRef = IsSubmitFeedback;
            InitializeComponent();
            this.FlowDirection = Device.FlowDirection;
            Configuration.IsClosingScanner = false;
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if(Device.RuntimePlatform == Device.iOS)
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
            InfoWebView.HeightRequest = Configuration.ScreenHeight;
            InfoWebView.WidthRequest = Configuration.ScreenWidth;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The stored value defaults to 0, and only a positive value adds a margin, so a
            // missing entry leaves the web view margin unchanged.
            double safeArea = DependencyService.Get<ISettingService>().GetValueOrDefault("IPhoneXSafeBottom", 0d);
            if (safeArea > 0)
            {
                InfoWebView.Margin = new Thickness(0, 0, 0, safeArea);
            }
            // Runs on every appearance so that direction and header follow the current
            // Configuration.IsLTR; in feedback mode it only clears the header, leaving the source
            // set below.
            LoadLanguageSpecificContent();
            backImg.Source = "back.png";
            if (IsSubmitFeedbackRef)
            {
                InfoWebView.HeightRequest = Configuration.ScreenHeight;
                InfoWebView.WidthRequest = Configuration.ScreenWidth;
                InfoWebView.Source = URLConstants.SUBMIT_FEEDBACK_VAL;
                InfoWebView.Reload();
                // These handlers are removed before they are added on every OnAppearing in
                // feedback mode, so a page that appears twice still runs each handler once.
                InfoWebView.Navigating -= InfoWebView_Navigating;
                InfoWebView.Navigated -= InfoWebView_Navigated;
                InfoWebView.ReloadRequested -= InfoWebView_ReloadRequested;
                InfoWebView.Navigating += InfoWebView_Navigating;
                InfoWebView.Navigated += InfoWebView_Navigated;
                InfoWebView.ReloadRequested += InfoWebView_ReloadRequested;
            }
        }

        private void InfoWebView_ReloadRequested(object sender, EventArgs e)
        {
            // stop reload from here
            Configuration.isrefreshed = true;
        }

        /// <summary>
        /// Used as a timer callback; returning false makes the timer run once.
        /// </summary>
        private bool ClearRefreshFlag()
        {
            Configuration.isrefreshed = false;
            return false;
        }

        private void InfoWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            Console.WriteLine("InfoWebView_Navigated = " + e.Url);
            Configuration.isrefreshed = false;
            Console.WriteLine("InfoWebView_Navigated isrefreshed = " + Configuration.isrefreshed.ToString());
        }

        private void InfoWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            Console.WriteLine("InfoWebView_Navigating = " + e.Url);
            Console.WriteLine("InfoWebView_Navigating isrefreshed = " + Configuration.isrefreshed.ToString());
            // Example: after a reload request sets the flag, navigating to NO_CODES_PRESENT_VAL is
            // cancelled, while navigation to any other URL proceeds and then clears the flag in
            // InfoWebView_Navigated.
            if (e.Url.Equals(URLConstants.NO_CODES_PRESENT_VAL) && Configuration.isrefreshed)
            {
                e.Cancel = true;
                IsRefreshStopped = true;
                // Clearing the flag after 200 ms keeps later navigations to the same URL from
                // being blocked.
                Device.StartTimer(TimeSpan.FromMilliseconds(200), ClearRefreshFlag);

            }
        }

        public void LoadLanguageSpecificContent()
        {
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            // The early return leaves Source untouched, so the feedback URL set in OnAppearing
            // stays loaded.
            if (IsSubmitFeedbackRef)
            {
                headerLabel.Text = string.Empty;
                return;
            }
            headerLabel.Text = LanguageConstants.SCHEME_VAL;
            InfoWebView.Source = URLConstants.SCHEME_INFO_VAL;
        }

        void Back_Tapped(object sender, EventArgs e)
        {
            // Not awaited; it returns to the previous page on the navigation stack.
            this.Navigation.PopAsync();
        }
    }
}

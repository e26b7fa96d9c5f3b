/*
 * Sends the user to a fixed external address and then hands control back to the main page. The
 * constructor sizes the header and web view from stored safe-area insets, the device idiom and the
 * platform. On Android, the first OnAppearing calls OpenUrl, which sets IsGoingOut, so the next
 * appearance returns to the main page; on iOS, OpenUrl returns to it at once. The web view's
 * reload, navigating and navigated handlers share the static Configuration.isrefreshed flag to
 * cancel a navigation to that address that follows a reload request.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoCodePresentView : ContentPage
    {
        bool IsFirstLoad = false;
        /// <summary>
        /// OpenUrl sets this, so on Android the next OnAppearing returns to the main page instead
        /// of opening the address again.
        /// </summary>
        bool IsGoingOut = false;
        Settings settings;
        MainPage mainPage;
        public NoCodePresentView(Settings settings, MainPage mainPage)
        {
            this.mainPage = mainPage;
            InitializeComponent();
            Configuration.IsClosingScanner = false;
            NavigationPage.SetHasNavigationBar(this, false);
            // The insets default to 0.0 when unset, so only a positive stored value changes the
            // layout.
            double phoneXBottomPadding = DependencyService.Get<ISettingService>().GetValueOrDefault("IPhoneXSafeBottom", 0.0);
            if (phoneXBottomPadding > 0)
            {
                noCodesWebView.Margin = new Thickness(0, 0, 0, phoneXBottomPadding);
            }
            // A top inset takes precedence over the idiom-based padding; for example, a stored 44
            // gives header padding (0,44,0,0) and the tablet and phone values are skipped.
            double phoneXTopPadding = DependencyService.Get<ISettingService>().GetValueOrDefault("IPhoneXSafeTop", 0.0);
            if (phoneXTopPadding > 0)
            {
                headerLayout.Padding = new Thickness(0, phoneXTopPadding, 0, 0);
            }
            else if (Device.Idiom == TargetIdiom.Tablet)
            {
                if(Device.RuntimePlatform == "iOS")
                {
                    headerLayout.Padding = new Thickness(10, 10, 10, 10);
                }
                else
                {
                    headerLayout.Padding = new Thickness(10, 10, 10, 8);
                }
            }
            else
            {
                headerLayout.Padding = new Thickness(20, 40, 20, 15);
            }

            noCodesWebView.HeightRequest = Configuration.ScreenHeight;
            noCodesWebView.WidthRequest = Configuration.ScreenWidth;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();            
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            if (Device.RuntimePlatform == Device.Android)
            {
                if(!IsGoingOut)
                {
                    OpenUrl();
                }
                else
                {                    
                    mainPage.SetMainPage();
                }
            }
            else
            {
                // On other platforms, the page returns to the main page only when the shared
                // IsFromNoCodes flag is set.
                if(Configuration.IsFromNoCodes)
                {                    
                    mainPage.SetMainPage();
                }
            }

        }

        private void Open_Tapped(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(URLConstants.NO_CODES_PRESENT_VAL));
        }

        public void OpenUrl()
        {
            Device.OpenUri(new Uri(URLConstants.NO_CODES_PRESENT_VAL));
            if (Device.RuntimePlatform == Device.iOS)
            {
                mainPage.SetMainPage();
            }
            IsGoingOut = true;
            Configuration.IsRedirectedToNoCodePresent = true;
        }
        private void NoCodesWebView_ReloadRequested(object sender, EventArgs e)
        {
            Configuration.isrefreshed = true;
        }

        private void NoCodesWebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            Console.WriteLine("NoCodesWebView_Navigated = " + e.Url);
            Configuration.isrefreshed = false;
            Console.WriteLine("NoCodesWebView_Navigated isrefreshed = " + Configuration.isrefreshed);
        }
        private void NoCodesWebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            Console.WriteLine("NoCodesWebView_Navigating = " + e.Url);
            Console.WriteLine("NoCodesWebView_Navigating isrefreshed = " + Configuration.isrefreshed);
            // Navigation is cancelled only when it targets the external address while a reload
            // request is pending; Navigated also clears the flag once any page finishes loading.
            if (e.Url.Equals(URLConstants.NO_CODES_PRESENT_VAL))
            {
                if(Configuration.isrefreshed)
                {
                    e.Cancel = true;
                    // ClearRefreshFlag returns false, so the timer fires once and clears the flag
                    // 200 ms later, letting a later navigation to the same address go through.
                    Device.StartTimer(TimeSpan.FromMilliseconds(200), ClearRefreshFlag);
                }
                
            }

        }

        private Boolean ClearRefreshFlag()
        {
            Configuration.isrefreshed = false;
            return false;
        }

    }
}

/*
 * Shows a full-screen web view with the how-to-verify page and returns the user afterwards. The
 * constructor and OnAppearing both size the web view to the stored screen size and pad the header
 * by device type. They also apply safe-area insets read from the settings service. Each appearance
 * loads the URL and marks the tutorial as completed in settings. The Accept and Back handlers
 * share one exit path, chosen by the flag passed to the constructor.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HowToVerifyView : ContentPage
    {
        MainPage mainPage;
        /// <summary>
        /// Set once in the constructor; true makes both exit handlers pop this page instead of
        /// calling mainPage.SetMainPage.
        /// </summary>
        bool IsFromMenuSection;

        public HowToVerifyView(MainPage mainPage, Boolean IsFromMenu)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();

            // Resets a shared static flag each time this page is constructed.
            Configuration.IsClosingScanner = false;

            this.mainPage = mainPage;
            IsFromMenuSection = IsFromMenu;

            FlowDirection = Device.FlowDirection;

            // Insets are read from settings with 0.0 as the default, so a missing key leaves the
            // margins unchanged.
            var safeBottom = DependencyService.Get<ISettingService>()
                                         .GetValueOrDefault("IPhoneXSafeBottom",0.0);



            if (safeBottom > 0)
            {
                HowToVerifyWebView.Margin = new Thickness(0, 0, 0, safeBottom);
            }

            var safeTop = DependencyService.Get<ISettingService>()
                                        .GetValueOrDefault("IPhoneXSafeTop", 0.0);

            if (safeTop > 0)
            {
                headerLayout.Padding = new Thickness(0, safeTop, 0, 0);
            }


            // These paddings are reapplied in OnAppearing, so the two blocks must stay in step.
            if (Device.Idiom == TargetIdiom.Tablet)
            {
                if(Device.RuntimePlatform == "iOS")
                {
                    headerLayout.Padding = new Thickness(10, 10, 10, 10);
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

            HowToVerifyWebView.HeightRequest = Configuration.ScreenHeight;
            HowToVerifyWebView.WidthRequest = Configuration.ScreenWidth;
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The header is hidden on every appearance, so the header padding set below has no
            // visible effect while it stays hidden.
            headerLayout.IsVisible = false;
            AndroidBoxView.IsVisible = Device.RuntimePlatform == "Android";


            if (Device.Idiom == TargetIdiom.Tablet)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    headerLayout.Padding = new Thickness(10, 10, 10, 10);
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

            AcceptBtnLayout.IsVisible = true;

            HowToVerifyWebView.HeightRequest = Configuration.ScreenHeight;
            HowToVerifyWebView.WidthRequest = Configuration.ScreenWidth;
            this.okButton.Text = LanguageConstants.SKIP_VAL;
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;

            var safeBottom = DependencyService.Get<ISettingService>()
                                              .GetValueOrDefault("IPhoneXSafeBottom", 0.0);

            var safeTop = DependencyService.Get<ISettingService>()
                                        .GetValueOrDefault("IPhoneXSafeTop", 0.0);

            // With safeBottom 34 and safeTop 44, the web view gets margins 0,44,0,34 and the
            // button bar 0,0,0,34. With safeBottom 0, the web view margin is left alone and the
            // button bar gets a bottom margin of 10.
            if (safeBottom > 0)
            {
                HowToVerifyWebView.Margin = new Thickness(0, safeTop, 0, safeBottom);
                AcceptBtnLayout.Margin = new Thickness(0, 0, 0, safeBottom);
            }
            else
            {
                AcceptBtnLayout.Margin = new Thickness(0, 0, 0, 10);
            }

            // An empty or null URL leaves any earlier Source in place.
            if (!string.IsNullOrEmpty(URLConstants.HOW_TO_VERIFY_VAL))
            {
                HowToVerifyWebView.Source = URLConstants.HOW_TO_VERIFY_VAL;
            }

            // Writes the completed marker on every appearance and then calls Save, even if the
            // page is left without pressing Accept.
            DependencyService.Get<ISettingService>()
                         .AddOrUpdateValue("IsTutorialView", "Completed");

            DependencyService.Get<ISettingService>().Save();
        }

        void Accept_Clicked(System.Object sender, System.EventArgs e)
        {
            if (IsFromMenuSection)
            {
                Navigation.PopAsync();
                return;
            }
            mainPage.SetMainPage();
        }

        /// <summary>
        /// Same exit logic as Accept_Clicked, so the back tap and the button behave the same way.
        /// </summary>
        void Back_Tapped(System.Object sender, System.EventArgs e)
        {
            if (IsFromMenuSection)
            {
                Navigation.PopAsync();
                return;
            }
            mainPage.SetMainPage();
        }
    }
}

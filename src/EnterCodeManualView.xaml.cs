/*
 * Displays a page where the user types a code by hand and submits it. The constructor sets an
 * EnterCodeManualViewModel as the binding context, then sizes and pads the layout for the device
 * type and platform. It also applies localized text, direction and colors. Each time the page
 * appears it reapplies direction and text and puts focus in the entry, except when returning from
 * feedback. Submitting logs an analytics event and passes the entry text to the view model.
 */
using System;
using AlvoNix.Services;
using AlvoNix.ViewModels;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterCodeManualView : ContentPage
    {
        // ------------Global Declaration------------
        HttpService _httpService;
        UserService service;
        MainPage mainPage;
        EnterCodeManualViewModel enterCodeManualViewModel;
        //----------------Constructor-----------------
        public EnterCodeManualView(MainPage mainPage)
        {
            
            NavigationPage.SetHasNavigationBar(this, false);
            // The view model gets this page's Navigation and the page itself.
            enterCodeManualViewModel = new EnterCodeManualViewModel(this.Navigation, this);
            this.BindingContext = enterCodeManualViewModel;
            InitializeComponent();
            Configuration.IsClosingScanner = false;
            this.mainPage = mainPage;

            FlowDirection = Device.FlowDirection;
            ScanCode.BorderRadius = 5;
            ScanCode.BackgroundColor = Color.White;
            ScanCode.BorderWidth = 2;

            // Phones on iOS get 40 of top padding and other phones get 15. Tablets and any other
            // idiom get 20/40/20/15.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                
                if (Device.RuntimePlatform == Device.iOS)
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
            // Uses 80% of the screen width after taking off 60. For example, a width of 360 gives
            // (360 - 60) * 8 / 10 = 240.
            ScanCode.WidthRequest = (Configuration.ScreenWidth - 60) * 8 / 10;           
            ScanCode.TextColor = Color.Black;
            LoadLanguageSpecificContent();
            LoadColorSpecifications();
            _httpService = new HttpService();

            // Removes all default headers from the new HttpService before UserService is built on
            // it.
            _httpService.DefaultHeader.Clear();

            service = new UserService(_httpService);
        }
       
        //-------------Load Color Specifications-------------

        void LoadColorSpecifications()
        {
            headerLayout.BackgroundColor = Color.FromHex(ColourConstants.HEADER_FOOTER_BG_COLOR_CODE);
            ScanCode.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
        }

        //to set the language of the page as set by the User
        void LoadLanguageSpecificContent()
        {
            FlowDirection = (Configuration.IsLTR) ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            ScanCode.FlowDirection = (Configuration.IsLTR) ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            headerLabel.Text = LanguageConstants.ENTER_CODE_MANUAL_VAL;
            ScanCode.Placeholder = LanguageConstants.ENTER_CODE_HERE_VAL;
        }

        //---------------On Appearing---------------
        protected override void OnAppearing()
        {
            base.OnAppearing();
            FlowDirection = (Configuration.IsLTR) ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            ScanCode.FlowDirection = (Configuration.IsLTR) ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            // The flag is cleared here, so only this one appearance skips focusing the entry.
            if (Configuration.IsRedirectedToFeedback == true)
            {
                Configuration.IsRedirectedToFeedback = false;
            }
            else
            {
                ScanCode.Focus();
            }

            LoadLanguageSpecificContent();
        }

        //-------------Execute Button methods-------------
        async void SubmitClicked(object sender, System.EventArgs e)
        {
            Analytics.TrackEvent("Manual Code Entry");
            await enterCodeManualViewModel.ExecuteSubmitClicked(ScanCode.Text);
        }
    }
}

/*
 * Shows the terms and conditions in a web view in one of two modes: on first launch with an accept
 * button, or from the menu with a back button. The constructor fixes the header padding and
 * chooses which controls are visible for the mode. OnAppearing loads the translated content, or
 * asks the view model to fetch the app configuration while no languages are loaded. Accepting
 * saves a flag, opens MainPage and removes this page from the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvoNix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditionsView : ContentPage
    {
        TermsAndConditionsViewModel viewModel;
        bool IsFirstLaunch;
        public TermsAndConditionsView(bool IsFromMenu)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            viewModel = new TermsAndConditionsViewModel(Navigation, this);
            BindingContext = viewModel;
            Configuration.IsClosingScanner = false;
            // Opening from the menu means this is not a first launch.
            IsFirstLaunch = !IsFromMenu;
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
            backImg.IsVisible = !IsFirstLaunch;
            boxView.IsVisible = IsFirstLaunch;
            // Hidden until LoadLanguageSpecificContent runs, which shows it only on a first
            // launch.
            AcceptBtnLayout.IsVisible = false;
            termsWebView.HeightRequest = Configuration.ScreenHeight;
            termsWebView.WidthRequest = Configuration.ScreenWidth;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A stored bottom inset, 0 by default, is applied to both the web view and the button
            // when positive; otherwise the button gets a fixed 10.
            double safeBottomValue = DependencyService.Get<ISettingService>().GetValueOrDefault("IPhoneXSafeBottom", 0.00);
            if (safeBottomValue > 0.00)
            {
                termsWebView.Margin = new Thickness(0, 0, 0, safeBottomValue);
                AcceptBtnLayout.Margin = new Thickness(0, 0, 0, safeBottomValue);
            }
            else
            {
                AcceptBtnLayout.Margin = new Thickness(0, 0, 0, 10);
            }
            if (Configuration.listOfLanguages.Count == 0)
            {
                viewModel.GetAppConfigurations();
            }
            else
            {
                LoadLanguageSpecificContent();
            }

        }


        void Back_Tapped(object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }

        public void LoadLanguageSpecificContent()
        {
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            headerLabel.Text = LanguageConstants.TERMS_AND_CONDITIONS_VAL;
            termsWebView.Source = URLConstants.TERMS_AND_CONDITIONS_VAL;
            AcceptBtnLayout.IsVisible = IsFirstLaunch;
        }
        async void Accept_Clicked(object sender, System.EventArgs e)
        {
            // Saved before navigating.
            DependencyService.Get<ISettingService>().AddOrUpdateValue("IsTermsAccepted", "true");
            DependencyService.Get<ISettingService>().Save();
            await Navigation.PushAsync(new MainPage());
            // After MainPage is pushed, every TermsAndConditionsView in the stack is removed, so
            // going back from MainPage cannot return here.
            if (Navigation != null && Navigation.NavigationStack.Count() > 0)
            {
                // ToList copies the stack so pages can be removed during the loop.
                foreach (var page in Navigation.NavigationStack.ToList())
                {
                    if (page is TermsAndConditionsView)
                    {
                        Navigation.RemovePage(page);
                    }
                }
            }
        }

    }
}

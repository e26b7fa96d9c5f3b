/*
 * Shows the outcome of a scan whose code was rejected or could not be checked, and offers a way on
 * to feedback. The constructor sets padding by device and platform, styles the borders, shows the
 * scanned code, and picks images from the shared Configuration.IsErrorResponse flag before it
 * loads text and colours. OnAppearing reloads the text and then clears that flag. Submit_Tapped
 * marks a feedback redirect, leaves for the feedback target and takes every page of this type off
 * the navigation stack.
 */
using System;
using System.Linq;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScanResultsNegativeView : ContentPage
	{
        private bool IsRedirected;

        public ScanResultsNegativeView (string code, bool isPackCode)
		{
			InitializeComponent ();
			Configuration.IsClosingScanner = false;
            // Text direction follows the shared IsLTR setting, so right-to-left languages mirror
            // the whole page.
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            // Only iOS phones get the larger 40-unit top padding; tablets on any platform get
            // 20/40/20/15.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    headerLayout.Padding = new Thickness(10, 40, 10, 10);
                }
                else
                {
                    headerLayout.Padding = new Thickness(10, 15, 10, 8);
                    subLayout.Padding = new Thickness(0, 10, 0, 0);
                }
            }
            else
            {
                headerLayout.Padding = new Thickness(20, 40, 20, 15);
            }
            NavigationPage.SetHasNavigationBar(this, false);
            productInfoLayout.BorderRadius = 5;
            productInfoLayout.BorderWidth = 2;
            categoryLayout.BorderRadius = 3;
            categoryLayout.BorderWidth = 2;
            commentsEditor.BorderRadius = 3;
            commentsEditor.BorderWidth = 2;
            commentsEditor.HeightRequest = 150;
            CodeValue.Text = code;
            // The error flag must be read here, since OnAppearing clears it; when it is set, the
            // error image is shown and the save image is hidden.
            errorImage.Source = Configuration.IsErrorResponse ? "httperror.png" : "cross.png";
            okImage.IsVisible = Configuration.IsErrorResponse ? false : true;
            cancelImage.Source = "cancel.png";
            okImage.Source = "save.png";
            LoadLanguageSpecificContent();
            LoadColorSpecifications();
        }

        private void LoadColorSpecifications()
        {
            headerLayout.BackgroundColor = Color.FromHex(ColourConstants.HEADER_FOOTER_BG_COLOR_CODE);
            productInfoLayout.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            categoryLayout.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            commentsEditor.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            codeLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            CodeValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            gotoFeedbackLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            colorLayout.BackgroundColor = Color.FromHex(ColourConstants.NEGATIVE_RESPONSE_BG_COLOR_CODE);
        }

        private void LoadLanguageSpecificContent()
        {
            headerLabel.Text = LanguageConstants.PRODUCT_VAL;
            codeLbl.Text = LanguageConstants.SCAN_CODE_VAL;
            // In the constructor and on the first OnAppearing the flag still holds its scan value;
            // on later appearances it is false, so the text turns to the feedback prompt while the
            // images set in the constructor stay.
            if (Configuration.IsErrorResponse == true)
            {
                gotoFeedbackLbl.Text = LanguageConstants.UNABLE_TO_VERIFY_VAL;
            }
            else
            {
                gotoFeedbackLbl.Text = LanguageConstants.GO_TO_FEEDBACK_VAL;
            }
        }

        private void Category_Tapped(object sender, EventArgs e)
        {
            // Focusing the picker opens its list, so tapping anywhere on the category area acts
            // like tapping the picker.
            categoryPicker.Focus();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            LoadLanguageSpecificContent();
            // Reset after the text load so the error state affects only the first appearance and
            // does not carry over to a later result page.
            Configuration.IsErrorResponse = false;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        private void Back_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Submit_Tapped(object sender, EventArgs e)
        {
            Analytics.TrackEvent("Feedback Tapped");
            Configuration.IsRedirectedToFeedback = true;
            // Android opens the feedback address in an outside app; other platforms push the
            // in-app details page instead.
            if (Device.RuntimePlatform == "Android")
            {
                Device.OpenUri(new Uri(URLConstants.SUBMIT_FEEDBACK_VAL));
            }
            else
            {
                Navigation.PushAsync(new MenuSectionDetailsView(true));
            }
            if (Navigation != null && Navigation.NavigationStack.Count() > 0)
            {
                // ToList takes a copy so pages can be removed while looping; every
                // ScanResultsNegativeView, including this one, leaves the stack, so going back
                // skips them.
                foreach (var page in Navigation.NavigationStack.ToList())
                {
                    if (page is ScanResultsNegativeView)
                    {
                        Navigation.RemovePage(page);
                    }
                }
            }
        }
    }
}

/*
 * Sets up the Xamarin.Forms application. The constructor first loads the shared colour codes into
 * the static fields of ColourConstants, then reads two stored settings to choose the first page.
 * With no saved language name it opens language selection; if the terms are not yet accepted it
 * opens the terms page; otherwise it opens the main page. Each of these pages is wrapped in a
 * NavigationPage with white bar text. App Center analytics and crash reporting start in OnStart.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace AlvoNix
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // Runs before any page is built below, so those pages see the loaded values; the codes
            // given here equal the field initialisers, so the colours stay as declared.
            ColourConstants.LoadColors(new Dictionary<string, string>
                {
                    {"HEADER_FOOTER_BG_COLOR_CODE", "#B5001C"},
                    {"MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE", "#000000"},
                    {"PAGE_BG_COLOR_CODE", "#FFFFFF"},
                    {"TEXT_SCANNER_BG_CODE", "#000000"},
                    {"POSTIVIE_RESPONSE_BG_COLOR_CODE", "#00FF00"},
                    {"NEGATIVE_RESPONSE_BG_COLOR_CODE", "#FF0000"},
                    {"MENU_STYLING_BG_COLOR_CODE", "#58595B"}
                });

            // The language check comes first, so with no stored language name the terms setting is
            // never read.
            if (string.IsNullOrEmpty(DependencyService.Get<ISettingService>().GetValueOrDefault("SelectedLanguageName", string.Empty))) {
                MainPage = new NavigationPage(new LanguageSelectionView(false)) {
                    BarTextColor = Color.White
                };
            } else if(DependencyService.Get<ISettingService>().GetValueOrDefault("IsTermsAccepted", "false").Equals("false")) {
                // Only the exact string "false", which is also the default when the key is absent,
                // shows this page; any other stored value, such as "False", falls through to the
                // main page.
                MainPage = new NavigationPage(new TermsAndConditionsView(false)) {
                    BarTextColor = Color.White
                };
            } else {
                MainPage = new NavigationPage(new MainPage()) {
                    BarTextColor = Color.White 
                };
            }
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Starts App Center from OnStart with one entry per platform in the string, enabling
            // the Analytics and Crashes services.
            AppCenter.Start("android={ANDROID_APP_SECRET};" +
                  "ios={IOS_APP_SECRET};",
                  typeof(Analytics), typeof(Crashes));
            
        }

        protected override void OnSleep()
        {
            base.OnSleep();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }
    }

    /// <summary>
    /// Holds the colour codes as mutable static strings shared across the app; the empty instance
    /// constructor adds nothing, since every member is static.
    /// </summary>
    public class ColourConstants
    {
        public static string HEADER_FOOTER_BG_COLOR_CODE = "#B5001C";
        public static string MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE = "#000000";
        public static string PAGE_BG_COLOR_CODE = "#FFFFFF";
        public static string TEXT_SCANNER_BG_CODE = "#000000";
        public static string NEGATIVE_RESPONSE_BG_COLOR_CODE = "#FF0000";
        public static string POSITIVE_RESPONSE_BG_COLOR_CODE = "#00FF00";
        public static string MENU_STYLING_BG_COLOR_CODE = "#58595B";

        public ColourConstants()
        {
        }

        /// <summary>
        /// Every key must be present, or the Dictionary indexer throws KeyNotFoundException. Keys
        /// must match exactly as spelled, including "POSTIVIE" for the positive colour.
        /// </summary>
        public static void LoadColors(Dictionary<string, string> data)
        {
            ColourConstants.HEADER_FOOTER_BG_COLOR_CODE = data["HEADER_FOOTER_BG_COLOR_CODE"];
            ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE = data["MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE"];
            ColourConstants.PAGE_BG_COLOR_CODE = data["PAGE_BG_COLOR_CODE"];
            ColourConstants.TEXT_SCANNER_BG_CODE = data["TEXT_SCANNER_BG_CODE"];
            ColourConstants.NEGATIVE_RESPONSE_BG_COLOR_CODE = data["NEGATIVE_RESPONSE_BG_COLOR_CODE"];
            ColourConstants.POSITIVE_RESPONSE_BG_COLOR_CODE = data["POSTIVIE_RESPONSE_BG_COLOR_CODE"];
            ColourConstants.MENU_STYLING_BG_COLOR_CODE = data["MENU_STYLING_BG_COLOR_CODE"];
        }
    }
}

/*
 * Shows the result of a scan on a page that has three bordered cards: one for aggregation data,
 * one for a physical pack and one for a digital pack. The constructor shows exactly one card,
 * picked from the response, and fills its value labels from the scanned code and the response,
 * putting "-" in any field that is null or empty. It then sets every caption from
 * LanguageConstants and every colour from ColourConstants. OnAppearing sets the captions again
 * each time the page comes into view, and tapping back pops the page off the navigation stack.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlvoNix.Models;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanResultsView : ContentPage
    {
        /// <summary>
        /// Fills the page from the scanned code and the service response. Both arguments are
        /// dereferenced without checks, so neither may be null. When IsPackCode is true, dto.pack
        /// must also be non-null; otherwise dto.Aggregation must be non-null.
        /// </summary>
        public ScanResultsView(string code, ScanServiceResponseDTO dto)
        {
            // Must run first, because it creates the named XAML elements (headerLayout, the cards
            // and the labels) that the rest of the constructor uses.
            InitializeComponent();
            // Sets the shared static flag on Configuration back to false each time this page is
            // built.
            Configuration.IsClosingScanner = false;
            NavigationPage.SetHasNavigationBar(this, false);
            // Mirrors the whole page for right-to-left languages, using the direction flag held in
            // Configuration.
            FlowDirection = Configuration.IsLTR ? Xamarin.Forms.FlowDirection.LeftToRight : Xamarin.Forms.FlowDirection.RightToLeft;
            //Set according to phone or tab
            if (Xamarin.Forms.Device.Idiom == TargetIdiom.Phone)
            {
                //Set according to os(ios or android)
                if (Device.RuntimePlatform == "iOS")
                {
                    // On iOS phones the header gets a 40-unit top inset instead of the 15 used on
                    // other phone platforms.
                    headerLayout.Padding = new Xamarin.Forms.Thickness(10, 40, 10, 10);
                }
                else
                {
                    // Covers every phone platform that is not "iOS", not only Android.
                    headerLayout.Padding = new Xamarin.Forms.Thickness(10, 15, 10, 8);
                }
            }
            else
            {
                // Tablets and other non-phone idioms get the same padding whatever the platform.
                headerLayout.Padding = new Xamarin.Forms.Thickness(20, 40, 20, 15);
                }
            // All three cards get the same radius of 5 and width of 2; their border colour is set
            // later in LoadColorSpecifications.
            productInfoLayout.BorderRadius = 5;
            productInfoLayout.BorderWidth = 2;
            productInfoPackPhysicalLayout.BorderRadius = 5;
            productInfoPackPhysicalLayout.BorderWidth = 2;
            productInfoPackDigitalLayout.BorderRadius = 5;
            productInfoPackDigitalLayout.BorderWidth = 2;

            // Removes line feeds only, so a carriage return would stay in the code; for example,
            // "ABC\n123" becomes "ABC123".
            code = code.Replace("\n", string.Empty);
           
            // Puts the code on the aggregation card and the physical pack card before the branch;
            // each branch then writes the code again into the labels of its own card.
            codeValue.Text = code;
            CodePackValue.Text = code;
            if (dto.IsPackCode == true)
            {
                productInfoLayout.IsVisible = false;
                // Inside this branch the IsPackCode term is always true, so visibility depends
                // only on CustomsAuthority: null or empty shows the physical card, anything else
                // shows the digital card. Exactly one of the two is visible.
                productInfoPackPhysicalLayout.IsVisible = dto.IsPackCode && string.IsNullOrEmpty(dto.pack.CustomsAuthority);
                productInfoPackDigitalLayout.IsVisible = dto.IsPackCode && !string.IsNullOrEmpty(dto.pack.CustomsAuthority);
                // Uses the same test as the visibility lines above, so the card that gets filled
                // is always the one that is shown.
                if (string.IsNullOrEmpty(dto.pack.CustomsAuthority))
                {
                    CodePackValue.Text = code;
                    descPackValue.Text = string.IsNullOrEmpty(dto.pack.ProductDescription) ? "-" : dto.pack.ProductDescription;
                    manufacturerPackValue.Text = string.IsNullOrEmpty(dto.pack.OrganisationName) ? "-" : dto.pack.OrganisationName;
                    originPackValue.Text = string.IsNullOrEmpty(dto.pack.CountryOfManufacture) ? "-" : dto.pack.CountryOfManufacture;
                    // The manufacture date is shown in month-and-year form, unlike the clearance
                    // dates, which use GetFormattedDate.
                    prodDatePackValue.Text = string.IsNullOrEmpty(dto.pack.DateOfManufacture) ? "-" : Configuration.GetFormattedDateMMYYYY(dto.pack.DateOfManufacture);
                }
                else
                {
                    // The digital card also shows the customs authority and clearance date, which
                    // the physical card has no labels for.
                    codeDigitalValue.Text = code;
                    descDigitalValue.Text = string.IsNullOrEmpty(dto.pack.ProductDescription) ? "-" : dto.pack.ProductDescription;
                    manufaturerDigitalValue.Text = string.IsNullOrEmpty(dto.pack.OrganisationName) ? "-" : dto.pack.OrganisationName;
                    originDigitalValue.Text = string.IsNullOrEmpty(dto.pack.CountryOfManufacture) ? "-" : dto.pack.CountryOfManufacture;
                    dateDigitalValue.Text = string.IsNullOrEmpty(dto.pack.DateOfManufacture) ? "-" : Configuration.GetFormattedDateMMYYYY(dto.pack.DateOfManufacture);
                    customsDigitalValue.Text = string.IsNullOrEmpty(dto.pack.CustomsAuthority) ? "-" : dto.pack.CustomsAuthority;
                    // The clearance date is read from CustomersClearanceDate and shown with the
                    // full date format.
                    cleranceDigitalValue.Text = string.IsNullOrEmpty(dto.pack.CustomersClearanceDate) ? "-" : Configuration.GetFormattedDate(dto.pack.CustomersClearanceDate);
                }
            }
            else
            {
                // For a code that is not a pack, only the aggregation card is shown and both pack
                // cards are hidden.
                productInfoLayout.IsVisible = true;
                productInfoPackPhysicalLayout.IsVisible = false;
                productInfoPackDigitalLayout.IsVisible = false;
                codeValue.Text = code;
                // These fields come from the Aggregation object rather than pack, and here both
                // dates use GetFormattedDate.
                manufacturerValue.Text = string.IsNullOrEmpty(dto.Aggregation.PackingOrganisationName) ? "-" : dto.Aggregation.PackingOrganisationName;
                originValue.Text = string.IsNullOrEmpty(dto.Aggregation.CountryOfPacking) ? "-" : dto.Aggregation.CountryOfPacking;
                prodDateValue.Text = string.IsNullOrEmpty(dto.Aggregation.DateOfPacking) ? "-" : Configuration.GetFormattedDate(dto.Aggregation.DateOfPacking);
                customsValue.Text = string.IsNullOrEmpty(dto.Aggregation.CustomsAuthority) ? "-" : dto.Aggregation.CustomsAuthority;
                dateValue.Text = string.IsNullOrEmpty(dto.Aggregation.CustomersClearanceDate) ? "-" : Configuration.GetFormattedDate(dto.Aggregation.CustomersClearanceDate);

            }
            // Captions and colours do not depend on the response, so they are applied the same way
            // whichever card was chosen.
            LoadLanguageSpecificContent();
            LoadColorSpecifications();
        }

        /// <summary>
        /// Loads the color specifications.
        /// </summary>
        private void LoadColorSpecifications()
        {
            // Colours every caption and value label on all three cards, including the hidden ones,
            // with one shared text colour. The header and the card borders take their colours from
            // separate constants.
            headerLayout.BackgroundColor = Color.FromHex(ColourConstants.HEADER_FOOTER_BG_COLOR_CODE);
            productInfoLayout.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            productInfoPackPhysicalLayout.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);
            productInfoPackDigitalLayout.BorderColor = Color.FromHex(ColourConstants.MENU_SECTION_FOOTER_ICON_SELECTED_COLOR_CODE);

            codeLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            codeValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);

            manufacturerLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            manufacturerValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);

            originLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            originValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);

            prodDateLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            prodDateValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);

            customsLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            customsValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);

            dateLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            dateValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);

            codeDigitalLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            codeDigitalValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            descDigitalLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            descDigitalValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            manufaturerDigitalLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            manufaturerDigitalValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            originDigitalLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            originDigitalValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            dateDigitalLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            dateDigitalValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            customsDigitalLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            customsDigitalValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            cleranceDigitalLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            cleranceDigitalValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            codePackLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            CodePackValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            descPackLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            descPackValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            manufacturerPackLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            manufacturerPackValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            originPackLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            originPackValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            prodDatePackLbl.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            prodDatePackValue.TextColor = Color.FromHex(ColourConstants.TEXT_SCANNER_BG_CODE);
            // Gives the result banner the positive-response background colour.
            colorLayout.BackgroundColor = Color.FromHex(ColourConstants.POSITIVE_RESPONSE_BG_COLOR_CODE);
           
        }

        /// <summary>
        /// Get the label text in the selected language
        /// </summary>
        private void LoadLanguageSpecificContent()
        {
            // Assigned directly with no null check, unlike the captions below, which turn a null
            // or empty constant into "".
            headerLabel.Text = LanguageConstants.PRODUCT_VAL;
            codeLbl.Text = string.IsNullOrEmpty(LanguageConstants.SCAN_CODE_VAL) ? "" : LanguageConstants.SCAN_CODE_VAL;
            manufacturerLbl.Text = string.IsNullOrEmpty(LanguageConstants.MANUFACTURER_VAL) ? "" : LanguageConstants.MANUFACTURER_VAL;
            originLbl.Text = string.IsNullOrEmpty(LanguageConstants.PACKING_LOCATION_VAL) ? "" : LanguageConstants.PACKING_LOCATION_VAL;
            prodDateLbl.Text = string.IsNullOrEmpty(LanguageConstants.PACKING_DATE_VAL) ? "" : LanguageConstants.PACKING_DATE_VAL;
            customsLbl.Text = string.IsNullOrEmpty(LanguageConstants.CUSTOMS_AUTHORITY_VAL) ? "" : LanguageConstants.CUSTOMS_AUTHORITY_VAL;
            dateLbl.Text = string.IsNullOrEmpty(LanguageConstants.CLEARANCE_DATE_VAL) ? "" : LanguageConstants.CLEARANCE_DATE_VAL;

            // The digital and physical pack cards share SCAN_CODE_VAL and MANUFACTURER_VAL with
            // the aggregation card, so changing one constant renames the caption on all three.
            codeDigitalLbl.Text = string.IsNullOrEmpty(LanguageConstants.SCAN_CODE_VAL) ? "" : LanguageConstants.SCAN_CODE_VAL;
            // The digital and physical pack cards use COUNTRY_OF_ORIGIN_VAL and
            // PRODUCTION_DATE_VAL, while the aggregation card uses the packing-location and
            // packing-date captions.
            descDigitalLbl.Text = string.IsNullOrEmpty(LanguageConstants.PRODUCT_DESCRIPTION_VAL) ? "" : LanguageConstants.PRODUCT_DESCRIPTION_VAL;
            manufaturerDigitalLbl.Text = string.IsNullOrEmpty(LanguageConstants.MANUFACTURER_VAL) ? "" : LanguageConstants.MANUFACTURER_VAL;
            originDigitalLbl.Text = string.IsNullOrEmpty(LanguageConstants.COUNTRY_OF_ORIGIN_VAL) ? "" : LanguageConstants.COUNTRY_OF_ORIGIN_VAL;
            dateDigitalLbl.Text = string.IsNullOrEmpty(LanguageConstants.PRODUCTION_DATE_VAL) ? "" : LanguageConstants.PRODUCTION_DATE_VAL;
            customsDigitalLbl.Text = string.IsNullOrEmpty(LanguageConstants.CUSTOMS_AUTHORITY_VAL) ? "" : LanguageConstants.CUSTOMS_AUTHORITY_VAL;
            cleranceDigitalLbl.Text = string.IsNullOrEmpty(LanguageConstants.CLEARANCE_DATE_VAL) ? "" : LanguageConstants.CLEARANCE_DATE_VAL;

            codePackLbl.Text = string.IsNullOrEmpty(LanguageConstants.SCAN_CODE_VAL) ? "" : LanguageConstants.SCAN_CODE_VAL;
            descPackLbl.Text = string.IsNullOrEmpty(LanguageConstants.PRODUCT_DESCRIPTION_VAL) ? "" : LanguageConstants.PRODUCT_DESCRIPTION_VAL;
            manufacturerPackLbl.Text = string.IsNullOrEmpty(LanguageConstants.MANUFACTURER_VAL) ? "" : LanguageConstants.MANUFACTURER_VAL;
            originPackLbl.Text = string.IsNullOrEmpty(LanguageConstants.COUNTRY_OF_ORIGIN_VAL) ? "" : LanguageConstants.COUNTRY_OF_ORIGIN_VAL;
            prodDatePackLbl.Text = string.IsNullOrEmpty(LanguageConstants.PRODUCTION_DATE_VAL) ? "" : LanguageConstants.PRODUCTION_DATE_VAL;
            
            // Text for the result banner that LoadColorSpecifications colours with the
            // positive-response background.
            successLbl.Text = string.IsNullOrEmpty(LanguageConstants.Eligible_Tax_Product_VAL) ? "" : LanguageConstants.Eligible_Tax_Product_VAL;
        }

        /// <summary>
        /// Only calls the base method, so a change of size or rotation does not change any of the
        /// padding chosen in the constructor.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// navigates back to the parent page.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Argument</param>
        private void Back_Tapped(object sender, EventArgs e)
        {
            // Returns to the previous page in the navigation stack. The task is not awaited, so
            // this handler finishes before the pop completes.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Runs each time the page becomes visible, including on return from a page pushed on top
        /// of it.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Sets the captions again so they match the current LanguageConstants values. The flow
            // direction, padding, colours and scanned data stay as the constructor set them.
            LoadLanguageSpecificContent();
        }
    }
}

/*
 * Holds the static state the pages share (flags, screen size, the language list) and turns server
 * responses into stored settings and loaded texts. LoadAPIConfigurations writes the customer id,
 * both endpoint blocks and every app setting through ISettingService and then saves them in one
 * call. LoadLanguageContent maps one language's labels and redirection links onto
 * LanguageConstants and URLConstants by key. ConstructScanDTO fills a scan request with this
 * device's id from the same setting service. The date helpers reformat server dates with the
 * invariant culture and return the raw text when it does not parse. Every service is resolved
 * through DependencyService, so the platform must register ISettingService and INetworkService
 * before these methods run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AlvoNix.Models;
using Xamarin.Forms;

namespace AlvoNix
{
    /// <summary>
    /// State shared by the pages, and the steps that load the remote configuration and a language
    /// into the settings, LanguageConstants and URLConstants.
    /// </summary>
    public static class Configuration
    {
        #region Flags
        public static bool IsLTR = true;
        public static bool IsClosingScanner;
        /// <summary>
        /// HttpService sets this after every request: true on an exception or a non-success status,
        /// false on success. It therefore reflects only the most recent request, whichever page
        /// sent it.
        /// </summary>
        public static bool IsErrorResponse;
        public static bool IsForceLanguageSelection;
        public static bool IsFromNoCodes;
        public static bool IsRedirectedToFeedback;
        public static bool IsRedirectedToNoCodePresent;
        public static bool isrefreshed;
        public static string IssuePath = "";

        /// <summary>
        /// Set by the device at start.
        /// </summary>
        public static double ScreenWidth;
        public static double ScreenHeight;

        /// <summary>
        /// One list instance that starts empty, so every page reading this field sees the same
        /// languages.
        /// </summary>
        public static List<AppLanguage> listOfLanguages = new List<AppLanguage>();

        /// <summary>
        /// Shown in English because no language has been loaded when this alert appears. Its only
        /// button retries.
        /// </summary>
        public static string NO_LANGUAGES_ALERT_DEFAULT = "Unable to load the app configuration. Please try again.";
        /// <summary>
        /// The retry button's label, in English for the same reason as the alert text above.
        /// </summary>
        public static string NO_LANGUAGES_ALERT_OK = "Retry";
        #endregion

        public static bool IsNetworkAvailable()
        {
            // The service is resolved again on each call, so the answer is whatever the registered
            // INetworkService reports at that moment; nothing is cached here.
            return DependencyService.Get<INetworkService>().CheckInternetConnection();
        }

        /// <summary>
        /// Saves the customer id, the sign-in and scan endpoints with their credentials, and each
        /// app setting under its own key. A missing endpoint block is saved as empty values.
        /// </summary>
        public static void LoadAPIConfigurations(AppConfigurationsV2ResponseDTO response)
        {
            var settingService = DependencyService.Get<ISettingService>();
            // The id is stored as text because AddOrUpdateValue takes strings. Readers get it back
            // through GetValueOrDefault with their own type.
            settingService.AddOrUpdateValue("CustomerID", response.CustomerId.ToString());
            // Through ?. and ??, a missing auth block or a missing field stores an empty string
            // instead of skipping the key. A response without the block therefore overwrites an
            // endpoint saved earlier with empty text.
            settingService.AddOrUpdateValue("UserAuthEndPoint", response.UserAuthResponse?.EndPoint ?? string.Empty);
            settingService.AddOrUpdateValue("UserAuthClientId", response.UserAuthResponse?.Client_Id ?? string.Empty);
            settingService.AddOrUpdateValue("UserAuthClientSecret", response.UserAuthResponse?.Client_Secret ?? string.Empty);
            settingService.AddOrUpdateValue("ScanCodeEndPoint", response.ScanCodeAuthResponse?.EndPoint ?? string.Empty);
            settingService.AddOrUpdateValue("ScanCodeClientId", response.ScanCodeAuthResponse?.Client_Id ?? string.Empty);
            settingService.AddOrUpdateValue("ScanCodeClientSecret", response.ScanCodeAuthResponse?.Client_Secret ?? string.Empty);
            // Unlike the endpoint keys, a null settings list writes nothing, so app settings saved
            // by an earlier call keep their values.
            if (response.AppSettingResponse != null)
            {
                foreach (var setting in response.AppSettingResponse)
                {
                    // Keys come from the server and are written after the fixed keys above. A
                    // setting named like one of them, such as CustomerID, overwrites it, and if a
                    // key repeats, the last value written stays.
                    settingService.AddOrUpdateValue(setting.Key, setting.Value);
                }
            }
            // Per ISettingService, the calls above only change values in memory. Without this Save
            // nothing reaches the device, and a restart would bring back the old values.
            settingService.Save();
        }

        /// <summary>
        /// Loads the texts of the language into LanguageConstants and its links into URLConstants.
        /// </summary>
        public static void LoadLanguageContent(AppLanguage language)
        {
            // The whole dictionary is built before LoadLanguage runs. If LanguageLabels is null,
            // the first entry throws NullReferenceException and LanguageConstants keeps its
            // previous texts; a null label is passed on as a null value.
            var labels = language.LanguageLabels;
            // A collection initializer calls Add for each entry, so if two of these constants held
            // the same key the build would throw ArgumentException before anything loads.
            LanguageConstants.LoadLanguage(new Dictionary<string, string>
                {
                    { LanguageConstants.SETTINGS_LBL, labels.Settings },
                    { LanguageConstants.PREFERENCES_LBL, labels.PREFERENCES },
                    { LanguageConstants.HELP_LBL, labels.HELP },
                    { LanguageConstants.SCHEME_LBL, labels.SchemeInformation },
                    { LanguageConstants.VERIFY_LBL, labels.HowtoVerify },
                    { LanguageConstants.ABOUT_LBL, labels.ABOUT },
                    { LanguageConstants.LANGUAGE_LBL, labels.Language },
                    { LanguageConstants.JalneNor_LBL, labels.JalneNorPlc },
                    { LanguageConstants.TERMS_AND_CONDITIONS_LBL, labels.TermsAndConditions },
                    { LanguageConstants.ENTER_CODE_MANUAL_LBL, labels.ENTERCODEMANUAL },
                    { LanguageConstants.ENTER_CODE_HERE_LBL, labels.ENTERCODEMHERE },
                    { LanguageConstants.NETWORK_ALERT_LBL, labels.NetworkAlert },
                    { LanguageConstants.NO_SCAN_CODE_LBL, labels.NoScanCode },
                    { LanguageConstants.ENTER_CODE_LBL, labels.EnterCode },
                    { LanguageConstants.ALERT_OK_LBL, labels.OK },
                    { LanguageConstants.PRODUCT_LBL, labels.Product },
                    { LanguageConstants.SCAN_CODE_LBL, labels.Code },
                    { LanguageConstants.SCAN_BRAND_LBL, labels.Brand },
                    { LanguageConstants.SCAN_TYPE_LBL, labels.Type },
                    { LanguageConstants.GO_TO_FEEDBACK_LBL, labels.GoToFeedback },
                    { LanguageConstants.ACCOUNT_LBL, labels.Account },
                    { LanguageConstants.DEVICEID_LBL, labels.DeviceID },
                    { LanguageConstants.LOGIN_LBL, labels.Login },
                    { LanguageConstants.USERNAME_LBL, labels.UserName },
                    { LanguageConstants.PWD_LBL, labels.Password },
                    { LanguageConstants.ENTER_UN_LBL, labels.PleaseEnterUserName },
                    { LanguageConstants.ENTER_PW_LBL, labels.PleaseEnterPassword },
                    { LanguageConstants.ENTER_BOTH_LBL, labels.PleaseEnterUserNameandPassword },
                    { LanguageConstants.INVALID_CREDENTIALS_LBL, labels.InvalidCredentials },
                    { LanguageConstants.COPIED_LBL, labels.DeviceIDCopied },
                    { LanguageConstants.PRODUCT_DESCRIPTION_LBL, labels.ProductDescription },
                    { LanguageConstants.PACKING_DATE_LBL, labels.PackingDate },
                    { LanguageConstants.CUSTOMS_AUTHORITY_LBL, labels.CustomsAuthority },
                    { LanguageConstants.CLEARANCE_DATE_LBL, labels.CustomsClearanceDate },
                    { LanguageConstants.CONTACT_ADMIN_LBL, labels.PleaseContactAdministrator },
                    { LanguageConstants.UNABLE_TO_VERIFY_LBL, labels.UnableToVerifyCodeAtThisTime },
                    { LanguageConstants.SKIP_LBL, labels.Skip },
                    { LanguageConstants.MANUFACTURER_LBL, labels.Manufacturer },
                    { LanguageConstants.PACKING_LOCATION_LBL, labels.PackingLocation },
                    { LanguageConstants.COUNTRY_OF_ORIGIN_LBL, labels.CountryOfOrigin },
                    { LanguageConstants.PRODUCTION_DATE_LBL, labels.ProductionDate },
                    { LanguageConstants.Eligible_Tax_Product_LBL, labels.EligibleTaxProduct },
                    { LanguageConstants.MORE_SCAN_CODES_DETECTED_LBL, labels.Morethanonecodedetected },
                    { LanguageConstants.APPMANAGER_NOT_AVAILABLE_LBL, labels.Appmanagerisnotavailable },
                    { LanguageConstants.ABOUT_SCHEME_LBL, labels.Aboutthescheme },
                    { LanguageConstants.CONTACT_NUMBER_LBL, labels.Contactnumber },
                    { LanguageConstants.EMAIL_LBL, labels.Email }
                });

            // Texts load before links. If LanguageSpecificRedirectionURLs is null, this line
            // throws after LanguageConstants already hold the new language while URLConstants
            // still hold the old links.
            var urls = language.LanguageSpecificRedirectionURLs;
            URLConstants.LoadURLs(new Dictionary<string, string>
                {
                    { URLConstants.NO_CODES_PRESENT_LBL, urls.NoCodesPresent },
                    { URLConstants.SCHEME_INFO_LBL, urls.SchemeInfo },
                    { URLConstants.SUBMIT_FEEDBACK_LBL, urls.Feedback },
                    { URLConstants.HOW_TO_VERIFY_LBL, urls.HowToVerify },
                    { URLConstants.TERMS_AND_CONDITIONS_LBL, urls.TermsAndConditions }
                });
        }

        /// <summary>
        /// The code with its type, this device's id and an empty location.
        /// </summary>
        public static ScanServiceRequestDTO ConstructScanDTO(string code, string type)
        {
            // ScanCustomerId is not set here, so it stays at int's default of 0.
            return new ScanServiceRequestDTO
            {
                ScanCode = code,
                ScanCodeType = type,
                ScanDeviceId = DependencyService.Get<ISettingService>().GetDeviceIdentifier(),
                ScanLocation = string.Empty
            };
        }

        #region Dates
        /// <summary>
        /// A date from the server as dd/MM/yyyy; text that is no date is returned as given.
        /// </summary>
        public static string GetFormattedDate(string date)
        {
            return FormatDate(date, "dd/MM/yyyy");
        }

        /// <summary>
        /// A date from the server as MM/yyyy; text that is no date is returned as given.
        /// </summary>
        public static string GetFormattedDateMMYYYY(string date)
        {
            return FormatDate(date, "MM/yyyy");
        }

        static string FormatDate(string date, string format)
        {
            DateTime value;
            // With the invariant culture, all-numeric dates read month first, so 03/05 followed by
            // a year parses as the fifth of March. Under DateTimeStyles.None, text with an offset
            // or a Z suffix is converted to local time, which can move the day shown. Null or
            // empty text fails to parse.
            if (DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                // The invariant culture also makes the "/" in the format print as a slash whatever
                // the device's culture is; under a culture whose date separator differs, the
                // output would change.
                return value.ToString(format, CultureInfo.InvariantCulture);
            }
            // Text that fails to parse, including null or empty, comes back unchanged.
            return date;
        }
        #endregion
    }
}

/*
 * Checks the rules the app's jobs depend on, using a simulated phone from the HostTest base and a
 * test back end. Some tests call Configuration, LanguageConstants, URLConstants and UserService
 * directly and assert on the values or saved settings they leave behind. The rest drive the phone
 * with text commands such as "tab", "tap", "type", "scan", "answer" and "back", then read its
 * alert or screen text. Several tests point the ALVONIX_BASE_URL environment variable at the
 * result of NothingListening(), or turn off phone.Network.IsConnected, to reach the failure paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using AlvoNix.Models;
using AlvoNix.Services;
using Xunit;

namespace AlvoNix.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests : HostTest
    {
        [Fact]
        public void LanguageTextsAndLinksReachTheConstants()
        {
            Start();
            var labels = new LanguageLabels();
            foreach (var property in typeof(LanguageLabels).GetProperties())
            {
                // Each property gets a value that names it, so every constant asserted below can
                // be traced back to the label property it was copied from.
                property.SetValue(labels, "text of " + property.Name);
            }
            // The links cover four shapes: a full http link, one with no scheme, an empty string
            // and null.
            Configuration.LoadLanguageContent(new AppLanguage
            {
                LanguageLabels = labels,
                LanguageSpecificRedirectionURLs = new LanguageSpecificRedirectionURLs
                {
                    NoCodesPresent = "http://codes.example/none",
                    SchemeInfo = "scheme.example/info",
                    Feedback = "",
                    HowToVerify = "https://verify.example/how",
                    TermsAndConditions = null
                }
            });
            Assert.Equal("text of SchemeInformation", LanguageConstants.SCHEME_VAL);
            Assert.Equal("text of PleaseEnterUserNameandPassword", LanguageConstants.ENTER_BOTH_VAL);
            Assert.Equal("text of DeviceIDCopied", LanguageConstants.COPIED_VAL);
            Assert.Equal("text of PleaseContactAdministrator", LanguageConstants.CONTACT_ADMIN_VAL);
            Assert.Equal("text of UnableToVerifyCodeAtThisTime", LanguageConstants.UNABLE_TO_VERIFY_VAL);
            Assert.Equal("text of CustomsClearanceDate", LanguageConstants.CLEARANCE_DATE_VAL);
            Assert.Equal("text of Contactnumber", LanguageConstants.CONTACT_NUMBER_VAL);
            Assert.Equal("text of Aboutthescheme", LanguageConstants.ABOUT_SCHEME_VAL);
            var values = typeof(LanguageConstants).GetFields().Where(f => f.Name.EndsWith("_VAL")).Select(f => (string)f.GetValue(null)).ToList();
            // Duplicates are removed, so this expects 47 different label texts to reach the _VAL
            // fields, not just 47 fields.
            Assert.Equal(47, values.Distinct().Count(v => v.StartsWith("text of ")));
            Assert.Equal("http://codes.example/none", URLConstants.NO_CODES_PRESENT_VAL);
            Assert.Equal("https://scheme.example/info", URLConstants.SCHEME_INFO_VAL);
            Assert.Equal("", URLConstants.SUBMIT_FEEDBACK_VAL);
            Assert.Null(URLConstants.TERMS_AND_CONDITIONS_VAL);
            // Reloading with 1 puts "Contact Number" back into CONTACT_NUMBER_VAL.
            // CLEARANCE_DATE_VAL still holds the loaded text, so not every constant is reset.
            LanguageConstants.LoadLanguageContent(1);
            Assert.Equal("Contact Number", LanguageConstants.CONTACT_NUMBER_VAL);
            Assert.Equal("text of CustomsClearanceDate", LanguageConstants.CLEARANCE_DATE_VAL);
        }

        [Fact]
        public void ConfigurationSettingsAreSavedUnderTheKeysTheirReadersUse()
        {
            Start();
            // ScanCodeAuthResponse is null here, to show what is saved for a missing endpoint
            // block.
            Configuration.LoadAPIConfigurations(new AppConfigurationsV2ResponseDTO
            {
                CustomerId = 7,
                UserAuthResponse = new EndpointConfig { EndPoint = "auth", Client_Id = "auth-id", Client_Secret = "auth-secret" },
                ScanCodeAuthResponse = null,
                AppSettingResponse = new Dictionary<string, string> { { "ContactNumber", "555 0100" }, { "IsContactInfoAvailable", "false" } }
            });
            // A fresh SettingService over DataFolder reads what was written to disk, not any copy
            // held in memory.
            var saved = new AlvoNix.Host.SettingService(DataFolder);
            // The integer CustomerId 7 is saved as the string "7" under the key "CustomerID".
            Assert.Equal("7", saved.GetValueOrDefault("CustomerID", ""));
            Assert.Equal("auth-secret", saved.GetValueOrDefault("UserAuthClientSecret", ""));
            Assert.Equal("auth", saved.GetValueOrDefault("UserAuthEndPoint", ""));
            // The default "unset" is not returned, so a null ScanCodeAuthResponse still stores an
            // empty client id.
            Assert.Equal("", saved.GetValueOrDefault("ScanCodeClientId", "unset"));
            Assert.Equal("555 0100", saved.GetValueOrDefault("ContactNumber", ""));
            Assert.Equal("false", saved.GetValueOrDefault("IsContactInfoAvailable", ""));
        }

        [Fact]
        public void UserServiceGetsTheBackEndsAnswersAndNullOnFailure()
        {
            var phone = Start();
            var service = new UserService(new HttpService());
            // An unknown package name gives a null result and sets IsErrorResponse. A known name
            // then returns the configuration and clears the flag.
            Assert.Null(service.GetAppConfigurations("Unknown.Package").Result);
            Assert.True(Configuration.IsErrorResponse);
            Assert.Equal(42, service.GetAppConfigurations("AlvoNix").Result.CustomerId);
            Assert.False(Configuration.IsErrorResponse);

            Assert.False(service.ValidateUser(new UserAuthRequestDTO { username = "inspector", password = "wrong", ScanDeviceId = "d" }).Result.IsSuccess);
            Assert.True(service.ValidateUser(new UserAuthRequestDTO { username = "inspector", password = "Insp3ct!2026", ScanDeviceId = "d" }).Result.IsSuccess);
            var valid = service.ScanCode(Configuration.ConstructScanDTO("PK7301559934", "QR")).Result;
            Assert.True(valid.IsValid && valid.IsPackCode);
            Assert.Equal("HM Revenue and Customs", valid.pack.CustomsAuthority);
            var unknown = service.ScanCode(Configuration.ConstructScanDTO("XX0000000000", "QR")).Result;
            Assert.False(unknown.IsValid || unknown.IsPackCode);

            // A wrong client secret makes ScanCode return null instead of throwing. ValidateUser
            // behaves the same way after its own secret is changed.
            phone.Settings.AddOrUpdateValue("ScanCodeClientSecret", "wrong");
            Assert.Null(service.ScanCode(Configuration.ConstructScanDTO("PK7301559934", "QR")).Result);
            phone.Settings.AddOrUpdateValue("UserAuthClientSecret", "wrong");
            Assert.Null(service.ValidateUser(new UserAuthRequestDTO { username = "inspector", password = "Insp3ct!2026", ScanDeviceId = "d" }).Result);
            // From here the base URL points at NothingListening(). An unreachable server also
            // gives null and sets IsErrorResponse.
            Environment.SetEnvironmentVariable("ALVONIX_BASE_URL", NothingListening());
            Assert.Null(service.GetAppConfigurations("AlvoNix").Result);
            Assert.True(Configuration.IsErrorResponse);
        }

        [Fact]
        public void DatesAreShownDayMonthYearOrMonthYearAndOtherTextAsGiven()
        {
            // A timestamp is reordered to day/month/year and its time is dropped. The second
            // format keeps only month/year. Text that is not a date, such as "soon", is returned
            // unchanged.
            Assert.Equal("09/02/2026", Configuration.GetFormattedDate("2026-02-09T11:45:00"));
            Assert.Equal("02/2026", Configuration.GetFormattedDateMMYYYY("2026-02-09T11:45:00"));
            Assert.Equal("soon", Configuration.GetFormattedDate("soon"));
        }

        [Fact]
        public void FailedConfigurationOffersARetryAndANetworkCutTheNetworkAlert()
        {
            // The base URL is set before Start, so the configuration load at start-up fails and
            // the default alert offers Retry.
            Environment.SetEnvironmentVariable("ALVONIX_BASE_URL", NothingListening());
            var phone = Start();
            Assert.Equal(Configuration.NO_LANGUAGES_ALERT_DEFAULT + " [Retry]", phone.Alert);
            phone.Network.IsConnected = false;
            // Retrying while disconnected shows the network alert, and no row appears on screen.
            phone.Run("answer Retry");
            Assert.Equal("Please check your network connection. [OK]", phone.Alert);
            Assert.DoesNotContain("row:", phone.Screen());

            // With the real server back, tapping save before choosing a language is refused with
            // its own alert.
            Environment.SetEnvironmentVariable("ALVONIX_BASE_URL", ServerUrl);
            phone = Start();
            phone.Run("tap save.png");
            Assert.Equal("Please select Language [OK]", phone.Alert);
        }

        [Fact]
        public void ANotGenuineCodeOffersFeedbackAndAFailedCheckDoesNot()
        {
            var phone = Ready();
            phone.Run("tab ScannerView");
            // A code the server judges not genuine shows the cross image, the feedback question
            // and a save button for feedback.
            var screen = phone.Run("scan PK7301550001");
            Assert.Contains("image: cross.png", screen);
            Assert.Contains("label: Do you want to provide any feedback on this scan?", screen);
            Assert.Contains("image: save.png", screen);
            phone.Run("back");
            Environment.SetEnvironmentVariable("ALVONIX_BASE_URL", NothingListening());
            // When the check itself fails, the error image and text are shown without a save
            // button. IsErrorResponse stays false, so this flag is only set by the configuration
            // calls.
            screen = phone.Run("scan PK7301550001");
            Assert.Contains("image: httperror.png", screen);
            Assert.Contains("label: Unable to verify the code at this time.", screen);
            Assert.DoesNotContain("save.png", screen);
            Assert.False(Configuration.IsErrorResponse);
            phone.Run("back");
            phone.Network.IsConnected = false;
            phone.Run("scan PK7301550001");
            Assert.Equal("Please check your network connection. [OK]", phone.Alert);
        }

        [Fact]
        public void PackCodesShowThePhysicalOrDigitalCardAndAggregationCodesTheirOwn()
        {
            var phone = Ready();
            phone.Run("tab ScannerView");
            // A physical pack shows Country of Origin and no Customs Authority. A digital pack
            // shows its authority and a day/month/year date. An aggregation code shows Packing
            // Location instead of Product Description.
            var physical = phone.Run("scan PK7301558820");
            Assert.Contains("label: Country of Origin", physical);
            Assert.DoesNotContain("label: Customs Authority", physical);
            phone.Run("back");
            var digital = phone.Run("scan PK7301559934");
            Assert.Contains("label: HM Revenue and Customs", digital);
            Assert.Contains("label: 09/02/2026", digital);
            phone.Run("back");
            var aggregation = phone.Run("scan AG5520019947");
            Assert.Contains("label: Packing Location", aggregation);
            Assert.Contains("label: 03/04/2026", aggregation);
            Assert.DoesNotContain("label: Product Description", aggregation);
        }

        [Fact]
        public void DeviceIdShowsOnlyAfterSixTapsWithinTwoSeconds()
        {
            var phone = Ready();
            phone.Run("tab 0");
            // Five taps, then a pause of over two seconds, then a sixth tap: the account does not
            // appear because the window has expired. That sixth tap and the next five make six
            // within the window, so the account shows.
            for (var tap = 0; tap < 5; tap++)
            {
                phone.Run("tap Version");
            }
            Thread.Sleep(2100);
            Assert.DoesNotContain("label: Account", phone.Run("tap Version"));
            for (var tap = 0; tap < 5; tap++)
            {
                phone.Run("tap Version");
            }
            Assert.Contains("label: Account", phone.Screen());
        }

        [Fact]
        public void LoginNamesTheMissingFieldsAndRefusesWrongOrUnconfiguredSignIn()
        {
            var phone = Ready();
            phone.Run("tab 0");
            // Six quick taps reveal the account section that holds the Login button.
            for (var tap = 0; tap < 6; tap++)
            {
                phone.Run("tap Version");
            }
            phone.Run("tap Login");
            var alerts = new List<string>();
            // Input made only of spaces counts as missing. Whitespace user with empty password
            // asks for both. Whitespace password asks for the password. Empty user asks for the
            // user name. The last pair is rejected by the server.
            foreach (var (user, password) in new[] { (" ", ""), ("inspector", " "), ("", "x"), ("inspector", "wrong") })
            {
                phone.Run("type userEntry " + user);
                phone.Run("type passEntry " + password);
                phone.Run("tap save.png");
                alerts.Add(phone.Alert);
                phone.Run("answer OK");
            }
            Assert.Equal(new[] { "Please enter user name and password. [OK]", "Please enter password. [OK]",
                "Please enter user name. [OK]", "Invalid credentials. [OK]" }, alerts);
            // The fields still hold the last user and password from the loop. With an empty auth
            // endpoint, sign-in is refused with the contact-administrator alert rather than the
            // invalid-credentials one.
            phone.Settings.AddOrUpdateValue("UserAuthEndPoint", "");
            phone.Run("tap save.png");
            Assert.Equal("Please contact the administrator. [OK]", phone.Alert);
        }
    }
}

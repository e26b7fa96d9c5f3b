using System;
using System.Linq;
using AlvoNix.Views;
using Xunit;

namespace AlvoNix.Tests
{
    /// <summary>
    /// One test a job, run through App in the phone stand-in as a user runs it.
    /// </summary>
    public class JobTests : HostTest
    {
        [Fact]
        public void StartOpensLanguageThenTermsThenTheTabs()
        {
            var phone = Start();
            // A first launch on an empty data folder is expected to open language selection.
            Assert.IsType<LanguageSelectionView>(phone.TopPage);
            phone.Run("tap English");
            phone.Run("tap save.png");
            // Relaunching after picking a language but before accepting the terms is expected to
            // land on the terms page. The language choice is kept but acceptance is not.
            phone = Start();
            Assert.IsType<TermsAndConditionsView>(phone.TopPage);
            phone.Run("tap save.png");
            Assert.IsType<HowToVerifyView>(phone.TopPage);
            // By this third launch the terms have been accepted and How to Verify has been shown
            // once, so the app is expected to go straight to the scanner tab.
            Assert.IsType<ScannerView>(Start().TopPage);
        }

        [Fact]
        public void LanguageSelectionAppliesAndSavesTheChosenLanguage()
        {
            var phone = Start();
            Assert.Contains("row: English", phone.Screen());
            phone.Run("tap Arabic");
            var screen = phone.Run("tap save.png");
            Assert.Contains("[TermsAndConditionsView] right to left", screen);
            // Choosing Arabic is expected to flip the next page to right to left and translate it.
            // It should also store the choice, IsLTR False and CustomerID 42, and register this
            // device under customer 42 in the back end's Devices.
            Assert.Contains("label: الشروط والأحكام", screen);
            Assert.Equal("Arabic", phone.Settings.GetValueOrDefault("SelectedLanguageName", ""));
            Assert.Equal("False", phone.Settings.GetValueOrDefault("IsLTR", ""));
            Assert.Equal("42", phone.Settings.GetValueOrDefault("CustomerID", ""));
            Assert.Contains(phone.Settings.GetDeviceIdentifier(), BackEnd.Devices[42]);
        }

        [Fact]
        public void TermsAreAcceptedOnFirstRunAndOnlyShownFromTheMenu()
        {
            var phone = Start();
            phone.Run("tap English");
            var screen = phone.Run("tap save.png");
            Assert.Contains("web: https://verify.alvonix.example/en/terms", screen);
            // On first run the terms page is expected to have no back button; save.png is the only
            // way on.
            Assert.DoesNotContain("back.png", screen);
            phone.Run("tap save.png");
            Assert.Equal("true", phone.Settings.GetValueOrDefault("IsTermsAccepted", ""));
            phone.Run("tab MenuCustomizedView");
            screen = phone.Run("tap Terms And Conditions");
            // Opened from the menu, the same page is expected to have back.png instead of
            // save.png, and back returns to the menu.
            Assert.Contains("image: back.png", screen);
            Assert.DoesNotContain("save.png", screen);
            phone.Run("tap back.png");
            Assert.IsType<MenuCustomizedView>(phone.TopPage);
        }

        [Fact]
        public void HowToVerifyShowsItsPageAndSkipsToTheScannerOrTheMenu()
        {
            var phone = Ready();
            Assert.Contains("web: https://verify.alvonix.example/en/how-to-verify", phone.Screen());
            // Reaching How to Verify through Ready is expected to store the tutorial as Completed.
            Assert.Equal("Completed", phone.Settings.GetValueOrDefault("IsTutorialView", ""));
            phone.Run("tap Skip");
            Assert.IsType<ScannerView>(phone.TopPage);
            phone.Run("tab 0");
            phone.Run("tap How to Verify?");
            Assert.IsType<HowToVerifyView>(phone.TopPage);
            phone.Run("tap Skip");
            // Skip is expected to go to the scanner after first run, but back to the menu when the
            // page was opened from there.
            Assert.IsType<MenuCustomizedView>(phone.TopPage);
        }

        [Fact]
        public void ScannedCodesShowTheirResultsOnlyFromTheScannerTab()
        {
            var phone = Ready();
            phone.Run("scan PK7301558820");
            // A scan while another page is on top is expected to be ignored; it only counts from
            // the scanner tab.
            Assert.IsType<HowToVerifyView>(phone.TopPage);
            phone.Run("tab ScannerView");
            var screen = phone.Run("scan PK7301558820");
            Assert.IsType<ScanResultsView>(phone.TopPage);
            Assert.Contains("label: Kingsway Blue 20s", screen);
            Assert.Contains("label: 03/2026", screen);
            phone.Run("back");
            phone.Run("scan PK7301558820,PK7301559934");
            // Two codes in one scan are expected to raise an alert and not look either of them up.
            Assert.Equal("More than one code detected. [OK]", phone.Alert);
            phone.Run("answer OK");
            phone.Run("scan PK7301550001");
            Assert.IsType<ScanResultsNegativeView>(phone.TopPage);
            phone.Run("back");
            // The scanner's delegate is called directly on the main thread with no data, and show
            // then prints the alert that this raises.
            var picker = phone.Loop.Invoke(phone.FindScanner);
            phone.Loop.Invoke(() => { picker.Delegate.DidScan("qr", null); });
            phone.Run("show");
            Assert.Equal("Unable to scan code. [OK]", phone.Alert);
            phone.Run("answer OK");
            // A blank ScanCodeEndPoint is expected to make each scan end in the administrator
            // alert. Two rounds check that the alert comes again after it has been answered.
            phone.Settings.AddOrUpdateValue("ScanCodeEndPoint", "");
            for (var scan = 0; scan < 2; scan++)
            {
                phone.Run("scan PK7301558820");
                Assert.Equal("Please contact the administrator. [OK]", phone.Alert);
                phone.Run("answer OK");
            }
            phone = Start("iOS");
            // After a relaunch on iOS on the same folder, scanning is expected to work again, so
            // the blank endpoint setting does not stick.
            phone.Run("scan PK7301558820");
            Assert.IsType<ScanResultsView>(phone.TopPage);
        }

        [Fact]
        public void TypedCodeIsTrimmedAndChecked()
        {
            var phone = Ready();
            phone.Run("tab EnterCodeManualView");
            // The code is typed with two leading spaces and one trailing space; the back end is
            // expected to receive it trimmed.
            phone.Run("type ScanCode  AG5520019947 ");
            var screen = phone.Run("tap save.png");
            Assert.Contains("label: Northgate Packing Co", screen);
            Assert.Equal("AG5520019947", (string)BackEnd.Scans.Last()["Scan"]["ScanCode"]);
            phone.Run("back");
            // Input that is only spaces is expected to count as empty.
            phone.Run("type ScanCode    ");
            phone.Run("tap save.png");
            Assert.Equal("Please enter code. [OK]", phone.Alert);
        }

        [Theory]
        [InlineData("Android")]
        [InlineData("iOS")]
        public void FeedbackOnANotGenuineResultOpensTheFeedbackPage(string platform)
        {
            var phone = Ready(platform);
            phone.Run("tab EnterCodeManualView");
            phone.Run("type ScanCode PK7301550001");
            phone.Run("tap save.png");
            // The first save.png submits the code and opens the negative result page; the second
            // is that page's feedback button. The negative page is expected to leave the
            // navigation stack.
            var screen = phone.Run("tap save.png");
            Assert.DoesNotContain(phone.App.MainPage.Navigation.NavigationStack, page => page is ScanResultsNegativeView);
            if (platform == "Android")
            {
                // On Android, feedback is expected to leave the app as an opened URL rather than a
                // page.
                Assert.Equal("https://verify.alvonix.example/en/feedback", phone.Platform.OpenedUrls.Last());
            }
            else
            {
                Assert.IsType<MenuSectionDetailsView>(phone.TopPage);
                Assert.Contains("web: https://verify.alvonix.example/en/feedback", screen);
            }
        }

        [Theory]
        [InlineData("Android")]
        [InlineData("iOS")]
        public void NoCodePresentOpensTheNoCodesPage(string platform)
        {
            var phone = Ready(platform);
            phone.Run("tab NoCodePresentView");
            if (platform == "Android")
            {
                // On Android the tab is expected to open a URL and leave the scanner showing.
                // Returning to tab 0 and tapping the tab again is expected to land on the scanner
                // once more.
                Assert.Equal("https://verify.alvonix.example/en/no-code", phone.Platform.OpenedUrls.Last());
                phone.Run("tab 0");
                phone.Run("tab NoCodePresentView");
            }
            else
            {
                Assert.IsType<MenuSectionDetailsView>(phone.TopPage);
                // On iOS the no-codes page opens in the app, and back is expected to return to the
                // scanner.
                phone.Run("back");
            }
            Assert.IsType<ScannerView>(phone.TopPage);
        }

        [Theory]
        [InlineData("Android")]
        [InlineData("iOS")]
        public void MenuShowsTheLanguageRefreshesAndChangesIt(string platform)
        {
            var phone = Ready(platform);
            phone.Settings.AddOrUpdateValue("ContactNumber", "");
            var screen = phone.Run("tab 0");
            Assert.DoesNotContain("+44 20 7946 0321", screen);
            // With ContactNumber blanked the menu is expected to show no number until refreshImg
            // is tapped, which brings it back.
            Assert.Contains("label: +44 20 7946 0321", phone.Run("tap refreshImg"));
            Assert.Contains("label: Settings", screen);
            Assert.Contains("label: v" + phone.Settings.GetVersionNumber(), screen);
            Assert.Contains("label: © JalneNor Plc. " + DateTime.Now.Year, screen);
            phone.Run("tap langLbl");
            Assert.IsType<LanguageSelectionView>(phone.TopPage);
            phone.Run("tap Arabic");
            screen = phone.Run("tap save.png");
            // Changing the language from the menu is expected to return to the menu page, now
            // right to left and translated.
            Assert.Contains("[MainPage > MenuCustomizedView] right to left", screen);
            Assert.Contains("label: الإعدادات", screen);
            screen = phone.Run("tap schemeInfoLbl");
            if (platform == "Android")
            {
                // After the switch, scheme links are expected to use the ar path rather than en.
                Assert.Equal("https://verify.alvonix.example/ar/scheme", phone.Platform.OpenedUrls.Last());
            }
            else
            {
                Assert.Contains("web: https://verify.alvonix.example/ar/scheme", screen);
            }
        }

        [Fact]
        public void SixTapsShowTheDeviceIdAndLoginSignsTheScans()
        {
            var phone = Ready();
            phone.Run("tab 0");
            string screen = null;
            for (var tap = 0; tap < 6; tap++)
            {
                // The device id is expected to appear only after the sixth tap on Version.
                screen = phone.Run("tap Version");
            }
            Assert.Contains("label: " + phone.Settings.GetDeviceIdentifier(), screen);
            phone.Run("tap copy.png");
            phone.Run("tap Login");
            phone.Run("type userEntry inspector");
            phone.Run("type passEntry Insp3ct!2026");
            screen = phone.Run("tap save.png");
            Assert.Contains("label: inspector", screen);
            phone.Run("tab ScannerView");
            phone.Run("scan PK7301559934");
            // After login the scan is expected to carry the access token the back end issued, so
            // it is recorded as signed in.
            Assert.True((bool)BackEnd.Scans.Last()["SignedIn"]);
        }

        [Fact]
        public void ContactRowsShowTheConfiguredNumberAndEmail()
        {
            var phone = Ready();
            phone.Run("tab 0");
            phone.Run("tap contactLblVal");
            var screen = phone.Run("tap emailLbl");
            // Tapping the contact and email rows is expected to leave the menu on top, with the
            // configured number and address shown.
            Assert.IsType<MenuCustomizedView>(phone.TopPage);
            Assert.Contains("label: +44 20 7946 0321", screen);
            Assert.Contains("label: Email - support@alvonix.example", screen);
        }
    }
}

/*
 * Hosts a barcode picker, loads the app configuration and saved language when the page appears,
 * and sends each scanned code to a remote scan service. ScannerDelegate receives every scan from
 * the picker. It pauses scanning, shows progress and rejects comma-separated multiple codes, then
 * hands a single code to ProcessCode. ProcessCode adds the last known location, checks the stored
 * endpoint credentials and opens a positive or negative results page. Paths that stay on this page
 * resume scanning; paths that navigate away leave it paused until OnAppearing resumes it.
 * Configuration.IssuePath collects a text trace of each scan and is reset when a new scan arrives.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Microsoft.AppCenter.Analytics;
using Xamarin.Essentials;

namespace AlvoNix
{
    public partial class ScannerView : ContentPage
    {
        /// <summary>
        /// The HttpService has its default headers cleared and is then handed to the UserService
        /// that makes every network call on this page.
        /// </summary>
        HttpService _httpService;
        Services.UserService service;
        MainPage pageRef;
        public Settings Settings { get; set; }
        bool IsTutorialShown = false;
        /// <summary>
        /// Builds default Settings and, unlike the two-argument constructor, sets no delegate,
        /// settings or flow direction on PickerView here.
        /// </summary>
        public ScannerView()
        {
            Settings = new Settings();
            InitializeComponent();
            _httpService = new HttpService();
            _httpService.DefaultHeader.Clear();
            service = new Services.UserService(_httpService);
        }

        public ScannerView(Settings settings, MainPage page)
        {
            Settings = settings;
            pageRef = page;
            InitializeComponent();

            // The delegate keeps this page so that scan callbacks can pause, resume and process
            // codes through it.
            PickerView.Delegate = new ScannerDelegate(this);
            PickerView.Settings = Settings;
            _httpService = new HttpService();
            _httpService.DefaultHeader.Clear();
            service = new Services.UserService(_httpService);
            // Flow direction comes from the global Configuration.IsLTR;
            // LoadLanguageSpecificContent applies it again after a language loads.
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
            NavigationPage.SetHasNavigationBar(this, false);
        }

        public void Handle_Clicked(object sender, EventArgs e)
        {
            HideResult();
            PickerView.StartScanning();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Set true when the page leaves and false when it appears, so other code can tell
            // whether the scanner is being closed.
            Configuration.IsClosingScanner = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Configuration.IsClosingScanner = false;
            // Resuming on every appearance restarts scanning after a results or language page is
            // popped, since those navigations left it paused.
            ResumeScanning();
            // Top margin: a stored positive IPhoneXSafeTop gives 40, otherwise iOS gives 20 and
            // other platforms 10; for example, 0.0 on Android yields 10.
            if (DependencyService.Get<ISettingService>().GetValueOrDefault("IPhoneXSafeTop", 0.0) > 0)
            {
                PickerView.Margin = new Thickness(0, 40, 0, 0);
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                PickerView.Margin = new Thickness(0, 20, 0, 0);
            }
            else
            {
                PickerView.Margin = new Thickness(0, 10, 0, 0);
            }

            // The fetch runs only while no languages are cached. The task is discarded, so
            // OnAppearing returns at once and GetAppConfigurations handles its own failures. In
            // this file the list is filled only when a saved language name matches.
            if (Configuration.listOfLanguages.Count == 0)
            {
                _ = GetAppConfigurations();
                
            }
        }

        /// <summary>
        /// FlowingDirection true means right-to-left, hence the negation. The saved language name
        /// is what GetAppConfigurations matches on its next run.
        /// </summary>
        private void LoadLanguageBasedContent(Models.AppLanguage selectedLanguage)
        {
            IsBusy = false;
            Configuration.IsLTR = !selectedLanguage.FlowingDirection;
            Configuration.LoadLanguageContent(selectedLanguage);
            LoadLanguageSpecificContent();
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageId", selectedLanguage.LanguageId.ToString() ?? "");
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageName", selectedLanguage.LanguageName);
            DependencyService.Get<ISettingService>().AddOrUpdateValue("IsLTR", Configuration.IsLTR.ToString() ?? "");
            DependencyService.Get<ISettingService>().Save();
        }
        private void LoadLanguageSpecificContent()
        {
            FlowDirection = Configuration.IsLTR ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
        }

        async Task GetAppConfigurations()
        {
            try
            {
                // When offline, no request or retry is made; only an alert is shown, and the empty
                // language list brings another attempt on the next appearance.
                if (Configuration.IsNetworkAvailable())
                {
                    // Scanning is paused during the request so that a scan cannot start while the
                    // progress indicator is shown; the language's load and every failure path below
                    // resume it, and language selection resumes it when this page appears again.
                    PauseScanning();
                    var identifier = DependencyService.Get<ISettingService>().GetIdentifier();
                    DependencyService.Get<IProgressService>().ShowProgress("");
                    var appConfigurationResponse = await service.GetAppConfigurations(identifier);
                    DependencyService.Get<IProgressService>().HideProgress();
                    IsBusy = false;
                    if (appConfigurationResponse != null)
                    {
                        Configuration.LoadAPIConfigurations(appConfigurationResponse);

                        var Labels = appConfigurationResponse.Languages.Select(l => l.LanguageLabel).ToList();

                        // The match is an exact, case-sensitive name comparison, and the first
                        // matching language wins.
                        string EarlierSelectedLanguage = DependencyService.Get<ISettingService>().GetValueOrDefault("SelectedLanguageName", string.Empty);
                        if (!string.IsNullOrEmpty(EarlierSelectedLanguage))
                        {
                            var selectedLanguages = appConfigurationResponse.Languages.Where(obj => obj.LanguageName.Equals(EarlierSelectedLanguage)).ToList();
                            if (selectedLanguages != null && selectedLanguages.Count > 0)
                            {
                                LoadLanguageBasedContent(selectedLanguages[0]);
                                ResumeScanning();
                                Configuration.listOfLanguages = appConfigurationResponse.Languages;
                            }
                            else
                            {
                                // No saved language matches, so the user picks one; scanning stays
                                // paused while that page is on top.
                                await Navigation.PushAsync(new LanguageSelectionView(false));
                            }
                        }
                        else
                        {
                            await Navigation.PushAsync(new LanguageSelectionView(false));
                        }
                    }
                    else
                    {
                        ResumeScanning();
                        IsBusy = false;
                        Configuration.IsLTR = true;
                        // A null response with languages already cached gets a plain alert. With
                        // nothing cached, a retry prompt appears instead.
                        if (Configuration.listOfLanguages != null && Configuration.listOfLanguages.Count > 0)
                        {
                            await DisplayAlert("", LanguageConstants.APPMANAGER_NOT_AVAILABLE_VAL, LanguageConstants.ALERT_OK_VAL);
                        }
                        else
                        {
                            Configuration.IsLTR = true;
                            // The alert has only its cancel button, so dismissing it returns false
                            // and starts another attempt; this repeats until a response arrives or
                            // the call throws.
                            if (!await DisplayAlert("", Configuration.NO_LANGUAGES_ALERT_DEFAULT, null, Configuration.NO_LANGUAGES_ALERT_OK))
                            {
                                await GetAppConfigurations();
                            }
                        }
                    }
                }
                else
                {
                    ResumeScanning();
                    IsBusy = false;
                    Configuration.IsLTR = true;
                    await DisplayAlert("", LanguageConstants.NETWORK_ALERT_VAL, LanguageConstants.ALERT_OK_VAL);
                }
            }
            catch (Exception)
            {
                ResumeScanning();
                DependencyService.Get<IProgressService>().HideProgress();
                IsBusy = false;
                Configuration.IsLTR = true;
                // A load that fails offers the same retry as a missing response.
                if (!await DisplayAlert("", Configuration.NO_LANGUAGES_ALERT_DEFAULT, null, Configuration.NO_LANGUAGES_ALERT_OK))
                {
                    await GetAppConfigurations();
                }
            }

        }

        /// <summary>
        /// Called from DidScan with progress shown and scanning paused; each path here either hides
        /// progress and resumes scanning, or hides progress and navigates away. An exception from
        /// the scan call propagates to DidScan's handler.
        /// </summary>
        public async Task ProcessCode(string code, string type)
        {
            if (!string.IsNullOrEmpty(code))
            {
                if (Configuration.IsNetworkAvailable())
                {
                    var dto = Configuration.ConstructScanDTO(code, type);

                    try
                    {
                        // A null location leaves ScanLocation as ConstructScanDTO set it; a thrown
                        // lookup sets it to an empty string.
                        var location = await Geolocation.GetLastKnownLocationAsync();
                        if (location != null)
                        {
                            // The doubles are formatted with the invariant culture, so a locale that
                            // uses a comma as its decimal mark still yields "1.5,2.5".
                            dto.ScanLocation = location.Latitude.ToString(CultureInfo.InvariantCulture) + "," + location.Longitude.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    catch (Exception)
                    {
                        dto.ScanLocation = "";
                    }

                    Configuration.IssuePath = Configuration.IssuePath + "ScanLocation Completed = " + dto.ScanLocation;

                    var ScanCodeEndPoint = DependencyService.Get<ISettingService>().GetValueOrDefault("ScanCodeEndPoint", string.Empty);
                    var ScanCodeClientId = DependencyService.Get<ISettingService>().GetValueOrDefault("ScanCodeClientId", string.Empty);
                    var ScanCodeClientSecret = DependencyService.Get<ISettingService>().GetValueOrDefault("ScanCodeClientSecret", string.Empty);

                    // All three stored values must be non-empty before a request is sent; if any
                    // is missing the progress indicator is hidden, the user is told to contact an
                    // admin, and scanning resumes.
                    if (string.IsNullOrEmpty(ScanCodeEndPoint) || string.IsNullOrEmpty(ScanCodeClientId) || string.IsNullOrEmpty(ScanCodeClientSecret))
                    {
                        DependencyService.Get<IProgressService>().HideProgress();
                        await DisplayAlert("", LanguageConstants.CONTACT_ADMIN_VAL, LanguageConstants.ALERT_OK_VAL);
                        ResumeScanning();
                    }
                    else
                    {
                        Configuration.IssuePath += "ScanCode API started";
                        var response = await service.ScanCode(dto);
                        Configuration.IssuePath += "ScanCode API got response";
                        DependencyService.Get<IProgressService>().HideProgress();
                        // A valid response opens the results page. A null response opens the
                        // negative page with false. An invalid response passes its IsPackCode flag
                        // to the negative page.
                        if (response != null && response.IsValid)
                        {
                            await Navigation.PushAsync(new ScanResultsView(code, response));
                        }
                        else if (response == null)
                        {
                            await Navigation.PushAsync(new ScanResultsNegativeView(code, false));
                        }
                        else
                        {
                            await Navigation.PushAsync(new ScanResultsNegativeView(code, response.IsPackCode));
                        }
                    }
                }
                else
                {
                    DependencyService.Get<IProgressService>().HideProgress();
                    await DisplayAlert("", LanguageConstants.NETWORK_ALERT_VAL, LanguageConstants.ALERT_OK_VAL);
                    ResumeScanning();
                }
            }
            else
            {
                DependencyService.Get<IProgressService>().HideProgress();
                ResumeScanning();
            }
           
        }

        /// <summary>
        /// Hides the panel that ShowResult fills with the symbology and code labels.
        /// </summary>
        public void HideResult()
        {
            ResultView.IsVisible = false;
        }

        public void ShowResult(string symbology, string code)
        {
            ResultView.IsVisible = true;
            SymbologyLabel.Text = symbology;
            CodeLabel.Text = code;
        }

        public void ResumeScanning()
        {
            PickerView.StartScanning();
        }

        public void PauseScanning()
        {
            PickerView.PauseScanning();
        }
    }

    /// <summary>
    /// Bridges picker callbacks to ScannerView, so scan handling runs through the page's pause,
    /// resume and alert methods.
    /// </summary>
    public class ScannerDelegate : IScannerDelegate
    {
        private ScannerView scannerView;

        public ScannerDelegate(ScannerView scannerView)
        {
            this.scannerView = scannerView;
        }

        /// <summary>
        /// Any exception, including one thrown by ProcessCode or by a null code, is caught at the
        /// end of this method. The catch hides progress, shows the no-code alert and resumes
        /// scanning.
        /// </summary>
        public async Task DidScan(string symbology, string code)
        {
            try
            {
                // Clears the trace so IssuePath holds only this scan's steps.
                Configuration.IssuePath = string.Empty;
                Console.WriteLine("Scanned Code Type:: " + symbology);
                scannerView.PauseScanning();
                Analytics.TrackEvent("Scanned Code");
                DependencyService.Get<IProgressService>().ShowProgress("");
                Configuration.IssuePath += "Progress bar shown now";

                // A null or empty symbology becomes an empty type string; otherwise it is
                // uppercased, so "qr" is sent as "QR".
                var scanCodeType = string.IsNullOrEmpty(symbology) ? "" : symbology.ToUpper();
                
                // Removes the literal three-character sequence of two slashes and an n, not a
                // newline character.
                var scanTextCode = code.Replace("//n", "");
                // Any comma counts as more than one code; "A,B" splits into 2 parts and is
                // rejected, and so is a single code that contains a comma.
                if (scanTextCode.Split(',').Length > 1)
                {
                    DependencyService.Get<IProgressService>().HideProgress();
                    // The alert shows only an OK button, and scanning resumes once it is
                    // dismissed.
                    await scannerView.DisplayAlert("", LanguageConstants.MORE_SCAN_CODES_DETECTED_VAL, null, LanguageConstants.ALERT_OK_VAL);
                    scannerView.ResumeScanning();
                }
                else
                {
                    Configuration.IssuePath = Configuration.IssuePath + "result = " + scanTextCode + ", scanCodeType = " + scanCodeType;
                    await scannerView.ProcessCode(scanTextCode, scanCodeType);
                }
            }
            catch (Exception ex)
            {
                Configuration.IssuePath = Configuration.IssuePath + "Exception = " + ex.Message;
                DependencyService.Get<IProgressService>().HideProgress();
                await scannerView.DisplayAlert("", LanguageConstants.NO_SCAN_CODE_VAL, null, LanguageConstants.ALERT_OK_VAL);
                scannerView.ResumeScanning();
            }
        }
    }
}

/*
 * Backs the side menu page with commands for its entries, the language picker's lists and a reload
 * of the remote app configuration. The constructor seeds the picker with three fixed languages.
 * GetAppConfigurations later fetches the configuration, looks up the language name saved in
 * settings and either applies it through LoadLanguageBasedContent or sends the user to the
 * language selection page. Most commands log an analytics event, then navigate, open a link, copy
 * the device id or start an email or phone call. IsBusy is shared by the navigation commands and
 * the configuration load, and a tap counter can reveal the device id.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlvoNix.Views;
using AlvoNix.Models;
using Microsoft.AppCenter.Analytics;
using System.Linq;
using AlvoNix.Services;
using Xamarin.Essentials;

namespace AlvoNix.ViewModels
{
    //***Menu customized View Model  handles business click events and all backed implementation required for the view ***/
    public class MenuCustomizedViewModel : BaseViewModel
    {
        /// <summary>
        /// The page this view model drives; alerts, the language picker, the device id display and
        /// the language-specific refresh all go through it.
        /// </summary>
        MenuCustomizedView menuCustomizedView;

        HttpService _httpService;
        UserService service;

        /// <summary>
        /// Together with _tapCount this detects rapid taps: TAP_COUNT_THRESHOLD taps, each coming
        /// within TIME_THRESHOLD ms of the first, show the device id.
        /// </summary>
        DateTime _firstTap;
        /// <summary>
        /// Reset to 1 when a tap comes more than TIME_THRESHOLD ms after _firstTap, otherwise
        /// raised by one.
        /// </summary>
        int _tapCount;
        const int TAP_COUNT_THRESHOLD = 6;
        const int TIME_THRESHOLD = 2000; // in milliseconds

        public const string LanguagesListPropertyName = "LanguagesList";

        public const string LanguageNamesListPropertyName = "LanguageNamesList";
        Command schemeClicked;
        public const string SchemeClickedPropertyName = "SchemeClicked";
        Command howToVerifyClicked;
        public const string HowToVerifyClickedPropertyName = "HowToVerifyClicked";
        Command termsAndConditionsClicked;
        public const string TermsAndConditionsClickedPropertyName = "TermsAndConditionsClicked";
        Command showDeviceIDClicked;
        public const string ShowDeviceIDPropertyName = "ShowDeviceID";
        Command showLoginViewClicked;
        public const string ShowLoginViewPropertyName = "ShowLoginView";
        Command copyClicked;
        public const string CopyClickedPropertyName = "CopyClicked";
        Command refreshClicked;
        public const string RefreshClickedPropertyName = "RefreshClicked";
        Command languageClicked;
        public const string LanguageClickedPropertyName = "LanguageClicked";
        Command emailClicked;
        public const string EmailClickedPropertyName = "EmailClicked";
        Command contactNumberClicked;
        public const string ContactNumberClickedPropertyName = "ContactNumberClicked";
        /// <summary>
        /// Backing lists for the picker bindings; wherever they are set in this class, the names
        /// list is rebuilt from LanguagesList, so index i in one matches index i in the other.
        /// </summary>
        private List<LanguageDTO> _languagesList = new List<LanguageDTO>();
        private List<string> _languageNameList = new List<string>();

        ///Constructor to initialize
        public MenuCustomizedViewModel(INavigation navigation, MenuCustomizedView viewRef)
        {
            navigationRef = navigation;
            menuCustomizedView = viewRef;
            // Starts with a fixed list of three languages so the picker has entries before any
            // remote settings arrive. LanguageNamesList holds only their display names, in the same
            // order.
            LanguagesList = new List<LanguageDTO>();
            LanguageDTO language_english = new LanguageDTO();
            language_english.LanguageId = 1;
            language_english.LanguageName = "English";
            LanguageDTO language_arabic = new LanguageDTO();
            language_arabic.LanguageId = 2;
            language_arabic.LanguageName = "عربى";
            LanguageDTO language_french = new LanguageDTO();
            language_french.LanguageId = 3;
            language_french.LanguageName = "Française";
            LanguagesList.Add(language_english);
            LanguagesList.Add(language_arabic);
            LanguagesList.Add(language_french);
            LanguageNamesList = LanguagesList.Select(cw => cw.LanguageName).ToList();
            _httpService = new HttpService();
            _httpService.DefaultHeader.Clear();
            service = new UserService(_httpService);
        }
        /// <summary>
        /// Applies a language from the remote list. A true FlowingDirection means right-to-left, so
        /// IsLTR is its inverse. Content and the page are refreshed first, then the id, name and
        /// direction are stored as strings and saved, so the next configuration load can find this
        /// language by name.
        /// </summary>
        void LoadLanguageBasedContent(AppLanguage selectedLanguage)
        {
            IsBusy = false;
            if (selectedLanguage.FlowingDirection)
                Configuration.IsLTR = false;
            else
                Configuration.IsLTR = true;
            Configuration.LoadLanguageContent(selectedLanguage);
            menuCustomizedView.LoadLanguageSpecificContent();
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageId", "" + selectedLanguage.LanguageId);
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageName",
                selectedLanguage.LanguageName);
            DependencyService.Get<ISettingService>().AddOrUpdateValue("IsLTR", "" + Configuration.IsLTR);
            DependencyService.Get<ISettingService>().Save();
        }

        /// <summary>
        /// A failure here shows a notice and does not retry. Only a missing response with no known
        /// languages offers the retry, which re-enters this method after IsBusy has been cleared.
        /// </summary>
        public async Task GetAppConfigurations()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                if (Configuration.IsNetworkAvailable())
                {
                    var deviceId = DependencyService.Get<ISettingService>().GetIdentifier();
                    DependencyService.Get<IProgressService>().ShowProgress("");
                    AppConfigurationsV2ResponseDTO response = await service.GetAppConfigurations(deviceId);
                    DependencyService.Get<IProgressService>().HideProgress();
                    IsBusy = false;
                    if (response != null)
                    {
                        Configuration.LoadAPIConfigurations(response);
                        List<AppLanguage> listOfLanguages = response.Languages;
                        // The saved name is compared exactly and case-sensitively with the remote
                        // names, so a language renamed on the server no longer matches and a new
                        // selection is forced.
                        string EarlierSelectedLanguage = DependencyService.Get<ISettingService>().GetValueOrDefault("SelectedLanguageName", string.Empty);
                        if (!string.IsNullOrEmpty(EarlierSelectedLanguage))
                        {
                            // If the response carries no language list, Where throws and the catch
                            // below shows the service-unavailable notice.
                            var filteredList = listOfLanguages.Where(obj => obj.LanguageName.Equals(EarlierSelectedLanguage)).ToList();
                            if (filteredList != null && filteredList.Count > 0)
                            {
                                Configuration.listOfLanguages = response.Languages;
                                LoadLanguageBasedContent(filteredList[0]);
                            }
                            else
                            {
                                Configuration.listOfLanguages = response.Languages;
                                // The saved language is no longer offered, so the selection page
                                // opens with IsForceLanguageSelection set.
                                Configuration.IsForceLanguageSelection = true;
                                await navigationRef.PushAsync(new LanguageSelectionView(true));
                            }
                        }
                        else
                        {
                            // No language was ever saved, so the selection page opens straight
                            // away.
                            await navigationRef.PushAsync(new LanguageSelectionView(true));
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        Configuration.IsLTR = true;
                        // Languages known from an earlier load let the menu keep working, so only
                        // a notice appears.
                        if (Configuration.listOfLanguages != null && Configuration.listOfLanguages.Count > 0)
                        {
                            await menuCustomizedView.DisplayAlert("", LanguageConstants.APPMANAGER_NOT_AVAILABLE_VAL,
                            LanguageConstants.ALERT_OK_VAL);
                        }
                        else
                        {
                            // The button label goes in the cancel slot; tapping it returns false
                            // and retries the load.
                            bool val = await menuCustomizedView.DisplayAlert("", Configuration.NO_LANGUAGES_ALERT_DEFAULT, null,
                                Configuration.NO_LANGUAGES_ALERT_OK);
                            if (val)
                                return;
                            else
                                await GetAppConfigurations();
                        }
                    }
                }
                else
                {
                    IsBusy = false;
                    Configuration.IsLTR = true;
                    await menuCustomizedView.DisplayAlert("", LanguageConstants.NETWORK_ALERT_VAL, LanguageConstants.ALERT_OK_VAL);
                }
            }
            catch (Exception)
            {
                DependencyService.Get<IProgressService>().HideProgress();
                IsBusy = false;
                Configuration.IsLTR = true;
                await menuCustomizedView.DisplayAlert("", LanguageConstants.APPMANAGER_NOT_AVAILABLE_VAL, LanguageConstants.ALERT_OK_VAL);
            }
            IsBusy = false;
        }
        public List<LanguageDTO> LanguagesList
        {
            get
            {
                return _languagesList;
            }
            set
            {
                SetProperty(ref _languagesList, value, LanguagesListPropertyName);
            }
        }
        
        public List<string> LanguageNamesList
        {
            get
            {
                return _languageNameList;
            }
            set
            {
                SetProperty(ref _languageNameList, value, LanguageNamesListPropertyName);
            }

        }
        /// <summary>
        /// Rebuilds both picker lists and then selects the entry at position. Ids 1, 2 and 3 all
        /// produce the same three languages in the same order; any other id leaves both lists empty
        /// before SetSelectedLanguage is called.
        /// </summary>
        void LoadLanguageNames(int LanguageId, int position)
        {
            LanguagesList = new List<LanguageDTO>();
            if (LanguageId == 1)
            {
                LanguageDTO language_english = new LanguageDTO();
                language_english.LanguageId = 1;
                language_english.LanguageName = "English";
                LanguageDTO language_arabic = new LanguageDTO();
                language_arabic.LanguageId = 2;
                language_arabic.LanguageName = "عربى";
                LanguageDTO language_french = new LanguageDTO();
                language_french.LanguageId = 3;
                language_french.LanguageName = "Française";
                LanguagesList.Add(language_english);
                LanguagesList.Add(language_arabic);
                LanguagesList.Add(language_french);
            }
            else if (LanguageId == 2)
            {
                LanguageDTO language_english = new LanguageDTO();
                language_english.LanguageId = 1;
                language_english.LanguageName = "English";
                LanguageDTO language_arabic = new LanguageDTO();
                language_arabic.LanguageId = 2;
                language_arabic.LanguageName = "عربى";
                LanguageDTO language_french = new LanguageDTO();
                language_french.LanguageId = 3;
                language_french.LanguageName = "Française";
                LanguagesList.Add(language_english);
                LanguagesList.Add(language_arabic);
                LanguagesList.Add(language_french);
            }
            else if (LanguageId == 3)
            {
                LanguageDTO language_english = new LanguageDTO();
                language_english.LanguageId = 1;
                language_english.LanguageName = "English";
                LanguageDTO language_arabic = new LanguageDTO();
                language_arabic.LanguageId = 2;
                language_arabic.LanguageName = "عربى";
                LanguageDTO language_french = new LanguageDTO();
                language_french.LanguageId = 3;
                language_french.LanguageName = "Française";
                LanguagesList.Add(language_english);
                LanguagesList.Add(language_arabic);
                LanguagesList.Add(language_french);
            }
            LanguageNamesList = LanguagesList.Select(cw => cw.LanguageName).ToList();

            menuCustomizedView.SetSelectedLanguage(position);
        }
        public Command SchemeClicked
        {
            get
            {
                // Created on first read and then reused, so every binding to this property gets
                // the same command instance.
                return schemeClicked ?? (schemeClicked = new Command(ExecuteOpenSchemeClicked));
            }
        }

        public async void ExecuteOpenSchemeClicked()
        {
            // The guard drops taps that arrive while the push is still being awaited, so one tap
            // opens one page.
            if (IsBusy)
                return;
            IsBusy = true;
            Analytics.TrackEvent("DTS Scheme Tapped");
            // On Android the scheme URL is handed to the platform to open; other platforms show
            // the scheme page in the app.
            if (Device.RuntimePlatform == Device.Android)
                Device.OpenUri(new System.Uri(URLConstants.SCHEME_INFO_VAL));
            else
                await navigationRef.PushAsync(new MenuSectionDetailsView(false));
            IsBusy = false;
        }

        public Command HowToVerifyClicked
        {
            get
            {
                return howToVerifyClicked ?? (howToVerifyClicked = new Command(ExecuteOpenHowToVerifyClicked));
            }
        }

        public async void ExecuteOpenHowToVerifyClicked()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            Analytics.TrackEvent("Hoe To Verify Tapped");
            await navigationRef.PushAsync(new HowToVerifyView(null, true));
            IsBusy = false;
        }
        public Command TermsAndConditionsClicked
        {
            get
            {
                return termsAndConditionsClicked ?? (termsAndConditionsClicked = new Command(ExecuteOpenTermsAndConditionsClicked));
            }
        }

        public async void ExecuteOpenTermsAndConditionsClicked()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            Analytics.TrackEvent("Terms And Conditions Tapped");
            await navigationRef.PushAsync(new TermsAndConditionsView(true));
            IsBusy = false;
        }

        public Command ShowDeviceID
        {
            get
            {
                return showDeviceIDClicked ?? (showDeviceIDClicked = new Command(ExecuteOpenShowDeviceIDClicked));
            }
        }

        /// <summary>
        /// _firstTap starts at DateTime.MinValue, so the first tap always starts a new run. Taps at
        /// 0, 400, 800, 1200, 1600 and 1900 ms bring the count to 6 on the last one and show the
        /// id. A seventh tap makes it 7, so the id is not shown again in that run. A tap more than
        /// 2000 ms after the first, after rounding to whole milliseconds, starts over at 1.
        /// </summary>
        public void ExecuteOpenShowDeviceIDClicked()
        {
            if (Math.Round((DateTime.Now - _firstTap).TotalMilliseconds, MidpointRounding.AwayFromZero) > TIME_THRESHOLD)
            {
                _tapCount = 1;
                _firstTap = DateTime.Now;
            }
            else
            {
                _tapCount++;
            }
            Console.WriteLine("_tapCount = " + _tapCount);
            // The id is shown only while the IsShowDeviceId setting is empty.
            if (_tapCount == TAP_COUNT_THRESHOLD && string.IsNullOrEmpty
                (DependencyService.Get<ISettingService>().GetValueOrDefault("IsShowDeviceId", string.Empty)))
            {
                Analytics.TrackEvent("ShowDeviceID Tapped");
                menuCustomizedView.ShowDeviceID();
            }
        }


        public Command ShowLoginView
        {
            get
            {
                return showLoginViewClicked ?? (showLoginViewClicked = new Command(ExecuteOpenShowLoginViewClicked));
            }
        }

        public void ExecuteOpenShowLoginViewClicked()
        {
            Analytics.TrackEvent("ShowLoginView Tapped");
            // The login page opens only when no LoggedInUser is stored; for a stored user a tap
            // only logs the event.
            if (string.IsNullOrEmpty(DependencyService.Get<ISettingService>().GetValueOrDefault("LoggedInUser", string.Empty)))
            {
                navigationRef.PushAsync(new LoginView());
            }
        }

        public Command CopyClicked
        {
            get
            {
                return copyClicked ?? (copyClicked = new Command(ExecuteOpenCopyClicked));
            }
        }

        public async void ExecuteOpenCopyClicked()
        {
            Analytics.TrackEvent("Copy Tapped");
            // Copies whatever device id the page currently holds, then confirms with a toast.
            await Clipboard.SetTextAsync(menuCustomizedView.GetDeviceId());
            DependencyService.Get<IProgressService>().ShowToast(LanguageConstants.COPIED_VAL);
        }
        public Command RefreshClicked
        {
            get
            {
                return refreshClicked ?? (refreshClicked = new Command(ExecuteOpenRefreshClicked));
            }
        }

        public async void ExecuteOpenRefreshClicked()
        {
            Analytics.TrackEvent("Refresh Tapped");
            // The logged-in user display is refreshed only after the configuration load has
            // finished.
            await GetAppConfigurations();
            menuCustomizedView.ShowLoggedInUser();
        }
        // language list
        public Command LanguageClicked
        {
            get
            {
                return languageClicked ?? (languageClicked = new Command(ExecuteOpenLanguageList));
            }
        }

        /// <summary>
        /// A tap during a configuration load or a navigation is ignored; OpenPicker returns at
        /// once, so the guard is released straight after.
        /// </summary>
        public void ExecuteOpenLanguageList()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            menuCustomizedView.OpenPicker();
            IsBusy = false;
        }

        public Command EmailClicked
        {
            get
            {
                return emailClicked ?? (emailClicked = new Command(ExecuteEmailClicked));
            }
        }

        public async void ExecuteEmailClicked()
        {
            Analytics.TrackEvent("Email Tapped");
            // The single recipient comes from the ContactEmail setting and is an empty string if
            // none is stored; errors from the composer are caught and ignored below.
            var emails = new List<string>() { DependencyService.Get<ISettingService>().GetValueOrDefault("ContactEmail", string.Empty) };
            try
            {
                var message = new EmailMessage();
                message.To = emails;
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException fbsEx)
            {
                // Email is not supported on this device
            }
            catch (Exception ex)
            {
                // Some other exception occurred
            }
        }

        public Command ContactNumberClicked
        {
            get
            {
                return contactNumberClicked ?? (contactNumberClicked = new Command(ExecuteContactNumberClicked));
            }
        }

        public async void ExecuteContactNumberClicked()
        {
            Analytics.TrackEvent("Contact Number Tapped");
            try
            {
                // The number comes from the ContactNumber setting and is an empty string when none
                // is stored.
                PhoneDialer.Open(DependencyService.Get<ISettingService>().GetValueOrDefault("ContactNumber", string.Empty));
            }
            catch (ArgumentNullException anEx)
            {
                // Number was null or white space
            }
            catch (FeatureNotSupportedException ex)
            {
                // Phone Dialer is not supported on this device.
            }
            catch (Exception ex)
            {
                // Other error has occurred.
            }
        }
    }
}

/*
 * Drives the menu page: it calls back into its MenuView for alerts, the language picker, text
 * refreshes and the device id, and exposes lazily built commands for the page's buttons.
 * GetAppConfigurations fetches configuration for this app's identifier through a UserService built
 * on its own HttpService and loads it into the static Configuration. It then either reapplies the
 * saved language or pushes the language selection page. Several commands share IsBusy as a guard
 * so a second tap during one action is ignored. A hidden gesture of rapid taps reveals the device
 * id, which the copy command places on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using AlvoNix;
using AlvoNix.Services;
using AlvoNix.Models;

using Xamarin.Essentials;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;

namespace AlvoNix.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        /// <summary>
        /// The page this model drives; used for alerts, the language picker, the device id display
        /// and text refreshes.
        /// </summary>
        MenuView menuView;

        #region private variables
        HttpService _httpService;
        UserService service;
        /// <summary>
        /// Start of the current tap window; its default value makes the very first tap always open
        /// a new window.
        /// </summary>
        DateTime _firstTap;
        int _tapCount = 0;
        /// <summary>
        /// Six taps within 2000 ms of the first one reveal the device id.
        /// </summary>
        private const int TAP_COUNT_THRESHOLD = 6;
        private const int TIME_THRESHOLD = 2000;
        #endregion

        #region constructor
        public MenuViewModel(INavigation navigation, MenuView viewRef)
        {
            this.navigationRef = navigation;
            this.menuView = viewRef;
            
            // Three fixed entries with ids 1 to 3 fill the picker until the service reply arrives.
            // LanguageNamesList below keeps the same order, so a picker position is the same index
            // in both lists.
            LanguagesList = new List<LanguageDTO>();

            var english = new LanguageDTO();
            english.LanguageId = 1;
            english.LanguageName = "English";

            var arabic = new LanguageDTO();
            arabic.LanguageId = 2;
            arabic.LanguageName = "عربى";


            var french = new LanguageDTO();
            french.LanguageId = 3;
            french.LanguageName = "Française";

            LanguagesList.Add(english);
            LanguagesList.Add(arabic);
            LanguagesList.Add(french);

             LanguageNamesList = LanguagesList.Select(cw => cw.LanguageName).ToList();
            
            // Headers are cleared before UserService adds its client id and secret, so the service
            // starts with just those two.
            _httpService = new HttpService();
            _httpService.DefaultHeader.Clear();
            service = new UserService(_httpService);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Applies a language everywhere: it sets text direction, loads the language's strings into
        /// Configuration and asks the view to redraw. It then stores the id, name and direction in
        /// settings so a later load can reapply the language by name.
        /// </summary>
        void LoadLanguageBasedContent(AppLanguage selectedLanguage)
        {
            IsBusy = false;
           
            // Only FlowingDirection equal to true switches to right-to-left; anything else keeps
            // left-to-right.
            Configuration.IsLTR = (selectedLanguage.FlowingDirection != true);
            Configuration.LoadLanguageContent(selectedLanguage);

            menuView.LoadLanguageSpecificContent();
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageId", selectedLanguage.LanguageId.ToString() ?? "");
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageName", (selectedLanguage.LanguageName));
            DependencyService.Get<ISettingService>().AddOrUpdateValue("IsLTR", Configuration.IsLTR.ToString() ?? "");
            // Save runs once after all three values are set, so they are written together.
            DependencyService.Get<ISettingService>().Save();
        }

        /// <summary>
        /// Loads remote configuration and settles the language. A saved name that is still offered
        /// is applied at once, a saved name no longer offered forces the selection page, and no
        /// saved name opens the selection page. A missing reply or no network shows an alert and
        /// resets direction to left-to-right.
        /// </summary>
        public async Task GetAppConfigurations()
        {
            try
            {
                // Repeated taps or the refresh command during a load return here without doing
                // anything.
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;


                if (Configuration.IsNetworkAvailable())
                {
                   
                    var appIdentifier = DependencyService.Get<ISettingService>().GetIdentifier();
                    // The progress indicator is hidden right after the call; if anything in the
                    // try throws instead, the catch below hides it.
                    DependencyService.Get<IProgressService>().ShowProgress("");
                    var response = await service.GetAppConfigurations(appIdentifier);
                    DependencyService.Get<IProgressService>().HideProgress();
                    // IsBusy is cleared before any navigation or alert, so code reached from here
                    // can start another load.
                    IsBusy = false;
                    if (response != null)
                    {
                        Configuration.LoadAPIConfigurations(response);

                        var languagesList = response.Languages; // From API
                        var systemLanguagesList = languagesList.Select(l => l.LanguageLabel).ToList(); // System support languages list

                        // The saved name is compared with exact, case-sensitive string equality
                        // against each LanguageName, and the first match is applied.
                        string EarlierSelectedLanguage = DependencyService.Get<ISettingService>().GetValueOrDefault("SelectedLanguageName", string.Empty);
                        if (!string.IsNullOrEmpty(EarlierSelectedLanguage))
                        {
                           
                            var langList = languagesList.Where(obj => obj.LanguageName.Equals(EarlierSelectedLanguage)).ToList();
                            if (langList != null && langList.Count > 0)
                            {
                                // Configuration keeps the reply's languages only in these two
                                // branches; the branch with no saved name leaves the earlier list
                                // in place.
                                Configuration.listOfLanguages = response.Languages;
                                LoadLanguageBasedContent(langList[0]);
                            }
                            else
                            {
                                Configuration.listOfLanguages = response.Languages;
                                // Marks that the user must pick again because the saved language
                                // is no longer offered.
                                Configuration.IsForceLanguageSelection = true;
                                await navigationRef.PushAsync(new LanguageSelectionView(true));
                            }
                        }
                        else
                        {
                            await navigationRef.PushAsync(new LanguageSelectionView(true));

                        }
                    }
                    else
                    {
                        IsBusy = false;
                        Configuration.IsLTR = true;

                        // If an earlier load left languages, only an informational alert is shown;
                        // otherwise the user is offered a retry.
                        if (Configuration.listOfLanguages != null && Configuration.listOfLanguages.Count > 0)
                        {
                            await menuView.DisplayAlert("", LanguageConstants.APPMANAGER_NOT_AVAILABLE_VAL, LanguageConstants.ALERT_OK_VAL);
                        }
                        else
                        {
                            // Only the cancel text is given. A true result ends the load, and any
                            // other answer starts the whole load again, which passes the guard
                            // because IsBusy was cleared above.
                            bool alertResult = await menuView.DisplayAlert("", Configuration.NO_LANGUAGES_ALERT_DEFAULT, null, Configuration.NO_LANGUAGES_ALERT_OK);
                            if (alertResult)
                            {
                                IsBusy = false;
                                return;
                            }
                            await GetAppConfigurations();
                        }
                    }
                }
                else
                {
                    IsBusy = false;
                    Configuration.IsLTR = true;

                    await menuView.DisplayAlert("", LanguageConstants.NETWORK_ALERT_VAL, LanguageConstants.ALERT_OK_VAL);
                }


            }
            catch (Exception Ex)
            {
                // Hides progress in case the exception came after ShowProgress, and falls back to
                // left-to-right.
                DependencyService.Get<IProgressService>().HideProgress();
                
                IsBusy = false;

                Configuration.IsLTR = true;
            }

            // Runs after the try or catch finishes normally; the early returns inside the try skip
            // it.
            IsBusy = false;
        }
        #endregion

        #region Observable Properties


        /// <summary>
        /// Language entries for the picker; SetProperty notifies bindings using the name constant
        /// below.
        /// </summary>
        List<LanguageDTO> _languagesList = new List<LanguageDTO>();
        public List<LanguageDTO> LanguagesList
        {
            get { return _languagesList; }
            set { SetProperty(ref _languagesList, value, LanguagesListPropertyName); }
        }

        public const string LanguagesListPropertyName = "LanguagesList";

        List<string> _languageNameList = new List<string>();
        /// <summary>
        /// Display names at the same positions as LanguagesList, so a picker index maps to both
        /// lists.
        /// </summary>
        public List<string> LanguageNamesList
        {
            get { return _languageNameList; }
            set { SetProperty(ref _languageNameList, value, LanguageNamesListPropertyName); }
        }

        public const string LanguageNamesListPropertyName = "LanguageNamesList";

        #endregion

        #region Commands

        /// <summary>
        /// All three known ids build the same three-item list. Any other id leaves LanguagesList
        /// empty, but LanguageNamesList is still rebuilt and the picker is still set to position.
        /// </summary>
        void LoadLanguageNames(int LanguageId, int position)
        {

            LanguagesList = new List<LanguageDTO>();
            if (LanguageId == 1)
            {
                var english = new LanguageDTO();
                english.LanguageId = 1;
                english.LanguageName = "English";

                var arabic = new LanguageDTO();
                arabic.LanguageId = 2;
                arabic.LanguageName = "عربى";




                var french = new LanguageDTO();
                french.LanguageId = 3;
                french.LanguageName = "Française";

                LanguagesList.Add(english);
                LanguagesList.Add(arabic);
                LanguagesList.Add(french);
            }
            else if (LanguageId == 2)
            {
                var english = new LanguageDTO();
                english.LanguageId = 1;
                english.LanguageName = "English";

                var arabic = new LanguageDTO();
                arabic.LanguageId = 2;
                arabic.LanguageName = "عربى";




                var french = new LanguageDTO();
                french.LanguageId = 3;
                french.LanguageName = "Française";

                LanguagesList.Add(english);
                LanguagesList.Add(arabic);
                LanguagesList.Add(french);
            }
            else if (LanguageId == 3)
            {
                var english = new LanguageDTO();
                english.LanguageId = 1;
                english.LanguageName = "English";

                var arabic = new LanguageDTO();
                arabic.LanguageId = 2;
                arabic.LanguageName = "عربى";




                var french = new LanguageDTO();
                french.LanguageId = 3;
                french.LanguageName = "Française";

                LanguagesList.Add(english);
                LanguagesList.Add(arabic);
                LanguagesList.Add(french);
            }

            // Rebuilt from LanguagesList in the same order, so position refers to the same
            // language in both lists.
            LanguageNamesList = LanguagesList.Select(cw => cw.LanguageName).ToList();
            // position is handed to the view unchecked, even when LanguagesList ended up empty.
            menuView.SetSelectedLanguage(position);
        }

        Command schemeClicked;
        public const string SchemeClickedPropertyName = "SchemeClicked";
        public Command SchemeClicked
        {
            // Created on first read and reused, so bindings always get the same Command instance.
            get { return schemeClicked ?? (schemeClicked = new Command(ExecuteOpenSchemeClicked)); }
        }

        /// <summary>
        /// On Android the scheme page opens as an external URI, while other platforms push an
        /// in-app page; IsBusy stays set until that push completes.
        /// </summary>
        public async void ExecuteOpenSchemeClicked()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            Analytics.TrackEvent("DTS Scheme Tapped");
            if (Device.RuntimePlatform == Device.Android)
            {
                Device.OpenUri(new Uri(URLConstants.SCHEME_INFO_VAL));
            }
            else
            {
               
                await navigationRef.PushAsync(new MenuSectionDetailsView(false));
            }
            IsBusy = false;
        }

        Command howToVerifyClicked;
        public const string HowToVerifyClickedPropertyName = "HowToVerifyClicked";
        public Command HowToVerifyClicked
        {
            get { return howToVerifyClicked ?? (howToVerifyClicked = new Command(ExecuteOpenHowToVerifyClicked)); }
        }

        /// <summary>
        /// Blocks re-entry while the how-to page is being pushed.
        /// </summary>
        public async void ExecuteOpenHowToVerifyClicked()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            Analytics.TrackEvent("Hoe To Verify Tapped");

            await navigationRef.PushAsync(new HowToVerifyView(null,true));
            IsBusy = false;
        }
        Command termsAndConditionsClicked;
        public const string TermsAndConditionsClickedPropertyName = "TermsAndConditionsClicked";
        public Command TermsAndConditionsClicked
        {
            get { return termsAndConditionsClicked ?? (termsAndConditionsClicked = new Command(ExecuteOpenTermsAndConditionsClicked)); }
        }

        /// <summary>
        /// Uses the same busy guard as the other page commands; IsBusy is released only after the
        /// push finishes.
        /// </summary>
        public async void ExecuteOpenTermsAndConditionsClicked()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            Analytics.TrackEvent("Terms And Conditions Tapped");
            await navigationRef.PushAsync(new TermsAndConditionsView(true));
            IsBusy = false;
        }

        Command showDeviceIDClicked;
        public const string ShowDeviceIDPropertyName = "ShowDeviceID";
        public Command ShowDeviceID
        {
            get { return showDeviceIDClicked ?? (showDeviceIDClicked = new Command(ExecuteOpenShowDeviceIDClicked)); }
        }
        /// <summary>
        /// Counts taps inside a 2000 ms window measured from its first tap. For taps at 0, 300,
        /// 600, 900, 1200 and 1500 ms the count reaches 6 and the id is shown. A seventh tap in the
        /// window makes 7 and shows nothing, and a tap 2100 ms after the first restarts the count
        /// at 1.
        /// </summary>
        public void ExecuteOpenShowDeviceIDClicked()
        {
            // Milliseconds are rounded away from zero before comparing, so a gap of 2000.5 ms
            // rounds to 2001 and starts a new window.
            if (Math.Round((DateTime.Now - _firstTap).TotalMilliseconds, MidpointRounding.AwayFromZero) > TIME_THRESHOLD)
            {
                _tapCount = 1;
                _firstTap = DateTime.Now;

            }
            else
            {
                _tapCount++;
            }
            Console.WriteLine("_tapCount = " + _tapCount.ToString());
            // The device id is revealed only on exactly the sixth tap and only while the
            // IsShowDeviceId setting is empty.
            if (_tapCount == TAP_COUNT_THRESHOLD&&String.IsNullOrEmpty(DependencyService.Get<ISettingService>().GetValueOrDefault("IsShowDeviceId", string.Empty)))
            {
                Analytics.TrackEvent("ShowDeviceID Tapped");
                menuView.ShowDeviceID();
                
            }
        }


        Command showLoginViewClicked;
        public const string ShowLoginViewPropertyName = "ShowLoginView";
        public Command ShowLoginView
        {
            get { return showLoginViewClicked ?? (showLoginViewClicked = new Command(ExecuteOpenShowLoginViewClicked)); }
        }
        /// <summary>
        /// Opens the login page only when no LoggedInUser is stored; the push is not awaited, so
        /// the method returns before navigation ends.
        /// </summary>
        public void ExecuteOpenShowLoginViewClicked()
        {
            Analytics.TrackEvent("ShowLoginView Tapped");
            var userID = DependencyService.Get<ISettingService>().GetValueOrDefault("LoggedInUser", string.Empty);
            if (String.IsNullOrEmpty(userID))
             navigationRef.PushAsync(new LoginView());
        }

        Command copyClicked;
        public const string CopyClickedPropertyName = "CopyClicked";
        public Command CopyClicked
        {
            get { return copyClicked ?? (copyClicked = new Command(ExecuteOpenCopyClicked)); }
        }
        public async void ExecuteOpenCopyClicked()
        {
            Analytics.TrackEvent("Copy Tapped");
            // Copies whatever id the view currently shows, then confirms with a toast.
            await Clipboard.SetTextAsync(menuView.GetDeviceId());
            DependencyService.Get<IProgressService>().ShowToast(LanguageConstants.COPIED_VAL);
        }

        Command refreshClicked;
        public const string RefreshClickedPropertyName = "RefreshClicked";
        public Command RefreshClicked
        {
            get { return refreshClicked ?? (refreshClicked = new Command(ExecuteOpenRefreshClicked)); }
        }
        /// <summary>
        /// Reloads configuration before refreshing the logged-in user display. If a load is already
        /// running, the reload returns at once and the display refresh still happens.
        /// </summary>
        public async void ExecuteOpenRefreshClicked()
        {
            Analytics.TrackEvent("Refresh Tapped");
            await GetAppConfigurations();
            menuView.ShowLoggedInUser();
        }

        Command languageClicked;
        public const string LanguageClickedPropertyName = "LanguageClicked";
        public Command LanguageClicked
        {
            get { return languageClicked ?? (languageClicked = new Command(ExecuteOpenLanguageList)); }
        }
        /// <summary>
        /// IsBusy is set only for the duration of the OpenPicker call itself.
        /// </summary>
        public  void ExecuteOpenLanguageList()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            menuView.OpenPicker();
           
            IsBusy = false;
        }

        

        #endregion
    }
}

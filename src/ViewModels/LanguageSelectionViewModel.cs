/*
 * Loads the app's remote configuration, including the list of available languages, for the
 * language selection page. GetAppConfigurations asks the service with the device identifier,
 * stores the configuration and the customer id, and puts the languages in
 * Configuration.listOfLanguages. Only then does it tell the page to load them and read the
 * location. When no configuration arrives it forces a left-to-right layout and either warns or
 * offers a retry that calls the method again.
 */
using System;
using System.Threading.Tasks;
using AlvoNix.Models;
using AlvoNix.Services;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
namespace AlvoNix.ViewModels
{
    public class LanguageSelectionViewModel : BaseViewModel
    {
        LanguageSelectionView languageSelectionView;
        HttpService _httpService;
        UserService service;

        /// constructor to initialize
        public LanguageSelectionViewModel(INavigation navigation, LanguageSelectionView viewRef)
        {
            navigationRef = navigation;
            languageSelectionView = viewRef;
            _httpService = new HttpService();
            _httpService.DefaultHeader.Clear();
            service = new UserService(_httpService);
        }
        /// <summary>
        /// The retry is recursive: IsBusy is cleared before each alert, so the nested call passes
        /// the guard instead of returning at once.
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
                        // The languages are stored before the page is told to load them, and the
                        // location is read only after that.
                        Configuration.LoadAPIConfigurations(response);
                        await service.SaveDeviceID(response.CustomerId);
                        Configuration.listOfLanguages = response.Languages;
                        languageSelectionView.LoadLanguages();
                        await languageSelectionView.ReadLocation();
                    }
                    else
                    {
                        IsBusy = false;
                        Configuration.IsLTR = true;
                        // A language list left from an earlier load lets the app go on, so only a
                        // notice is shown; with no languages at all the user gets the retry
                        // prompt.
                        if (Configuration.listOfLanguages != null && Configuration.listOfLanguages.Count > 0)
                        {
                            await languageSelectionView.DisplayAlert("", LanguageConstants.APPMANAGER_NOT_AVAILABLE_VAL,
                            LanguageConstants.ALERT_OK_VAL);
                        }
                        else
                        {
                            Configuration.IsLTR = true;
                            // The only button label is passed as the cancel argument, so tapping
                            // it returns false and starts another attempt; a true result ends the
                            // method without retrying.
                            bool result = await languageSelectionView.DisplayAlert("", Configuration.NO_LANGUAGES_ALERT_DEFAULT, null,
                                Configuration.NO_LANGUAGES_ALERT_OK);
                            if (result)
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
                    await languageSelectionView.DisplayAlert("", LanguageConstants.NETWORK_ALERT_VAL, LanguageConstants.ALERT_OK_VAL);
                }
            }
            catch (Exception)
            {
                DependencyService.Get<IProgressService>().HideProgress();
                IsBusy = false;
                // Any failure falls back to left-to-right layout, because no language direction
                // could be read, and offers the same retry as a missing response.
                Configuration.IsLTR = true;
                // Same prompt as for a missing response: a false result retries, so the load
                // repeats until it succeeds or the alert returns true.
                if (!await languageSelectionView.DisplayAlert("", Configuration.NO_LANGUAGES_ALERT_DEFAULT, null, Configuration.NO_LANGUAGES_ALERT_OK))
                {
                    await GetAppConfigurations();
                }
            }
            IsBusy = false;
        }
    }
}

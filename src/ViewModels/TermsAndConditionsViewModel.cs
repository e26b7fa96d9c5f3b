/*
 * Drives the terms page and repeats the menu's configuration load against its own
 * TermsAndConditionsView and UserService. It fetches configuration for this app's identifier,
 * loads it into the static Configuration, then reapplies the saved language or pushes the language
 * selection page with false. A chosen language is applied and persisted through
 * LoadLanguageBasedContent. Unlike the menu, an exception during the load also offers the retry
 * alert, and ShowActionSheet keeps asking until a language label is picked.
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

namespace AlvoNix.ViewModels
{
    public class TermsAndConditionsViewModel : BaseViewModel
    {
        /// <summary>
        /// Target for alerts, action sheets and text refreshes.
        /// </summary>
        TermsAndConditionsView termsAndConditionsView;

        #region private variables
        HttpService _httpService;
        UserService service;
        #endregion

        #region constructor
        public TermsAndConditionsViewModel(INavigation navigation, TermsAndConditionsView viewRef)
        {
            this.navigationRef = navigation;
            this.termsAndConditionsView = viewRef;
            // Cleared so UserService starts with only the client id and secret it adds.
            _httpService = new HttpService();
            _httpService.DefaultHeader.Clear();

            service = new UserService(_httpService);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Follows the same steps as the menu: direction, strings and view redraw, then id, name
        /// and direction stored and saved together.
        /// </summary>
        void LoadLanguageBasedContent(AppLanguage selectedLanguage)
        {
            IsBusy = false;
            
            Configuration.IsLTR = (selectedLanguage.FlowingDirection != true);

            Configuration.LoadLanguageContent(selectedLanguage);

            termsAndConditionsView.LoadLanguageSpecificContent();
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageId", selectedLanguage.LanguageId.ToString() ?? "");
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageName", (selectedLanguage.LanguageName));
            DependencyService.Get<ISettingService>().AddOrUpdateValue("IsLTR", Configuration.IsLTR.ToString() ?? "");
            DependencyService.Get<ISettingService>().Save();
        }

        /// <summary>
        /// Shows each LanguageLabel as an option with Continue as the cancel button; an empty
        /// result or Continue calls this method again, so the sheet reappears until a label is
        /// chosen.
        /// </summary>
        async Task ShowActionSheet(List<AppLanguage> languagesList)
        {
            var systemLanguagesList = languagesList.Select(l => l.LanguageLabel).ToList();
            var action = await termsAndConditionsView.DisplayActionSheet("", "Continue", null, systemLanguagesList.ToArray());
            if (String.IsNullOrEmpty(action) || action.Equals("Continue"))
            {
                await ShowActionSheet(languagesList);
            }
            else
            {
                // Matches on LanguageLabel, not LanguageName. The first match is applied and the
                // list is stored in Configuration afterwards, while a label with no match ends the
                // method without a choice.
                var selectedList = languagesList.Where(obj => obj.LanguageLabel.Equals(action)).ToList();
                if (selectedList != null && selectedList.Count > 0)
                {
                    LoadLanguageBasedContent(selectedList[0]);
                    Configuration.listOfLanguages = languagesList;
                }
            }
        }

        public async Task GetAppConfigurations()
        {
            try
            {
                // A load already in progress makes a second call return at once.
                if (IsBusy)
                {
                    return;
                }
                IsBusy = true;


                if (Configuration.IsNetworkAvailable())
                {
                    var appIdentifier = DependencyService.Get<ISettingService>().GetIdentifier();
                    DependencyService.Get<IProgressService>().ShowProgress("");
                    var response = await service.GetAppConfigurations(appIdentifier);
                    DependencyService.Get<IProgressService>().HideProgress();
                    // Cleared before navigation and alerts so that a retry below can pass the
                    // guard.
                    IsBusy = false;
                    if (response != null)
                    {
                        Configuration.LoadAPIConfigurations(response);

                        var languagesList = response.Languages; // From API
                        var systemLanguagesList = languagesList.Select(l => l.LanguageLabel).ToList(); // System support languages list

                        string EarlierSelectedLanguage = DependencyService.Get<ISettingService>().GetValueOrDefault("SelectedLanguageName", string.Empty);
                        if (!String.IsNullOrEmpty(EarlierSelectedLanguage))
                        {
                            // The saved name is matched against LanguageName with exact,
                            // case-sensitive equality.
                            List<AppLanguage> listWithEarlierSelectedLanguage = languagesList.Where(obj => obj.LanguageName.Equals(EarlierSelectedLanguage)).ToList();
                            if (listWithEarlierSelectedLanguage != null && listWithEarlierSelectedLanguage.Count > 0)
                            {
                                LoadLanguageBasedContent(listWithEarlierSelectedLanguage[0]);
                                // Here strings are loaded before the language list is stored,
                                // whereas the menu stores the list first.
                                Configuration.listOfLanguages = response.Languages;
                            }
                            else
                            {
                                // Need to show the language selection page.
                                await navigationRef.PushAsync(new LanguageSelectionView(false));
                            }
                        }
                        else
                        {
                            // Need to show the language selection page.
                            await navigationRef.PushAsync(new LanguageSelectionView(false));
                        }
                    }
                    else
                    {
                        IsBusy = false;
                        Configuration.IsLTR = true;

                        // Languages left by an earlier load only get an informational alert;
                        // without them the user is offered a retry.
                        if (Configuration.listOfLanguages != null && Configuration.listOfLanguages.Count > 0)
                        {
                            await termsAndConditionsView.DisplayAlert("", LanguageConstants.APPMANAGER_NOT_AVAILABLE_VAL, LanguageConstants.ALERT_OK_VAL);
                        }
                        else
                        {
                            Configuration.IsLTR = true;
                            bool alertResult = await termsAndConditionsView.DisplayAlert("", Configuration.NO_LANGUAGES_ALERT_DEFAULT, null, Configuration.NO_LANGUAGES_ALERT_OK);
                            if (alertResult)
                            {
                                IsBusy = false;
                                return;
                            }
                            // Repeats the whole load when the alert returns false; the guard
                            // passes because IsBusy was cleared above.
                            await GetAppConfigurations();
                        }

                    }

                }
                else
                {
                    IsBusy = false;
                    Configuration.IsLTR = true;

                    await termsAndConditionsView.DisplayAlert("", LanguageConstants.NETWORK_ALERT_VAL, LanguageConstants.ALERT_OK_VAL);
                }
            }
            catch (Exception Ex)
            {
                // Hides progress in case the exception came after ShowProgress, and resets to
                // left-to-right.
                DependencyService.Get<IProgressService>().HideProgress();

                IsBusy = false;

                Configuration.IsLTR = true;
                // A load that fails offers the same retry as a missing response.
                if (!await termsAndConditionsView.DisplayAlert("", Configuration.NO_LANGUAGES_ALERT_DEFAULT, null, Configuration.NO_LANGUAGES_ALERT_OK))
                {
                    // Each retry that fails again shows the alert again, so loads repeat for as
                    // long as they throw and the alert returns false.
                    await GetAppConfigurations();
                }
            }

            // Reached after normal completion or the catch; early returns inside the try skip it.
            IsBusy = false;
        }
        #endregion
    }
}

/*
 * A page for choosing the app language from a grouped radio list and applying the choice. On
 * appearing, it asks the view model to fetch configurations if Configuration.listOfLanguages is
 * empty. Otherwise it builds the list itself with LoadLanguages, preselecting the id saved in
 * settings. Tapping a row moves the radio mark within that row's group and records
 * SelectedLanguageId. The accept handler then applies and saves that language and either pops
 * back, when opened from the menu, or continues to the terms page or the main page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Timers;
using System.Windows.Input;

using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using System.Net.Http;
using Newtonsoft.Json;
using AlvoNix.Models;
using Xamarin.Essentials;
using System.Linq;
using AlvoNix;
using AlvoNix.ViewModels;

namespace AlvoNix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LanguageSelectionView : ContentPage
    {
        LanguageSelectionViewModel viewModel;
        /// <summary>
        /// Set once in the constructor; it decides the back button, the accept path and whether
        /// ReadLocation does anything.
        /// </summary>
        bool IsFromMenuRef;
        /// <summary>
        /// Rebuilt by LoadLanguages; Handle_ItemTapped searches it for the group holding a tapped
        /// row.
        /// </summary>
        ObservableCollection<Grouping<string, RadioOption>> RadioOptionsList = new ObservableCollection<Grouping<string, RadioOption>>();
        /// <summary>
        /// -1 means nothing chosen, and Handle_Clicked refuses to continue while it holds this
        /// value.
        /// </summary>
        int SelectedLanguageId = -1;
        public LanguageSelectionView(bool IsFromMenu)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            viewModel = new LanguageSelectionViewModel(Navigation, this);
            this.BindingContext = viewModel;
            IsFromMenuRef = IsFromMenu;
            Configuration.IsClosingScanner = false;
            // Header padding depends on idiom and platform: phones on iOS get a 40 top inset,
            // other phones 15, and tablets 40 with wider 20 sides.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    headerLayout.Padding = new Thickness(10, 40, 10, 10);
                }
                else
                {
                    headerLayout.Padding = new Thickness(10, 15, 10, 8);
                }
            }
            else
            {
                headerLayout.Padding = new Thickness(20, 40, 20, 15);
            }

            ListView_Radio.HeightRequest = Configuration.ScreenHeight;
            // The two conditions are exact negations, so exactly one of the back image and boxView
            // is visible.
            backImg.IsVisible = IsFromMenuRef && !Configuration.IsForceLanguageSelection;
            boxView.IsVisible = !IsFromMenuRef || Configuration.IsForceLanguageSelection;
        }

        void Back_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Saved safe-area bottom inset; when it is positive, for example 34, it becomes the
            // accept bar's bottom margin, otherwise a fixed 10 is used.
            double bottom = DependencyService.Get<ISettingService>().GetValueOrDefault("IPhoneXSafeBottom", 0.0);
            if (bottom > 0)
            {
                AcceptBtnLayout.Margin = new Thickness(0, 0, 0, bottom);
            }
            else
            {
                AcceptBtnLayout.Margin = new Thickness(0, 0, 0, 10);
            }
            // In the empty case the list is not built here; only the view model call runs.
            if (Configuration.listOfLanguages.Count == 0)
            {
                viewModel.GetAppConfigurations();
            }
            else
            {
                LoadLanguages();
            }
        }

        public async void Handle_Clicked(object sender, EventArgs e) 
        {
            if (SelectedLanguageId != -1)
            {
                // Applies and saves the language before any navigation, so the next page already
                // sees it.
                LoadLanguageContent(SelectedLanguageId);
                if (IsFromMenuRef)
                {
                    await Navigation.PopAsync();
                }
                else
                {
                    // If a terms text is configured, the user goes to the terms page; otherwise
                    // terms are marked accepted and saved, and the main page opens directly.
                    if (!string.IsNullOrEmpty(URLConstants.TERMS_AND_CONDITIONS_VAL))
                    {
                        await Navigation.PushAsync(new TermsAndConditionsView(false));
                    }
                    else
                    {
                        DependencyService.Get<ISettingService>().AddOrUpdateValue("IsTermsAccepted", "true");
                        DependencyService.Get<ISettingService>().Save();
                        await Navigation.PushAsync(new MainPage());
                    }
                    // The stack is copied to a list first so it is not changed while being
                    // enumerated, and every LanguageSelectionView in it is removed so back
                    // navigation cannot return to language selection.
                    if (Navigation != null && Navigation.NavigationStack.Count() > 0)
                    {
                        var pages = Navigation.NavigationStack.ToList();
                        foreach (var page in pages)
                        {
                            if (page is LanguageSelectionView)
                            {
                                Navigation.RemovePage(page);
                            }
                        }
                    }
                }
            }
            else
            {
                await DisplayAlert("", "Please select Language", "OK");
            }
        }

        private void LoadLanguageBasedContent(AppLanguage selectedLanguage)
        {
            IsBusy = false;
            // FlowingDirection true means right-to-left, so IsLTR is its negation.
            Configuration.IsLTR = !selectedLanguage.FlowingDirection;
            Configuration.LoadLanguageContent(selectedLanguage);
            // Id, name and direction are written together and committed by Save, so LoadLanguages
            // can preselect the choice next time.
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageId", selectedLanguage.LanguageId.ToString() ?? "");
            DependencyService.Get<ISettingService>().AddOrUpdateValue("SelectedLanguageName", selectedLanguage.LanguageName);
            DependencyService.Get<ISettingService>().AddOrUpdateValue("IsLTR", Configuration.IsLTR.ToString() ?? "");
            DependencyService.Get<ISettingService>().Save();
        }


        private void LoadLanguageContent(int languageId)
        {
            // An id with no matching language leaves the current language and settings untouched.
            var selectedLanguagelist = Configuration.listOfLanguages.Where(obj => obj.LanguageId.Equals(languageId)).ToList();
            if (selectedLanguagelist != null && selectedLanguagelist.Count > 0)
            {
                LoadLanguageBasedContent(selectedLanguagelist[0]);
            }
        }

        public void LoadLanguages()
        {
            var radioOptions = new List<RadioOption>();
            // The saved id is a string and is compared with each LanguageId's ToString, so "3"
            // matches LanguageId 3.
            var LanguageId = Xamarin.Forms.DependencyService.Get<ISettingService>().GetValueOrDefault<string>("SelectedLanguageId", string.Empty);
            // Reset first, so a saved id that no longer appears in the list leaves nothing
            // selected.
            SelectedLanguageId = -1;
            if (!string.IsNullOrEmpty(LanguageId))
            {
                try
                {
                    var savedLanguage = Configuration.listOfLanguages.Where(obj => obj.LanguageId.ToString().Equals(LanguageId)).FirstOrDefault();
                    if (savedLanguage != null)
                    {
                        SelectedLanguageId = savedLanguage.LanguageId;
                    }
                }
                catch (Exception ex)
                {
                    SelectedLanguageId = -1;
                }
            }
            // Falls back to the literal "Language" when no localized label is set.
            if (!string.IsNullOrEmpty(LanguageConstants.LANGUAGE_VAL))
            {
                headerLabel.Text = LanguageConstants.LANGUAGE_VAL;
            }
            else
            {
                headerLabel.Text = "Language";
            }
            foreach (var language in Configuration.listOfLanguages)
            {
                // An option starts selected only when its id equals the saved one.
                radioOptions.Add(new RadioOption(language.LanguageNameFormatted, language.LanguageId, language.LanguageId.ToString().Equals(LanguageId)));
            }
            // Groups options by Category, keeping categories in first-seen order, and wraps each
            // group in a Grouping keyed by the category string for the ListView's grouped display.
            var sortedRadioOptions =
                        from radioGroups in
                            (
                                from radioOption in radioOptions
                                group radioOption by radioOption.Category
                            )
                        select new Grouping<string, RadioOption>(radioGroups.Key.ToString(), radioGroups);
            RadioOptionsList = new ObservableCollection<Grouping<string, RadioOption>>(sortedRadioOptions);
            ListView_Radio.ItemsSource = RadioOptionsList;
        }

        public async Task ReadLocation() 
        {
            // Location is read only on the first-run path, not when the page is opened from the
            // menu.
            if (IsFromMenuRef)
            {
                return;
            }
            try
            {
                // Uses the cached last known fix rather than a new one; a null result is ignored
                // and any exception is swallowed.
                Location location = await Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    System.Console.WriteLine(location.Latitude.ToString() + "," + location.Longitude.ToString());
                }

            }
            catch (System.Exception ex)
            {
                // Handle exception that may have occurred in getting location
            }


        }

        public void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clears the ListView selection straight away so that only the radio state marks the
            // choice.
            ListView_Radio.SelectedItem = null;
        }

        public void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var tappedRadioOption = e.Item as RadioOption;
            if (tappedRadioOption == null) { return; }

            // Only the group that contains the tapped option changes: its selected options are
            // cleared, then the tapped one is set, making it the only selected option in that
            // group.
            foreach (Grouping<string, RadioOption> item in RadioOptionsList)
            {
                if (item.Contains(tappedRadioOption))
                {
                    foreach (var radioOption in item.Where(x => x.IsSelected))
                        radioOption.IsSelected = false;

                    tappedRadioOption.IsSelected = true;
                    SelectedLanguageId = tappedRadioOption.LanguageId;
                }
            }
        }
    }
}

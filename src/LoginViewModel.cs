/*
 * Drives the login screen: it holds the typed user name and password, checks them, and on a tap
 * sends a login request through a user service and stores the resulting token. The LoginClicked
 * command runs ExecuteOpenLoginClicked, which uses Validate's result code to either show an alert
 * or continue. It then checks the network and the stored auth settings before calling the service.
 * A successful login saves the user name and access token to settings and pops the current page,
 * using the navigation and view references captured by the constructor.
 */
using AlvoNix.Models;
using AlvoNix.Services;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlvoNix
{
    public class LoginViewModel : BaseViewModel
    {
        LoginView loginView;
        private HttpService _httpService;
        private UserService service = null;

        public const string UserNamePropertyName = "UserName";
        string userName = string.Empty;

        public const string PasswordPropertyName = "Password";
        string password = string.Empty;

        public LoginViewModel(INavigation navigation, LoginView viewRef)
        {
            this.navigationRef = navigation;
            this.loginView = viewRef;

            // Each view model gets its own HttpService, whose DefaultHeader collection is cleared
            // before the UserService is built on it.
            _httpService = new HttpService();
            _httpService.DefaultHeader.Clear();
            service = new UserService(_httpService);
        }

        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value, UserNamePropertyName); }
        }

        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value, PasswordPropertyName); }
        }

        #region Command

        public const string LoginClickedPropertyName = "LoginClicked";
        Command loginClicked;

        public Command LoginClicked
        {
            get
            {
                // Created on first read and cached, so bindings always get the same Command
                // instance; it has no can-execute check.
                return loginClicked ?? (loginClicked = new Command(ExecuteOpenLoginClicked));
            }
        }

        /// <summary>
        /// This is async void, so no caller can observe a failure. Any exception, including one
        /// from an alert, ends up in the catch, which hides the progress indicator.
        /// </summary>
        public async void ExecuteOpenLoginClicked()
        {
            Analytics.TrackEvent("Login Tapped");

            try
            {
                var result = Validate();
                if (result == 0)
                {
                    if (Configuration.IsNetworkAvailable())
                    {
                        // The progress indicator shown here is hidden on every path below,
                        // including the catch.
                        DependencyService.Get<IProgressService>().ShowProgress("");

                        UserAuthRequestDTO loginRequest = new UserAuthRequestDTO();
                        loginRequest.username = UserName;
                        loginRequest.password = Password;
                        loginRequest.ScanDeviceId = DependencyService.Get<ISettingService>().GetDeviceIdentifier();

                        // These three settings only gate the request: if any is missing or empty
                        // the user is told to contact an admin, and none of them is passed to
                        // ValidateUser in this method.
                        string endpoint = DependencyService.Get<ISettingService>().GetValueOrDefault<string>("UserAuthEndPoint", string.Empty);
                        string clientId = DependencyService.Get<ISettingService>().GetValueOrDefault<string>("UserAuthClientId", string.Empty);
                        string clientSecret = DependencyService.Get<ISettingService>().GetValueOrDefault<string>("UserAuthClientSecret", string.Empty);

                        if (string.IsNullOrEmpty(endpoint) || string.IsNullOrEmpty(clientId) || string.IsNullOrEmpty(clientSecret))
                        {
                            DependencyService.Get<IProgressService>().HideProgress();
                            await loginView.DisplayAlert("", LanguageConstants.CONTACT_ADMIN_VAL, LanguageConstants.ALERT_OK_VAL);
                        }
                        else
                        {
                            UserAuthResponseDTO response = await service.ValidateUser(loginRequest);
                            DependencyService.Get<IProgressService>().HideProgress();
                            IsBusy = false;
                            // A null response is treated like a failed one and shows the
                            // invalid-credentials alert.
                            if (response != null && response.IsSuccess)
                            {
                                // The token is written under AccessToken and persisted with Save
                                // before navigating back.
                                DependencyService.Get<ISettingService>().AddOrUpdateValue("LoggedInUser", UserName);
                                DependencyService.Get<ISettingService>().AddOrUpdateValue("AccessToken", response.access_token);
                                DependencyService.Get<ISettingService>().Save();

                                await this.navigationRef.PopAsync();
                            }
                            else
                            {
                                await loginView.DisplayAlert("", LanguageConstants.INVALID_CREDENTIALS_VAL, LanguageConstants.ALERT_OK_VAL);
                            }
                        }
                    }
                    else
                    {
                        DependencyService.Get<IProgressService>().HideProgress();
                        IsBusy = false;
                        await loginView.DisplayAlert("", LanguageConstants.NETWORK_ALERT_VAL, LanguageConstants.ALERT_OK_VAL);
                    }
                }
                else if (result == 1)
                {
                    await loginView.DisplayAlert("", LanguageConstants.ENTER_UN_VAL, LanguageConstants.ALERT_OK_VAL);
                }
                else if (result == 2)
                {
                    await loginView.DisplayAlert("", LanguageConstants.ENTER_PW_VAL, LanguageConstants.ALERT_OK_VAL);
                }
                else if (result == 3)
                {
                    await loginView.DisplayAlert("", LanguageConstants.ENTER_BOTH_VAL, LanguageConstants.ALERT_OK_VAL);
                }
            }
            catch (Exception)
            {
                DependencyService.Get<IProgressService>().HideProgress();
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns 0 when both fields have text, 1 when only the user name is blank, 2 when only
        /// the password is blank and 3 when both are. Whitespace-only input counts as blank, so
        /// UserName "  " with Password "x" gives 1. The fields themselves are not trimmed before
        /// being sent.
        /// </summary>
        private int Validate()
        {
            // The both-blank case must be checked first, since the single-field checks below would
            // otherwise return 1 for it.
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserName.Trim()))
            {
                if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(Password.Trim()))
                {
                    return 3;
                }
            }
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(UserName.Trim()))
            {
                return 1;
            }
            else if (string.IsNullOrEmpty(Password) || string.IsNullOrEmpty(Password.Trim()))
            {
                return 2;
            }
            return 0;
        }

        #endregion
    }
}

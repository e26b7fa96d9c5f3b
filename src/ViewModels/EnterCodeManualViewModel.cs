/*
 * Checks a code typed in by hand against a remote scan service and opens a result page.
 * ExecuteSubmitClicked validates the code and requires a network and three stored scan-service
 * settings. It then builds a request with the trimmed code and the device's last known position,
 * and sends it through a UserService built on its own HttpService. A valid response opens
 * ScanResultsView, any other response opens ScanResultsNegativeView, and an exception opens the
 * negative page in its error mode. IsBusy keeps two submits from running at once.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using AlvoNix.Models;
using AlvoNix.Services;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;

namespace AlvoNix.ViewModels
{
    public class EnterCodeManualViewModel : BaseViewModel
    {
        /// <summary>
        /// The page that owns this view model; alerts are shown through it, while navigation goes
        /// through navigationRef.
        /// </summary>
        EnterCodeManualView viewRef;
        HttpService _httpService;
        UserService service;
        public EnterCodeManualViewModel(INavigation navigation, EnterCodeManualView enterCodeManualView)
        {
            viewRef = enterCodeManualView;
            navigationRef = navigation;
            // Each view model creates its own HttpService and clears its default headers before
            // the UserService is built on it.
            _httpService = new HttpService();
            _httpService.DefaultHeader.Clear();
            service = new UserService(_httpService);
        }
        public const string EnterScanCodePropertyName = "EnterScanCode";

        string enterScanCode = string.Empty;
        public string EnterScanCode
        {
            get
            {
                return enterScanCode;
            }
            set
            {
                // Cleared after every completed check, so the entry is empty when the user comes
                // back from a result page.
                SetProperty(ref enterScanCode, value, EnterScanCodePropertyName);

            }
        }
        /// <summary>
        /// Every path that ends without navigating hides the progress indicator and clears IsBusy
        /// before its alert, so the user can submit again after dismissing it.
        /// </summary>
        public async Task ExecuteSubmitClicked(string ScanCode)
        {
            // A second call while a check is running returns at once, so a double tap sends one
            // request.
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                // Null, empty and whitespace-only input all fail here; for example "   " trims to
                // empty and gets the enter-code alert.
                if (!string.IsNullOrEmpty(ScanCode) && !string.IsNullOrEmpty(ScanCode.Trim()))
                {
                    if (Configuration.IsNetworkAvailable())
                    {
                        DependencyService.Get<IProgressService>().ShowProgress("");
                        ScanServiceRequestDTO dto = Configuration.ConstructScanDTO(ScanCode.Trim(), string.Empty);
                        try
                        {
                            // Any failure to read the position, such as a missing permission, is
                            // caught below and leaves an empty location instead of stopping the
                            // scan.
                            var location = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();
                            // Sent as "latitude,longitude" in the invariant number format.
                            // When no location is known the field keeps whatever ConstructScanDTO
                            // set.
                            if (location != null)
                                dto.ScanLocation = location.Latitude.ToString(CultureInfo.InvariantCulture) + "," +
                                    location.Longitude.ToString(CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            dto.ScanLocation = "";
                        }

                        string apiendpoint = DependencyService.Get<ISettingService>().GetValueOrDefault("ScanCodeEndPoint", string.Empty);
                        string clientid = DependencyService.Get<ISettingService>().GetValueOrDefault("ScanCodeClientId", string.Empty);
                        string clientsecret = DependencyService.Get<ISettingService>().GetValueOrDefault("ScanCodeClientSecret", string.Empty);
                        // All three settings must be present; if any is empty no request is made
                        // and the user is told to contact the administrator.
                        if (string.IsNullOrEmpty(apiendpoint) || string.IsNullOrEmpty(clientid) || string.IsNullOrEmpty(clientsecret))
                        {
                            DependencyService.Get<IProgressService>().HideProgress();
                            IsBusy = false;
                            await viewRef.DisplayAlert("", LanguageConstants.CONTACT_ADMIN_VAL, LanguageConstants.ALERT_OK_VAL);
                            return;
                        }
                        // The result pages show the input as passed in, while the request carries
                        // the trimmed code: " AB12 " is sent as "AB12" but displayed as " AB12 ".
                        string InputScanCode = ScanCode;
                        ScanServiceResponseDTO response = await service.ScanCode(dto);
                        // Progress and IsBusy are released before navigating, so the pushed page
                        // is not covered by the indicator.
                        DependencyService.Get<IProgressService>().HideProgress();
                        IsBusy = false;

                        if (response != null && response.IsValid)
                        {
                            EnterScanCode = string.Empty;
                            await navigationRef.PushAsync(new ScanResultsView(InputScanCode, response));
                        }
                        else
                        {
                            EnterScanCode = string.Empty;

                            // A null response is treated as not a pack code; otherwise the
                            // response's IsPackCode flag picks the variant of the negative page.
                            if (response == null)
                                await navigationRef.PushAsync(new ScanResultsNegativeView(InputScanCode, false));
                            else
                                await navigationRef.PushAsync(new ScanResultsNegativeView(InputScanCode, response.IsPackCode));
                        }
                    }
                    else
                    {
                        DependencyService.Get<IProgressService>().HideProgress();
                        IsBusy = false;
                        await viewRef.DisplayAlert("", LanguageConstants.NETWORK_ALERT_VAL, LanguageConstants.ALERT_OK_VAL);
                    }
                }
                else
                {
                    DependencyService.Get<IProgressService>().HideProgress();
                    IsBusy = false;
                    await viewRef.DisplayAlert("", LanguageConstants.ENTER_CODE_VAL, LanguageConstants.ALERT_OK_VAL);
                }
            }
            catch (Exception)
            {
                DependencyService.Get<IProgressService>().HideProgress();
                IsBusy = false;
                // After an exception the result page is opened with an empty code, so the failed
                // input is not shown, and as the error variant, as the check did not finish.
                ScanCode = string.Empty;
                Configuration.IsErrorResponse = true;
                await navigationRef.PushAsync(new ScanResultsNegativeView(ScanCode, false));
            }
            // Releases the guard on the paths that fell through without clearing it themselves.
            IsBusy = false;
        }
    }
}

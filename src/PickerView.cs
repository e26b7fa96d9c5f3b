using Xamarin.Forms;

namespace AlvoNix
{
    /// <summary>
    /// The camera view. The device's scanner follows IsScanning, and while it is true it hands each
    /// barcode it sees to Delegate.DidScan.
    /// </summary>
    public class PickerView : View
    {
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(PickerView), false);

        public IScannerDelegate Delegate { get; set; }

        public Settings Settings { get; set; }

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            private set => SetValue(IsScanningProperty, value);
        }

        public void StartScanning()
        {
            IsScanning = true;
        }

        public void PauseScanning()
        {
            IsScanning = false;
        }
    }
}

using Newtonsoft.Json;
using Xamarin.Forms;

namespace AlvoNix
{
    /// <summary>
    /// The scanner's settings.
    /// </summary>
    public class Settings
    {
        public GuiStyle GuiStyle { get; set; }
        public CameraButton CameraButtonVisibility { get; set; }
        public Resolution Resolution { get; set; }
    }

    /// <summary>
    /// Keeps the scanner's settings as JSON text through IArchiver, under one file name.
    /// </summary>
    public static class SettingsArchiver
    {
        const string FileName = "ScannerSettings.json";

        /// <summary>
        /// A new Settings when none is stored.
        /// </summary>
        public static Settings UnarchiveSettings()
        {
            var text = DependencyService.Get<IArchiver>().UnarchiveText(FileName);
            return string.IsNullOrEmpty(text) ? new Settings() : JsonConvert.DeserializeObject<Settings>(text);
        }

        public static void ArchiveSettings(Settings settings)
        {
            DependencyService.Get<IArchiver>().ArchiveText(FileName, JsonConvert.SerializeObject(settings));
        }
    }

    public class SettingsView : ContentPage
    {
    }
}

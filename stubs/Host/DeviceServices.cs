// The phone's stand-in, device part: the services the shared code asks DependencyService for.
// Settings and files are kept in the phone's data folder; a new folder is a fresh install.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace AlvoNix.Host
{
    /// <summary>
    /// Settings as a JSON file in the data folder. The device id is made once and kept in its own
    /// file; the package id is AlvoNix and the version that of the AlvoNix assembly.
    /// </summary>
    public class SettingService : ISettingService
    {
        readonly string path;
        readonly Dictionary<string, string> values;
        readonly string deviceId;

        public SettingService(string dataFolder)
        {
            path = Path.Combine(dataFolder, "settings.json");
            values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
            var idPath = Path.Combine(dataFolder, "device-id");
            if (!File.Exists(idPath))
            {
                File.WriteAllText(idPath, Guid.NewGuid().ToString());
            }
            deviceId = File.ReadAllText(idPath).Trim();
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            string value;
            if (!values.TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public void AddOrUpdateValue(string key, string value)
        {
            values[key] = value;
        }

        public void Save()
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public string GetDeviceIdentifier()
        {
            return deviceId;
        }

        public string GetIdentifier()
        {
            return "AlvoNix";
        }

        public string GetVersionNumber()
        {
            return typeof(App).Assembly.GetName().Version.ToString(3);
        }
    }

    /// <summary>
    /// Prints the busy indicator and notices.
    /// </summary>
    public class ProgressService : IProgressService
    {
        public void ShowProgress(string message)
        {
            Console.WriteLine("progress: shown " + message);
        }

        public void HideProgress()
        {
            Console.WriteLine("progress: hidden");
        }

        public void ShowToast(string message)
        {
            Console.WriteLine("toast: " + message);
        }
    }

    /// <summary>
    /// Connected unless cut, by the network command or a test.
    /// </summary>
    public class NetworkService : INetworkService
    {
        public bool IsConnected { get; set; } = true;

        public bool CheckInternetConnection()
        {
            return IsConnected;
        }
    }

    /// <summary>
    /// Text files in the data folder.
    /// </summary>
    public class Archiver : IArchiver
    {
        readonly string dataFolder;

        public Archiver(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        public void ArchiveText(string filename, string text)
        {
            File.WriteAllText(Path.Combine(dataFolder, filename), text);
        }

        public string UnarchiveText(string filename)
        {
            var path = Path.Combine(dataFolder, filename);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}

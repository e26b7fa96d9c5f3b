namespace AlvoNix
{
    /// <summary>
    /// Key-value settings kept on the device, plus the identifiers the device knows. Implemented by
    /// the platform and reached through DependencyService.
    /// </summary>
    public interface ISettingService
    {
        /// <summary>
        /// The stored value under key, or defaultValue when nothing is stored there.
        /// </summary>
        T GetValueOrDefault<T>(string key, T defaultValue);

        /// <summary>
        /// Changes the value in memory; Save writes it to the device.
        /// </summary>
        void AddOrUpdateValue(string key, string value);

        void Save();

        /// <summary>
        /// This device's id.
        /// </summary>
        string GetDeviceIdentifier();

        /// <summary>
        /// The app's package id, sent as AppPackageId.
        /// </summary>
        string GetIdentifier();

        string GetVersionNumber();
    }
}

namespace AlvoNix
{
    /// <summary>
    /// Values for property CameraButtonVisibility.
    /// </summary>
    public enum CameraButton
    {
        /// <summary>
        /// Never show scan code manually.
        /// </summary>
        Never,

        /// <summary>
        /// Show Scan Code Manually if in tablet mode
        /// </summary>
        OnTablet,

        /// <summary>
        /// Always show Scan Code Manually
        /// </summary>
        Always
    }
}

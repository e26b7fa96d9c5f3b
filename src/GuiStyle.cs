namespace AlvoNix
{
    /// <summary>
    /// Values for property GuiStyle
    /// </summary>
    public enum GuiStyle
    {
        /// <summary>
        /// Frame will be shown when scanning barcodes
        /// </summary>
        Frame,

        /// <summary>
        /// Laser will be shown when scanning barcodes
        /// </summary>
        Laser,

        /// <summary>
        /// No visual feedback will be shown when scanning barcodes
        /// </summary>
        None,

        /// <summary>
        /// Matrix Scan
        /// </summary>
        MatrixScan,

        /// <summary>
        /// Locations only
        /// </summary>
        LocationsOnly
    }
}

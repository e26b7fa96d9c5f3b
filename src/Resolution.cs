namespace AlvoNix
{
    /// <summary>
    /// Values for property Resolution.
    /// </summary>
    public enum Resolution
    {
        /// <summary>
        /// Standard is zero, so an unset Resolution reads as Standard.
        /// </summary>
        Standard,
        
        HD
    }
}

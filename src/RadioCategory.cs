namespace AlvoNix
{
    /// <summary>
    /// Values for property RadioCategory.
    /// </summary>
    public enum RadioCategory
    {
        /// <summary>
        /// Numbered from zero, so CategoryA is also the default value.
        /// </summary>
        CategoryA,

        CategoryB,

        CategoryC,

        CategoryD
    }
}

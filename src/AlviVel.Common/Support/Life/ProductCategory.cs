namespace AlviVel.Common.Support.Life
{
    /// <summary>
    /// Represents a basic category for a <see cref="ProductReference"/>.
    /// </summary>
    public enum ProductCategory
    {
        /// <summary>
        /// The category for products that are renewed.
        /// </summary>
        Renewal,

        /// <summary>
        /// The category for products that are not renewed.
        /// </summary>
        NonRenewal
    }
}

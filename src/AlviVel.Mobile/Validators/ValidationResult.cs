namespace AlviVel.Mobile.Validators
{
    /// <summary>
    /// Validation result object.
    /// </summary>
    public class ValidationResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidationResult"/> class.
        /// </summary>
        public ValidationResult()
        {
        }

        /// <summary>
        /// Gets the valid inistance.
        /// </summary>
        /// <value>The valid.</value>
        public static readonly ValidationResult Valid = new ValidationResult() { IsValid = true };

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ValidationResult"/> is valid.
        /// </summary>
        /// <value><c>true</c> if is valid; otherwise, <c>false</c>.</value>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}

namespace AlviVel.Mobile.Utilities.ResultTypes
{
    /// <summary>
    /// Outcome of an operation returned in a <see cref="ResultOrDefault{TValue}"/>.
    /// </summary>
    public enum ResultStatus
    {
        Success,
        Failed,
        GeneralFailure,
        UnknownFailure,
        ServiceFailure,
        DatabaseFailure,
        ItemAlreadyExists,
        Unauthorised
    }
}

namespace AlviVel.Common.Legacy.Client.Auth
{
    /// <summary>
    /// One error from the identity server, sent as {"Code": number, "Description": text}.
    /// </summary>
    public class AuthError
    {
        public AuthErrorCode Code { get; set; }

        public string Description { get; set; }
    }
}

namespace AlviVel.Common.Legacy.DTO
{
    /// <summary>
    /// An e-mail address sent in a request body rather than in the route.
    /// </summary>
    public class LegacyEmail
    {
        public LegacyEmail(string email)
        {
            Email = email;
        }

        public string Email { get; }
    }
}

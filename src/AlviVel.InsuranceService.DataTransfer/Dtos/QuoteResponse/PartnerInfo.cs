/*
 * Immutable partner details shared by statuses and product models: name, logo source, disclaimer
 * and an IANA time zone name such as "Europe/London". All are stored as unvalidated strings.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos.QuoteResponse
{
    public class PartnerInfo
    {
        public PartnerInfo(string name, string logoSource, string disclaimer, string ianaTimeZoneName)
        {
            Name = name;
            LogoSource = logoSource;
            Disclaimer = disclaimer;
            IanaTimeZoneName = ianaTimeZoneName;
        }

        public string Name { get; }

        public string LogoSource { get; }

        public string Disclaimer { get; }

        public string IanaTimeZoneName { get; }
    }
}

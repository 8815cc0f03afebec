/*
 * Holds a partner's name, logo source and disclaimer as read-only strings; instances are passed to
 * ProductModel and to recognised insurance statuses.
 */
namespace AlviVel.InsuranceService.DataTransfer.Dtos
{
    public class PartnerInfo
    {
        public PartnerInfo(string name, string logoSource, string disclaimer)
        {
            Name = name;
            LogoSource = logoSource;
            Disclaimer = disclaimer;
        }

        public string Name { get; }
        public string LogoSource { get; }
        public string Disclaimer { get; }
    }
}

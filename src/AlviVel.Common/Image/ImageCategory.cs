/*
 * Image categories; partner logo is the only one defined.
 */
namespace AlviVel.Common.Image
{
    public enum ImageCategory
    {
        PartnerLogo
    }
}

/*
 * Brand text strings shared as public static fields; one carries span markup and a trademark sign.
 */
namespace AlviVel.Mobile.UI.Theme
{
    public class BrandedWording
    {
        public BrandedWording()
        {
        }

        public static string AlviVel = "AlviVel";

        public static string LifeWithTrademarkSpanPart = "<span style='bold'>LIFE</span>™";

        public static string Points = "Points";

    }
}

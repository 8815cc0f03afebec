/*
 * Supplies the heading and subheading text for the GPS transition indicator. The private
 * constructor limits instances to the nested cases. Blank has both texts empty, and CountingDown
 * has the turning-on heading with a caller-given subheading. ContactSurpassed has the turning-on
 * heading with the expecting-contact-soon text.
 */
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public class GpsTransitionIndicatorHeadingSection
    {
        private GpsTransitionIndicatorHeadingSection(string heading, string subheading)
        {
            Heading = heading;
            Subheading = subheading;
        }

        public string Heading { get; }

        public string Subheading { get; }

        public class Blank : GpsTransitionIndicatorHeadingSection
        {
            public Blank() : base(string.Empty, string.Empty) {}
        }

        public class CountingDown : GpsTransitionIndicatorHeadingSection
        {
            public CountingDown(string subheading) : base(LocationResources.LostDogModalTurningOnHeading, subheading) {}
        }

        public class ContactSurpassed : GpsTransitionIndicatorHeadingSection
        {
            public ContactSurpassed() : base(LocationResources.LostDogModalTurningOnHeading, LocationResources.ExpectingContactSoon) {}
        }
    }
}

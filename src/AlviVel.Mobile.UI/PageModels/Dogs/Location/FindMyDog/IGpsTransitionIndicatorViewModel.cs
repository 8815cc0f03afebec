/*
 * Declares an indicator view model whose HeadingSection has the same type that
 * ILocationTimeLanguage.GetTurningOnHeadingSection returns, with FlipImage taking an
 * IndicatorState and ImageSource exposed as a string.
 */
using AlviVel.Common.Time;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog
{
    public interface IGpsTransitionIndicatorViewModel
    {
        void SetHeadingSectionForNow(bool isTurningOn, UtcTime nextMessageExpectedAt);
        void FlipImage(IndicatorState indicatorState);

        GpsTransitionIndicatorHeadingSection HeadingSection { get; }
        string ImageSource { get; }
    }
}

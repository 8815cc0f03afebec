/*
 * Trigger action that fades an element's opacity linearly to 0 when FadeOut is set, otherwise to
 * 1, over FadeDuration milliseconds.
 */
using System;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Triggers
{
    public class FadeTriggerAction : TriggerAction<VisualElement>
    {
        public bool FadeOut { get; set; }
        public uint FadeDuration { get; set; }
        protected async override void Invoke(VisualElement sender)
        {
            await sender.FadeTo(FadeOut ? 0 : 1, FadeDuration, Easing.Linear);
        }
    }
}

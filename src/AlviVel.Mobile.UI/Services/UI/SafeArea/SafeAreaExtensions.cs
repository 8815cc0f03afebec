/*
 * Extension helpers that add the device safe-area inset to Grid row heights or element height
 * requests. They also attach or detach SafeAreaPaddingEffect on an element.
 */
using System;
using System.Linq;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Effects;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.UI.SafeArea
{
    public static class SafeAreaExtensions
    {
        public enum EffectAction
        {
            Apply = 0,
            Remove = 1
        }
        
        /// <summary>
        /// Resolved once when the class is first used and shared by every call, so ISafeAreaService
        /// must be registered before any of these extensions run.
        /// </summary>
        private static readonly ISafeAreaService _safeAreaService = StaticServiceProvider.GetRequiredService<ISafeAreaService>();

        /// <summary>
        /// Only row.Height.Value is read, and the cast yields an absolute GridLength. A Star or
        /// Auto row therefore becomes a fixed height built from its numeric value.
        /// </summary>
        public static void AddHeightSafeArea(this RowDefinition row, SafeAreaSideTypeFlags sideFlags) =>
            row.Height = (GridLength) _safeAreaService.GetHeightIncludingSafeArea(row.Height.Value, sideFlags);

        /// <summary>
        /// An unset HeightRequest is -1 in Xamarin.Forms and is passed to the service as is.
        /// </summary>
        public static void AddHeightSafeArea(this VisualElement element, SafeAreaSideTypeFlags sideFlags) =>
            element.HeightRequest = _safeAreaService.GetHeightIncludingSafeArea(element.HeightRequest, sideFlags);
        
        public static void SafeAreaHandleEffectUsage(this VisualElement element, EffectAction effectAction, SafeAreaSideTypeFlags sideFlags, bool addLegacyTopPadding)
        {
            switch (effectAction)
            {
                case EffectAction.Apply:
                    // At most one padding effect is added. If one already exists, it keeps its old
                    // flags even when different flags are passed.
                    if (!element.Effects.Any(effect => effect is SafeAreaPaddingEffect))
                    {
                        element.Effects.Add(new SafeAreaPaddingEffect {SideFlags = sideFlags, AddLegacyTopPadding = addLegacyTopPadding});
                    }
                    break;
                case EffectAction.Remove:
                    var effectsToRemove = element.Effects.Where(effect => effect is SafeAreaPaddingEffect);
                    // ToList snapshots the matches first, because removing items while lazily
                    // enumerating Effects would change the collection during enumeration.
                    foreach (var effect in effectsToRemove.ToList())
                    {
                        element.Effects.Remove(effect);
                    }
                    break;
                default:
                    // Reached only for an EffectAction value cast from a number other than 0 or 1.
                    throw new ArgumentOutOfRangeException(nameof(effectAction), effectAction, null);
            }
        }
    }
}

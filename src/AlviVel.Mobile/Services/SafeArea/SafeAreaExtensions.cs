using AlviVel.Mobile.Effects;
using System;
using System.Linq;
using AlviVel.Mobile.IoC;
using Xamarin.Forms;

namespace AlviVel.Mobile.Services.SafeArea
{
    /// <summary>
    /// Extension methods used when implementing safe area.
    /// </summary>
    public static class SafeAreaExtensions
    {
        /// <summary>
        /// Possible actions on effects
        /// </summary>
        public enum EffectAction
        {
            /// <summary>
            /// Apply the safe area effect.
            /// </summary>
            Apply,

            /// <summary>
            /// Remove the safe area effect.
            /// </summary>
            Remove
        };

        /// <summary>
        /// Adds safe area awareness to the specified <see cref="RowDefinition"/>.
        /// </summary>
        /// <param name="row">Row to apply safe area.</param>
        /// <param name="sideFlags">Flags specifying which sides should be safe.</param>
        public static void AddHeightSafeArea(this RowDefinition row, SafeAreaSideTypeFlags sideFlags)
        {
            // Assumes an absolute row height; star or auto sizing loses its unit and becomes an
            // absolute length.
            row.Height = new GridLength(_safeAreaService.GetHeightIncludingSafeArea(row.Height.Value, sideFlags));
        }

        /// <summary>
        /// Adds safe area awareness to the specified <see cref="VisualElement"/>'s height.
        /// </summary>
        /// <param name="element">Element to apply safe area to.</param>
        /// <param name="sideFlags">Flags specifying which sides should be safe.</param>
        public static void AddHeightSafeArea(this VisualElement element, SafeAreaSideTypeFlags sideFlags)
        {
            // HeightRequest is -1 when unset, so the safe area is added to -1 in that case.
            element.HeightRequest = _safeAreaService.GetHeightIncludingSafeArea(element.HeightRequest, sideFlags);
        }

        /// <summary>
        /// Manipulates the specified VisualElement so that it incorporates safe area, using the effect
        /// <see cref="SafeAreaPaddingEffect"/>.
        /// </summary>
        /// <param name="element">Element to safely add edge.</param>
        /// <param name="effectAction"><see cref="EffectAction"/> Which specifies whether the effect should occur or not.</param>
        /// <param name="sideFlags">Flags specifying which sides should be safe.</param>
        /// <param name="addLegacyTopPadding">Extra padding around the top area (think android).</param>
        public static void SafeAreaHandleEffectUsage(this VisualElement element, EffectAction effectAction, SafeAreaSideTypeFlags sideFlags, bool addLegacyTopPadding)
        {
            switch (effectAction)
            {
                case EffectAction.Apply:
                    // At most one padding effect is added. Later Apply calls with different flags
                    // keep the existing effect.
                    if (!element.Effects.Any(effect => effect is SafeAreaPaddingEffect))
                    {
                        element.Effects.Add(new SafeAreaPaddingEffect { SideFlags = sideFlags, AddLegacyTopPadding = addLegacyTopPadding });
                    }
                    break;
                case EffectAction.Remove:
                    // ToList copies the matches first, so removing items does not modify the
                    // collection being enumerated.
                    foreach (var effect in element.Effects.Where(effect => effect is SafeAreaPaddingEffect).ToList())
                    {
                        element.Effects.Remove(effect);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(effectAction), effectAction, null);
            }
        }

        /// <summary>
        /// Resolved once when the type first loads, so the service must be registered before any of
        /// these extensions run.
        /// </summary>
        private static readonly ISafeAreaService _safeAreaService = AlviVelIoC.Resolve<ISafeAreaService>();
    }
}

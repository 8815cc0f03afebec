/*
 * A text span that both measures and draws its text with one given Typeface, so a styled string
 * can mix fonts. Setting the same typeface in both callbacks keeps the laid-out widths consistent
 * with the drawn glyphs.
 */
using Android.Graphics;
using Android.Text;
using Android.Text.Style;

namespace AlviVel.Mobile.Droid.Renderers
{
	public class CustomTypefaceSpan : MetricAffectingSpan
	{
		#region Fields

		private Typeface _typeface;

		#endregion

		#region Constructor

		public CustomTypefaceSpan(Typeface typeface)
		{
			this._typeface = typeface;
		}

		#endregion

		#region Override methods

		public override void UpdateDrawState(TextPaint ds)
		{
			applyCustomTypeFace(ds, _typeface);
		}

		public override void UpdateMeasureState(TextPaint paint)
		{
			applyCustomTypeFace(paint, _typeface);
		}

        #endregion

        #region Private methods

        private static void applyCustomTypeFace(Paint paint, Typeface typeface)
        {
            paint.SetTypeface(typeface);
        }

        #endregion
    }
}

// Stand-in for SkiaSharp.Views.Forms (package SkiaSharp.Views.Forms): a view the app paints with SkiaSharp; a renderer supplies the surface, the view draws nothing itself.
using System;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    public class SKCanvasView : View
    {
        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        /// <summary>
        /// Raised when the view asks to be painted again; a renderer answers with
        /// <see cref="OnPaintSurface"/>.
        /// </summary>
        public event EventHandler SurfaceInvalidated;

        public void InvalidateSurface() => SurfaceInvalidated?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Called by a renderer with the surface to paint on; raises <see cref="PaintSurface"/>.
        /// </summary>
        public void OnPaintSurface(SKPaintSurfaceEventArgs e) => PaintSurface?.Invoke(this, e);
    }
}

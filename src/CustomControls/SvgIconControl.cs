/*
 * Draws an SVG icon with SkiaSharp, scaled uniformly to fit the control and centred, with an
 * optional second picture used in dark mode. LoadSvg swaps in new pictures and padding and asks
 * for a repaint, and IsDarkMode repaints only when its value actually changes. Each paint clears
 * the Skia surface to transparent and draws the chosen picture through one scale-and-translate
 * matrix. The window background is filled by painting the parent beneath the control, so the icon
 * appears to sit directly on the parent.
 */
using SkiaSharp;
using SkiaSharp.Views.Desktop;
using Svg.Skia;
using System;
using System.Drawing;
using System.Windows.Forms;


namespace EmailArchive.CustomControls
{
    public class SvgIconControl : SKControl
    {
        private SKSvg _svgLight;
        private SKSvg _svgDark;
        private bool _isDarkMode;

        /// <summary>
        /// This padding is added on every side of the picture bounds before scaling, so it shrinks
        /// the icon in proportion rather than adding a fixed pixel margin.
        /// </summary>
        private float _svgPadding = 0f;  // padding around the SVG picture (in SVG units)

        public SvgIconControl()
        {
            PaintSurface += OnPaintSurface;
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
        }

        public void LoadSvg(string lightPath, string darkPath = null, float padding = 0f)
        {
            _svgLight?.Dispose();
            _svgLight = new SKSvg();
            _svgLight.Load(lightPath);

            // When darkPath is null or empty, any dark picture already loaded stays in place and
            // is still used in dark mode.
            if (!string.IsNullOrEmpty(darkPath))
            {
                _svgDark?.Dispose();
                _svgDark = new SKSvg();
                _svgDark.Load(darkPath);
            }

            _svgPadding = padding;

            Invalidate();
        }


        public bool IsDarkMode
        {
            get => _isDarkMode;
            set
            {
                if (_isDarkMode != value)
                {
                    _isDarkMode = value;
                    Invalidate();
                }
            }
        }

        private void OnPaintSurface(object sender, SKPaintSurfaceEventArgs e)
        {
            var canvas = e.Surface.Canvas;
            canvas.Clear(SKColors.Transparent);

            // Falls back to the light picture when no dark one is loaded, and draws nothing if no
            // picture has been loaded at all.
            var svg = _isDarkMode && _svgDark != null ? _svgDark : _svgLight;
            if (svg?.Picture == null) return;

            // Original SVG bounds
            var original = svg.Picture.CullRect;

            // Expand bounds by padding
            var padded = new SKRect(
                original.Left - _svgPadding,
                original.Top - _svgPadding,
                original.Right + _svgPadding,
                original.Bottom + _svgPadding
            );

            // Control drawing area
            var destRect = new SKRect(0, 0, e.Info.Width, e.Info.Height);

            // Scale to fit padded content
            var scaleX = destRect.Width / padded.Width;
            var scaleY = destRect.Height / padded.Height;
            // Taking the smaller factor keeps the aspect ratio. For example, a 24x24 picture at
            // the origin with padding 2 gives a 28x28 box starting at (-2,-2). In a 56x40 control,
            // scaleX is 2 and scaleY is about 1.43, so the scale is 1.43 and the content becomes
            // 40x40.
            var scale = Math.Min(scaleX, scaleY);

            // Center padded content
            var offsetX = (destRect.Width - (padded.Width * scale)) / 2f;
            // Continuing the example, offsetX is (56 - 40) / 2 = 8 and offsetY is 0, so the spare
            // width is split evenly.
            var offsetY = (destRect.Height - (padded.Height * scale)) / 2f;

            // Matrix: scale -> translate -> align padded left/top to (0,0) -> center
            var matrix = SKMatrix.CreateScale(scale, scale);
            // PostConcat applies the translation after scaling, so it is in device pixels.
            // Subtracting padded.Left * scale moves the padded box's corner to the origin. In the
            // example that is 8 + 2.86, or about 10.86, for x.
            matrix = matrix.PostConcat(SKMatrix.CreateTranslation(
                offsetX - (padded.Left * scale),
                offsetY - (padded.Top * scale)
            ));

            canvas.DrawPicture(svg.Picture, ref matrix);
        }

        /// <summary>
        /// Both SKSvg objects are released only on explicit disposal, not when running from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _svgLight?.Dispose();
                _svgDark?.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                cp.ExStyle |= 0x20; // WS_EX_TRANSPARENT
                return cp;
            }
        }

        /// <summary>
        /// Shifts the graphics origin back by the control's location so that the parent's drawing
        /// lines up with where this control sits. It then runs the parent's background and paint
        /// handlers into this control's Graphics. Translating forward again restores the control's
        /// own coordinates for the painting that follows.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (Parent != null)
            {
                var g = e.Graphics;
                var offset = Location;

                var paintArgs = new PaintEventArgs(g, e.ClipRectangle);

                // Move graphics origin to control alignment
                g.TranslateTransform(-offset.X, -offset.Y);

                // Paint the parent's background + edges in one pass
                InvokePaintBackground(Parent, paintArgs);
                InvokePaint(Parent, paintArgs);

                // Translate back
                g.TranslateTransform(offset.X, offset.Y);
            }
            else
            {
                base.OnPaintBackground(e);
            }
        }

    }

}

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EmailArchive.Helpers.UI
{
    /// <summary>
    /// DPI helpers that convert sizes designed at 96 DPI into device pixels.
    /// </summary>
    public static class DisplayHelper
    {
        /// <summary>
        /// -4 is the value passed to SetProcessDpiAwarenessContext to request per-monitor V2
        /// awareness.
        /// </summary>
        private const int PerMonitorV2 = -4;

        [DllImport("user32.dll")]
        private static extern bool SetProcessDpiAwarenessContext(int dpiFlag);

        /// <summary>
        /// Enables per-monitor DPI awareness (V2) for the process.
        /// </summary>
        public static void EnablePerMonitorV2DpiAwareness()
        {
            // The call has to run before any window is created to take effect, and the entry point
            // is missing on older Windows, which throws and is ignored here.
            try
            {
                SetProcessDpiAwarenessContext(PerMonitorV2);
            }
            catch
            {
                // Ignore if not supported (e.g., on Windows versions < 10 Anniversary Update)
            }
        }

        /// <summary>
        /// Gets the DPI scaling factor for a control's current screen.
        /// </summary>
        public static float GetDpiScale(Control control)
        {
            // Reads the DPI of the screen the control is on, e.g. 144 DPI gives a scale of 1.5.
            using (var g = control.CreateGraphics())
            {
                return g.DpiX / 96f;
            }
        }

        /// <summary>
        /// Scales logical pixels to actual device pixels.
        /// </summary>
        public static int GetScaledPixels(int logicalPixels, Control control)
        {
            // The cast truncates, e.g. 15 logical pixels at a scale of 1.25 gives 18 rather than
            // 18.75.
            return (int)(logicalPixels * GetDpiScale(control));
        }

        /// <summary>
        /// Scales logical size to actual device size.
        /// </summary>
        public static Size GetScaledSize(Size logicalSize, Control control)
        {
            float scale = GetDpiScale(control);
            return new Size((int)(logicalSize.Width * scale), (int)(logicalSize.Height * scale));
        }

        /// <summary>
        /// Scales a fixed-size form to maintain consistent content size across DPIs.
        /// Only use on forms with fixed client size!
        /// </summary>
        public static void ScaleFixedForm(Form form)
        {
            if (form == null || form.IsDisposed)
                return;

            // Do not scale if AutoScaleMode is not DPI
            if (form.AutoScaleMode != AutoScaleMode.Dpi)
                return;

            float scale = GetDpiScale(form);

            // Near 96 DPI the size is left alone, so values off by rounding do not slowly grow the
            // form.
            if (Math.Abs(scale - 1.0f) < 0.01f)
            {
                System.Diagnostics.Debug.WriteLine("[ScaleFixedForm] No scaling needed (DPI ≈ 96).");
                return;
            }

            // Scale client size only
            Size originalClientSize = form.ClientSize;
            // Every call multiplies the current size again, so it must run only once per form.
            form.ClientSize = new Size(
                (int)(originalClientSize.Width * scale),
                (int)(originalClientSize.Height * scale)
            );
        }
    }
}

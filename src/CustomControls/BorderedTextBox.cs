/*
 * Draws a border around a borderless text box hosted in a panel and keeps the Tab key from leaving
 * or being typed into that text box. The constructor picks all six colors once from the Office
 * theme, so an existing control does not follow a later theme change. Each focus, mouse, size and
 * text event of the inner box only invalidates the panel. OnPaint then works out the border and
 * background from the current focus, hover and validity state, and resizes the inner box to fit
 * the panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EmailArchive.Helpers.Theme;
using EmailArchive.Helpers.UI;
using EmailArchive.Models;

namespace EmailArchive.CustomControls
{
    public class BorderedTextBox : Panel
    {
        /// <summary>
        /// These colors are filled only by the constructor's theme switch and read by OnPaint on
        /// every paint.
        /// </summary>
        private Color normalBorderColor;
        private Color focusedBorderColor;
        private Color hoveredBorderColor;
        private Color errorBorderColor;
        private Color errorBackgroundColor;
        private Color normalBackgroundColor;
        private Panel panel1;
        
        private NoTabTextBox textBox;
        
        /// <summary>
        /// When true, OnPaint uses the focused border even if the inner box has no focus.
        /// </summary>
        private bool focusedAlways = false;
        /// <summary>
        /// A false value selects the error colors in OnPaint, but only while the trimmed text is
        /// not empty.
        /// </summary>
        private bool isValid = true;
        /// <summary>
        /// Only the inner box's MouseEnter and MouseLeave set this, so hovering over the panel's
        /// margin around the box does not count as hover.
        /// </summary>
        private bool onHover = false;

        public BorderedTextBox()
        {
            this.DoubleBuffered = true;
            this.TextBox = new NoTabTextBox();
            this.TextBox.BorderStyle = BorderStyle.None;
            // The 9,5 offset keeps the box clear of the border that OnPaint draws; the box's width
            // and height are set later in OnPaint.
            this.textBox.Location = new Point(9, 5);

            // Every handler below ends in Invalidate, because the border color depends on focus,
            // hover and text and is only worked out during paint.
            this.TextBox.Enter += TextBox_Refresh;
            this.TextBox.Leave += TextBox_Refresh;
            this.TextBox.Resize += TextBox_Refresh;
            this.TextBox.MouseEnter += TextBox_MouseEnter;
            this.TextBox.MouseLeave += TextBox_MouseLeave;
            this.TextBox.TextChanged += TextBox_TextChanged;
            
            this.Controls.Add(this.TextBox);
            
            // Detect the theme of the Office application once during initialization
            var officeTheme = OfficeThemeDetector.GetAddinsTheme();

            // BLACK and DARKGREY get the dark palette; every other theme code, including an
            // unknown one, falls through to the light palette.
            switch (officeTheme.Code)
            {
                case OfficeThemes.BLACK:
                case OfficeThemes.DARKGREY:
                    normalBorderColor = ColorTranslator.FromHtml("#A19F9D");
                    hoveredBorderColor = ColorTranslator.FromHtml("#F3F2F1");
                    focusedBorderColor = ColorTranslator.FromHtml("#1C92F6");
                    errorBorderColor = ColorTranslator.FromHtml("#F1707B");
                    errorBackgroundColor = ColorTranslator.FromHtml("#442726");
                    normalBackgroundColor = ColorTranslator.FromHtml("#272727");
                    break;
                default:
                    normalBorderColor = ColorTranslator.FromHtml("#333333");
                    hoveredBorderColor = ColorTranslator.FromHtml("#333333");
                    focusedBorderColor = ColorTranslator.FromHtml("#3F51B5");
                    errorBorderColor = ColorTranslator.FromHtml("#A80000");
                    errorBackgroundColor = ColorTranslator.FromHtml("#FDE7E9");
                    normalBackgroundColor = ColorTranslator.FromHtml("#FFFFFF");
                    break;
            }
        }
        
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        private void TextBox_MouseEnter(object sender, EventArgs e)
        {
            this.onHover = true;
            Invalidate();
        }

        private void TextBox_MouseLeave(object sender, EventArgs e)
        {
            this.onHover = false;
            Invalidate();
        }

        private void TextBox_Refresh(object sender, EventArgs e)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color borderColor;
            // Trimming makes whitespace-only text count as empty, and empty input never shows the
            // error colors, whatever isValid holds.
            string input = this.textBox.Text.Trim();
            if (input.Length == 0 || isValid)
            {
                // Focus wins over hover: with FocusedAlways set or the box focused, the focused
                // color is used even while the mouse is over it.
                if (TextBox.Focused || focusedAlways)
                {
                    borderColor = focusedBorderColor;
                }
                else if (onHover)
                {
                    borderColor = hoveredBorderColor;
                }
                else
                {
                    borderColor = normalBorderColor;
                }

                TextBox.BackColor = normalBackgroundColor;
            }
            else
            {
                borderColor = errorBorderColor;
                TextBox.BackColor = errorBackgroundColor;
            }

            // The pen width scales with the display. The rectangle is inset by half the width and
            // shrunk by the full width so the centered stroke stays inside the client area: with a
            // width of 2 on a 100x30 panel it is drawn at (1,1) with size 98x28.
            int borderSize = DisplayHelper.GetScaledPixels(1, this);
            using (var pen = new Pen(borderColor, borderSize))
            {
                e.Graphics.DrawRectangle(pen, new Rectangle(borderSize / 2, borderSize / 2, ClientSize.Width - borderSize, ClientSize.Height - borderSize));
            }

            base.OnPaint(e);
            // Copies the back color chosen above to the panel, so the margin around the box
            // matches the normal or error background.
            this.BackColor = TextBox.BackColor;
            // At 100% scale the inner box is 14 pixels narrower than the panel, which leaves 9
            // pixels on the left (its X offset) and 5 on the right. It is also set one scaled
            // pixel taller than the panel.
            var pixelAdjustment = DisplayHelper.GetScaledPixels(14, this);
            var pixels = DisplayHelper.GetScaledPixels(1, this);
            TextBox.Size = new Size(Width - pixelAdjustment, Height + pixels);
        }

        public NoTabTextBox TextBox
        {
            get { return textBox; }
            set { textBox = value; }
        }
        
        public bool FocusedAlways
        {
            get { return focusedAlways; }
            set { focusedAlways = value; }
        }

        private IContainer components = null;

        /// <summary>
        /// Disposes the components container only when one exists, then lets the base panel dispose
        /// itself and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 100);
            this.panel1.TabIndex = 0;
            this.ResumeLayout(false);

        }

        // Custom TextBox that disables Tab functionality
        public class NoTabTextBox : TextBox
        {
            /// <summary>
            /// Returning true for Tab makes the key arrive here as ordinary input instead of moving
            /// focus. Only an unmodified Tab matches, because keyData carries modifier bits, so
            /// Shift+Tab goes to the base check.
            /// </summary>
            protected override bool IsInputKey(Keys keyData)
            {
                // Prevent Tab from being processed as a navigation key
                if (keyData == Keys.Tab)
                    return true;

                return base.IsInputKey(keyData);
            }

            /// <summary>
            /// Setting both Handled and SuppressKeyPress stops the KeyPress that would follow, so
            /// no tab character is inserted. Together with IsInputKey, this means Tab does nothing
            /// in this box.
            /// </summary>
            protected override void OnKeyDown(KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Tab)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }

                base.OnKeyDown(e);
            }
        }
    }
}

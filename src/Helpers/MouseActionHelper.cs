/*
 * Supplies event handlers that recolor WinForms buttons in light and dark styles. MouseEnter sets
 * a hover shade and MouseLeave restores the base shade. Click applies a pressed shade only while
 * the cursor is still over the button. Each handler casts its sender with "as Button", so it must
 * be attached only to Button controls; any other sender gives null and the color assignment
 * throws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EmailArchive.Helpers
{
    public class MouseActionHelper
    {
        #region --- Click/Hover Helpers ---------------------------
        public void ButtonLight_MouseEnter(object sender, EventArgs e)
        {
            var buttonBase = sender as Button;
            // Matches Light.FooterBackground in ThemePalettes.
            buttonBase.BackColor = ColorTranslator.FromHtml("#f3f3f3");
        }

        public void ButtonLight_MouseLeave(object sender, EventArgs e)
        {
            var buttonBase = sender as Button;
            // Same value as Light.ButtonBackground, so leaving returns the button to its palette
            // color.
            buttonBase.BackColor = ColorTranslator.FromHtml("#ffffff");
        }

        public void ButtonLight_Click(object sender, EventArgs e)
        {
            var button = sender as Button;
            // The pressed shade then stays until MouseLeave resets it.
            if (MouseIsOverControl(button))
            {
                button.BackColor = ColorTranslator.FromHtml("#e0e0e0");
            }
        }

        public void ButtonDark_MouseEnter(object sender, EventArgs e)
        {
            var buttonBase = sender as Button;
            buttonBase.BackColor = ColorTranslator.FromHtml("#424242");
        }

        public void ButtonDark_MouseLeave(object sender, EventArgs e)
        {
            var buttonBase = sender as Button;
            // Same value as Dark.ButtonBackground and Dark.Background.
            buttonBase.BackColor = ColorTranslator.FromHtml("#272727");
        }

        public void ButtonDark_Click(object sender, EventArgs e)
        {
            var button = sender as Button;
            if (MouseIsOverControl(button))
            {
                button.BackColor = ColorTranslator.FromHtml("#5d5d5d");
            }
        }

        private bool MouseIsOverControl(Button btn)
        {
            // Cursor.Position is in screen coordinates, and PointToClient converts it to the
            // button's client space, whose rectangle starts at (0,0). Example: a client area at
            // screen (100,200) that is 80x30, with the cursor at (150,210), gives (50,10), which
            // is inside.
            return btn.ClientRectangle.Contains(btn.PointToClient(Cursor.Position));
        }
        #endregion
    }
}

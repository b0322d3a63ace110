/*
 * Applies the form's current light or dark palette: it rehooks the hover and click handlers of the
 * archive, copy and delete buttons to the matching MouseActionHelper handlers, moves that
 * palette's icons onto their buttons, colours each control from _form.Theme, and sets which icons
 * are visible. ApplyTheme is the one entry point and can run again after the palette changes,
 * since it first takes off both sets of button handlers. One MouseActionHelper instance lasts for
 * the styler's lifetime, which is what lets the removal match the handlers added earlier.
 */
using System.Drawing;
using System.Windows.Forms;
using EmailArchive.Helpers;
using Theme = EmailArchive.Helpers.Theme;

namespace EmailArchive.Forms.EmailArchive
{
    internal class ThemeStyler
    {
        private readonly EmailArchiveForm _form;
        private readonly MouseActionHelper mouseActionHelper = new MouseActionHelper();

        public ThemeStyler(EmailArchiveForm form)
        {
            _form = form;
        }

        /// <summary>
        /// The button handlers of both palettes are taken off before the current palette's are
        /// added, so running this again leaves one set on each button.
        /// </summary>
        internal void ApplyTheme()
        {
            RemoveActionButtonEvents();
            // Any palette that is not Light gets the dark button handlers and has its dark icons
            // parented to the buttons.
            if (_form.Theme == Theme.ThemePalettes.Light)
            {
                HandleActionButtonEventsOnLightMode();
                // Parenting each icon to its button lets the button's background show through the
                // icon's transparent areas, since WinForms draws a transparent control's parent
                // behind it.
                HandleIconTransparency(_form.ArchiveIcon_LightControl, _form.ArchiveButtonControl);
                HandleIconTransparency(_form.CopyIcon_LightControl, _form.CopyButtonControl);
                HandleIconTransparency(_form.DeleteIcon_LightControl, _form.DeleteButtonControl);
            }
            else
            {
                HandleActionButtonEventsOnDarkMode();
                HandleIconTransparency(_form.ArchiveIcon_DarkControl, _form.ArchiveButtonControl);
                HandleIconTransparency(_form.CopyIcon_DarkControl, _form.CopyButtonControl);
                HandleIconTransparency(_form.DeleteIcon_DarkControl, _form.DeleteButtonControl);
            }

            _form.BackColor = _form.Theme.Background;

            _form.TitleControl.ForeColor = _form.Theme.TitleText;

            _form.EmailSummaryLabelControl.ForeColor = _form.Theme.LabelText;
            _form.EmailSummaryContentControl.ForeColor = _form.Theme.LabelText;
            _form.EmailSummaryContentControl.BackColor = _form.Theme.Background;

            _form.ProjectNumberLabelControl.ForeColor = _form.Theme.LabelText;
            _form.ProjectNumberTextBoxControl.BackColor = _form.Theme.Background;
            _form.ProjectNumberTextBoxControl.ForeColor = _form.Theme.Foreground;
            // The wrapper control and the TextBox inside it are coloured separately.
            _form.ProjectNumberTextBoxControl.TextBox.BackColor = _form.Theme.Background;
            _form.ProjectNumberTextBoxControl.TextBox.ForeColor = _form.Theme.Foreground;

            _form.SelectedProjectsPanelControl.BackColor = _form.Theme.ListBackground;

            _form.ArchiveButtonControl.ForeColor = _form.Theme.ButtonText;
            _form.ArchiveButtonControl.BackColor = _form.Theme.ButtonBackground;
            _form.CopyButtonControl.ForeColor = _form.Theme.ButtonText;
            _form.CopyButtonControl.BackColor = _form.Theme.ButtonBackground;
            _form.DeleteButtonControl.ForeColor = _form.Theme.ButtonText;
            _form.DeleteButtonControl.BackColor = _form.Theme.ButtonBackground;

            _form.CancelButtonControl.ForeColor = _form.Theme.ButtonText;
            _form.CancelButtonControl.BackColor = _form.Theme.ButtonBackground;
            // Only Cancel gets a border colour here; FlatAppearance affects buttons drawn in the
            // flat style.
            _form.CancelButtonControl.FlatAppearance.BorderColor = _form.Theme.ButtonBorder;

            _form.FooterBoxControl.BackColor = _form.Theme.FooterBackground;
            _form.FooterHelpLabelControl.ForeColor = _form.Theme.LabelText;
            _form.FooterHelpLabelControl.BackColor = _form.Theme.FooterBackground;
            _form.SignedInUserLabelWithLinkControl.ForeColor = _form.Theme.LabelText;
            _form.SignedInUserLabelWithLinkControl.LinkColor = _form.Theme.LinkText;

            _form.ProjectSearchResultsContainerControl.ForeColor = _form.Theme.ListText;
            _form.ProjectSearchResultsContainerControl.BackColor = _form.Theme.ListBackground;

            // Icons of the other palette can still sit on the buttons from an earlier call, so
            // visibility alone decides which set shows: light icons only under Light, dark icons
            // only under Dark.
            _form.ArchiveIcon_LightControl.Visible = _form.Theme == Theme.ThemePalettes.Light;
            _form.ArchiveIcon_DarkControl.Visible = _form.Theme == Theme.ThemePalettes.Dark;
            _form.CopyIcon_LightControl.Visible = _form.Theme == Theme.ThemePalettes.Light;
            _form.CopyIcon_DarkControl.Visible = _form.Theme == Theme.ThemePalettes.Dark;
            _form.DeleteIcon_LightControl.Visible = _form.Theme == Theme.ThemePalettes.Light;
            _form.DeleteIcon_DarkControl.Visible = _form.Theme == Theme.ThemePalettes.Dark;
            _form.FooterIcon_LightControl.Visible = _form.Theme == Theme.ThemePalettes.Light;
            _form.FooterIcon_DarkControl.Visible = _form.Theme == Theme.ThemePalettes.Dark;
        }

        /// <summary>
        /// Adds the light handlers to each action button; it runs only after
        /// RemoveActionButtonEvents, so repeated theme changes do not stack copies of a handler.
        /// </summary>
        private void HandleActionButtonEventsOnLightMode()
        {
            _form.ArchiveButtonControl.MouseEnter += mouseActionHelper.ButtonLight_MouseEnter;
            _form.ArchiveButtonControl.MouseLeave += mouseActionHelper.ButtonLight_MouseLeave;
            _form.ArchiveButtonControl.Click += mouseActionHelper.ButtonLight_Click;

            _form.CopyButtonControl.MouseEnter += mouseActionHelper.ButtonLight_MouseEnter;
            _form.CopyButtonControl.MouseLeave += mouseActionHelper.ButtonLight_MouseLeave;
            _form.CopyButtonControl.Click += mouseActionHelper.ButtonLight_Click;

            _form.DeleteButtonControl.MouseEnter += mouseActionHelper.ButtonLight_MouseEnter;
            _form.DeleteButtonControl.MouseLeave += mouseActionHelper.ButtonLight_MouseLeave;
            _form.DeleteButtonControl.Click += mouseActionHelper.ButtonLight_Click;
        }
        /// <summary>
        /// Mirrors the light method with the dark handlers, under the same rule of running after
        /// the removal.
        /// </summary>
        private void HandleActionButtonEventsOnDarkMode()
        {
            _form.ArchiveButtonControl.MouseEnter += mouseActionHelper.ButtonDark_MouseEnter;
            _form.ArchiveButtonControl.MouseLeave += mouseActionHelper.ButtonDark_MouseLeave;
            _form.ArchiveButtonControl.Click += mouseActionHelper.ButtonDark_Click;

            _form.CopyButtonControl.MouseEnter += mouseActionHelper.ButtonDark_MouseEnter;
            _form.CopyButtonControl.MouseLeave += mouseActionHelper.ButtonDark_MouseLeave;
            _form.CopyButtonControl.Click += mouseActionHelper.ButtonDark_Click;

            _form.DeleteButtonControl.MouseEnter += mouseActionHelper.ButtonDark_MouseEnter;
            _form.DeleteButtonControl.MouseLeave += mouseActionHelper.ButtonDark_MouseLeave;
            _form.DeleteButtonControl.Click += mouseActionHelper.ButtonDark_Click;
        }

        /// <summary>
        /// Taking off a handler that was never added does nothing, so all six are removed whichever
        /// palette was active before.
        /// </summary>
        private void RemoveActionButtonEvents()
        {
            foreach (Button button in new[] { _form.ArchiveButtonControl, _form.CopyButtonControl, _form.DeleteButtonControl })
            {
                button.MouseEnter -= mouseActionHelper.ButtonLight_MouseEnter;
                button.MouseLeave -= mouseActionHelper.ButtonLight_MouseLeave;
                button.Click -= mouseActionHelper.ButtonLight_Click;
                button.MouseEnter -= mouseActionHelper.ButtonDark_MouseEnter;
                button.MouseLeave -= mouseActionHelper.ButtonDark_MouseLeave;
                button.Click -= mouseActionHelper.ButtonDark_Click;
            }
        }

        /// <summary>
        /// Reparents the icon but keeps it at the same spot on screen: its screen position is read
        /// before the move and converted into the new parent's coordinates after. Example: an icon
        /// at screen (300, 200) moved into a button whose client origin is at screen (280, 190)
        /// ends at Location (20, 10). An icon already on that button is left where it is.
        /// </summary>
        private void HandleIconTransparency(PictureBox icon, Control newParent)
        {
            if (icon.Parent != newParent)
            {
                Point originalLocation = icon.PointToScreen(Point.Empty);
                icon.Parent = newParent;
                icon.Location = newParent.PointToClient(originalLocation);
            }
        }
    }
}

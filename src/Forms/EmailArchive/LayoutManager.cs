/*
 * Lays out the controls of the EmailArchiveForm it is given: the footer icons, help text and
 * signed-in label, the search results list under the project number text box, and the selected
 * project tags. Each tag is a bordered panel sized to a third of the tags panel width, holding the
 * project description and a "×" label that removes it. Adding or removing a tag calls
 * ResizeFormBasedOnProjectCount, which sets the tags panel height from the tag count, moves the
 * action buttons below it and sets the form height to fit. Every size is given in logical pixels
 * and passed through DisplayHelper.GetScaledPixels for the form's DPI.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EmailArchive.Helpers;
using EmailArchive.Helpers.UI;
using EmailArchive.Models;
using EmailArchive.Utils;

namespace EmailArchive.Forms.EmailArchive
{
    internal class LayoutManager
    {
        /// <summary>
        /// Every method reads and writes this form's controls and fields; it is set once in the
        /// constructor.
        /// </summary>
        private readonly EmailArchiveForm _form;
        private const int ProjectPanelHorizontalGap = 4; // Horizontal gap between panels
        private const int ProjectPanelVerticalGap = 6; // Vertical spacing between rows
        /// <summary>
        /// These three constants are unscaled and are always passed through GetScaledPixels before
        /// use.
        /// </summary>
        private const int ProjectPanelHeight = 23; // Base panel height
        private readonly string MAXIMUM_NUMBER_OF_PROJECT_NUMBER_TITLE = "Maximum project numbers reached"; // Title for the error message
        /// <summary>
        /// Shown by AddToSelectedProjectNumbers when the tag count has already reached the form's
        /// maxProjectNumbers.
        /// </summary>
        private readonly string MAXIMUM_NUMBER_OF_PROJECT_NUMBER = "You can only archive emails to maximum twelve projects each email. You will need to remove one of the selected project numbers first before selecting this project."; // Error message when trying to select more than twelve projects

        // Constructor
        public LayoutManager(EmailArchiveForm form)
        {
            _form = form;
        }

        // Handle styling of the global form and combobox
        internal void HandleGeneralStyling()
        {
            _form.Padding = Padding.Empty;
            EnsureProjectSearchResultsZOrder();

            // Makes the tags panel one scaled horizontal gap wider than the project number text
            // box.
            _form.SelectedProjectsPanelControl.Width = _form.ProjectNumberTextBoxControl.Width + DisplayHelper.GetScaledPixels(ProjectPanelHorizontalGap, _form);

            // Styling helper text and light/dark icons
            StyleFooterElements();
        }

        /// <summary>
        /// The dark icon takes the light icon's size and place but stays hidden, so switching which
        /// one is visible swaps them without moving the help label or sign-out label.
        /// </summary>
        private void StyleFooterElements()
        {
            int footerIconPictureBoxesFixedSize = DisplayHelper.GetScaledPixels(16, _form);
            int iconAndLabelTop = DisplayHelper.GetScaledPixels(10, _form);
            int iconAndLabelLeft = DisplayHelper.GetScaledPixels(30, _form);
            int iconLabelPadding = DisplayHelper.GetScaledPixels(3, _form);
            int signOutPadding = DisplayHelper.GetScaledPixels(5, _form);

            // Light icon
            _form.FooterIcon_LightControl.Size = new Size(footerIconPictureBoxesFixedSize, footerIconPictureBoxesFixedSize);
            _form.FooterIcon_LightControl.Location = new Point(iconAndLabelLeft, iconAndLabelTop);
            _form.FooterIcon_LightControl.SizeMode = PictureBoxSizeMode.Zoom;
            _form.FooterIcon_LightControl.Visible = true;

            // Dark icon 
            _form.FooterIcon_DarkControl.Size = _form.FooterIcon_LightControl.Size;
            _form.FooterIcon_DarkControl.Location = _form.FooterIcon_LightControl.Location;
            _form.FooterIcon_DarkControl.SizeMode = PictureBoxSizeMode.Zoom;
            _form.FooterIcon_DarkControl.Visible = false;

            // Footer help label
            _form.FooterHelpLabelControl.AutoSize = true;
            _form.FooterHelpLabelControl.Text = HelpTextGenerator.generateHelpText();
            // The help label sits just right of the icon, one unscaled pixel higher than its top.
            _form.FooterHelpLabelControl.Location = new Point(_form.FooterIcon_LightControl.Right + iconLabelPadding, _form.FooterIcon_LightControl.Top - 1);

            // Vertically align sign-out to icons + help label
            var tokens = CredentialStore.GetStoredTokens();
            // With no stored tokens the signed-in label's text and position are left unchanged.
            if (tokens != null)
            {
                string emailAddress = tokens.UserEmail;
                string orgDisplayName = tokens.OrgName ?? "";

                // For example, a 60 character name keeps its first 47 characters, loses trailing
                // spaces and gains "...", so it is at most 50 characters long.
                if (orgDisplayName.Length > 50)
                {
                    orgDisplayName = orgDisplayName.Substring(0, 47).Trim() + "...";
                }

                string labelText = $"{emailAddress} ({orgDisplayName}) - Sign out";
                _form.SignedInUserLabelWithLinkControl.Text = labelText;
                // The link starts at the index of "Sign out" and spans its 8 characters, so only
                // those words are clickable.
                _form.SignedInUserLabelWithLinkControl.LinkArea = new LinkArea(labelText.IndexOf("Sign out"), "Sign out".Length);
                _form.SignedInUserLabelWithLinkControl.AutoSize = true;
                // Placed below whichever of the icon and the help label reaches lower, plus the
                // sign-out padding.
                _form.SignedInUserLabelWithLinkControl.Location = new Point(iconAndLabelLeft, Math.Max(_form.FooterIcon_LightControl.Bottom, _form.FooterHelpLabelControl.Bottom) + signOutPadding);
            }

            // Ensure z-order
            _form.FooterBoxControl.Controls.SetChildIndex(_form.FooterIcon_LightControl, 2);
            _form.FooterBoxControl.Controls.SetChildIndex(_form.FooterHelpLabelControl, 1);
            _form.FooterBoxControl.Controls.SetChildIndex(_form.SignedInUserLabelWithLinkControl, 0);
        }


        // Resize form to fit content
        internal void ResizeFormBasedOnProjectCount()
        {
            int panelMinHeight = DisplayHelper.GetScaledPixels(40, _form);
            int panelToButtonsPadding = DisplayHelper.GetScaledPixels(15, _form);
            int buttonsToBottomPadding = DisplayHelper.GetScaledPixels(27, _form);
            int toolBarEmptySelectedProjectsHeight = DisplayHelper.GetScaledPixels(15, _form);

            // Every child of the tags panel counts as one selected project.
            int numberOfSelectedProjects = _form.SelectedProjectsPanelControl.Controls.Count;
            // Three tags fit per row: 4 tags give ceil(4 / 3.0) = 2 rows, and 0 tags give 0 rows.
            int rows = (int)Math.Ceiling(numberOfSelectedProjects / 3.0);
            // The row height is the tag height plus the vertical gap, 23 + 6 = 29 logical pixels,
            // scaled as one value.
            int dynamicRowHeight = DisplayHelper.GetScaledPixels(ProjectPanelHeight + ProjectPanelVerticalGap, _form);
            // One row of 29 is below the 40 minimum, so one to three tags still get the 40 height.
            // An empty panel takes the 15 height.
            int selectedProjectsPanelHeight = rows * dynamicRowHeight;

            // Resize Selected Projects panel
            _form.SelectedProjectsPanelControl.Height = numberOfSelectedProjects == 0 ? toolBarEmptySelectedProjectsHeight : Math.Max(panelMinHeight, selectedProjectsPanelHeight);

            // Adjust buttons panel
            _form.ArchiveActionButtonsPanelControl.Top = _form.SelectedProjectsPanelControl.Bottom + panelToButtonsPadding;

            // Adjust form height
            int contentBottom = _form.ArchiveActionButtonsPanelControl.Bottom + buttonsToBottomPadding;
            int totalHeight = contentBottom + _form.FooterBoxControl.Height;

            // Get the current title bar + borders height
            int titleAndBordersHeight = _form.Height - _form.ClientSize.Height;

            // The title bar and borders are measured as outer height minus client height, so the
            // client area comes out exactly totalHeight tall.
            _form.Height = totalHeight + titleAndBordersHeight;

            // Brings the search list to the front again after the controls have moved, so it still
            // draws over the tags panel and buttons.
            EnsureProjectSearchResultsZOrder();
        }

        private void EnsureProjectSearchResultsZOrder()
        {
            _form.ProjectSearchResultsContainerControl.BringToFront();
        }


        /// <summary>
        /// Sizes the list to the text box width. A single result gets a fixed 27 logical pixels.
        /// Otherwise it is ItemHeight times the count plus 2 scaled pixels, for example 20 × 3 + 2
        /// = 62 at 100% scale.
        /// </summary>
        internal void ResizeSearchResultsList()
        {
            int searchResultListItemCount = _form.ProjectSearchResultsContainerControl.Items.Count;
            int textBoxWidth = _form.ProjectNumberTextBoxControl.Width;
            int singleItemResultHeight = DisplayHelper.GetScaledPixels(27, _form);

            // Leading zeros are stripped after trimming, so "007" becomes "7" and "000" becomes
            // empty.
            string userInput = _form.ProjectNumberTextBoxControl.TextBox.Text.Trim().TrimStart('0');
            bool isEmptyInput = string.IsNullOrEmpty(userInput);
            // With empty input this checks just "1".
            bool isInputJob = ProjectNumberHelper.IsJob(userInput + "1");

            int listHeight = searchResultListItemCount == 1 ? singleItemResultHeight : _form.ProjectSearchResultsContainerControl.ItemHeight * searchResultListItemCount + DisplayHelper.GetScaledPixels(2, _form);
            _form.ProjectSearchResultsContainerControl.Size = new Size(textBoxWidth, listHeight);

            bool isProjectNumberTextBoxFocused = _form.ActiveControl == _form.ProjectNumberTextBoxControl.TextBox;

            if (isProjectNumberTextBoxFocused)
            {
                // Only makes the list visible and never hides it. It shows only while the text box
                // has focus, no project was just picked, and the input is not an empty one whose
                // "1" counts as a job.
                if (!_form.isProjectNumberJustSelected && !(isEmptyInput && isInputJob))
                {
                    _form.ProjectSearchResultsContainerControl.Visible = true;
                    _form.isProjectNumberJustSelected = false;
                }
            }
        }

        /// <summary>
        /// Despite the name, only the vertical position is centered. Horizontally the button sits
        /// 30 scaled pixels from the footer's right edge, and the top-right anchor keeps it there
        /// when the footer resizes.
        /// </summary>
        internal void CenterCancelButton()
        {
            _form.CancelButtonControl.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            int centeredX = _form.FooterBoxControl.ClientSize.Width - _form.CancelButtonControl.Width - DisplayHelper.GetScaledPixels(30, _form);
            int centeredY = (_form.FooterBoxControl.ClientSize.Height - _form.CancelButtonControl.Height) / 2;
            _form.CancelButtonControl.Location = new Point(centeredX, centeredY);
        }

        internal void AddToSelectedProjectNumbers(Project project)
        {
            // Checked before any control is created, so at the limit the error is shown and
            // nothing is added.
            if (_form.SelectedProjectsPanelControl.Controls.Count >= _form.maxProjectNumbers)
            {
                MessageBoxHelper.ShowCustomErrorMessage(MAXIMUM_NUMBER_OF_PROJECT_NUMBER, MAXIMUM_NUMBER_OF_PROJECT_NUMBER_TITLE);
                return;
            }

            int panelHeight = DisplayHelper.GetScaledPixels(ProjectPanelHeight, _form);
            int horizontalGap = DisplayHelper.GetScaledPixels(ProjectPanelHorizontalGap, _form);
            int verticalGap = DisplayHelper.GetScaledPixels(ProjectPanelVerticalGap, _form);

            // Calculate maximum panel width (1/3 of the panel, minus gaps)
            int totalGapsWidth = 3 * horizontalGap;
            // For example, a 600 pixel client width with a gap of 4 leaves 600 − 12 = 588, which
            // gives tags 196 pixels wide.
            int availableWidth = _form.SelectedProjectsPanelControl.ClientSize.Width - totalGapsWidth;
            int maxPanelWidth = availableWidth / 3;  // Maximum of 3 panels per row

            var projectPanel = new Panel
            {
                BackColor = _form.Theme.ListSelectedBackground,
                Size = new Size(maxPanelWidth, panelHeight),
                Margin = new Padding(0, verticalGap, horizontalGap, 0), // Add vertical spacing
                Padding = new Padding(1),
                Tag = project
            };
            // Add paint handler for border only on the project panel
            projectPanel.Paint += (s, pe) =>
            {
                // The pen is disposed after each paint. The size is reduced by 1 because
                // DrawRectangle draws its right and bottom edges at x + width and y + height,
                // which would otherwise fall outside the client area.
                using (Pen borderPen = new Pen(_form.Theme.ListBorder, 1))
                {
                    pe.Graphics.DrawRectangle(borderPen, 0, 0, projectPanel.ClientSize.Width - 1, projectPanel.ClientSize.Height - 1);
                }
            };

            // Docked to fill the panel, so the width that remains after the "×" label is docked
            // right is used, and long descriptions end in an ellipsis.
            var label = new Label
            {
                Text = project.Description,
                AutoSize = false,
                AutoEllipsis = true,
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleLeft,
                UseCompatibleTextRendering = true,
                Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point),
                ForeColor = _form.Theme.ListText,
                Size = new Size(projectPanel.Width - DisplayHelper.GetScaledPixels(28, _form), panelHeight - DisplayHelper.GetScaledPixels(15, _form)),
                Padding = new Padding(DisplayHelper.GetScaledPixels(3, _form), 0, DisplayHelper.GetScaledPixels(18, _form), 0) // Left padding: 3px, Right padding: 18px
            };

            var removeLabel = new Label
            {
                Text = "×",
                AutoSize = false,
                Dock = DockStyle.Right,
                Width = DisplayHelper.GetScaledPixels(22, _form),
                Font = new Font("Segoe UI", 16F, FontStyle.Bold, GraphicsUnit.Point),
                TextAlign = ContentAlignment.MiddleCenter,
                Cursor = Cursors.Hand,
                ForeColor = _form.Theme.ListText,
                BackColor = Color.Transparent
            };

            // Each tag gets its own ToolTip, which is released in the remove handler.
            var toolTip = new ToolTip();
            toolTip.SetToolTip(removeLabel, "Click to remove");

            removeLabel.Click += (s, e) =>
            {
                // Removing the whole tag panel takes its labels with it, and they are disposed with
                // their fonts and tooltip. The tag count then drops by one before the form is resized.
                _form.SelectedProjectsPanelControl.Controls.Remove(projectPanel); // We remove the panel (which includes remove label + text label)
                projectPanel.Dispose();
                label.Font.Dispose();
                removeLabel.Font.Dispose();
                toolTip.Dispose();
                ResizeFormBasedOnProjectCount();
            };

            // Add controls
            projectPanel.Controls.Add(removeLabel);
            projectPanel.Controls.Add(label);
            // The panel's Tag holds the Project, so each tag in the tags panel carries the project
            // it stands for.
            _form.SelectedProjectsPanelControl.Controls.Add(projectPanel);

            // Clear inputs
            _form.ProjectNumberTextBoxControl.TextBox.Text = "";
            _form.ProjectSearchResultsContainerControl.Visible = false;
            _form.ActiveControl = _form.ProjectNumberTextBoxControl.TextBox;

            // Update form size
            ResizeFormBasedOnProjectCount();
        }
    }
}

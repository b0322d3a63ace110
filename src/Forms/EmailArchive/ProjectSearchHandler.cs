/*
 * Drives the project-number search box of the archive form: typed text is debounced, looked up
 * through ArchiveHelper.GetProjectNumbers, and the matches fill a dropdown list that keys and the
 * mouse can move through and pick from. A picked project goes to the form's layout manager to join
 * the selected projects, and isProjectNumberJustSelected is set so the next focus on the text box
 * does not reopen the list. Besides Project items the list can hold message strings, which
 * IsNonSelectableMessage recognises and which are drawn in italics and kept unselectable.
 * curSelIndex is the highlighted row shared by the key, mouse and search handlers, with -1 meaning
 * none.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using EmailArchive.Helpers;
using EmailArchive.Helpers.UI;
using EmailArchive.Models;
using EmailArchive.Models.Base;
using EmailArchive.Utils;
using System.Windows.Threading;

namespace EmailArchive.Forms.EmailArchive
{
    internal class ProjectSearchHandler
    {
        private readonly EmailArchiveForm _form;
        /// <summary>
        /// Trimmed text of the last search started. Repeating the same text starts no new search,
        /// and a lookup whose text no longer matches this is dropped. It starts as null, so the
        /// first text always differs.
        /// </summary>
        private string lastProcessedQueryInput;
        /// <summary>
        /// One debouncer for the handler's lifetime, so every change to the box goes through the
        /// same pending wait.
        /// </summary>
        private readonly DebounceDispatcher debounceTimer = new DebounceDispatcher();
        private readonly string NO_RESULT_FOUND_MESSAGE = "No results found";
        private readonly string PROJECT_NUMBER_HELP_TEXT = "Enter valid project number";
        private readonly string TYPE_ENQUIRY_NUMBER_SUGGESTION_MESSAGE = "Type at least one number to search for enquiries";
        /// <summary>
        /// Row highlighted in the results list, or -1 for none. Down and Up clamp it to the list's
        /// ends, hovering sets it, and a new search resets it to 0 or -1.
        /// </summary>
        private int curSelIndex = -1;

        public ProjectSearchHandler(EmailArchiveForm form)
        {
            _form = form;
        }

        internal void ProjectNumberTextbox_InputChanged(object sender, EventArgs e)
        {
            // HandleProjectNumberInput is handed to the debouncer rather than called here, so the
            // box is read after typing pauses, not once for every change.
            debounceTimer.Debounce(500, // time to wait for input to settle
                              p => { HandleProjectNumberInput(); },
                              null,
                              DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// The list is emptied and hidden only when the box is empty and no project has been
        /// selected yet; otherwise earlier results stay as they are.
        /// </summary>
        internal void ProjectNumberTextBox_OnEnter(object sender, EventArgs e)
        {
            // Hide results if no text is in the box
            if (_form.ProjectNumberTextBoxControl.TextBox.Text.Length == 0 && _form.SelectedProjectsPanelControl.Controls.Count == 0)
            {
                _form.ProjectSearchResultsContainerControl.Items.Clear();
                _form.ProjectSearchResultsContainerControl.Visible = false;
            }
        }

        internal void ProjectNumberTextBox_GotFocus(object sender, EventArgs e)
        {
            // Earlier results come back on focus, except right after a project was picked, when
            // the flag set by each selection path keeps the list closed.
            if (_form.ProjectSearchResultsContainerControl.Items.Count > 0 && !_form.isProjectNumberJustSelected)
            {
                _form.ProjectSearchResultsContainerControl.Visible = true;
                _form.isProjectNumberJustSelected = false;
            }
        }

        /// <summary>
        /// Deals with Enter and Tab first, then picks one of three exclusive branches by whether
        /// the list is visible and the text box has focus: reopen the list, move the highlight with
        /// Up and Down, or close the list.
        /// </summary>
        internal void ProjectNumberTextBox_OnKeyPress(object sender, KeyEventArgs e)
        {
            // Keys.Return handles enter key while Keys.Tab handles tab key
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
            {
                // Marking the key handled stops the text box from also acting on Enter or Tab.
                e.Handled = true;
                // A row is committed only while the list is shown, and a message row is a string
                // rather than a Project, so it can never be committed.
                if (_form.ProjectSearchResultsContainerControl.Visible && _form.ProjectSearchResultsContainerControl.SelectedItem is Project selectedProject)
                {
                    _form.layoutManager.AddToSelectedProjectNumbers(selectedProject);
                    _form.isProjectNumberJustSelected = true;
                }
                else if (e.KeyCode == Keys.Tab)
                {
                    // With nothing to commit, Tab moves focus by hand: Shift+Tab goes to Cancel,
                    // plain Tab to Archive.
                    _form.ActiveControl = e.Shift ? _form.CancelButtonControl : _form.ArchiveButtonControl;
                }
            }

            if (!_form.ProjectSearchResultsContainerControl.Visible && _form.ProjectNumberTextBoxControl.TextBox.Focused && _form.ProjectSearchResultsContainerControl.Items.Count > 0 && _form.ProjectNumberTextBoxControl.TextBox.Text.Length > 0)
            {
                _form.ProjectSearchResultsContainerControl.Visible = true;
            }
            else if (_form.ProjectSearchResultsContainerControl.Visible && _form.ProjectNumberTextBoxControl.TextBox.Focused)
            {
                if (e.KeyCode == Keys.Down)
                {
                    e.Handled = true;
                    // When the first row is a message, the list is disabled with no selection
                    // mode, so Down cannot highlight it.
                    if (_form.ProjectSearchResultsContainerControl.Items.Count > 0 && IsNonSelectableMessage(_form.ProjectSearchResultsContainerControl.Items[0].ToString()))
                    {
                        _form.ProjectSearchResultsContainerControl.Enabled = false;
                        _form.ProjectSearchResultsContainerControl.SelectionMode = SelectionMode.None;
                    }
                    else
                    {
                        _form.ProjectSearchResultsContainerControl.SelectionMode = SelectionMode.One;
                        // Example: with 3 rows and curSelIndex at 2, Down makes it 3, which is
                        // clamped back to 2, so the last row stays highlighted.
                        curSelIndex++;
                        if (curSelIndex >= _form.ProjectSearchResultsContainerControl.Items.Count)
                        {
                            curSelIndex = _form.ProjectSearchResultsContainerControl.Items.Count - 1;
                        }
                        _form.ProjectSearchResultsContainerControl.SelectedIndex = curSelIndex;
                        _form.ProjectSearchResultsContainerControl.Enabled = true;
                    }
                }
                else if (e.KeyCode == Keys.Up)
                {
                    e.Handled = true;
                    // On a message list Up only disables the list; unlike Down it leaves the
                    // selection mode as it was.
                    if (_form.ProjectSearchResultsContainerControl.Items.Count > 0 && IsNonSelectableMessage(_form.ProjectSearchResultsContainerControl.Items[0].ToString()))
                    {
                        _form.ProjectSearchResultsContainerControl.Enabled = false;
                    }
                    else
                    {
                        _form.ProjectSearchResultsContainerControl.SelectionMode = SelectionMode.One;
                        // From -1 or 0, Up clamps to 0, so the first row stays highlighted.
                        curSelIndex--;
                        if (curSelIndex < 0)
                        {
                            curSelIndex = 0;
                        }
                        _form.ProjectSearchResultsContainerControl.SelectedIndex = curSelIndex;
                    }
                }
            }
            else if (_form.ProjectSearchResultsContainerControl.Visible && !_form.ProjectNumberTextBoxControl.TextBox.Focused)
            {
                // Any key while the list is open but the text box lacks focus closes the list and
                // clears its highlight.
                _form.ProjectSearchResultsContainerControl.Visible = false;
                _form.ProjectSearchResultsContainerControl.ClearSelected();
            }
        }

        internal void ProjectSearchResultsContainer_OnSelection(object sender, EventArgs e)
        {
            // Selection changes made while the list is hidden commit nothing.
            if (!_form.ProjectSearchResultsContainerControl.Visible)
            {
                return;
            }
            // Only Project rows are committed; a message row falls through and leaves the list
            // open.
            if (_form.ProjectSearchResultsContainerControl.SelectedItem is Project selectedProject)
            {
                _form.layoutManager.AddToSelectedProjectNumbers(selectedProject);
                _form.ProjectSearchResultsContainerControl.Visible = false;
                _form.isProjectNumberJustSelected = true;
            }
        }

        /// <summary>
        /// Owner-draws one row. Project rows use the regular font and theme list colours, with the
        /// highlight background when selected; message rows use italics and the validation colour
        /// and never show as selected.
        /// </summary>
        internal void ProjectSearchResultsContainer_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 has no item to paint.
            if (e.Index < 0)
            {
                return;
            }

            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            Font font = new Font("Segoe UI", 10.5f, FontStyle.Regular, GraphicsUnit.Point);
            Color backgroundColor = _form.Theme.ListBackground;
            Color foregroundColor = _form.Theme.ListText;

            bool isNonSelectableItem = IsNonSelectableMessage(_form.ProjectSearchResultsContainerControl.Items[e.Index].ToString());
            bool selected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;

            // Update selected item
            if (selected && !isNonSelectableItem)
            {
                backgroundColor = _form.Theme.ListSelectedBackground;
                foregroundColor = _form.Theme.ListText;
            }
            else if (isNonSelectableItem)  // for No results items
            {
                // The regular font is disposed before being replaced, so only the italic one is
                // left to dispose at the end.
                font.Dispose();
                font = new Font("Segoe UI", 10.5f, FontStyle.Italic, GraphicsUnit.Point);
                foregroundColor = _form.Theme.ListValidationText;
            }

            DrawItemState state = e.State;
            // The Selected flag is cleared so DrawBackground paints backgroundColor from the theme
            // rather than the system highlight colour.
            state &= ~DrawItemState.Selected;


            DrawItemEventArgs args = new DrawItemEventArgs(e.Graphics, font, e.Bounds, e.Index, state, foregroundColor, backgroundColor);
            args.DrawBackground();
            // Text starts 6 scaled pixels in from the row's left edge and 2 down from its top.
            Rectangle textBounds = new Rectangle(e.Bounds.X + DisplayHelper.GetScaledPixels(6, _form), e.Bounds.Y + DisplayHelper.GetScaledPixels(2, _form), _form.ProjectSearchResultsContainerControl.Width, _form.ProjectSearchResultsContainerControl.ItemHeight);
            System.Drawing.Brush brush = new SolidBrush(foregroundColor);


            if (e.Index > -1)
            {
                string data = _form.ProjectSearchResultsContainerControl.Items[e.Index].ToString();
                int textSize = MeasureText(data);
                string dots = "...";
                int dotSize = MeasureText(dots);

                // Trims one character at a time until text plus "..." fits within the row width
                // minus 95 scaled pixels. Measuring uses the selected-projects panel's font, not
                // the list font, so the fit is approximate. A row too narrow for even "..." is
                // left with just the dots.
                while (data.Length > 0 && textSize + dotSize >= e.Bounds.Width - DisplayHelper.GetScaledPixels(95, _form))
                {
                    data = data.Substring(0, data.Length - 1);
                    textSize = MeasureText(data);
                }

                // The ellipsis is added only when the loop removed characters. Example: a
                // 10-character label that loses 3 characters to fit is drawn as its first 7
                // characters followed by "...".
                if (data != _form.ProjectSearchResultsContainerControl.Items[e.Index].ToString())
                {
                    data += dots;
                }

                args.Graphics.DrawString(data, font, brush, textBounds, StringFormat.GenericDefault);
            }

            // The focus rectangle is drawn only for a selected project row that also has focus,
            // never for a message row.
            if (selected && !isNonSelectableItem && (e.State & DrawItemState.Focus) == DrawItemState.Focus)
            {
                ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds, foregroundColor, backgroundColor);
            }

            // Both the font and the brush are created for each row drawn, so they are released
            // before returning.
            font.Dispose();
            brush.Dispose();
        }

        internal void ProjectSearchResultsContainer_MouseMove(object sender, MouseEventArgs e)
        {
            // The hovered row becomes curSelIndex, so a later Down or Up continues from it; a
            // message row or empty space, where IndexFromPoint gives -1, clears the highlight to
            // -1.
            int index = _form.ProjectSearchResultsContainerControl.IndexFromPoint(e.Location);
            if (index >= 0 && !IsNonSelectableMessage(_form.ProjectSearchResultsContainerControl.Items[index].ToString()))
            {
                curSelIndex = index;
                _form.ProjectSearchResultsContainerControl.SelectedIndex = curSelIndex;
            }
            else
            {
                _form.ProjectSearchResultsContainerControl.SelectedIndex = -1;
                curSelIndex = -1;
            }
        }

        internal void ProjectSearchResultsContainer_VisibleChanged(object sender, EventArgs e)
        {
            _form.ProjectSearchResultsContainerControl.Visible = _form.ProjectSearchResultsContainerControl.Visible;
        }

        // Adds project numbers found in email subject to the add-in list, capped at _form.maxProjectNumbers
        internal async Task AddProjectNumbersFromSubjectToListView(string[] projectNumbers)
        {
            // Adds nothing when ValidateUserAccess reports false.
            if (!await _form.sessionManager.ValidateUserAccess())
            {
                return;
            }

            // iterate through project numbers to confirm they are valid
            foreach (var projectNumber in projectNumbers.Take(_form.maxProjectNumbers).OrderByDescending(x => x))
            {
                // The cap is applied before sorting, and each kept number is looked up on its own
                // in descending string order. Example: with a cap of 2 and numbers A, C, B, only A
                // and C are kept and C is looked up first.
                OperationResult validProjectNumberResult = await ArchiveHelper.GetProjectNumbers(projectNumber, _form.SelectedProjectsPanelControl.Controls.Count);
                if (!validProjectNumberResult.Success)
                {
                    continue;
                }

                var projects = validProjectNumberResult.Result as List<Project>;
                // A returned project counts when its number equals the subject's number, or when
                // it is a job and the subject's number is an enquiry; in that case the first job
                // returned is taken.
                var matchingProject = projects?.FirstOrDefault(x => x.Number == projectNumber ||
                            (ProjectNumberHelper.IsJob(x.Number) && ProjectNumberHelper.IsEnquiry(projectNumber)));

                if (matchingProject != null)
                {
                    _form.layoutManager.AddToSelectedProjectNumbers(matchingProject);
                    _form.isProjectNumberJustSelected = true;
                }
            }

        }

        // Debounced input to waits for input to settle before processing
        private async Task HandleProjectNumberInput()
        {
            string projectNumberInput = _form.ProjectNumberTextBoxControl.TextBox.Text;

            string queryInput = projectNumberInput.Trim();

            // Comparing trimmed text means added or removed spaces alone start no new search.
            // Example: "AB1 " after "AB1" trims to the same text and is skipped.
            if (lastProcessedQueryInput != queryInput)
            {
                lastProcessedQueryInput = queryInput;

                // Empty text or refused access empties the list instead of searching.
                if (!string.IsNullOrEmpty(queryInput) && await _form.sessionManager.ValidateUserAccess())
                {
                    await GenerateProjectNumberOptions(queryInput);
                }
                else
                {
                    _form.ProjectSearchResultsContainerControl.Items.Clear();
                }

                // After the lookup the list is tidied: an empty visible list for non-empty text
                // gets the no-results row, a list whose first row is not a message gets that row
                // highlighted, and an empty list is hidden.
                if (_form.ProjectSearchResultsContainerControl.Items.Count == 0 && _form.ProjectSearchResultsContainerControl.Visible && !string.IsNullOrEmpty(queryInput))
                {
                    _form.ProjectSearchResultsContainerControl.Items.Add(NO_RESULT_FOUND_MESSAGE);
                }
                else if (_form.ProjectSearchResultsContainerControl.Items.Count > 0 &&
                            _form.ProjectSearchResultsContainerControl.Items[0].ToString() != TYPE_ENQUIRY_NUMBER_SUGGESTION_MESSAGE &&
                            _form.ProjectSearchResultsContainerControl.Items[0].ToString() != PROJECT_NUMBER_HELP_TEXT &&
                            _form.ProjectSearchResultsContainerControl.Items[0].ToString() != NO_RESULT_FOUND_MESSAGE)
                {
                    _form.ProjectSearchResultsContainerControl.SelectionMode = SelectionMode.One;
                    curSelIndex = 0;
                    _form.ProjectSearchResultsContainerControl.SelectedIndex = curSelIndex;
                }
                else if (_form.ProjectSearchResultsContainerControl.Items.Count < 1)
                {
                    _form.ProjectSearchResultsContainerControl.Visible = false;
                }

                // Any rows at all show the list; it is disabled when its first row is a message,
                // so the message cannot be picked.
                if (_form.ProjectSearchResultsContainerControl.Items.Count > 0)
                {
                    _form.ProjectSearchResultsContainerControl.Visible = true;
                    if (IsNonSelectableMessage(_form.ProjectSearchResultsContainerControl.Items[0].ToString()))
                    {
                        _form.ProjectSearchResultsContainerControl.Enabled = false;
                    }
                    else
                    {
                        _form.ProjectSearchResultsContainerControl.Enabled = true;
                    }
                }

                // Runs last so the list's size matches whatever rows the steps above left in it.
                _form.layoutManager.ResizeSearchResultsList();
            }
        }

        /// <summary>
        /// Replaces the list with matches that are not already selected, at most maxProjectNumbers
        /// of them, or with the no-results row when none remain.
        /// </summary>
        private async Task GenerateProjectNumberOptions(string queryInput)
        {
            // A failed lookup returns before the list is cleared, so the previous rows stay.
            OperationResult projectNumberOperationResult = await ArchiveHelper.GetProjectNumbers(queryInput, _form.SelectedProjectsPanelControl.Controls.Count);
            // A lookup that finishes after the text has changed again is dropped, so its results
            // never replace those of the newer text.
            if (!projectNumberOperationResult.Success || queryInput != lastProcessedQueryInput)
            {
                return;
            }

            var allMatchingProjects = projectNumberOperationResult.Result as List<Project> ?? new List<Project>();
            var alreadySelected = _form.GetProjectsFromListView();
            // Already selected projects are removed before the cap. Example: 5 results, 2 of them
            // already selected, with a cap of 3 leave the other 3 in their returned order.
            var availableProjects = allMatchingProjects
                .Where(p => !alreadySelected.Any(sel => sel.Number == p.Number))
                .Take(_form.maxProjectNumbers)
                .ToList();

            _form.ProjectSearchResultsContainerControl.Items.Clear();
            if (availableProjects.Count > 0)
            {
                foreach (var project in availableProjects)
                {
                    _form.ProjectSearchResultsContainerControl.Items.Add(project);
                }

                // The list is sized for its new rows before the first is selected. Still sized for
                // no rows, as an emptied search leaves it, the list would scroll the selected row
                // out of view.
                _form.layoutManager.ResizeSearchResultsList();
                _form.ProjectSearchResultsContainerControl.SelectionMode = SelectionMode.One;
                curSelIndex = 0;
                _form.ProjectSearchResultsContainerControl.SelectedIndex = curSelIndex;
                _form.ProjectSearchResultsContainerControl.Enabled = true;
            }
            else
            {
                // The message row leaves nothing selectable, so the selection is cleared, the list
                // is disabled and curSelIndex is reset to -1.
                _form.ProjectSearchResultsContainerControl.Items.Add(NO_RESULT_FOUND_MESSAGE);
                _form.ProjectSearchResultsContainerControl.SafelyClearSelection();
                _form.ProjectSearchResultsContainerControl.Enabled = false;
                curSelIndex = -1;
            }

            _form.ProjectSearchResultsContainerControl.Visible = true;
            _form.layoutManager.ResizeSearchResultsList();
        }

        /// <summary>
        /// Message rows are recognised by exact text, so changing one of these strings changes
        /// which rows every handler treats as unselectable.
        /// </summary>
        private bool IsNonSelectableMessage(string text) => text == NO_RESULT_FOUND_MESSAGE || text == TYPE_ENQUIRY_NUMBER_SUGGESTION_MESSAGE || text == PROJECT_NUMBER_HELP_TEXT;

        private int MeasureText(string text)
        {
            // Width is measured in whole pixels, rounded down, with a graphics context from the
            // selected-projects panel, which is disposed after each call.
            using (var tempGraphics = _form.SelectedProjectsPanelControl.CreateGraphics())
            {
                return Convert.ToInt32(Math.Floor(tempGraphics.MeasureString(text, _form.SelectedProjectsPanelControl.Font).Width));
            }
        }
    }
}

/*
 * Runs the archive and delete commands of the email archive form. Each archive action first asks
 * for confirmation if unfinished text remains in the project number box, then checks user access
 * through the form's session manager and reads the chosen projects from the list view. It then
 * passes either the form's selected emails (default mode) or its single sent email to MailHelper.
 * A successful result closes the form, a failed archive shows the error and also closes it, and an
 * empty project list keeps it open.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EmailArchive.Helpers;
using EmailArchive.Models;
using EmailArchive.Models.Base;

namespace EmailArchive.Forms.EmailArchive
{
    class EmailArchivingActions
    {
        /// <summary>
        /// Owning form, read for its mode, emails, projects and controls, and closed when an action
        /// finishes.
        /// </summary>
        private readonly EmailArchiveForm _form;
        readonly string NO_SELECTED_PROJECT_NUMBER_ERROR_MESSAGE
                    = "Select at least one project number to archive emails";
        readonly string PROJECT_NUMBER_TEXTBOX_HAS_REMAINING_TEXT_CONFIRMATION_MESSAGE_TITLE
                    = "Do you want to proceed?";
        public EmailArchivingActions(EmailArchiveForm form)
        {
            this._form = form;
        }

        /// <summary>
        /// Shown by ConfirmToProceedArchiving, with the title above, when the project number box
        /// still holds text.
        /// </summary>
        readonly string PROJECT_NUMBER_TEXTBOX_HAS_REMAINING_TEXT_CONFIRMATION_MESSAGE
                    = "Hmm, it looks like you started typing a project number but didn't select a result from the list. Project numbers are not selected unless you click on a result from the list of potential matches.\n\n" +
                      "Are you sure you want to continue archiving with only the projects you have selected?";
        /// <summary>
        /// The archive call is awaited, and this method is async void, so callers cannot await or
        /// observe its completion.
        /// </summary>
        internal async void DoArchiveAndDeleteAction()
        {
            if (ConfirmToProceedArchiving())
            {
                // If access validation fails, this freshly built result is what the Success check
                // below reads.
                OperationResult operationResult = new OperationResult();
                if (await this._form.sessionManager.ValidateUserAccess())
                {
                    var projects = this._form.GetProjectsFromListView();
                    if (projects.Count > 0)
                    {
                        // Default mode archives every selected email; otherwise only the form's
                        // sent email is wrapped in a one-item list to fit the same MailHelper
                        // signature.
                        if (this._form.isOnDefaultMode == true)
                        {
                            operationResult = await MailHelper.ArchiveAndDeleteItems(this._form.selectedEmails, projects);
                            if (!operationResult.Success)
                            {
                                MessageBox.Show(operationResult.Message, "Error occured while archiving email/s", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                // The form is closed here, and Success stays false, so the close
                                // below does not run a second time.
                                this._form.Close();
                            }
                        }
                        else
                        {
                            operationResult = await MailHelper.ArchiveAndDeleteItems(new List<ArchiveItem> { this._form.sentEmail }, projects);
                            if (!operationResult.Success)
                            {
                                MessageBox.Show(operationResult.Message, "Error occured while archiving email/s", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                this._form.Close();
                            }
                        }
                    }
                    else
                    {
                        MessageBoxHelper.ShowCustomErrorMessage(this.NO_SELECTED_PROJECT_NUMBER_ERROR_MESSAGE,
                                                        "");
                        // Marks the run as failed so the form stays open for the user to pick a
                        // project.
                        operationResult.Success = false;
                    }
                }
                if (operationResult.Success)
                {
                    this._form.Close();
                }
            }
            else
            {
                // Declining the confirmation returns focus to the project number box so the user
                // can choose a result from the list.
                this._form.ActiveControl = this._form.ProjectNumberTextBoxControl.TextBox;

            }
        }
        /// <summary>
        /// Same flow as DoArchiveAndDeleteAction, but calls ArchiveButKeepItems instead of
        /// ArchiveAndDeleteItems.
        /// </summary>
        internal async void DoArchiveButKeepAction()
        {
            if (ConfirmToProceedArchiving())
            {
                OperationResult operationResult = new OperationResult();
                if (await this._form.sessionManager.ValidateUserAccess())
                {
                    var projects = this._form.GetProjectsFromListView();

                    if (projects.Count > 0)
                    {
                        if(this._form.isOnDefaultMode == true)
                        {
                            operationResult = await MailHelper.ArchiveButKeepItems(this._form.selectedEmails, projects);
                            if (!operationResult.Success)
                            {
                                MessageBox.Show(operationResult.Message, "Error occured while archiving email/s", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                this._form.Close();
                            }
                        }else
                        {
                            operationResult = await MailHelper.ArchiveButKeepItems(new List<ArchiveItem> { this._form.sentEmail }, projects);
                            if (!operationResult.Success)
                            {
                                MessageBox.Show(operationResult.Message, "Error occured while archiving email/s", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                this._form.Close();
                            }
                        }
                        
                    }
                    else
                    {
                        MessageBoxHelper.ShowCustomErrorMessage(this.NO_SELECTED_PROJECT_NUMBER_ERROR_MESSAGE,
                                                        "");
                        operationResult.Success = false;
                    }
                }
                if (operationResult.Success)
                {
                    this._form.Close();
                }
            }
            else
            {
                this._form.ActiveControl = this._form.ProjectNumberTextBoxControl.TextBox;
            }
        }

        /// <summary>
        /// Runs only while the delete button is enabled, and deletes only the sent email, without
        /// confirmation or access validation; a failure shows the message and leaves the form open.
        /// </summary>
        internal void DoDeleteAction()
        {
            if (this._form.DeleteButtonControl.Enabled)
            {
                OperationResult result = MailHelper.DeleteMails(new List<ArchiveItem> { this._form.sentEmail });
                if (result.Success)
                {
                    this._form.Close();
                }
                else
                {
                    MessageBox.Show(result.Message);
                }
            }
        }

        /// <summary>
        /// Returns true at once when the box is empty; for example, typing "12" without clicking a
        /// match shows the dialog, and any answer but Yes returns false.
        /// </summary>
        private bool ConfirmToProceedArchiving()
        {
            if (this._form.ProjectNumberTextBoxControl.TextBox.Text.Length > 0)
            {
                DialogResult result = MessageBoxHelper.ShowConfirmationMessage(this.PROJECT_NUMBER_TEXTBOX_HAS_REMAINING_TEXT_CONFIRMATION_MESSAGE,
                         this.PROJECT_NUMBER_TEXTBOX_HAS_REMAINING_TEXT_CONFIRMATION_MESSAGE_TITLE);
                return result == DialogResult.Yes;
            }
            else return true;
        }
    }
}

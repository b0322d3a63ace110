using System.Collections.Generic;
using System.Threading.Tasks;
using EmailArchive.Helpers;
using EmailArchive.Models;

namespace EmailArchive.Forms.EmailArchive
{
    /// <summary>
    /// Gets an EmailArchiveForm ready for its emails and shows it as a dialog.
    /// </summary>
    internal class EmailArchiveFormStartup
    {
        private readonly EmailArchiveForm _form;

        public EmailArchiveFormStartup(EmailArchiveForm form)
        {
            _form = form;
        }

        /// <summary>
        /// Project numbers found in the emails' subjects are pre-selected once the service confirms
        /// them, before the dialog opens.
        /// </summary>
        internal async Task PrepareAndShowFormAsync()
        {
            _form.themeStyler.ApplyTheme();
            _form.modeRenderer.RenderMode();
            _form.layoutManager.CenterCancelButton();
            _form.layoutManager.ResizeFormBasedOnProjectCount();

            var emails = _form.isOnDefaultMode ? _form.selectedEmails : new List<ArchiveItem> { _form.sentEmail };
            string[] projectNumbers = ProjectNumberHelper.ExtractProjectNumbersFromSubjectLines(MailHelper.ExtractSubjectLines(emails));
            if (projectNumbers.Length > 0)
            {
                await _form.projectSearchHandler.AddProjectNumbersFromSubjectToListView(projectNumbers);
            }

            _form.ShowDialog();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using EmailArchive.Helpers;
using EmailArchive.Models;

namespace EmailArchive.Forms.EmailArchive
{
    /// <summary>
    /// Fills the form for its mode: the emails selected in the mailbox, or the email just sent,
    /// which alone may also be deleted without archiving.
    /// </summary>
    internal class ModeRenderer
    {
        private const int MaxSummaryLines = 3;
        private readonly EmailArchiveForm _form;

        public ModeRenderer(EmailArchiveForm form)
        {
            _form = form;
        }

        internal void RenderMode()
        {
            List<ArchiveItem> emails;
            if (_form.isOnDefaultMode)
            {
                emails = _form.selectedEmails;
                _form.EmailSummaryLabelControl.Text = emails.Count == 1 ? "Selected email:" : $"Selected emails ({emails.Count}):";
            }
            else
            {
                emails = new List<ArchiveItem> { _form.sentEmail };
                _form.EmailSummaryLabelControl.Text = "Sent email:";
            }

            // Just delete is offered for the sent email only.
            _form.DeleteButtonControl.Enabled = !_form.isOnDefaultMode;
            _form.DeleteButtonControl.Visible = !_form.isOnDefaultMode;

            // Past three emails the last line counts the rest.
            var lines = emails.Count <= MaxSummaryLines
                ? emails.Select(Summarise).ToList()
                : emails.Take(MaxSummaryLines - 1).Select(Summarise)
                    .Concat(new[] { $"and {emails.Count - MaxSummaryLines + 1} more" }).ToList();

            var summary = _form.EmailSummaryContentControl;
            summary.WordWrap = false;
            summary.Text = string.Join("\n", lines);
            summary.Top = _form.EmailSummaryLabelControl.Top;
            summary.Left = _form.EmailSummaryLabelControl.Right;
            summary.Width = _form.ProjectNumberTextBoxControl.Right - summary.Left;
            summary.Height = lines.Count * summary.Font.Height;
            summary.Visible = true;
        }

        private static string Summarise(ArchiveItem email)
        {
            return $"{MailHelper.ExtractSubjectLine(email)} - {MailHelper.ExtractSenderName(email)}, {MailHelper.ExtractReceivedTime(email):g}";
        }
    }
}

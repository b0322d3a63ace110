/*
 * Tests of the archive dialog's filing paths: archive and delete, archive and keep, and the
 * refusals and failures that must leave the emails untouched. Each test builds a mailbox of
 * subjects with Outlook.Mailbox, signs in and opens the dialog through Outlook.ClickArchive with a
 * handler that clicks buttons on the form. Afterwards the test checks the files held by the
 * Services fixture, the mail categories and the folder each mail ended in. Ui.Messages gives the
 * exact messages shown, and Ui.Answer scripts the reply to any question the form asks.
 */
using System.Linq;
using System.Windows.Forms;
using EmailArchive.Models;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace EmailArchive.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// Inbox and DeletedItems are read each time from Outlook, so assertions compare against
        /// the folders of the current mailbox.
        /// </summary>
        private static MAPIFolder Inbox => Outlook.Folder(OlDefaultFolders.olFolderInbox);
        private static MAPIFolder DeletedItems => Outlook.Folder(OlDefaultFolders.olFolderDeletedItems);

        [Fact]
        public void Archive_and_delete_files_the_selected_emails_under_their_subject_projects_and_deletes_them()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    var mails = Outlook.Mailbox("RE: 10234 drawings", "E5120 fee proposal");
                    await Outlook.SignIn();
                    await Outlook.ClickArchive(async form =>
                    {
                        // The enquiry number finds the job it became.
                        Assert.Equal(new[] { "10299", "10234" }, form.GetProjectsFromListView().Select(p => p.Number));
                        // Two selected mails, so the label shows the count "(2)" and lists each
                        // one as "subject - sender".
                        Assert.Equal("Selected emails (2):", form.EmailSummaryLabelControl.Text);
                        Assert.Contains("RE: 10234 drawings - Dana Client", form.EmailSummaryContentControl.Text);
                        Assert.Contains("E5120 fee proposal - Dana Client", form.EmailSummaryContentControl.Text);
                        // The delete button is hidden when archiving from the ribbon; it only
                        // shows in the after-send dialog.
                        Assert.False(form.DeleteButtonControl.Visible);

                        form.ArchiveButtonControl.PerformClick();
                        await Ui.WaitFor(() => !form.Visible);
                    });

                    // Each of the two mails is filed under both listed projects, giving 2 files
                    // per project, not one file under the project named in its own subject.
                    Assert.Equal(2, services.StoredFiles("10234").Length);
                    Assert.Equal(2, services.StoredFiles("10299").Length);
                    // Archive and delete still tags each mail "Archived" before moving it to
                    // Deleted Items.
                    Assert.All(mails, mail => Assert.Equal("Archived", mail.Categories));
                    Assert.All(mails, mail => Assert.Same(DeletedItems, mail.Parent));
                });
        }

        [Fact]
        public void Archive_and_keep_files_the_emails_and_leaves_them_tagged_in_the_inbox()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    var mails = Outlook.Mailbox("Job 10241 site notes");
                    mails[0].Categories = "Red";
                    await Outlook.SignIn();
                    await Outlook.ClickArchive(async form =>
                    {
                        form.CopyButtonControl.PerformClick();
                        await Ui.WaitFor(() => !form.Visible);
                    });

                    Assert.Single(services.StoredFiles("10241"));
                    // An existing category is kept and "Archived" is appended with a comma, so
                    // "Red" becomes "Red,Archived".
                    Assert.Equal("Red,Archived", mails[0].Categories);
                    Assert.Same(Inbox, mails[0].Parent);
                    // The "Archived" category must also exist in the session's master category
                    // list, not only on the mail.
                    Assert.NotNull(Outlook.Application.Session.Categories["Archived"]);
                });
        }

        [Fact]
        public void Without_a_project_or_with_unpicked_text_declined_the_dialog_stays_open_and_nothing_is_filed()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    var mails = Outlook.Mailbox("No number here");
                    await Outlook.SignIn();
                    // Every question the form asks is answered No for the rest of this test.
                    Ui.Answer = (caption, text) => DialogResult.No;
                    await Outlook.ClickArchive(async form =>
                    {
                        form.ArchiveButtonControl.PerformClick();
                        await Ui.WaitFor(() => Ui.Messages.Count == 1);
                        // With no subject number there is no project, so archiving is refused with
                        // a message and the dialog stays open.
                        Assert.Equal("Select at least one project number to archive emails", Ui.Messages[0].Text);
                        Assert.True(form.Visible);

                        form.layoutManager.AddToSelectedProjectNumbers(new Project { Number = "10234", Description = "Harbour Bridge Refurbishment" });
                        // Typing "10" into the search box gives search results that are left
                        // unpicked; the test waits until they are listed.
                        form.ProjectNumberTextBoxControl.TextBox.Text = "10";
                        await Ui.WaitFor(() => form.ProjectSearchResultsContainerControl.Items.Count > 0);
                        form.CopyButtonControl.PerformClick();
                        // The unpicked search text makes the copy button ask whether to proceed;
                        // the No answer keeps the dialog open and puts focus back in the search
                        // box.
                        Assert.Equal("Do you want to proceed?", Ui.Messages[1].Caption);
                        Assert.True(form.Visible);
                        Assert.Same(form.ProjectNumberTextBoxControl.TextBox, form.ActiveControl);
                        form.Close();
                    });

                    // The dialog is closed without filing, so nothing is stored and the mail keeps
                    // no category.
                    Assert.Empty(services.StoredFiles("10234"));
                    Assert.Null(mails[0].Categories);
                });
        }

        [Fact]
        public void An_unknown_project_shows_the_service_message_and_keeps_the_emails()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    var mails = Outlook.Mailbox("No number here");
                    await Outlook.SignIn();
                    await Outlook.ClickArchive(async form =>
                    {
                        // Project 99999 is added by hand because the service does not know it.
                        form.layoutManager.AddToSelectedProjectNumbers(new Project { Number = "99999", Description = "Not on file" });
                        form.ArchiveButtonControl.PerformClick();
                        await Ui.WaitFor(() => !form.Visible);
                    });

                    // Exactly one message: the archive error caption with the service's own text
                    // naming the missing number.
                    Assert.Equal(("Error occured while archiving email/s", "Project number(s) 99999 could not be found."), Ui.Messages.Single());
                    Assert.Same(Inbox, mails[0].Parent);
                    Assert.Null(mails[0].Categories);
                });
        }

        [Fact]
        public void An_email_that_cannot_be_saved_is_not_posted_and_the_error_is_shown()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    var mails = Outlook.Mailbox("Job 10241 site notes");
                    await Outlook.SignIn();
                    await Outlook.ClickArchive(async form =>
                    {
                        // Deleted for good while the dialog is open, so Outlook can no longer save it.
                        mails[0].Delete();
                        // The first Delete moves the mail to Deleted Items and the second removes
                        // it from there.
                        mails[0].Delete();
                        form.ArchiveButtonControl.PerformClick();
                        await Ui.WaitFor(() => !form.Visible);
                    });

                    Assert.Equal(("Error occured while archiving email/s", "Error archiving email/s"), Ui.Messages.Single());
                    // Saving fails before any upload, so the service log has no PostEmail request
                    // at all.
                    Assert.DoesNotContain(services.Log, line => line.Contains("PostEmail"));
                });
        }

        [Fact]
        public void A_lost_connection_shows_the_connection_error_and_keeps_the_emails()
        {
            // The fixture is not in a using block because it is disposed inside the dialog
            // handler, so the service is gone when Archive is clicked.
            var services = new Services();
            Ui.Run(async () =>
            {
                var mails = Outlook.Mailbox("Job 10241 site notes");
                await Outlook.SignIn();
                await Outlook.ClickArchive(async form =>
                {
                    services.Dispose();
                    form.ArchiveButtonControl.PerformClick();
                    await Ui.WaitFor(() => Ui.Messages.Count > 0);
                });

                // A single "Connection Error" message, and the mail stays in the Inbox with no
                // category.
                Assert.Equal("Connection Error", Ui.Messages.Single().Caption);
                Assert.Same(Inbox, mails[0].Parent);
                Assert.Null(mails[0].Categories);
            });
        }
    }
}

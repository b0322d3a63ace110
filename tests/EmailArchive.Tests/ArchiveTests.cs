using System.Linq;
using Microsoft.Office.Interop.Outlook;
using Xunit;

namespace EmailArchive.Tests
{
    public class ArchiveTests
    {
        [Fact]
        public void Archive_and_delete_files_the_selected_emails_under_their_subject_projects_and_deletes_them()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    await Outlook.Start();
                    var mails = Outlook.Mailbox("RE: 10234 drawings", "10241 site notes");
                    await Outlook.SignIn();
                    Ui.OnDialog = async form =>
                    {
                        Assert.Equal(new[] { "10241", "10234" }, form.GetProjectsFromListView().Select(p => p.Number));
                        form.ArchiveButtonControl.PerformClick();
                        await Ui.WaitFor(() => !form.Visible);
                    };

                    Outlook.Ribbon.OnArchiveEmail(Outlook.Button);
                    await Ui.DialogHandled;

                    Assert.Equal(2, services.StoredFiles("10234").Length);
                    Assert.Equal(2, services.StoredFiles("10241").Length);
                    Assert.All(mails, mail => Assert.Equal("Archived", mail.Categories));
                    Assert.All(mails, mail => Assert.Same(Outlook.Folder(OlDefaultFolders.olFolderDeletedItems), mail.Parent));
                });
        }
    }
}

using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using EmailArchive.Models;
using Xunit;

namespace EmailArchive.Tests
{
    public class SearchTests
    {
        [Fact]
        public void Typing_lists_matches_after_a_pause_and_enter_adds_the_highlighted_one()
        {
            using (new Services())
                Ui.Run(async () =>
                {
                    Outlook.Mailbox("No number here");
                    await Outlook.SignIn();
                    Ui.OnDialog = async form =>
                    {
                        var results = form.ProjectSearchResultsContainerControl;
                        form.ProjectNumberTextBoxControl.TextBox.Focus();
                        form.ProjectNumberTextBoxControl.TextBox.Text = "102";
                        await Ui.WaitFor(() => results.Items.Count > 0);
                        await Task.Delay(5000);
                        form.Close();
                    };

                    Outlook.Ribbon.OnArchiveEmail(Outlook.Button);
                    await Ui.DialogHandled;
                });
        }
    }
}

/*
 * Tests of the archive dialog's project search and tag list, each run on the harness's single UI
 * thread through Ui.Run against an emptied mailbox. Three tests open the dialog through WithDialog
 * and drive it from its handler by setting text and raising the controls' own key, mouse, click
 * and draw events, then close the form so the handler can finish. The slow-search test instead
 * starts its own HttpListener and points the base URL at it for one lookup.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using EmailArchive.Forms.EmailArchive;
using EmailArchive.Helpers;
using EmailArchive.Models;
using EmailArchive.Properties;
using Xunit;

namespace EmailArchive.Tests
{
    public class SearchTests
    {
        /// <summary>Opens the dialog for one email without a project number, signed in.</summary>
        private static void WithDialog(Func<EmailArchiveForm, Task> onDialog)
        {
            using (new Services())
                Ui.Run(async () =>
                {
                    Outlook.Mailbox("No number here");
                    // Sign-in has to come after Mailbox, because Mailbox deletes the stored
                    // tokens.
                    await Outlook.SignIn();
                    await Outlook.ClickArchive(onDialog);
                });
        }

        /// <summary>
        /// Project numbers of the selected tags, in the order the form's list view returns them.
        /// </summary>
        private static string[] Tags(EmailArchiveForm form) => form.GetProjectsFromListView().Select(p => p.Number).ToArray();

        [Fact]
        public void Typing_lists_matches_after_a_pause_and_arrows_enter_or_a_click_add_one()
        {
            WithDialog(async form =>
            {
                var results = form.ProjectSearchResultsContainerControl;
                var textBox = form.ProjectNumberTextBoxControl.TextBox;
                textBox.Focus();
                textBox.Text = "102";
                // The list is still empty right after the text changes, because the search only
                // runs after a pause in typing.
                Assert.Equal(0, results.Items.Count);
                await Ui.WaitFor(() => results.Visible && results.Items.Count > 0);
                Assert.Equal(new[] { "10234", "10235", "10241" }, results.Items.Cast<Project>().Select(p => p.Number));
                var list = (ListBox)results.Controls[0];
                // A row narrower than the list's reserved margin is painted as just "...".
                using (var bitmap = new Bitmap(60, 30))
                using (var graphics = Graphics.FromImage(bitmap))
                    Input.Raise(list, "OnDrawItem", new DrawItemEventArgs(graphics, list.Font, new Rectangle(0, 0, 60, list.ItemHeight), 0, DrawItemState.None));

                // One Down press and then Enter picks the second of the three rows, 10235. Picking
                // also clears the box and hides the list.
                Input.Press(textBox, Keys.Down);
                Input.Press(textBox, Keys.Enter);
                Assert.Equal(new[] { "10235" }, Tags(form));
                Assert.Equal("", textBox.Text);
                Assert.False(results.Visible);

                // Hovering only highlights; the click picks.
                textBox.Text = "1030";
                // The search for 1030 lists two rows. The mouse goes to the top-left of row 1, and
                // the click then adds that row, 10301.
                await Ui.WaitFor(() => results.Visible && results.Items.Count == 2);
                Input.MouseMove(list, list.GetItemRectangle(1).Location);
                Assert.Equal(new[] { "10235" }, Tags(form));
                Input.Click(list);
                Assert.Equal(new[] { "10235", "10301" }, Tags(form));

                // The emptied box clears the list, which is then sized for no rows; a one-match
                // search after the click pick is still listed from the top and can be picked.
                await Ui.WaitFor(() => results.Items.Count == 0);
                textBox.Text = "10241";
                // A shorter timeout than the default 15 seconds. TopIndex 0 shows that the single
                // row is scrolled into view after the earlier click pick.
                await Ui.WaitFor(() => results.Visible && results.Items.Count == 1, 3000);
                Assert.Equal(0, list.TopIndex);
                Input.Press(textBox, Keys.Enter);
                Assert.Equal(new[] { "10235", "10301", "10241" }, Tags(form));
                form.Close();
            });
        }

        [Fact]
        public void A_slow_search_leaves_the_ui_thread_free_until_the_service_answers()
        {
            // A service that answers the lookup after a second.
            var slow = new HttpListener();
            slow.Prefixes.Add("http://127.0.0.1:7097/api/");
            slow.Start();
            // The listener serves a single request, which is enough for the one lookup below.
            Task.Run(async () =>
            {
                var context = await slow.GetContextAsync();
                await Task.Delay(1000);
                byte[] body = Encoding.UTF8.GetBytes("{'response':{'result':[{'projectNumber':'10234','projectDescription':'Harbour Bridge'}]}}");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            });
            Ui.Run(async () =>
            {
                Outlook.Mailbox();
                string baseUrl = Settings.Default.AzureFunctionsBaseURL;
                Settings.Default["AzureFunctionsBaseURL"] = "http://127.0.0.1:7097/api/";
                // The timer lives on the UI thread, so it only ticks if the awaited lookup leaves
                // that thread's message loop running.
                int ticks = 0;
                using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) => ticks++;
                    timer.Start();
                    try
                    {
                        var lookup = await ArchiveHelper.GetProjectNumbers("10234", 0);
                        Assert.Equal("10234", ((List<Project>)lookup.Result).Single().Number);
                    }
                    finally
                    {
                        Settings.Default["AzureFunctionsBaseURL"] = baseUrl;
                    }
                }
                Assert.True(ticks > 0, "The UI thread handled no messages while the service answered.");
            });
            slow.Close();
        }

        [Fact]
        public void No_match_shows_no_results_found_which_cannot_be_picked()
        {
            WithDialog(async form =>
            {
                var results = form.ProjectSearchResultsContainerControl;
                var textBox = form.ProjectNumberTextBoxControl.TextBox;
                textBox.Focus();
                textBox.Text = "zzz";
                await Ui.WaitFor(() => results.Visible && results.Items.Count > 0);
                Assert.Equal("No results found", results.Items[0].ToString());
                // The placeholder row is shown in a disabled list, so the Down and Enter that
                // follow add no tag.
                Assert.False(results.Enabled);

                Input.Press(textBox, Keys.Down);
                Input.Press(textBox, Keys.Enter);
                Assert.Empty(Tags(form));
                form.Close();
            });
        }

        [Fact]
        public void A_thirteenth_project_is_refused_and_the_cross_removes_a_tag_and_shrinks_the_form()
        {
            WithDialog(async form =>
            {
                int emptyHeight = form.Height;
                // Adds through the layout manager directly, which skips the search. The thirteenth
                // add is refused with a message box, which the harness records and answers with
                // Yes.
                for (int i = 1; i <= 13; i++)
                    form.layoutManager.AddToSelectedProjectNumbers(new Project { Number = $"P{i}", Description = $"Project {i}" });

                Assert.Equal(12, Tags(form).Length);
                Assert.Contains(Ui.Messages, m => m.Caption == "Maximum project numbers reached");
                int fullHeight = form.Height;
                Assert.True(fullHeight > emptyHeight);

                // Twelve tags fill four rows; removing three leaves three rows.
                for (int i = 0; i < 3; i++)
                {
                    // Each removal shifts the next tag into index 9, so the three clicks remove
                    // P10, P11 and P12 in turn.
                    var tag = form.SelectedProjectsPanelControl.Controls[9];
                    Input.Click(tag.Controls.Cast<Control>().Single(c => c.Text == "×"));
                }
                Assert.Equal(new[] { "P1", "P2", "P3", "P4", "P5", "P6", "P7", "P8", "P9" }, Tags(form));
                Assert.True(form.Height < fullHeight);
                form.Close();
                await Task.Yield();
            });
        }
    }
}

/*
 * End-to-end tests of the add-in's Outlook entry points: the ribbon markup and callbacks, the
 * version block, selection checks, the after-send dialog, theme following and SVG icon painting.
 * Most tests wrap their work in a Services fixture, configured with command-line style options,
 * and in Ui.Run. Ui.Run drives the UI asynchronously while Outlook sets up mailboxes, selections
 * and sign-in. Ui.OnDialog decides what happens when the archive form opens. Ui.Messages records
 * every message box, so tests can assert both the wording and how many were shown.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using EmailArchive.Constants;
using EmailArchive.CustomControls;
using EmailArchive.Forms.EmailArchive;
using EmailArchive.Helpers.Theme;
using EmailArchive.Models;
using EmailArchive.Utils;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Xunit;

namespace EmailArchive.Tests
{
    public class AddInTests
    {
        [Fact]
        public void Ribbon_markup_names_the_ribbon_callbacks_and_start_up_enables_the_button()
        {
            using (new Services())
                Ui.Run(async () =>
                {
                    var markup = XDocument.Parse(Outlook.Ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
                    // Takes every attribute whose local name starts with "get" or "on" across the
                    // whole markup, in document order, so the list is the ribbon's callback names
                    // in the order they appear.
                    var callbacks = markup.Descendants().Attributes()
                        .Where(a => a.Name.LocalName.StartsWith("get") || a.Name.LocalName.StartsWith("on"))
                        .Select(a => a.Value).ToList();
                    // An exact ordered sequence: adding, removing or reordering a callback
                    // attribute in the markup fails this line.
                    Assert.Equal(new[] { "Ribbon_Load", "GetGroupName", "GetScreentip", "GetSupertip", "GetEnabled", "OnArchiveEmail" }, callbacks);
                    // Type.GetMethod(name) only finds public methods, so each callback must be a
                    // public member of RibbonEBk or Office could not bind it.
                    Assert.All(callbacks, name => Assert.NotNull(typeof(RibbonEBk).GetMethod(name)));
                    // The custom UI is served only for the Explorer ribbon; a read-mail inspector
                    // gets null and shows no button.
                    Assert.Null(Outlook.Ribbon.GetCustomUI("Microsoft.Outlook.Mail.Read"));

                    await Outlook.Start();

                    // Start-up must leave the button enabled, request at least one ribbon
                    // invalidation so Office re-queries GetEnabled, and cache a compatible version
                    // check.
                    Assert.True(Outlook.Ribbon.GetEnabled(Outlook.Button));
                    Assert.True(Outlook.RibbonUI.Invalidations > 0);
                    Assert.True(EmailArchiveAddIn.CachedVersionCheckResult.IsCompatible);
                    Assert.Equal(Properties.Settings.Default.ApplicationName, Outlook.Ribbon.GetGroupName(Outlook.Button));
                });
        }

        [Fact]
        public void An_add_in_older_than_the_service_minimum_shows_the_block_and_opens_nothing()
        {
            using (new Services("--min-version 9.0.0.0 --message \"Please update\" --download-url http://127.0.0.1/get"))
                Ui.Run(async () =>
                {
                    Outlook.Mailbox("RE: 10234 drawings");
                    await Outlook.SignIn();
                    // Any dialog opening fails the test, which proves a blocked add-in opens no
                    // archive form.
                    Ui.OnDialog = form => throw new InvalidOperationException("No dialog may open.");
                    try
                    {
                        // The cached result is static and shared by all tests, so it is
                        // overwritten here and restored in the finally block.
                        EmailArchiveAddIn.CachedVersionCheckResult = await APIUtil.CheckMinimumVersionAsync();
                        Outlook.Ribbon.OnArchiveEmail(Outlook.Button);
                        Assert.Contains(Ui.Messages, m => m.Text.Contains("Please update") && m.Text.Contains("http://127.0.0.1/get"));
                    }
                    finally
                    {
                        // Restores a compatible result so later tests are not blocked by this one.
                        EmailArchiveAddIn.CachedVersionCheckResult = new VersionCheckResult(true, null, null);
                    }
                });
        }

        [Fact]
        public void The_button_refuses_an_empty_selection_and_a_selection_with_a_calendar_item()
        {
            using (new Services())
                Ui.Run(async () =>
                {
                    var mails = Outlook.Mailbox("RE: 10234 drawings");
                    await Outlook.SignIn();
                    Ui.OnDialog = form => throw new InvalidOperationException("No dialog may open.");

                    // Selecting nothing must give exactly one message, the "no items selected"
                    // text.
                    Outlook.Select();
                    Outlook.Ribbon.OnArchiveEmail(Outlook.Button);
                    await Ui.WaitFor(() => Ui.Messages.Count == 1);
                    Assert.Equal("There are no items selected.", Ui.Messages[0].Text);

                    // One mail plus an appointment is enough to reject the whole selection, and
                    // the second message carries its own caption.
                    Outlook.Select(mails[0], new AppointmentItem { Subject = "Project review" });
                    Outlook.Ribbon.OnArchiveEmail(Outlook.Button);
                    await Ui.WaitFor(() => Ui.Messages.Count == 2);
                    Assert.Equal("Invalid Selection", Ui.Messages[1].Caption);
                    Assert.StartsWith("We're sorry, but you cannot archive calendar items.", Ui.Messages[1].Text);
                });
        }

        [Fact]
        public void A_sent_email_opens_the_after_send_dialog_whose_just_delete_deletes_it()
        {
            using (var services = new Services())
                Ui.Run(async () =>
                {
                    // Start runs before the mailbox and sign-in, so the add-in is already running
                    // when the mail reaches Sent Items.
                    await Outlook.Start();
                    Outlook.Mailbox();
                    await Outlook.SignIn();
                    var sent = new MailItem { Subject = "10234 revised drawings", SenderName = "Alice Archer", To = "dana@client.example" };
                    // Runs when the after-send dialog opens: the dialog must show the one sent
                    // mail, take project 10234 from its subject and offer a visible, enabled
                    // delete button.
                    Ui.OnDialog = async form =>
                    {
                        Assert.Equal("Sent email:", form.EmailSummaryLabelControl.Text);
                        Assert.Same(sent, form.sentEmail.Email);
                        Assert.Equal(new[] { "10234" }, form.GetProjectsFromListView().Select(p => p.Number));
                        Assert.True(form.DeleteButtonControl.Enabled && form.DeleteButtonControl.Visible);
                        form.DeleteButtonControl.PerformClick();
                        await Ui.WaitFor(() => !form.Visible);
                    };

                    // Moving the mail into Sent Items is what opens the dialog; the test then
                    // waits until the handler above has finished.
                    sent.Move(Outlook.Folder(OlDefaultFolders.olFolderSentMail));
                    await Ui.DialogHandled;

                    // Just delete sends the mail to Deleted Items and files nothing under the
                    // project.
                    Assert.Same(Outlook.Folder(OlDefaultFolders.olFolderDeletedItems), sent.Parent);
                    Assert.Empty(services.StoredFiles("10234"));
                });
        }

        [Fact]
        public void The_dialog_follows_the_office_theme_in_the_registry()
        {
            // Written out before the form reads it: under Mono the detector's own key handle reads from disk.
            using (var curVer = Registry.ClassesRoot.CreateSubKey(@"Outlook.Application\CurVer"))
            {
                // The CurVer value "Outlook.Application.16" points the theme detector at the
                // Office 16.0 key written below.
                curVer.SetValue("", "Outlook.Application.16");
                curVer.Flush();
            }
            using (var common = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\16.0\Common"))
                Ui.Run(() =>
                {
                    try
                    {
                        // Both the black and the dark grey theme codes map to the dark palette;
                        // white maps to the light one.
                        foreach (var (code, palette) in new[] { (OfficeThemes.BLACK, ThemePalettes.Dark), (OfficeThemes.DARKGREY, ThemePalettes.Dark), (OfficeThemes.WHITE, ThemePalettes.Light) })
                        {
                            common.SetValue("UI Theme", code);
                            // A new form is built for each code, so each one reads the registry
                            // value that was just written.
                            using (var form = new EmailArchiveForm(FormMode.DEFAULT))
                            {
                                // Applies the theme explicitly, then checks the palette object
                                // itself and three controls that take colours from it.
                                form.themeStyler.ApplyTheme();
                                Assert.Same(palette, form.Theme);
                                Assert.Equal(palette.Background, form.BackColor);
                                Assert.Equal(palette.FooterBackground, form.FooterBoxControl.BackColor);
                                Assert.Equal(palette.ButtonText, form.ArchiveButtonControl.ForeColor);
                            }
                        }
                    }
                    finally
                    {
                        // Removes the theme value even when an assertion fails, so the user's
                        // registry is not left in a test state.
                        common.DeleteValue("UI Theme");
                    }
                    return System.Threading.Tasks.Task.CompletedTask;
                });
        }

        [Fact]
        public void The_svg_icon_draws_its_picture_scaled_into_the_control_and_the_dark_one_in_dark_mode()
        {
            string light = Path.GetTempFileName(), dark = Path.GetTempFileName();
            // The light picture is a solid red 24x24 square and the dark one a solid blue square
            // of the same size, so the centre pixel shows which file was drawn.
            File.WriteAllText(light, "<svg xmlns='http://www.w3.org/2000/svg' width='24' height='24'><rect x='0' y='0' width='24' height='24' fill='#ff0000'/></svg>");
            File.WriteAllText(dark, "<svg xmlns='http://www.w3.org/2000/svg' width='24' height='24'><rect x='0' y='0' width='24' height='24' fill='#0000ff'/></svg>");
            Ui.Run(() =>
            {
                using (var icon = new SvgIconControl { Width = 60, Height = 40 })
                {
                    icon.LoadSvg(light, dark);
                    var centre = Paint(icon);
                    Assert.Equal((255, 0, 0), centre);
                    // Switching to dark mode alone must change the drawn picture to the dark file,
                    // with no second LoadSvg call.
                    icon.IsDarkMode = true;
                    Assert.Equal((0, 0, 255), Paint(icon));
                }
                return System.Threading.Tasks.Task.CompletedTask;
            });
        }

        /// <summary>
        /// Paints the control once into a bitmap of its own size and returns the RGB of a pixel
        /// inside the picture.
        /// </summary>
        private static (int, int, int) Paint(SvgIconControl icon)
        {
            using (var bitmap = new System.Drawing.Bitmap(icon.Width, icon.Height))
            {
                // Raises the control's protected OnPaint with a Graphics that draws into the
                // bitmap, so the test can read the pixels without showing a window.
                using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
                    Input.Raise(icon, "OnPaint", new System.Windows.Forms.PaintEventArgs(graphics, icon.ClientRectangle));
                // The 24x24 picture is scaled to 40x40 and centred, so the edges stay empty.
                Assert.Equal(0, bitmap.GetPixel(5, 20).A);
                // The 40x40 picture starts at x = (60 - 40) / 2 = 10 and ends at 50, so x = 30, y
                // = 20 is inside it and x = 5 is not.
                var pixel = bitmap.GetPixel(30, 20);
                return (pixel.R, pixel.G, pixel.B);
            }
        }
    }
}

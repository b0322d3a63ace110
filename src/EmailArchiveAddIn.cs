using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using EmailArchive.Constants;
using EmailArchive.Forms.EmailArchive;
using EmailArchive.Helpers.Auth;
using EmailArchive.Models;
using EmailArchive.Utils;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Application = Microsoft.Office.Interop.Outlook.Application;

namespace EmailArchive
{
    /// <summary>
    /// The add-in Outlook creates and hands its running Application. Start-up checks the add-in
    /// against the service's minimum version before the ribbon button is enabled, and watches Sent
    /// Items so a just-sent email can be archived.
    /// </summary>
    public partial class EmailArchiveAddIn
    {
        internal static EmailArchiveAddIn _EmailArchiveAddIn;

        /// <summary>
        /// Kept in a field so the event subscription lives as long as the add-in.
        /// </summary>
        private Items sentItems;

        public static VersionCheckResult CachedVersionCheckResult { get; internal set; }

        public static bool IsAddInInitialized { get; private set; }

        public Application Application { get; }

        public EmailArchiveAddIn(Microsoft.Office.Tools.Outlook.Factory factory, Application application)
        {
            Globals.Factory = factory;
            Application = application;
            Globals.EmailArchiveAddIn = this;
        }

        public IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new RibbonEBk();
        }

        public async Task StartupAsync()
        {
            sentItems = Application.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items;
            sentItems.ItemAdd += SentItems_ItemAdd;

            CachedVersionCheckResult = await APIUtil.CheckMinimumVersionAsync();
            IsAddInInitialized = true;
            RibbonEBk.InvalidateRibbon();

            if (!CachedVersionCheckResult.IsCompatible)
            {
                ShowVersionBlockDialog();
            }
        }

        /// <summary>
        /// Opens the archive dialog for an email that has just been sent, behind the same version
        /// and sign-in gates as the ribbon button.
        /// </summary>
        private async void SentItems_ItemAdd(object item)
        {
            if (!(item is MailItem))
                return;

            if (CachedVersionCheckResult?.IsCompatible == false)
            {
                ShowVersionBlockDialog();
                return;
            }

            if (!AuthHelper.CanResumeSession && !await AuthHelper.ShowSignInPromptAndLoginAsync())
                return;

            EmailArchiveForm form = new EmailArchiveForm(FormMode.AFTERSEND) { sentEmail = new ArchiveItem { Email = item } };
            if (form.Enabled == false) return;

            await new EmailArchiveFormStartup(form).PrepareAndShowFormAsync();
        }

        /// <summary>
        /// Tells the user this version is no longer supported, with the service's message and a
        /// link to download the current one.
        /// </summary>
        public static void ShowVersionBlockDialog()
        {
            string downloadUrl = CachedVersionCheckResult?.DownloadUrl;
            using (var dialog = new BaseForm
            {
                Text = $"{Properties.Settings.Default.ApplicationName} - Update required",
                FormBorderStyle = FormBorderStyle.FixedDialog,
                StartPosition = FormStartPosition.CenterScreen,
                MaximizeBox = false,
                MinimizeBox = false,
                AutoSize = true,
                AutoSizeMode = AutoSizeMode.GrowAndShrink,
                Padding = new Padding(20)
            })
            {
                var message = new Label { Text = CachedVersionCheckResult?.Message, AutoSize = true, MaximumSize = new Size(400, 0), Location = new Point(20, 20) };
                var link = new LinkLabel { Text = downloadUrl, AutoSize = true, Location = new Point(20, message.Bottom + 15) };
                link.LinkClicked += (s, e) => AuthHelper.OpenBrowser(downloadUrl);
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(20, link.Bottom + 20) };
                dialog.Controls.AddRange(new Control[] { message, link, ok });
                dialog.AcceptButton = ok;
                dialog.ShowDialog();
            }
        }

        /// <summary>
        /// The add-in has no form regions.
        /// </summary>
        internal static IList<object> GetFormRegions()
        {
            return new List<object>();
        }
    }

    internal sealed partial class Globals
    {
        private static ThisRibbonCollection _ThisRibbonCollection;
        private static ThisFormRegionCollection _ThisFormRegionCollection;
    }

    internal sealed partial class ThisRibbonCollection
    {
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory)
        {
        }
    }

    internal sealed partial class ThisFormRegionCollection : List<object>
    {
        internal ThisFormRegionCollection(IList<object> formRegions) : base(formRegions)
        {
        }
    }
}

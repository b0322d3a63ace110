/*
 * Backs the Outlook Explorer ribbon. GetCustomUI supplies the embedded ribbon XML, and Ribbon_Load
 * stores the IRibbonUI so that InvalidateRibbon can later make Outlook re-query the enabled, label
 * and tip callbacks. OnArchiveEmail runs the archive button: it checks version compatibility and
 * sign-in, gathers the explorer's selected mail items and hands them to the archive form. The
 * static ribbon reference is only set once the ribbon loads, so InvalidateRibbon does nothing
 * before then.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EmailArchive.Constants;
using EmailArchive.Forms.EmailArchive;
using EmailArchive.Helpers.Auth;
using EmailArchive.Models;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace EmailArchive
{
    [ComVisible(true)]
    public class RibbonEBk : IRibbonExtensibility
    {
        private IRibbonUI ribbon;
        private static IRibbonUI ribbonStatic;

        public RibbonEBk()
        {
        }

        public async void OnArchiveEmail(IRibbonControl control)
        {
            // The comparison is with false, so a null cached result, meaning no version check has
            // run yet, lets the user through; only a known incompatible version blocks.
            if (EmailArchiveAddIn.CachedVersionCheckResult?.IsCompatible == false)
            {
                EmailArchiveAddIn.ShowVersionBlockDialog();
                return;
            }

            // When no session can be resumed, the user is prompted to sign in, and a declined or
            // failed sign-in cancels the archive.
            if (!AuthHelper.CanResumeSession)
            {
                var signedIn = await AuthHelper.ShowSignInPromptAndLoginAsync();
                if (!signedIn)
                    return;
            }

            Explorer currentExplorer = Globals.EmailArchiveAddIn.Application.ActiveExplorer();
            Selection currentSelection = currentExplorer.Selection;

            if (currentSelection.Count < 1)
            {
                MessageBox.Show("There are no items selected.");
                return;
            }

            List<ArchiveItem> selectedItems = new List<ArchiveItem>();

            // Build list of emails
            foreach (var currentSelectionObject in currentSelection)
            {
                // One non-mail item aborts the whole operation after a message, so two mails plus
                // one calendar item archive nothing.
                if (currentSelectionObject is MailItem)
                {
                    selectedItems.Add(new ArchiveItem { Email = currentSelectionObject });
                }
                else
                {
                    Helpers.MessageBoxHelper.ShowInvalidSelectionMessage(Helpers.MailHelper.GetObjectType(currentSelectionObject));
                    return;
                }
            }

            EmailArchiveForm form = new EmailArchiveForm(FormMode.DEFAULT) { selectedEmails = selectedItems};
            // The form may disable itself while it is being constructed, and a disabled form is
            // never shown.
            if (form.Enabled == false) return;

            await new EmailArchiveFormStartup(form).PrepareAndShowFormAsync();
        }

        #region Ribbon Event Handlers

        public bool GetEnabled(IRibbonControl control)
        {
            // Buttons stay greyed out until add-in initialisation completes, and Outlook only asks
            // again after InvalidateRibbon.
            return EmailArchiveAddIn.IsAddInInitialized;
        }

        public string GetGroupName(IRibbonControl control)
        {
            return Properties.Settings.Default.ApplicationName;
        }

        public string GetScreentip(IRibbonControl control)
        {
            return $"Archive Email to {Properties.Settings.Default.ApplicationName}";
        }

        public string GetSupertip(IRibbonControl control)
        {
            return $"Set a project number to apply to the selected email/s for archiving into {Properties.Settings.Default.ApplicationName}";
        }

        #endregion

        #region IRibbonExtensibility Members

        public string GetCustomUI(string ribbonID)
        {
            string resourceName = string.Empty;
            // Only the Explorer ribbon gets XML; any other ID leaves an empty name that matches no
            // resource, so null comes back.
            switch (ribbonID)
            {
                case "Microsoft.Outlook.Explorer":
                    resourceName = "EmailArchive.RibbonEBk.xml";
                    break;
            }
            return GetResourceText(resourceName);
        }

        #endregion

        #region Ribbon Callbacks

        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
            // A static copy is kept so that the static InvalidateRibbon can reach the loaded
            // ribbon without an instance.
            ribbonStatic = ribbonUI;
        }

        #endregion

        public static void InvalidateRibbon()
        {
            ribbonStatic?.Invalidate();
        }

        #region Helpers

        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                // The match is case-insensitive against the full namespace-qualified manifest
                // name, such as EmailArchive.RibbonEBk.xml.
                if (string.Compare(resourceName, resourceNames[i], System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            // Reached when no manifest resource name matches.
            return null;
        }

        #endregion
    }
}

// Stand-in for Outlook, used to run the add-in on machines without Outlook; it does only what Outlook does for the add-in.
//
// Usage: OutlookHost.exe <mailbox file> [--theme colorful|darkgrey|black|white]
// The mailbox file holds one item a line, "subject|sender name|sender email"; a line starting
// with "calendar:" is an appointment. Blank lines and lines starting with # are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using EmailArchive;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using OutlookApplication = Microsoft.Office.Interop.Outlook.Application;

namespace OutlookHost
{
    static class Program
    {
        // The values Office writes to "UI Theme" for each theme.
        static readonly Dictionary<string, int> ThemeCodes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            ["colorful"] = 0,
            ["darkgrey"] = 3,
            ["black"] = 4,
            ["white"] = 5,
        };

        [STAThread]
        static int Main(string[] args)
        {
            string mailboxFile = null, theme = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--theme")
                {
                    theme = i + 1 < args.Length ? args[++i] : "";
                    if (!ThemeCodes.ContainsKey(theme)) return Usage($"unknown theme \"{theme}\"");
                }
                else if (mailboxFile == null && !args[i].StartsWith("--"))
                    mailboxFile = args[i];
                else
                    return Usage("unexpected argument " + args[i]);
            }
            if (mailboxFile == null)
                return Usage("no mailbox file given");

            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            WriteOfficeRegistry(theme);

            var outlook = new OutlookApplication();
            var appointments = LoadMailbox(outlook, mailboxFile);

            var addIn = new EmailArchiveAddIn(new Microsoft.Office.Tools.Outlook.Factory(), outlook);
            var ribbon = addIn.CreateRibbonExtensibilityObject();

            var window = new ExplorerWindow(outlook, appointments, ribbon);
            window.Shown += async (s, e) =>
            {
                // A short pause lets Mono paint the window first: the add-in's version check waits
                // for the service on the UI thread, which would leave the window blank meanwhile.
                await System.Threading.Tasks.Task.Delay(100);
                Log("started");
                await addIn.StartupAsync();
                Log("add-in start-up finished");
            };
            System.Windows.Forms.Application.Run(window);
            Log("exited");
            return 0;
        }

        static int Usage(string problem)
        {
            Console.Error.WriteLine(problem);
            Console.Error.WriteLine("usage: OutlookHost.exe <mailbox file> [--theme colorful|darkgrey|black|white]");
            return 2;
        }

        /// <summary>
        /// Registers Outlook 16 as Outlook's installer does and, when a theme is given, stores it
        /// where Office keeps the user's theme choice.
        /// </summary>
        static void WriteOfficeRegistry(string theme)
        {
            const string progId = "Outlook.Application.16";
            // Mono keeps HKEY_CLASSES_ROOT under /etc/mono/registry, which only root may write.
            string registered;
            using (var existing = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\CurVer"))
                registered = existing?.GetValue("") as string;
            if (registered != progId)
            {
                try
                {
                    using (var curVer = Registry.ClassesRoot.CreateSubKey(@"Outlook.Application\CurVer"))
                    {
                        curVer.SetValue("", progId);
                        curVer.Flush();
                    }
                }
                catch (Exception e) when (e is System.Security.SecurityException || e is UnauthorizedAccessException)
                {
                    Log($"cannot register {progId} in HKEY_CLASSES_ROOT ({e.Message}); the add-in will not find the theme");
                }
            }
            if (theme == null) return;
            using (var common = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Office\16.0\Common"))
            {
                common.SetValue("UI Theme", ThemeCodes[theme], RegistryValueKind.DWord);
                common.Flush();
            }
            Log($"theme {theme} (UI Theme = {ThemeCodes[theme]})");
        }

        /// <summary>
        /// Moves every mail of the file into the Inbox and returns the appointments, which have no
        /// folder of their own here and are shown alongside the Inbox.
        /// </summary>
        static List<object> LoadMailbox(OutlookApplication outlook, string path)
        {
            var inbox = outlook.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderInbox);
            var appointments = new List<object>();
            var now = DateTime.Now;
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("calendar:", StringComparison.OrdinalIgnoreCase))
                {
                    appointments.Add(new AppointmentItem { Subject = line.Substring("calendar:".Length).Trim() });
                    continue;
                }
                string[] fields = line.Split('|');
                var mail = new MailItem
                {
                    Subject = fields[0].Trim(),
                    SenderName = fields.Length > 1 ? fields[1].Trim() : "",
                    SenderEmailAddress = fields.Length > 2 ? fields[2].Trim() : "",
                    To = ExplorerWindow.MyAddress,
                    Body = "",
                    ReceivedTime = now.AddHours(-(i + 1)),
                };
                mail.Move(inbox);
            }
            Log($"mailbox {path}: {inbox.Items.Count} email(s), {appointments.Count} appointment(s)");
            return appointments;
        }

        public static void Log(string message)
        {
            Console.Out.WriteLine(message);
            Console.Out.Flush();
        }
    }
}

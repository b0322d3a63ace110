using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using EmailArchive;
using EmailArchive.Forms.EmailArchive;
using EmailArchive.Helpers.Auth;
using EmailArchive.Properties;
using EmailArchive.Utils;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Xunit;
using OutlookApplication = Microsoft.Office.Interop.Outlook.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EmailArchive.Tests
{
    /// <summary>
    /// One Windows Forms thread for the whole run, as Outlook has one UI thread: every test body
    /// runs there, and a timer on it answers the message boxes and drives the archive dialogs that
    /// the add-in opens as modal dialogs.
    /// </summary>
    internal static class Ui
    {
        private static SynchronizationContext context;
        private static readonly HashSet<Form> seen = new HashSet<Form>();

        /// <summary>Caption and text of every message box shown, in order.</summary>
        public static List<(string Caption, string Text)> Messages { get; } = new List<(string, string)>();

        /// <summary>The answer to each message box; OK/Yes unless a test says otherwise.</summary>
        public static Func<string, string, DialogResult> Answer;

        /// <summary>What a test does with an archive dialog once it is shown.</summary>
        public static Func<EmailArchiveForm, Task> OnDialog;

        private static Exception dialogFailure;
        private static TaskCompletionSource<bool> dialogDone;

        /// <summary>Starts the UI thread on first use (not from a static constructor, which the thread would wait on).</summary>
        private static void EnsureThread()
        {
            if (context != null) return;

            // The add-in's services are the stand-in on this machine.
            Settings.Default["AzureFunctionsBaseURL"] = $"http://127.0.0.1:{Services.Port}/api/";
            Settings.Default["KindeDomain"] = $"http://127.0.0.1:{Services.Port}";
            Settings.Default["KindeClientId"] = "email-archive-addin";
            Settings.Default["KindeAudience"] = $"http://127.0.0.1:{Services.Port}/api";
            Settings.Default["KindeRedirectUri"] = "http://127.0.0.1:54298/callback/";
            // The stand-in browser.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(Services.Root, "stubs") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            var ready = new ManualResetEventSlim();
            SynchronizationContext uiContext = null;
            var thread = new Thread(() =>
            {
                uiContext = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(uiContext);
                var timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) => Poll();
                timer.Start();
                ready.Set();
                System.Windows.Forms.Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            context = uiContext;
        }

        /// <summary>Runs a test body on the UI thread, with fresh answers and no stored session.</summary>
        public static void Run(Func<Task> body)
        {
            EnsureThread();
            Messages.Clear();
            Answer = (caption, text) => DialogResult.Yes;
            OnDialog = null;
            dialogFailure = null;
            dialogDone = new TaskCompletionSource<bool>();

            var done = new TaskCompletionSource<bool>();
            context.Post(async _ =>
            {
                try
                {
                    await body();
                    done.SetResult(true);
                }
                catch (System.Exception ex)
                {
                    done.SetException(ex);
                }
            }, null);
            if (!done.Task.Wait(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("The test body did not finish.");
            done.Task.GetAwaiter().GetResult();
            if (dialogFailure != null)
                throw new System.Exception("The dialog handler failed.", dialogFailure);
        }

        /// <summary>Completes once OnDialog has finished with a dialog.</summary>
        public static Task DialogHandled => dialogDone.Task;

        public static async Task WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    throw new TimeoutException("Condition not met in time.");
                await Task.Delay(50);
            }
        }

        private static void Poll()
        {
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                if (!form.Visible || !seen.Add(form))
                    continue;

                if (form.GetType().Name == "MessageBoxForm")
                {
                    // Mono keeps a message box's text in this field.
                    string text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    Messages.Add((form.Text, text));
                    form.DialogResult = Answer(form.Text, text);
                }
                else if (form is EmailArchiveForm dialog)
                {
                    // Posted, so that message boxes the handler opens do not wait on this timer tick.
                    if (OnDialog != null) context.Post(_ => DriveDialog(dialog), null);
                }
                else
                {
                    // Any other dialog, such as the version block, is read from its controls.
                    Messages.Add((form.Text, string.Join("\n", form.Controls.Cast<Control>().Select(c => c.Text))));
                    form.DialogResult = DialogResult.OK;
                }
            }
        }

        private static async void DriveDialog(EmailArchiveForm dialog)
        {
            try
            {
                await OnDialog(dialog);
            }
            catch (System.Exception ex)
            {
                dialogFailure = ex;
                dialog.Close();
            }
            dialogDone.TrySetResult(true);
        }
    }

    /// <summary>The stand-in archive and sign-in service, started on the port the test settings name.</summary>
    internal sealed class Services : IDisposable
    {
        public const int Port = 7098;
        public static readonly string Root = FindRoot();
        public readonly string Store = Path.Combine(Path.GetTempPath(), "archive-store-" + Guid.NewGuid().ToString("N"));
        private readonly Process process;
        private readonly List<string> log = new List<string>();

        public Services(string arguments = "")
        {
            string exe = Path.Combine(Root, "stubs", "Services", "bin", "Debug", "net48", "Services.exe");
            process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {Port} --data \"{Path.Combine(Root, "stubs", "Services", "data")}\" --store \"{Store}\" {arguments}")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            var listening = new ManualResetEventSlim();
            process.OutputDataReceived += (s, e) =>
            {
                lock (log) log.Add(e.Data);
                if (e.Data?.StartsWith("listening") == true) listening.Set();
            };
            process.BeginOutputReadLine();
            if (!listening.Wait(TimeSpan.FromSeconds(20)))
                throw new TimeoutException("The stand-in service did not start.");
        }

        /// <summary>The request lines the service has logged so far.</summary>
        public string[] Log
        {
            get { lock (log) return log.Where(l => l != null).ToArray(); }
        }

        public string[] StoredFiles(string projectNumber)
        {
            string folder = Path.Combine(Store, projectNumber);
            return Directory.Exists(folder) ? Directory.GetFiles(folder) : new string[0];
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            process.WaitForExit();
            if (Directory.Exists(Store)) Directory.Delete(Store, true);
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "Services"))) dir = dir.Parent;
            return dir.FullName;
        }
    }

    /// <summary>
    /// The Outlook side, as the host program joins it: one Application and one add-in for the
    /// whole run, with the mailbox emptied for each test.
    /// </summary>
    internal static class Outlook
    {
        public static readonly OutlookApplication Application = new OutlookApplication();
        public static readonly EmailArchiveAddIn AddIn = new EmailArchiveAddIn(new Microsoft.Office.Tools.Outlook.Factory(), Application);
        public static readonly RibbonEBk Ribbon = (RibbonEBk)AddIn.CreateRibbonExtensibilityObject();
        public static readonly RibbonControl Button = new RibbonControl();

        private static Task started;

        /// <summary>Loads the ribbon and runs the add-in's start-up once, as the host does.</summary>
        public static Task Start()
        {
            if (started == null)
            {
                Ribbon.Ribbon_Load(RibbonUI);
                started = AddIn.StartupAsync();
            }
            return started;
        }

        public static readonly CountingRibbonUI RibbonUI = new CountingRibbonUI();

        public static async Task SignIn()
        {
            Assert.True(await AuthHelper.LoginAsync());
        }

        /// <summary>Clicks the ribbon button, and lets the test drive the dialog it opens.</summary>
        public static Task ClickArchive(Func<EmailArchiveForm, Task> onDialog)
        {
            Ui.OnDialog = onDialog;
            Ribbon.OnArchiveEmail(Button);
            return Ui.DialogHandled;
        }

        public static MAPIFolder Folder(OlDefaultFolders folder) => Application.Session.GetDefaultFolder(folder);

        /// <summary>Empties every folder, signs out and puts these emails in the Inbox, all selected.</summary>
        public static List<MailItem> Mailbox(params string[] subjects)
        {
            foreach (var folder in new[] { OlDefaultFolders.olFolderInbox, OlDefaultFolders.olFolderSentMail, OlDefaultFolders.olFolderDeletedItems })
                foreach (MailItem item in Folder(folder).Items.Cast<MailItem>().ToList())
                    item.Delete();
            foreach (MailItem item in Folder(OlDefaultFolders.olFolderDeletedItems).Items.Cast<MailItem>().ToList())
                item.Delete();
            CredentialStore.DeleteTokens();
            AuthHelper.TokenInvalidatedAsUnauthorised = false;

            var mails = subjects.Select(subject => new MailItem
            {
                Subject = subject,
                SenderName = "Dana Client",
                SenderEmailAddress = "dana@client.example",
                To = "alice@example.com",
                Body = "Body of " + subject,
                ReceivedTime = new DateTime(2026, 12, 1, 9, 30, 0)
            }).ToList();
            mails.ForEach(mail => mail.Move(Folder(OlDefaultFolders.olFolderInbox)));
            Select(mails.ToArray());
            return mails;
        }

        public static void Select(params object[] items)
        {
            Application.ActiveExplorer().Selection = new Selection(items);
        }
    }

    /// <summary>Raises a control's own events, as a key press or a click would.</summary>
    internal static class Input
    {
        public static void Press(Control control, Keys key)
        {
            Raise(control, "OnKeyDown", new KeyEventArgs(key));
        }

        public static void Click(Control control)
        {
            Raise(control, "OnClick", EventArgs.Empty);
        }

        public static void MouseMove(Control control, System.Drawing.Point point)
        {
            Raise(control, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, point.X, point.Y, 0));
        }

        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }
    }

    internal class CountingRibbonUI : IRibbonUI
    {
        public int Invalidations;

        public void Invalidate() => Invalidations++;
    }

    internal class RibbonControl : IRibbonControl
    {
        public string Id => "ArchiveEmailButton";
        public object Context => null;
        public string Tag => null;
    }
}

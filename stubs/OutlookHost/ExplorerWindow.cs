// Part of the Outlook stand-in: the explorer window (ribbon strip, folder switcher, item list,
// New Email) and the compose dialog.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookApplication = Microsoft.Office.Interop.Outlook.Application;

namespace OutlookHost
{
    class ExplorerWindow : Form
    {
        public const string MyAddress = "me@example.com";

        private readonly OutlookApplication outlook;
        private readonly List<object> appointments;
        private readonly MAPIFolder[] folders;
        private readonly ComboBox folderBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        private readonly ListView list = new ListView
        {
            Dock = DockStyle.Fill,
            View = View.Details,
            MultiSelect = true,
            FullRowSelect = true,
            HideSelection = false,
        };
        private bool refreshing;

        public ExplorerWindow(OutlookApplication outlook, List<object> appointments, IRibbonExtensibility ribbon)
        {
            this.outlook = outlook;
            this.appointments = appointments;
            var session = outlook.GetNamespace("MAPI");
            // Only three folders are offered, Inbox, Sent Items and Deleted Items, whereas
            // Outlook's explorer can show every folder of the mailbox.
            folders = new[] { OlDefaultFolders.olFolderInbox, OlDefaultFolders.olFolderSentMail, OlDefaultFolders.olFolderDeletedItems }
                .Select(session.GetDefaultFolder).ToArray();

            Text = "Inbox - Outlook (stand-in)";
            Size = new Size(900, 600);
            StartPosition = FormStartPosition.CenterScreen;

            list.Columns.Add("Subject", 380);
            list.Columns.Add("From", 180);
            list.Columns.Add("Received", 140);
            list.Columns.Add("Categories", 160);
            list.SelectedIndexChanged += (s, e) => { if (!refreshing) SelectionChanged(); };

            folderBox.Items.AddRange(folders.Select(f => f.Name).ToArray());
            folderBox.SelectedIndex = 0;
            folderBox.SelectedIndexChanged += (s, e) =>
            {
                Text = ShownFolder.Name + " - Outlook (stand-in)";
                RefreshList(); // the selection keeps only items of the shown folder, so it empties
            };
            var newEmail = new Button { Text = "New Email", AutoSize = true };
            newEmail.Click += (s, e) => NewEmail();
            var toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 34, Padding = new Padding(4) };
            toolbar.Controls.Add(new Label { Text = "Folder:", AutoSize = true, Margin = new Padding(3, 7, 3, 3) });
            toolbar.Controls.Add(folderBox);
            toolbar.Controls.Add(newEmail);

            var ribbonStrip = new RibbonStrip(ribbon, outlook.ActiveExplorer()) { Dock = DockStyle.Top };

            // Docked controls are laid out from the last added: ribbon on top, toolbar, then the list.
            Controls.Add(list);
            Controls.Add(toolbar);
            Controls.Add(ribbonStrip);

            foreach (var folder in folders)
            {
                var f = folder;
                f.Items.ItemAdd += item => FolderChanged(f, "item added: " + Describe(item));
                f.Items.ItemChange += item => FolderChanged(f, "item changed: " + Describe(item));
                f.Items.ItemRemove += () => FolderChanged(f, "item removed");
            }

            // The ribbon's onLoad runs once the window exists, as Outlook loads the ribbon with the explorer.
            Load += (s, e) => ribbonStrip.LoadRibbon();
            RefreshList();
        }

        private MAPIFolder ShownFolder => folders[Math.Max(folderBox.SelectedIndex, 0)];

        private static string Describe(object item) =>
            item is MailItem mail ? $"\"{mail.Subject}\"" : item?.GetType().Name ?? "(null)";

        private void FolderChanged(MAPIFolder folder, string what)
        {
            Program.Log($"{folder.Name}: {what}");
            if (IsDisposed || !IsHandleCreated) return;
            if (InvokeRequired)
                BeginInvoke(new Action(RefreshList));
            else
                RefreshList();
        }

        /// <summary>Shows the folder's items again, keeping the selected ones selected.</summary>
        private void RefreshList()
        {
            var selected = new HashSet<object>(list.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag));
            IEnumerable<object> items = ShownFolder.Items.Cast<object>();
            // Appointments are listed under the Inbox here, whereas Outlook keeps them in the
            // Calendar folder and never mixes them into the Inbox.
            if (ShownFolder == folders[0]) items = items.Concat(appointments);

            refreshing = true;
            list.BeginUpdate();
            list.Items.Clear();
            foreach (var item in items)
            {
                var row = item is MailItem mail
                    ? new ListViewItem(new[] { mail.Subject, mail.SenderName, mail.ReceivedTime.ToString("ddd dd/MM HH:mm"), mail.Categories ?? "" })
                    : new ListViewItem(new[] { (item as AppointmentItem)?.Subject ?? item.GetType().Name, "(calendar)", "", "" });
                row.Tag = item;
                row.Selected = selected.Contains(item);
                list.Items.Add(row);
            }
            list.EndUpdate();
            refreshing = false;
            SelectionChanged();
        }

        /// <summary>The list's selection is the explorer's selection, as in Outlook.</summary>
        private void SelectionChanged()
        {
            var items = list.SelectedItems.Cast<ListViewItem>().Select(i => i.Tag).ToList();
            var explorer = outlook.ActiveExplorer();
            if (explorer.Selection.Count == items.Count && explorer.Selection.Cast<object>().SequenceEqual(items)) return;
            explorer.Selection = new Selection(items);
            Program.Log($"selection: {items.Count} item(s)");
        }

        private void NewEmail()
        {
            string to, subject, body;
            using (var compose = new ComposeDialog())
            {
                if (compose.ShowDialog(this) != DialogResult.OK) return;
                to = compose.To;
                subject = compose.Subject;
                body = compose.Body;
            }
            // The dialog is closed before the mail lands in Sent Items, whose ItemAdd may open the
            // add-in's own dialog.
            var mail = new MailItem
            {
                SenderName = "Me",
                SenderEmailAddress = MyAddress,
                To = to,
                Subject = subject,
                Body = body,
                ReceivedTime = DateTime.Now,
            };
            Program.Log($"email sent: \"{subject}\" to {to}");
            // Nothing is sent. The mail goes straight into Sent Items, where Outlook would first
            // transmit it and then save a copy there.
            mail.Move(folders[1]);
        }
    }

    class ComposeDialog : Form
    {
        private readonly TextBox to = new TextBox(), subject = new TextBox();
        private readonly TextBox body = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical };

        public ComposeDialog()
        {
            Text = "New Email";
            ClientSize = new Size(480, 320);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, Padding = new Padding(8) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            AddRow(layout, "To:", to);
            AddRow(layout, "Subject:", subject);
            AddRow(layout, "Body:", body);
            var send = new Button { Text = "Send", DialogResult = DialogResult.OK, AutoSize = true, Anchor = AnchorStyles.Right };
            layout.Controls.Add(send, 1, 3);
            Controls.Add(layout);
        }

        public string To => to.Text;
        public string Subject => subject.Text;
        public string Body => body.Text;

        private static void AddRow(TableLayoutPanel layout, string label, TextBox box)
        {
            box.Dock = DockStyle.Fill;
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left | AnchorStyles.Top, Margin = new Padding(3, 6, 3, 3) });
            layout.Controls.Add(box);
        }
    }
}

// Stand-in for Microsoft.Office.Interop.Outlook, which NuGet does not serve: the members that the
// add-in and the Outlook stand-in program call, kept in memory. A mail's categories stay on it,
// Delete moves it to Deleted Items, Move raises the target folder's ItemAdd, the master category
// list keeps what Add adds, and SaveAs(..., olMSGUnicode) writes a real .msg file through MsgKit
// (an item deleted for good can no longer be saved).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlDefaultFolders
    {
        olFolderDeletedItems = 3,
        olFolderSentMail = 5,
        olFolderInbox = 6
    }

    public enum OlSaveAsType
    {
        olMSGUnicode = 9
    }

    public enum OlCategoryColor
    {
        olCategoryColorNone = -1,
        olCategoryColorDarkGreen = 19
    }

    public enum OlCategoryShortcutKey
    {
        olCategoryShortcutKeyNone = 0
    }

    public delegate void ItemsEvents_ItemAddEventHandler(object Item);

    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);

    public delegate void ItemsEvents_ItemRemoveEventHandler();

    public class Application
    {
        private readonly NameSpace session = new NameSpace();
        private readonly Explorer explorer = new Explorer();

        public NameSpace Session => session;

        public Explorer ActiveExplorer() => explorer;

        /// <summary>Only the "MAPI" namespace exists.</summary>
        public NameSpace GetNamespace(string Type) => Type == "MAPI" ? session : null;
    }

    public class Explorer
    {
        /// <summary>
        /// This property can be set and starts empty in this stub, whereas Outlook's Selection is
        /// read-only and follows what the user picked.
        /// </summary>
        public Selection Selection { get; set; } = new Selection(new object[0]);
    }

    public class Selection : IEnumerable
    {
        private readonly List<object> items;

        public Selection(IEnumerable<object> items)
        {
            this.items = items.ToList();
        }

        public int Count => items.Count;

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class NameSpace
    {
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> folders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        public NameSpace()
        {
            folders[OlDefaultFolders.olFolderInbox] = new MAPIFolder(this, "Inbox");
            folders[OlDefaultFolders.olFolderSentMail] = new MAPIFolder(this, "Sent Items");
            folders[OlDefaultFolders.olFolderDeletedItems] = new MAPIFolder(this, "Deleted Items");
        }

        public Categories Categories { get; } = new Categories();

        /// <summary>
        /// Only Inbox, Sent Items and Deleted Items exist here, so any other folder type throws
        /// KeyNotFoundException, whereas Outlook returns every default folder.
        /// </summary>
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType) => folders[FolderType];
    }

    public class MAPIFolder
    {
        public MAPIFolder(NameSpace session, string name)
        {
            Session = session;
            Name = name;
        }

        public NameSpace Session { get; }

        public string Name { get; }

        public Items Items { get; } = new Items();
    }

    public class Items : IEnumerable
    {
        private readonly List<object> items = new List<object>();

        public event ItemsEvents_ItemAddEventHandler ItemAdd;
        public event ItemsEvents_ItemChangeEventHandler ItemChange;
        public event ItemsEvents_ItemRemoveEventHandler ItemRemove;

        public int Count => items.Count;

        public IEnumerator GetEnumerator() => items.ToList().GetEnumerator();

        internal void Add(object item)
        {
            items.Add(item);
            ItemAdd?.Invoke(item);
        }

        internal void Remove(object item)
        {
            if (items.Remove(item)) ItemRemove?.Invoke();
        }

        internal void Changed(object item) => ItemChange?.Invoke(item);
    }

    public class Categories : IEnumerable
    {
        private readonly List<Category> categories = new List<Category>();

        public int Count => categories.Count;

        /// <summary>Looks a category up by name (case-insensitive, as Outlook does); null when absent.</summary>
        public Category this[object Index] =>
            categories.FirstOrDefault(c => string.Equals(c.Name, Index as string, StringComparison.OrdinalIgnoreCase));

        public Category Add(string Name, object Color, object ShortcutKey)
        {
            if (this[Name] != null) throw new ArgumentException($"The category {Name} already exists.");
            var category = new Category { Name = Name, Color = (OlCategoryColor)Color, ShortcutKey = (OlCategoryShortcutKey)ShortcutKey };
            categories.Add(category);
            return category;
        }

        public IEnumerator GetEnumerator() => categories.GetEnumerator();
    }

    public class Category
    {
        public string Name { get; set; }
        public OlCategoryColor Color { get; set; }
        public OlCategoryShortcutKey ShortcutKey { get; set; }
    }

    public class MailItem
    {
        public string Subject { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string To { get; set; }
        public string Body { get; set; }
        public DateTime ReceivedTime { get; set; }
        public string Categories { get; set; }
        public MAPIFolder Parent { get; private set; }

        /// <summary>Tells the folder the item changed, as Outlook's ItemChange does.</summary>
        public void Save() => Parent?.Items.Changed(this);

        public object Move(MAPIFolder DestFldr)
        {
            Parent?.Items.Remove(this);
            Parent = DestFldr;
            DestFldr.Items.Add(this);
            return this;
        }

        /// <summary>Moves the item to Deleted Items; an item already there is removed for good.</summary>
        public void Delete()
        {
            if (Parent == null) throw new InvalidOperationException("The item is not in a folder.");
            var deletedItems = Parent.Session.GetDefaultFolder(OlDefaultFolders.olFolderDeletedItems);
            if (Parent == deletedItems)
            {
                Parent.Items.Remove(this);
                Parent = null;
            }
            else
            {
                Move(deletedItems);
            }
        }

        public void SaveAs(string Path, object Type)
        {
            // Only olMSGUnicode is accepted, and any other save type throws here, while Outlook
            // also saves as text, HTML and other formats.
            if (!(Type is OlSaveAsType.olMSGUnicode)) throw new NotSupportedException($"Save type {Type} is not supported.");
            if (Parent == null) throw new InvalidOperationException("The item has been moved or deleted.");
            var sender = new MsgKit.Sender(SenderEmailAddress ?? "", SenderName ?? "");
            // The .msg file holds only the sender, the subject, one To line, the plain body and
            // ReceivedTime as the sent time, unlike Outlook, which saves the full item.
            using (var email = new MsgKit.Email(sender, Subject ?? ""))
            {
                if (!string.IsNullOrEmpty(To)) email.Recipients.AddTo(To);
                email.BodyText = Body ?? "";
                email.SentOn = ReceivedTime;
                email.Save(Path);
            }
        }
    }

    public class MeetingItem
    {
        public string Subject { get; set; }
    }

    public class AppointmentItem
    {
        public string Subject { get; set; }
    }

    public class ContactItem
    {
        public string FullName { get; set; }
    }

    /// <summary>
    /// This class has no members, unlike Outlook's Attachment, which has FileName and SaveAsFile
    /// among others.
    /// </summary>
    public class Attachment
    {
    }
}

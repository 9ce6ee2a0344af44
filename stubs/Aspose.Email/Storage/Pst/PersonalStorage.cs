// Stand-in for the called part of Aspose.Email (namespace Aspose.Email.Storage.Pst).
// NOTE: this is a plain stand-in, NOT the Outlook PST format: no served package writes PST files.
// The "store" is one text file at the given path, written as an append-only journal so it grows
// as items are added and is flushed after each add; FromFile replays it. Every line is one record,
// with names and contents base64 (UTF-8) encoded:
//   PSTSTANDIN 1                                   first line (format and version)
//   N <name>                                       store display name (the last one wins)
//   F <id> <parent id> <container class> <name>    a folder; the root folder has id 0
//   I <folder id> <MIME message>                   an item: mail, or a MIME message whose
//                                                  body is text/calendar (appointment, task)
//                                                  or text/vcard (contact)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;
using MimeKit;

namespace Aspose.Email.Storage.Pst
{
    /// <summary>The file format version of a new store.</summary>
    public enum FileFormatVersion
    {
        /// <summary>ANSI (older) stores.</summary>
        Ansi,
        /// <summary>Unicode stores.</summary>
        Unicode
    }

    /// <summary>The standard folders CreatePredefinedFolder makes, each with its container class.</summary>
    public enum StandardIpmFolder
    {
        /// <summary>Calendar (IPF.Appointment).</summary>
        Appointment,
        /// <summary>Contacts (IPF.Contact).</summary>
        Contacts,
        /// <summary>Journal (IPF.Journal).</summary>
        Journal,
        /// <summary>Inbox (IPF.Note).</summary>
        Inbox,
        /// <summary>Outbox (IPF.Note).</summary>
        Outbox,
        /// <summary>Sent Items (IPF.Note).</summary>
        SentItems,
        /// <summary>Drafts (IPF.Note).</summary>
        Drafts
    }

    /// <summary>
    /// The message store: its display name.
    /// </summary>
    public class MessageStore
    {
        private readonly PersonalStorage storage;

        internal MessageStore(PersonalStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>The store's display name.</summary>
        public string DisplayName { get; internal set; }

        /// <summary>Renames the store.</summary>
        public void ChangeDisplayName(string displayName)
        {
            storage.Append("N " + PersonalStorage.Encode(displayName ?? ""));
            DisplayName = displayName;
        }
    }

    /// <summary>
    /// A store file: its folders and items.
    /// </summary>
    public class PersonalStorage : IDisposable
    {
        private const string Header = "PSTSTANDIN 1";
        private StreamWriter writer;
        private int nextFolderId = 1;

        private PersonalStorage()
        {
            Store = new MessageStore(this);
            RootFolder = new FolderInfo(this, 0, "", "IPF.Note", null);
        }

        /// <summary>The store (display name).</summary>
        public MessageStore Store { get; private set; }

        /// <summary>The root of the folder tree.</summary>
        public FolderInfo RootFolder { get; private set; }

        /// <summary>
        /// Creates a new, empty store file (overwriting one that exists).
        /// </summary>
        public static PersonalStorage Create(string fileName, FileFormatVersion version)
        {
            PersonalStorage pst = new PersonalStorage();
            pst.Open(fileName, FileMode.Create);
            pst.Append(Header);
            return pst;
        }

        /// <summary>
        /// Opens a store file with its folders and items; writable keeps it open for adding.
        /// A file that is not such a store throws.
        /// </summary>
        public static PersonalStorage FromFile(string fileName, bool writable)
        {
            PersonalStorage pst = new PersonalStorage();
            Dictionary<int, FolderInfo> folders = new Dictionary<int, FolderInfo> { { 0, pst.RootFolder } };
            using (StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                if (reader.ReadLine() != Header) throw new InvalidDataException("Not a store file: " + fileName);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split(' ');
                    switch (f[0])
                    {
                        case "N":
                            pst.Store.DisplayName = Decode(f[1]);
                            break;
                        case "F":
                            int id = int.Parse(f[1]);
                            FolderInfo parent = folders[int.Parse(f[2])];
                            FolderInfo folder = new FolderInfo(pst, id, Decode(f[4]), Decode(f[3]), parent);
                            parent.Children.Add(folder);
                            folders[id] = folder;
                            pst.nextFolderId = Math.Max(pst.nextFolderId, id + 1);
                            break;
                        case "I":
                            folders[int.Parse(f[1])].Items.Add(Convert.FromBase64String(f[2]));
                            break;
                        default:
                            throw new InvalidDataException("Bad record in " + fileName);
                    }
                }
            }
            if (writable) pst.Open(fileName, FileMode.Append);
            return pst;
        }

        /// <summary>
        /// Adds a standard folder under the root, or returns it when a folder of that name exists.
        /// </summary>
        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder defaultFolder)
        {
            FolderInfo existing = RootFolder.Children.FirstOrDefault(f => string.Equals(f.DisplayName, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null) return existing;
            string containerClass;
            switch (defaultFolder)
            {
                case StandardIpmFolder.Appointment: containerClass = "IPF.Appointment"; break;
                case StandardIpmFolder.Contacts: containerClass = "IPF.Contact"; break;
                case StandardIpmFolder.Journal: containerClass = "IPF.Journal"; break;
                default: containerClass = "IPF.Note"; break;
            }
            return RootFolder.AddSubFolder(name, containerClass);
        }

        /// <summary>Closes the file.</summary>
        public void Dispose()
        {
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }
        }

        private void Open(string fileName, FileMode mode)
        {
            writer = new StreamWriter(new FileStream(fileName, mode, FileAccess.Write, FileShare.ReadWrite), new UTF8Encoding(false));
            writer.NewLine = "\n";
        }

        internal FolderInfo NewFolder(FolderInfo parent, string name, string containerClass)
        {
            FolderInfo folder = new FolderInfo(this, nextFolderId++, name, containerClass, parent);
            Append("F " + folder.Id + " " + parent.Id + " " + Encode(containerClass) + " " + Encode(name));
            return folder;
        }

        /// <summary>Writes one record and flushes it to the file.</summary>
        internal void Append(string record)
        {
            if (writer == null) throw new InvalidOperationException("The store is closed or read-only.");
            writer.WriteLine(record);
            writer.Flush();
        }

        internal static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }
    }

    /// <summary>
    /// A folder of a store: its sub-folders and items.
    /// </summary>
    public class FolderInfo
    {
        private readonly PersonalStorage storage;
        private readonly FolderInfo parent;
        internal readonly int Id;
        internal readonly List<FolderInfo> Children = new List<FolderInfo>();
        internal readonly List<byte[]> Items = new List<byte[]>();

        internal FolderInfo(PersonalStorage storage, int id, string name, string containerClass, FolderInfo parent)
        {
            this.storage = storage;
            this.parent = parent;
            Id = id;
            DisplayName = name;
            ContainerClass = containerClass;
        }

        /// <summary>The folder's name.</summary>
        public string DisplayName { get; private set; }

        /// <summary>The folder's class, e.g. IPF.Note or IPF.Contact.</summary>
        public string ContainerClass { get; private set; }

        /// <summary>The number of items in the folder.</summary>
        public int ContentCount
        {
            get { return Items.Count; }
        }

        /// <summary>The direct sub-folders.</summary>
        public IEnumerable<FolderInfo> EnumerateFolders()
        {
            return Children.ToList();
        }

        /// <summary>The items as messages (use ToMapiMessageItem for appointments and contacts).</summary>
        public IEnumerable<MapiMessage> EnumerateMapiMessages()
        {
            foreach (byte[] item in Items.ToList())
            {
                using (MemoryStream stream = new MemoryStream(item))
                {
                    yield return new MapiMessage(MimeMessage.Load(stream));
                }
            }
        }

        /// <summary>Adds a mail folder (IPF.Note).</summary>
        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        /// <summary>Adds a sub-folder with the given container class.</summary>
        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A folder needs a name.", nameof(name));
            if (Children.Any(f => string.Equals(f.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException("A folder named " + name + " already exists.");
            }
            FolderInfo folder = storage.NewFolder(this, name, containerClass ?? "IPF.Note");
            Children.Add(folder);
            return folder;
        }

        /// <summary>
        /// Adds a message and returns its entry id (here: folder id and item index).
        /// </summary>
        public string AddMessage(MapiMessage message)
        {
            byte[] mime;
            using (MemoryStream stream = new MemoryStream())
            {
                message.Mime.WriteTo(stream);
                mime = stream.ToArray();
            }
            storage.Append("I " + Id + " " + Convert.ToBase64String(mime));
            Items.Add(mime);
            return Id + ":" + (Items.Count - 1);
        }

        /// <summary>
        /// Adds a message, contact, calendar item or task.
        /// </summary>
        public string AddMapiMessageItem(IMapiMessageItem item)
        {
            MapiMessage message = item as MapiMessage;
            if (message != null) return AddMessage(message);

            TextPart part;
            if (item is MapiContact) part = new TextPart("vcard") { Text = ((MapiContact)item).ToVCardText() };
            else if (item is MapiCalendar) part = new TextPart("calendar") { Text = ((MapiCalendar)item).ToICalendar() };
            else if (item is MapiTask) part = new TextPart("calendar") { Text = ((MapiTask)item).ToICalendar() };
            else throw new ArgumentException("Unknown item type " + item.GetType().Name, nameof(item));

            part.ContentType.Charset = "utf-8";
            MimeMessage mime = new MimeMessage { Subject = item.Subject, Body = part };
            return AddMessage(new MapiMessage(mime));
        }

        /// <summary>The folder's path from the root, e.g. \Inbox\Sub.</summary>
        public string RetrieveFullPath()
        {
            return parent == null ? "" : parent.RetrieveFullPath() + "\\" + DisplayName;
        }
    }
}

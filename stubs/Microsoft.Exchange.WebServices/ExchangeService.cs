// Stand-in for an Exchange server, behind the called part of the EWS Managed API
// (Microsoft.Exchange.WebServices.Data): ExchangeService talks to a mailbox store in a folder on
// this machine instead of a server. ExchangeService.Url is a file URI of the store root.
//
// Store layout:
//   <root>/<mailbox address>/            the mailbox's message root (WellKnownFolderName.MsgFolderRoot)
//   <root>/<mailbox>/<folder>/...        mail folders as sub-folders, nesting allowed
//   <folder>/.folderclass                the folder class (IPF.Note, IPF.Appointment, IPF.Contact, IPF.Task)
//   Inbox, Contacts, Calendar, Tasks     the well-known folders under the mailbox root
//   <folder>/*.eml | *.ics | *.vcf       one file per item: MIME mail, iCalendar (VEVENT, or VTODO
//                                        for a task), vCard; listed in ordinal file-name order
// Folder and item ids are the paths relative to the root, with '/' separators. The service's own
// mailbox is HttpHeaders["X-AnchorMailbox"]. A missing mailbox, folder or item throws a
// ServiceResponseException, as the server would answer with an error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// A connection to the stand-in Exchange store named by <see cref="Url"/>.
    /// </summary>
    public class ExchangeService
    {
        /// <summary>
        /// Creates a service with no store; set <see cref="Url"/> before use.
        /// </summary>
        public ExchangeService()
        {
            HttpHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Timeout = 100000;
        }

        /// <summary>
        /// The store root as a file URI (a server URL cannot be reached and fails on first use).
        /// </summary>
        public Uri Url { get; set; }

        /// <summary>
        /// Credentials sent with each request; the stand-in store accepts any.
        /// </summary>
        public ExchangeCredentials Credentials { get; set; }

        /// <summary>
        /// Extra request headers; "X-AnchorMailbox" names the service's own mailbox.
        /// </summary>
        public IDictionary<string, string> HttpHeaders { get; private set; }

        /// <summary>
        /// Request timeout in milliseconds.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Lists the direct sub-folders of a folder, in ordinal name order, paged by the view.
        /// </summary>
        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            string dir = Store.ResolveFolder(this, parentFolderId);
            List<string> all = Directory.GetDirectories(dir)
                .Where(d => !Path.GetFileName(d).StartsWith("."))
                .OrderBy(d => Path.GetFileName(d), StringComparer.Ordinal)
                .ToList();
            IEnumerable<Folder> page = all.Skip(view.Offset).Take(view.PageSize).Select(d => Folder.Load(this, d));
            return new FindFoldersResults(page.ToList(), all.Count);
        }

        /// <summary>
        /// Lists the direct sub-folders of a well-known folder of the service's own mailbox.
        /// </summary>
        public FindFoldersResults FindFolders(WellKnownFolderName parentFolderName, FolderView view)
        {
            return FindFolders(new FolderId(parentFolderName), view);
        }

        /// <summary>
        /// Lists at most view.PageSize items of a folder from view.Offset, with the folder's total.
        /// </summary>
        public FindItemsResults<Item> FindItems(FolderId parentFolderId, ItemView view)
        {
            string dir = Store.ResolveFolder(this, parentFolderId);
            List<string> all = Store.ItemFiles(dir);
            List<Item> page = all.Skip(view.Offset).Take(view.PageSize).Select(f => Item.Load(this, f, false)).ToList();
            int next = view.Offset + page.Count;
            bool more = next < all.Count;
            return new FindItemsResults<Item>(page, all.Count, more, more ? next : (int?)null);
        }
    }

    /// <summary>
    /// Identifies a folder: a well-known folder of a mailbox, or a folder of the store by its id.
    /// </summary>
    public class FolderId
    {
        /// <summary>
        /// A well-known folder of the service's own mailbox.
        /// </summary>
        public FolderId(WellKnownFolderName folderName)
        {
            FolderName = folderName;
        }

        /// <summary>
        /// A well-known folder of the given mailbox (an SMTP address).
        /// </summary>
        public FolderId(WellKnownFolderName folderName, string mailbox)
        {
            FolderName = folderName;
            Mailbox = string.IsNullOrEmpty(mailbox) ? null : new Mailbox(mailbox);
        }

        /// <summary>
        /// A folder of the store by its unique id.
        /// </summary>
        public FolderId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        /// <summary>
        /// The folder's unique id, or null for a well-known folder name.
        /// </summary>
        public string UniqueId { get; private set; }

        /// <summary>
        /// The well-known name, when the id is given by name.
        /// </summary>
        public WellKnownFolderName? FolderName { get; private set; }

        /// <summary>
        /// The mailbox a well-known name refers to, or null for the service's own.
        /// </summary>
        public Mailbox Mailbox { get; private set; }

        public override string ToString()
        {
            return UniqueId ?? (FolderName + (Mailbox != null ? " (" + Mailbox.Address + ")" : ""));
        }
    }

    /// <summary>
    /// A mail folder of the store.
    /// </summary>
    public class Folder
    {
        private ExchangeService service;

        /// <summary>
        /// A new folder, created on the service by <see cref="Save"/>.
        /// </summary>
        public Folder(ExchangeService service)
        {
            this.service = service;
        }

        /// <summary>
        /// The folder's name.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The folder class, such as "IPF.Note" or "IPF.Contact".
        /// </summary>
        public string FolderClass { get; set; }

        /// <summary>
        /// Number of items in the folder (not counting sub-folders).
        /// </summary>
        public int TotalCount { get; private set; }

        /// <summary>
        /// The folder's id; set once the folder exists in the store.
        /// </summary>
        public FolderId Id { get; private set; }

        /// <summary>
        /// Binds to an existing folder.
        /// </summary>
        public static Folder Bind(ExchangeService service, FolderId id)
        {
            return Load(service, Store.ResolveFolder(service, id));
        }

        /// <summary>
        /// Binds to a well-known folder of the service's own mailbox.
        /// </summary>
        public static Folder Bind(ExchangeService service, WellKnownFolderName name)
        {
            return Bind(service, new FolderId(name));
        }

        /// <summary>
        /// Creates the folder under the parent with its display name and class, and sets its id.
        /// </summary>
        public void Save(FolderId parentFolderId)
        {
            if (Id != null)
            {
                throw new ServiceResponseException("The folder has already been saved.");
            }
            if (string.IsNullOrWhiteSpace(DisplayName))
            {
                throw new ServiceResponseException("A folder must have a display name.");
            }
            string parent = Store.ResolveFolder(service, parentFolderId);
            string name = Store.SafeName(DisplayName);
            if (Directory.GetDirectories(parent).Any(d => string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new ServiceResponseException("A folder with the specified name already exists.");
            }
            string dir = Path.Combine(parent, name);
            Directory.CreateDirectory(dir);
            if (string.IsNullOrEmpty(FolderClass))
            {
                FolderClass = "IPF.Note";
            }
            File.WriteAllText(Path.Combine(dir, Store.FolderClassFile), FolderClass + "\n");
            Id = new FolderId(Store.RelativeId(service, dir));
            TotalCount = 0;
        }

        /// <summary>
        /// Reads a folder of the store from its directory.
        /// </summary>
        internal static Folder Load(ExchangeService service, string dir)
        {
            string classFile = Path.Combine(dir, Store.FolderClassFile);
            string id = Store.RelativeId(service, dir);
            return new Folder(service)
            {
                // The message root is named after the mailbox on disk; Exchange names it so.
                DisplayName = id.Contains("/") ? Path.GetFileName(dir) : "Top of Information Store",
                FolderClass = File.Exists(classFile) ? File.ReadAllText(classFile).Trim() : "IPF.Note",
                TotalCount = Store.ItemFiles(dir).Count,
                Id = new FolderId(id)
            };
        }
    }

    /// <summary>
    /// Paging of a folder search.
    /// </summary>
    public class FolderView
    {
        /// <summary>
        /// A view returning at most pageSize folders.
        /// </summary>
        public FolderView(int pageSize)
        {
            PageSize = pageSize;
        }

        /// <summary>
        /// Most folders returned per call.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Index of the first folder returned.
        /// </summary>
        public int Offset { get; set; }
    }

    /// <summary>
    /// Paging of an item search.
    /// </summary>
    public class ItemView
    {
        /// <summary>
        /// A view returning at most pageSize items from offset 0.
        /// </summary>
        public ItemView(int pageSize)
        {
            PageSize = pageSize;
        }

        /// <summary>
        /// Most items returned per call.
        /// </summary>
        public int PageSize { get; set; }

        /// <summary>
        /// Index of the first item returned.
        /// </summary>
        public int Offset { get; set; }
    }

    /// <summary>
    /// The folders one FindFolders call returned.
    /// </summary>
    public class FindFoldersResults : IEnumerable<Folder>
    {
        internal FindFoldersResults(IList<Folder> folders, int totalCount)
        {
            Folders = new Collection<Folder>(folders);
            TotalCount = totalCount;
        }

        /// <summary>
        /// The folders of this page.
        /// </summary>
        public Collection<Folder> Folders { get; private set; }

        /// <summary>
        /// Number of sub-folders in all pages.
        /// </summary>
        public int TotalCount { get; private set; }

        public IEnumerator<Folder> GetEnumerator()
        {
            return Folders.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// One page of items of a folder.
    /// </summary>
    public class FindItemsResults<TItem> : IEnumerable<TItem> where TItem : Item
    {
        internal FindItemsResults(IList<TItem> items, int totalCount, bool moreAvailable, int? nextPageOffset)
        {
            Items = new Collection<TItem>(items);
            TotalCount = totalCount;
            MoreAvailable = moreAvailable;
            NextPageOffset = nextPageOffset;
        }

        /// <summary>
        /// The items of this page.
        /// </summary>
        public Collection<TItem> Items { get; private set; }

        /// <summary>
        /// Number of items in the folder.
        /// </summary>
        public int TotalCount { get; private set; }

        /// <summary>
        /// True when items follow this page.
        /// </summary>
        public bool MoreAvailable { get; private set; }

        /// <summary>
        /// Offset of the next page; null when this page is the last.
        /// </summary>
        public int? NextPageOffset { get; private set; }

        public IEnumerator<TItem> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// An error answer of the store, as the server would send it.
    /// </summary>
    public class ServiceResponseException : Exception
    {
        /// <summary>
        /// An error with the server's message.
        /// </summary>
        public ServiceResponseException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Paths of the store: resolving ids to directories and files, and back.
    /// </summary>
    internal static class Store
    {
        internal const string FolderClassFile = ".folderclass";

        private static readonly string[] ItemExtensions = { ".eml", ".ics", ".vcf" };

        /// <summary>
        /// The store root of the service, from its file URL.
        /// </summary>
        internal static string Root(ExchangeService service)
        {
            if (service == null || service.Url == null)
            {
                throw new ServiceResponseException("The Url property on the ExchangeService object must be set.");
            }
            if (!service.Url.IsFile)
            {
                throw new ServiceResponseException("The request failed. Unable to connect to the remote server " + service.Url.Host + ".");
            }
            string root = Path.GetFullPath(service.Url.LocalPath);
            if (!Directory.Exists(root))
            {
                throw new ServiceResponseException("The request failed. The store " + root + " does not exist.");
            }
            return root;
        }

        /// <summary>
        /// The directory of a folder id; throws when it does not exist.
        /// </summary>
        internal static string ResolveFolder(ExchangeService service, FolderId id)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }
            string root = Root(service);
            if (id.UniqueId != null)
            {
                string dir = FromId(root, id.UniqueId);
                if (dir == null || !Directory.Exists(dir))
                {
                    throw new ServiceResponseException("The specified folder could not be found in the store.");
                }
                return dir;
            }

            string mailbox = id.Mailbox != null ? id.Mailbox.Address : null;
            if (string.IsNullOrEmpty(mailbox))
            {
                service.HttpHeaders.TryGetValue("X-AnchorMailbox", out mailbox);
            }
            if (string.IsNullOrEmpty(mailbox))
            {
                throw new ServiceResponseException("No mailbox is named: set X-AnchorMailbox or name one in the FolderId.");
            }
            string mailboxDir = Child(root, mailbox);
            if (mailboxDir == null)
            {
                throw new ServiceResponseException("The SMTP address has no mailbox associated with it.");
            }
            if (id.FolderName == WellKnownFolderName.MsgFolderRoot)
            {
                return mailboxDir;
            }
            string folder = Child(mailboxDir, id.FolderName.ToString());
            if (folder == null)
            {
                throw new ServiceResponseException("The specified folder could not be found in the store.");
            }
            return folder;
        }

        /// <summary>
        /// The file of an item id, or null when the id is outside the store.
        /// </summary>
        internal static string FromId(string root, string uniqueId)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                return null;
            }
            string full = Path.GetFullPath(Path.Combine(root, uniqueId.Replace('/', Path.DirectorySeparatorChar)));
            string prefix = root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full.StartsWith(prefix, StringComparison.Ordinal) ? full : null;
        }

        /// <summary>
        /// The id of a directory or file of the store: its path relative to the root.
        /// </summary>
        internal static string RelativeId(ExchangeService service, string path)
        {
            string root = Root(service).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).Substring(root.Length).Replace(Path.DirectorySeparatorChar, '/');
        }

        /// <summary>
        /// A sub-directory by name, matched without regard to case, or null.
        /// </summary>
        internal static string Child(string dir, string name)
        {
            string exact = Path.Combine(dir, name);
            if (Directory.Exists(exact))
            {
                return exact;
            }
            return Directory.GetDirectories(dir)
                .FirstOrDefault(d => string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The item files of a folder in ordinal name order.
        /// </summary>
        internal static List<string> ItemFiles(string dir)
        {
            return Directory.GetFiles(dir)
                .Where(f => !Path.GetFileName(f).StartsWith(".")
                    && ItemExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal)
                .ToList();
        }

        /// <summary>
        /// A name usable as a file or directory name.
        /// </summary>
        internal static string SafeName(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|' }))
            {
                name = name.Replace(c, '_');
            }
            name = name.Trim();
            // A leading dot would hide the folder from listings.
            return name.StartsWith(".") ? "_" + name.Substring(1) : name;
        }
    }
}

// Stand-in for the called part of Aspose.Email (Aspose.Email.Clients.Imap): the folder list
// returned by ImapClient.ListFolders.
using System.Collections;
using System.Collections.Generic;

namespace Aspose.Email.Clients.Imap
{
    /// <summary>
    /// A read-only list of IMAP folders.
    /// </summary>
    public class ImapFolderInfoCollection : IEnumerable<ImapFolderInfo>
    {
        private readonly List<ImapFolderInfo> items;

        internal ImapFolderInfoCollection(IEnumerable<ImapFolderInfo> folders)
        {
            items = new List<ImapFolderInfo>(folders);
        }

        /// <summary>
        /// Number of folders.
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Enumerates the folders in server order.
        /// </summary>
        public IEnumerator<ImapFolderInfo> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

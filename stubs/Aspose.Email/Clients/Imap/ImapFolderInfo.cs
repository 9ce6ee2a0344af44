// Stand-in for the called part of Aspose.Email (Aspose.Email.Clients.Imap): a folder of the
// IMAP server as returned by ImapClient.
namespace Aspose.Email.Clients.Imap
{
    /// <summary>
    /// One folder of the IMAP server.
    /// </summary>
    public class ImapFolderInfo
    {
        internal ImapFolderInfo(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The folder's full name on the server, levels joined with the server's delimiter.
        /// </summary>
        public string Name { get; }
    }
}

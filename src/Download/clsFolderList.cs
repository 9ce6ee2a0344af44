using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;

namespace ZenvoTec.Download
{
    /// <summary>
    /// One folder of a source mailbox as the caller lists it: its tree node, its EWS folder, its
    /// path and its type.
    /// </summary>
    public class clsFolderList
    {
        /// <summary>
        /// Node of the caller's folder tree; its FullPath decides whether the folder is exported.
        /// </summary>
        public TreeNode TreeNode { get; set; }
        public Folder _ews_folderInfo { get; set; }
        public string _ews_folderPath { get; set; }
        /// <summary>
        /// Folder type, such as "IPF.Note", "IPF.Contact" or "IPF.Appointment".
        /// </summary>
        public string type { get; set; }
    }
}

using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace ZenvoTec.Download
{
    /// <summary>
    /// One source mailbox: its service, its folders and the mailbox name used for the cache path
    /// and the output file names.
    /// </summary>
    public class sourceFileList
    {
        public ExchangeService exservices { get; set; }
        public List<clsFolderList> FolderList { get; set; }
        public string selected_mailbox { get; set; }
    }
}

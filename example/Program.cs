using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;
using ZenvoTec.Download;

namespace ZenvoTec.Example
{
    /// <summary>
    /// Plays the part of the main window that the dialogs are made for: it lists the folders of a
    /// stand-in Exchange mailbox, fills a tree of checked folders and opens DownloadMailboxFolder.
    /// Usage: Example STORE MAILBOX [--imap] [--exchange TARGET_MAILBOX]
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Example STORE MAILBOX [--imap] [--exchange TARGET_MAILBOX]");
                return;
            }

            Application.EnableVisualStyles();
            string store = args[0];
            string mailbox = args[1];
            int exchange = Array.IndexOf(args, "--exchange");

            TreeView tree = new TreeView { CheckBoxes = true };
            sourceFileList source = ListFolders(Connect(store, mailbox), mailbox, tree);

            ZenvoTec.Download.DownloadMailboxFolder form = new ZenvoTec.Download.DownloadMailboxFolder();
            // The trial mode: nothing sets "Full".
            form.SoftwareAs = "Demo";
            form.exservices = source.exservices;
            form.treeView = tree;
            form.sourceFileListData = new List<sourceFileList> { source };

            if (args.Contains("--imap"))
            {
                IMAPLogin login = new IMAPLogin();
                login.ShowDialog();

                if (!login.connecting_thread)
                {
                    return;
                }

                form.destination_connecting_thread = true;
                form.destination_imap_client = login.imap_client;
                form.destination_defaultusername = login.email_address;
                form.destination_MailBoxList = login.MailBoxList;
            }
            else if (exchange >= 0 && exchange + 1 < args.Length)
            {
                string target = args[exchange + 1];
                form.destination_connecting_thread = true;
                form.destination_exservices = Connect(store, target);
                form.destination_defaultusername = target;
                form.destination_MailBoxList = Directory.GetDirectories(store).Select(Path.GetFileName).ToList();
            }

            Application.Run(form);
        }

        /// <summary>
        /// Opens the service of one mailbox of the stand-in store.
        /// </summary>
        public static ExchangeService Connect(string store, string mailbox)
        {
            ExchangeService service = new ExchangeService();
            service.Url = new Uri(Path.GetFullPath(store));
            service.HttpHeaders.Add("X-AnchorMailbox", mailbox);
            return service;
        }

        /// <summary>
        /// Lists the mailbox's folders into the tree, each checked under a root node named after
        /// the mailbox, and returns them as one source entry.
        /// </summary>
        public static sourceFileList ListFolders(ExchangeService service, string mailbox, TreeView tree)
        {
            TreeNode root = tree.Nodes.Add(mailbox);
            root.Checked = true;
            List<clsFolderList> folders = new List<clsFolderList>();
            AddFolders(service, new FolderId(WellKnownFolderName.MsgFolderRoot, mailbox), root, "", folders);
            return new sourceFileList { exservices = service, FolderList = folders, selected_mailbox = mailbox };
        }

        private static void AddFolders(ExchangeService service, FolderId parent, TreeNode parentNode, string parentPath, List<clsFolderList> folders)
        {
            foreach (Folder folder in service.FindFolders(parent, new FolderView(int.MaxValue)))
            {
                TreeNode node = parentNode.Nodes.Add(folder.DisplayName);
                node.Checked = true;
                string path = parentPath + @"\" + folder.DisplayName;
                folders.Add(new clsFolderList { TreeNode = node, _ews_folderInfo = folder, _ews_folderPath = path.TrimStart('\\'), type = folder.FolderClass });
                AddFolders(service, folder.Id, node, path, folders);
            }
        }
    }
}

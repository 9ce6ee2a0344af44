// Stand-in for the called part of Aspose.Email (Aspose.Email.Clients.Imap): an IMAP client that
// hands on to MailKit. It connects and signs in on the first call that needs the server and stays
// connected for later calls; calls from different threads are run one at a time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;

namespace Aspose.Email.Clients.Imap
{
    /// <summary>
    /// A connection to one IMAP account.
    /// </summary>
    public class ImapClient : IDisposable
    {
        private readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
        private readonly object sync = new object();

        /// <summary>
        /// Server host name or address.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Server port; 0 lets the security option pick the usual port.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Account name used to sign in.
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Account password.
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// How the connection is secured; read when the client connects.
        /// </summary>
        public SecurityOptions SecurityOptions { get; set; }

        /// <summary>
        /// The folder last opened by SelectFolder, or null.
        /// </summary>
        public ImapFolderInfo CurrentFolder { get; private set; }

        /// <summary>
        /// The server's one-character hierarchy delimiter of its personal namespace.
        /// </summary>
        public string Delimiter
        {
            get { return Run(() => PersonalNamespace().DirectorySeparator.ToString()); }
        }

        /// <summary>
        /// Lists every folder of the account's personal namespaces (subscribed or not), INBOX
        /// first.
        /// </summary>
        public ImapFolderInfoCollection ListFolders()
        {
            return Run(() =>
            {
                List<string> names = new List<string> { client.Inbox.FullName };
                foreach (FolderNamespace space in client.PersonalNamespaces)
                {
                    names.AddRange(client.GetFolders(space, false).Where(f => f.Exists).Select(f => f.FullName));
                }
                return new ImapFolderInfoCollection(names.Distinct().Select(n => new ImapFolderInfo(n)));
            });
        }

        /// <summary>
        /// True when a folder of that full name exists.
        /// </summary>
        public bool ExistFolder(string folderName)
        {
            return Run(() =>
            {
                try
                {
                    return client.GetFolder(folderName).Exists;
                }
                catch (FolderNotFoundException)
                {
                    return false;
                }
            });
        }

        /// <summary>
        /// Creates the folder of that full name; its parent must exist.
        /// </summary>
        public void CreateFolder(string folderName)
        {
            Run(() =>
            {
                int cut = folderName.LastIndexOf(PersonalNamespace().DirectorySeparator);
                IMailFolder parent = cut < 0
                    ? TopLevel()
                    : client.GetFolder(folderName.Substring(0, cut));
                parent.Create(folderName.Substring(cut + 1), true);
                return true;
            });
        }

        /// <summary>
        /// Returns the folder of that full name as the server spells it.
        /// </summary>
        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            return Run(() => new ImapFolderInfo(client.GetFolder(folderName).FullName));
        }

        /// <summary>
        /// Opens the folder read-write and makes it CurrentFolder.
        /// </summary>
        public void SelectFolder(string folderName)
        {
            Run(() =>
            {
                IMailFolder folder = client.GetFolder(folderName);
                folder.Open(FolderAccess.ReadWrite);
                CurrentFolder = new ImapFolderInfo(folder.FullName);
                return true;
            });
        }

        /// <summary>
        /// Adds the folder to the account's subscriptions.
        /// </summary>
        public void SubscribeFolder(string folderName)
        {
            Run(() =>
            {
                client.GetFolder(folderName).Subscribe();
                return true;
            });
        }

        /// <summary>
        /// Appends the MIME message stored in the file fileName to the folder; returns its new
        /// UID, or an empty string when the server does not report one.
        /// </summary>
        public string AppendMessage(string folderName, string fileName)
        {
            return Run(() =>
            {
                MimeMessage message = MimeMessage.Load(fileName);
                UniqueId? uid = client.GetFolder(folderName).Append(new AppendRequest(message, MessageFlags.None));
                return uid.HasValue ? uid.Value.ToString() : "";
            });
        }

        /// <summary>
        /// Signs out and closes the connection.
        /// </summary>
        public void Dispose()
        {
            lock (sync)
            {
                if (client.IsConnected)
                {
                    try
                    {
                        client.Disconnect(true);
                    }
                    catch (Exception)
                    { }
                }
                client.Dispose();
            }
        }

        /// <summary>
        /// Runs one server call under the lock after connecting and signing in if needed. A
        /// refusal of a command becomes an exception whose message starts with the server's
        /// status and text, e.g. "NO Client tried to access nonexistent namespace. ...".
        /// </summary>
        private T Run<T>(Func<T> call)
        {
            lock (sync)
            {
                if (!client.IsConnected)
                {
                    client.Connect(Host, Port, SocketOptions());
                }
                if (!client.IsAuthenticated)
                {
                    client.Authenticate(Username, Password);
                }
                try
                {
                    return call();
                }
                catch (MailKit.Net.Imap.ImapCommandException ex)
                {
                    throw new InvalidOperationException(ex.Response.ToString().ToUpperInvariant() + " " + ex.ResponseText, ex);
                }
            }
        }

        private FolderNamespace PersonalNamespace()
        {
            return client.PersonalNamespaces.Count > 0
                ? client.PersonalNamespaces[0]
                : new FolderNamespace(client.Inbox.DirectorySeparator, "");
        }

        /// <summary>
        /// The folder above all folders, parent of top-level names. MailKit keeps none when the
        /// personal namespace has a prefix such as "INBOX/"; one is then built so that the server
        /// itself answers a top-level CREATE (it refuses names outside its namespaces).
        /// </summary>
        private IMailFolder TopLevel()
        {
            char delimiter = PersonalNamespace().DirectorySeparator;
            try
            {
                return client.GetFolder(new FolderNamespace(delimiter, ""));
            }
            catch (FolderNotFoundException)
            {
                const BindingFlags hidden = BindingFlags.NonPublic | BindingFlags.Instance;
                object engine = typeof(MailKit.Net.Imap.ImapClient).GetField("engine", hidden).GetValue(client);
                ImapFolderConstructorArgs args = (ImapFolderConstructorArgs)Activator.CreateInstance(
                    typeof(ImapFolderConstructorArgs), hidden, null,
                    new object[] { engine, "", FolderAttributes.NoSelect, delimiter }, null);
                return new ImapFolder(args);
            }
        }

        private SecureSocketOptions SocketOptions()
        {
            switch (SecurityOptions)
            {
                case SecurityOptions.None:
                    return SecureSocketOptions.None;
                case SecurityOptions.SSLExplicit:
                    return SecureSocketOptions.StartTls;
                case SecurityOptions.SSLImplicit:
                    return SecureSocketOptions.SslOnConnect;
                default:
                    return SecureSocketOptions.Auto;
            }
        }
    }
}

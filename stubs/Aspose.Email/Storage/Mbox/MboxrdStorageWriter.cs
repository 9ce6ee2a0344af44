// Stand-in for the called part of Aspose.Email (namespace Aspose.Email.Storage.Mbox): an mboxrd
// writer over MimeKit serialisation, and the MboxStorageWriter type the callers declare.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    /// <summary>
    /// A writer of an mbox file (only used as a declared type by the callers).
    /// </summary>
    public class MboxStorageWriter : IDisposable
    {
        /// <summary>Closes the file.</summary>
        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// Writes messages to an mboxrd file: a "From " separator line before each message, and
    /// every line matching ^&gt;*From  quoted with one more "&gt;".
    /// </summary>
    public class MboxrdStorageWriter : MboxStorageWriter
    {
        private static readonly Regex FromLine = new Regex("^>*From ", RegexOptions.Multiline);
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        private FileStream stream;

        /// <summary>
        /// Creates (or empties) the mbox file at filePath. leaveOpen concerns caller-owned streams
        /// only; the file this writer opens is closed by Dispose.
        /// </summary>
        public MboxrdStorageWriter(string filePath, bool leaveOpen)
        {
            stream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.Read);
        }

        /// <summary>
        /// Appends one message and returns its Message-Id ("" when it has none).
        /// </summary>
        public string WriteMessage(MailMessage message)
        {
            if (stream == null) throw new ObjectDisposedException(nameof(MboxrdStorageWriter));
            MimeMessage mime = message.Mime;

            byte[] body = MailMessage.UnixBytes(mime);

            // Latin-1 maps bytes to chars one to one, so the quoting keeps 8-bit content intact.
            string text = FromLine.Replace(Latin1.GetString(body), ">$0");
            if (!text.EndsWith("\n")) text += "\n";

            MailboxAddress from = mime.From.Mailboxes.FirstOrDefault() ?? mime.Sender;
            DateTime date = mime.Headers.Contains(HeaderId.Date) ? mime.Date.UtcDateTime : DateTime.UtcNow;
            string separator = "From " + (from != null && !string.IsNullOrEmpty(from.Address) ? from.Address : "MAILER-DAEMON") + " "
                + date.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture) + "\n";

            byte[] bytes = Latin1.GetBytes(separator + text + "\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
            return mime.MessageId ?? "";
        }

        /// <summary>Closes the file; a second call does nothing.</summary>
        public override void Dispose()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }
    }
}

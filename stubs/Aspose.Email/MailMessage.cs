// Stand-in for the called part of Aspose.Email (namespace Aspose.Email): MailMessage over a
// MimeKit MimeMessage, AlternateView, MailMessageSaveType and SaveOptions.
using System;
using System.IO;
using MimeKit;

namespace Aspose.Email
{
    /// <summary>
    /// A mail message held as a MimeKit message.
    /// </summary>
    public class MailMessage
    {
        /// <summary>The MIME message behind this mail.</summary>
        internal MimeMessage Mime { get; private set; }

        /// <summary>
        /// Creates an empty message.
        /// </summary>
        public MailMessage()
        {
            Mime = new MimeMessage();
        }

        internal MailMessage(MimeMessage mime)
        {
            Mime = mime;
        }

        /// <summary>
        /// The message's bytes with LF line ends, as mbox and emlx files keep them.
        /// </summary>
        internal static byte[] UnixBytes(MimeMessage mime)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                FormatOptions format = FormatOptions.Default.Clone();
                format.NewLineFormat = NewLineFormat.Unix;
                mime.WriteTo(format, stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The Subject header.
        /// </summary>
        public string Subject
        {
            get { return Mime.Subject; }
            set { Mime.Subject = value; }
        }

        /// <summary>
        /// Loads a MIME (.eml) file.
        /// </summary>
        public static MailMessage Load(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            {
                return new MailMessage(MimeMessage.Load(stream));
            }
        }

        /// <summary>
        /// Adds an alternative body. The first view becomes the body, later ones join it in a
        /// multipart/alternative. A calendar view gives an empty subject its SUMMARY.
        /// </summary>
        public void AddAlternateView(AlternateView view)
        {
            if (view == null) throw new ArgumentNullException(nameof(view));

            if (Mime.Body == null)
            {
                Mime.Body = view.Part;
            }
            else
            {
                Multipart alternative = Mime.Body as Multipart;
                if (alternative == null || alternative.ContentType.MediaSubtype != "alternative")
                {
                    alternative = new Multipart("alternative") { Mime.Body };
                    Mime.Body = alternative;
                }
                alternative.Add(view.Part);
            }

            if (string.IsNullOrEmpty(Mime.Subject) && !string.IsNullOrEmpty(view.Subject))
            {
                Mime.Subject = view.Subject;
            }
        }
    }

    /// <summary>
    /// An alternative body of a message, such as a text/calendar request.
    /// </summary>
    public class AlternateView
    {
        internal TextPart Part { get; private set; }
        internal string Subject { get; private set; }

        internal AlternateView(TextPart part, string subject)
        {
            Part = part;
            Subject = subject;
        }

        /// <summary>
        /// A view of the text content, of the given text media type (such as text/vcard) and
        /// character set.
        /// </summary>
        public static AlternateView CreateAlternateViewFromString(string content, System.Text.Encoding contentEncoding, string mediaType)
        {
            TextPart part = new TextPart(MimeKit.ContentType.Parse(mediaType).MediaSubtype);
            part.SetText(contentEncoding, content);
            return new AlternateView(part, null);
        }

        /// <summary>The media type with its parameters, e.g. text/calendar; method=REQUEST.</summary>
        public string ContentType
        {
            get { return Part.ContentType.ToString().Substring("Content-Type: ".Length); }
        }
    }

    /// <summary>
    /// The MIME file flavours SaveOptions.CreateSaveOptions accepts.
    /// </summary>
    public sealed class MailMessageSaveType
    {
        internal string Name { get; private set; }

        private MailMessageSaveType(string name)
        {
            Name = name;
        }

        /// <summary>RFC 822 MIME (.eml).</summary>
        public static MailMessageSaveType EmlFormat { get; } = new MailMessageSaveType("eml");

        /// <summary>Apple Mail's .emlx: byte count line, MIME, property list.</summary>
        public static MailMessageSaveType EmlxFormat { get; } = new MailMessageSaveType("emlx");
    }

    /// <summary>
    /// Chooses the file format MapiMessage.Save writes.
    /// </summary>
    public class SaveOptions
    {
        internal string Format { get; private set; }

        private SaveOptions(string format)
        {
            Format = format;
        }

        /// <summary>MIME (.eml).</summary>
        public static SaveOptions DefaultEml { get; } = new SaveOptions("eml");

        /// <summary>Outlook message (.msg, compound file).</summary>
        public static SaveOptions DefaultMsg { get; } = new SaveOptions("msg");

        /// <summary>An HTML page with the headers and the body.</summary>
        public static SaveOptions DefaultHtml { get; } = new SaveOptions("html");

        /// <summary>
        /// Options for one of the MIME flavours.
        /// </summary>
        public static SaveOptions CreateSaveOptions(MailMessageSaveType type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            return new SaveOptions(type.Name);
        }
    }
}

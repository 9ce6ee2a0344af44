// Stand-in for the called part of the EWS Managed API (Microsoft.Exchange.WebServices.Data): the
// items of the stand-in Exchange store (see ExchangeService.cs). Each item is one file: mail as
// MIME (.eml), appointments as iCalendar 2.0 VEVENT and tasks as VTODO (.ics), contacts as
// vCard 3.0 (.vcf). Bind reads the file; Save writes a new one into the folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using MimeKit.Utils;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// The id of an item of the store.
    /// </summary>
    public class ItemId
    {
        /// <summary>
        /// The item with this unique id.
        /// </summary>
        public ItemId(string uniqueId)
        {
            UniqueId = uniqueId;
        }

        /// <summary>
        /// The unique id: the item file's path relative to the store root.
        /// </summary>
        public string UniqueId { get; private set; }

        public override string ToString()
        {
            return UniqueId;
        }
    }

    /// <summary>
    /// An item of a folder: the base of mail, appointments, contacts and tasks.
    /// </summary>
    public abstract class Item
    {
        private readonly Dictionary<int, object> extendedProperties = new Dictionary<int, object>();

        /// <summary>
        /// A new item on the service, written by <see cref="Save"/>.
        /// </summary>
        protected Item(ExchangeService service)
        {
            Service = service;
            Attachments = new AttachmentCollection();
        }

        /// <summary>
        /// The service the item belongs to.
        /// </summary>
        public ExchangeService Service { get; private set; }

        /// <summary>
        /// The item's id; set once the item exists in the store.
        /// </summary>
        public ItemId Id { get; private set; }

        /// <summary>
        /// The item class, such as "IPM.Note" or "IPM.Contact".
        /// </summary>
        public string ItemClass { get; set; }

        /// <summary>
        /// The subject (a contact's full name).
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        /// The body.
        /// </summary>
        public MessageBody Body { get; set; }

        /// <summary>
        /// The item's MIME content; loaded by Bind when the property set names it.
        /// </summary>
        public MimeContent MimeContent { get; set; }

        /// <summary>
        /// The attached files.
        /// </summary>
        public AttachmentCollection Attachments { get; private set; }

        /// <summary>
        /// Sets an extended MAPI property; the value must fit the definition's type.
        /// </summary>
        public void SetExtendedProperty(ExtendedPropertyDefinition extendedPropertyDefinition, object value)
        {
            if (extendedPropertyDefinition.MapiType == MapiPropertyType.SystemTime)
            {
                value = value is DateTimeOffset ? ((DateTimeOffset)value).UtcDateTime : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            }
            else
            {
                value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            extendedProperties[extendedPropertyDefinition.Tag] = value;
        }

        /// <summary>
        /// The value of an extended property set on this item, or null.
        /// </summary>
        internal object GetExtendedProperty(int tag)
        {
            object value;
            return extendedProperties.TryGetValue(tag, out value) ? value : null;
        }

        /// <summary>
        /// Writes the item as a new file into the folder and sets its id.
        /// </summary>
        public void Save(FolderId parentFolderId)
        {
            if (Id != null)
            {
                throw new ServiceResponseException("The item has already been saved.");
            }
            string dir = Store.ResolveFolder(Service, parentFolderId);
            byte[] content = Serialize();
            string path = null;
            for (int n = Store.ItemFiles(dir).Count + 1; path == null; n++)
            {
                string candidate = Path.Combine(dir, n.ToString("D6") + FileExtension);
                if (!File.Exists(candidate))
                {
                    try
                    {
                        using (FileStream fs = new FileStream(candidate, FileMode.CreateNew, FileAccess.Write))
                        {
                            fs.Write(content, 0, content.Length);
                        }
                        path = candidate;
                    }
                    catch (IOException)
                    {
                        if (!File.Exists(candidate))
                        {
                            throw;
                        }
                    }
                }
            }
            Saved(path);
            Id = new ItemId(Store.RelativeId(Service, path));
        }

        /// <summary>
        /// Extension of the item's file.
        /// </summary>
        internal abstract string FileExtension { get; }

        /// <summary>
        /// The item's file content.
        /// </summary>
        internal abstract byte[] Serialize();

        /// <summary>
        /// Called after the file is written.
        /// </summary>
        internal virtual void Saved(string path)
        {
        }

        /// <summary>
        /// Binds to an item of the store, whatever its type.
        /// </summary>
        public static Item Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            return Bind<Item>(service, id, propertySet);
        }

        /// <summary>
        /// Binds to an item of the store as type T; throws when it is missing or of another type.
        /// </summary>
        internal static T Bind<T>(ExchangeService service, ItemId id, PropertySet propertySet) where T : Item
        {
            string path = id == null ? null : Store.FromId(Store.Root(service), id.UniqueId);
            if (path == null || !File.Exists(path) || !Store.ItemFiles(Path.GetDirectoryName(path)).Contains(path))
            {
                throw new ServiceResponseException("The specified object was not found in the store.");
            }
            Item item = Load(service, path, propertySet != null && propertySet.Contains(ItemSchema.MimeContent));
            T typed = item as T;
            if (typed == null)
            {
                throw new ServiceResponseException("The item type returned by the service (" + item.GetType().Name
                    + ") isn't compatible with the requested item type (" + typeof(T).Name + ").");
            }
            return typed;
        }

        /// <summary>
        /// Reads an item file: its class and subject, and its MIME content when asked.
        /// </summary>
        internal static Item Load(ExchangeService service, string path, bool withMimeContent)
        {
            Item item;
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".eml")
            {
                item = new EmailMessage(service) { ItemClass = "IPM.Note" };
                try
                {
                    using (FileStream fs = File.OpenRead(path))
                    {
                        item.Subject = HeaderList.Load(fs)[HeaderId.Subject];
                    }
                }
                catch (FormatException)
                {
                }
            }
            else
            {
                List<string> lines = TextCard.Unfold(File.ReadAllText(path));
                if (ext == ".vcf")
                {
                    item = new Contact(service) { ItemClass = "IPM.Contact" };
                    item.Subject = TextCard.Value(lines, "FN");
                    ((Contact)item).DisplayName = item.Subject;
                }
                else if (lines.Any(l => l.Trim().Equals("BEGIN:VTODO", StringComparison.OrdinalIgnoreCase)))
                {
                    item = new Task(service) { ItemClass = "IPM.Task" };
                    item.Subject = TextCard.Value(lines, "SUMMARY");
                }
                else
                {
                    item = new Appointment(service) { ItemClass = "IPM.Appointment" };
                    item.Subject = TextCard.Value(lines, "SUMMARY");
                }
            }
            item.Id = new ItemId(Store.RelativeId(service, path));
            if (withMimeContent)
            {
                item.MimeContent = new MimeContent("UTF-8", item is Task ? Task.Mime(item.Subject, File.ReadAllText(path)) : File.ReadAllBytes(path));
            }
            return item;
        }
    }

    /// <summary>
    /// A mail message, kept as its MIME.
    /// </summary>
    public class EmailMessage : Item
    {
        private const int PidTagMessageDeliveryTime = 0x0E06;

        /// <summary>
        /// A new message on the service.
        /// </summary>
        public EmailMessage(ExchangeService service) : base(service)
        {
            ItemClass = "IPM.Note";
        }

        /// <summary>
        /// Binds to a message of the store.
        /// </summary>
        public static new EmailMessage Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            return Bind<EmailMessage>(service, id, propertySet);
        }

        internal override string FileExtension
        {
            get { return ".eml"; }
        }

        /// <summary>
        /// The MIME as given (or built from subject, body and attachments when none is given),
        /// with the delivery time, when set, recorded in a Received trace header on top.
        /// </summary>
        internal override byte[] Serialize()
        {
            byte[] mime;
            if (MimeContent != null && MimeContent.Content != null && MimeContent.Content.Length > 0)
            {
                mime = MimeContent.Content;
            }
            else
            {
                MimeMessage message = new MimeMessage();
                message.Subject = Subject ?? "";
                BodyBuilder builder = new BodyBuilder();
                if (Body != null && Body.BodyType == BodyType.HTML)
                {
                    builder.HtmlBody = Body.Text;
                }
                else
                {
                    builder.TextBody = Body != null ? Body.Text : "";
                }
                foreach (FileAttachment a in Attachments)
                {
                    builder.Attachments.Add(a.Name, a.Content);
                }
                message.Body = builder.ToMessageBody();
                using (MemoryStream ms = new MemoryStream())
                {
                    message.WriteTo(ms);
                    mime = ms.ToArray();
                }
            }

            object delivery = GetExtendedProperty(PidTagMessageDeliveryTime);
            if (delivery == null)
            {
                return mime;
            }
            string newline = Encoding.ASCII.GetString(mime, 0, Math.Min(mime.Length, 4096)).Contains("\r\n") ? "\r\n" : "\n";
            byte[] trace = Encoding.ASCII.GetBytes("Received: by exchange-store-stand-in; "
                + DateUtils.FormatDate(DeliveryOffset((DateTime)delivery)) + newline);
            return trace.Concat(mime).ToArray();
        }

        /// <summary>
        /// The file's times are set to the delivery time too.
        /// </summary>
        internal override void Saved(string path)
        {
            object delivery = GetExtendedProperty(PidTagMessageDeliveryTime);
            if (delivery != null)
            {
                DateTime utc = DeliveryOffset((DateTime)delivery).UtcDateTime;
                File.SetCreationTimeUtc(path, utc);
                File.SetLastWriteTimeUtc(path, utc);
            }
        }

        /// <summary>
        /// A time of unspecified kind is taken as local time, as the service's time zone.
        /// </summary>
        private static DateTimeOffset DeliveryOffset(DateTime time)
        {
            return time.Kind == DateTimeKind.Utc ? new DateTimeOffset(time) : new DateTimeOffset(DateTime.SpecifyKind(time, DateTimeKind.Local));
        }
    }

    /// <summary>
    /// A calendar item, kept as an iCalendar VEVENT.
    /// </summary>
    public class Appointment : Item
    {
        /// <summary>
        /// A new appointment on the service.
        /// </summary>
        public Appointment(ExchangeService service) : base(service)
        {
            ItemClass = "IPM.Appointment";
        }

        /// <summary>
        /// Binds to an appointment of the store.
        /// </summary>
        public static new Appointment Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            return Bind<Appointment>(service, id, propertySet);
        }

        /// <summary>
        /// Start time.
        /// </summary>
        public DateTime Start { get; set; }

        /// <summary>
        /// End time.
        /// </summary>
        public DateTime End { get; set; }

        /// <summary>
        /// Where it takes place.
        /// </summary>
        public string Location { get; set; }

        internal override string FileExtension
        {
            get { return ".ics"; }
        }

        internal override byte[] Serialize()
        {
            if (Start != default(DateTime) && End != default(DateTime) && End < Start)
            {
                throw new ServiceResponseException("EndDate is earlier than StartDate");
            }
            TextCard card = TextCard.Calendar("VEVENT");
            card.Time("DTSTART", Start);
            card.Time("DTEND", End);
            card.Text("SUMMARY", Subject);
            card.Text("LOCATION", Location);
            card.Text("DESCRIPTION", Body != null ? Body.Text : null);
            card.Attach(Attachments);
            return card.End("VEVENT");
        }
    }

    /// <summary>
    /// A task, kept as an iCalendar VTODO.
    /// </summary>
    public class Task : Item
    {
        /// <summary>
        /// A new task on the service.
        /// </summary>
        public Task(ExchangeService service) : base(service)
        {
            ItemClass = "IPM.Task";
        }

        /// <summary>
        /// Start date.
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Due date.
        /// </summary>
        public DateTime? DueDate { get; set; }

        internal override string FileExtension
        {
            get { return ".ics"; }
        }

        /// <summary>
        /// A task's MIME content, as the service gives it: a message with the task's subject,
        /// its description as plain text and the VTODO as an alternative text/calendar body.
        /// </summary>
        internal static byte[] Mime(string subject, string calendar)
        {
            MimeMessage message = new MimeMessage();
            message.Subject = subject ?? "";
            message.Body = new MultipartAlternative
            {
                new TextPart("plain") { Text = TextCard.Value(TextCard.Unfold(calendar), "DESCRIPTION") ?? "" },
                new TextPart("calendar") { Text = calendar }
            };
            using (MemoryStream ms = new MemoryStream())
            {
                message.WriteTo(ms);
                return ms.ToArray();
            }
        }

        internal override byte[] Serialize()
        {
            TextCard card = TextCard.Calendar("VTODO");
            card.Time("DTSTART", StartDate ?? default(DateTime));
            card.Time("DUE", DueDate ?? default(DateTime));
            card.Text("SUMMARY", Subject);
            card.Text("DESCRIPTION", Body != null ? Body.Text : null);
            card.Attach(Attachments);
            return card.End("VTODO");
        }
    }

    /// <summary>
    /// A contact, kept as a vCard.
    /// </summary>
    public class Contact : Item
    {
        // vCard TEL types of the phone slots.
        private static readonly Dictionary<PhoneNumberKey, string> PhoneTypes = new Dictionary<PhoneNumberKey, string>
        {
            { PhoneNumberKey.AssistantPhone, "X-ASSISTANT" },
            { PhoneNumberKey.BusinessFax, "WORK,FAX" },
            { PhoneNumberKey.BusinessPhone, "WORK,VOICE" },
            { PhoneNumberKey.BusinessPhone2, "WORK,VOICE" },
            { PhoneNumberKey.Callback, "X-CALLBACK" },
            { PhoneNumberKey.CarPhone, "CAR" },
            { PhoneNumberKey.CompanyMainPhone, "X-COMPANY" },
            { PhoneNumberKey.HomeFax, "HOME,FAX" },
            { PhoneNumberKey.HomePhone, "HOME,VOICE" },
            { PhoneNumberKey.HomePhone2, "HOME,VOICE" },
            { PhoneNumberKey.Isdn, "ISDN" },
            { PhoneNumberKey.MobilePhone, "CELL" },
            { PhoneNumberKey.OtherFax, "FAX" },
            { PhoneNumberKey.OtherTelephone, "VOICE" },
            { PhoneNumberKey.Pager, "PAGER" },
            { PhoneNumberKey.PrimaryPhone, "PREF" },
            { PhoneNumberKey.RadioPhone, "X-RADIO" },
            { PhoneNumberKey.Telex, "X-TELEX" },
            { PhoneNumberKey.TtyTddPhone, "X-TTYTDD" }
        };

        /// <summary>
        /// A new contact on the service.
        /// </summary>
        public Contact(ExchangeService service) : base(service)
        {
            ItemClass = "IPM.Contact";
            EmailAddresses = new EmailAddressDictionary();
            PhoneNumbers = new PhoneNumberDictionary();
            PhysicalAddresses = new PhysicalAddressDictionary();
        }

        /// <summary>
        /// Binds to a contact of the store.
        /// </summary>
        public static new Contact Bind(ExchangeService service, ItemId id, PropertySet propertySet)
        {
            return Bind<Contact>(service, id, propertySet);
        }

        public string DisplayName { get; set; }
        public string GivenName { get; set; }
        public string MiddleName { get; set; }
        public string Surname { get; set; }
        public string Initials { get; set; }
        public string NickName { get; set; }
        public string CompanyName { get; set; }
        public string Department { get; set; }
        public string JobTitle { get; set; }
        public string Profession { get; set; }
        public string Manager { get; set; }
        public string AssistantName { get; set; }
        public string OfficeLocation { get; set; }
        public string BusinessHomePage { get; set; }
        public string SpouseName { get; set; }

        /// <summary>
        /// How the contact is filed (written as the vCard SORT-STRING).
        /// </summary>
        public FileAsMapping FileAsMapping { get; set; }

        /// <summary>
        /// E-mail addresses by slot.
        /// </summary>
        public EmailAddressDictionary EmailAddresses { get; private set; }

        /// <summary>
        /// Phone numbers by slot.
        /// </summary>
        public PhoneNumberDictionary PhoneNumbers { get; private set; }

        /// <summary>
        /// Postal addresses by slot.
        /// </summary>
        public PhysicalAddressDictionary PhysicalAddresses { get; private set; }

        internal override string FileExtension
        {
            get { return ".vcf"; }
        }

        internal override byte[] Serialize()
        {
            string fullName = DisplayName;
            if (string.IsNullOrEmpty(fullName))
            {
                fullName = string.Join(" ", new[] { GivenName, MiddleName, Surname }.Where(s => !string.IsNullOrEmpty(s)));
            }
            if (string.IsNullOrEmpty(fullName))
            {
                fullName = CompanyName ?? "";
            }

            TextCard card = TextCard.VCard();
            card.Line("N", TextCard.Join(Surname, GivenName, MiddleName, "", ""));
            card.Line("FN", TextCard.Escape(fullName));
            if (FileAsMapping == FileAsMapping.SurnameCommaGivenName && !string.IsNullOrEmpty(Surname))
            {
                card.Text("SORT-STRING", string.IsNullOrEmpty(GivenName) ? Surname : Surname + ", " + GivenName);
            }
            card.Text("NICKNAME", NickName);
            card.Text("X-INITIALS", Initials);
            if (!string.IsNullOrEmpty(CompanyName) || !string.IsNullOrEmpty(Department))
            {
                card.Line("ORG", string.IsNullOrEmpty(Department) ? TextCard.Escape(CompanyName) : TextCard.Join(CompanyName, Department));
            }
            card.Text("TITLE", JobTitle);
            card.Text("ROLE", Profession);
            card.Text("X-MS-MANAGER", Manager);
            card.Text("X-MS-ASSISTANT", AssistantName);
            card.Text("X-MS-SPOUSE", SpouseName);
            card.Text("X-OFFICE-LOCATION", OfficeLocation);
            card.Text("URL;TYPE=WORK", BusinessHomePage);
            foreach (KeyValuePair<PhysicalAddressKey, PhysicalAddressEntry> a in PhysicalAddresses.Entries)
            {
                if (!a.Value.IsEmpty)
                {
                    string type = a.Key == PhysicalAddressKey.Business ? "WORK" : a.Key == PhysicalAddressKey.Home ? "HOME" : "OTHER";
                    card.Line("ADR;TYPE=" + type, TextCard.Join("", "", a.Value.Street, a.Value.City, a.Value.State, a.Value.PostalCode, a.Value.CountryOrRegion));
                }
            }
            foreach (KeyValuePair<EmailAddressKey, EmailAddress> e in EmailAddresses.Entries)
            {
                if (!string.IsNullOrEmpty(e.Value.Address))
                {
                    card.Text(e.Key == EmailAddressKey.EmailAddress1 ? "EMAIL;TYPE=INTERNET,PREF" : "EMAIL;TYPE=INTERNET", e.Value.Address);
                }
            }
            foreach (KeyValuePair<PhoneNumberKey, string> p in PhoneNumbers.Entries)
            {
                card.Text("TEL;TYPE=" + PhoneTypes[p.Key], p.Value);
            }
            card.Text("NOTE", Body != null ? Body.Text : null);
            return card.End("VCARD");
        }
    }

    /// <summary>
    /// Line-based vCard / iCalendar text: writing content lines, and reading unfolded ones.
    /// </summary>
    internal class TextCard
    {
        private readonly StringBuilder text = new StringBuilder();

        internal static TextCard VCard()
        {
            TextCard card = new TextCard();
            card.Line("BEGIN", "VCARD");
            card.Line("VERSION", "3.0");
            return card;
        }

        internal static TextCard Calendar(string component)
        {
            TextCard card = new TextCard();
            card.Line("BEGIN", "VCALENDAR");
            card.Line("VERSION", "2.0");
            card.Line("PRODID", "-//ZenvoTec//Exchange store stand-in//EN");
            card.Line("BEGIN", component);
            card.Line("UID", Guid.NewGuid().ToString());
            card.Time("DTSTAMP", DateTime.UtcNow);
            return card;
        }

        internal void Line(string name, string value)
        {
            text.Append(name).Append(':').Append(value).Append("\r\n");
        }

        /// <summary>
        /// A text property, left out when empty.
        /// </summary>
        internal void Text(string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                Line(name, Escape(value));
            }
        }

        /// <summary>
        /// A UTC date-time property, left out when unset; unspecified times are local.
        /// </summary>
        internal void Time(string name, DateTime value)
        {
            if (value != default(DateTime))
            {
                DateTime utc = value.Kind == DateTimeKind.Utc ? value : DateTime.SpecifyKind(value, DateTimeKind.Local).ToUniversalTime();
                Line(name, utc.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Inline base64 ATTACH properties.
        /// </summary>
        internal void Attach(AttachmentCollection attachments)
        {
            foreach (FileAttachment a in attachments)
            {
                string name = a.Name.Replace("\"", "'");
                Line("ATTACH;FMTTYPE=application/octet-stream;ENCODING=BASE64;VALUE=BINARY;X-FILENAME=\"" + name + "\"",
                    Convert.ToBase64String(a.Content));
            }
        }

        internal byte[] End(string component)
        {
            Line("END", component);
            if (component != "VCARD")
            {
                Line("END", "VCALENDAR");
            }
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        internal static string Escape(string value)
        {
            return (value ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
                .Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");
        }

        /// <summary>
        /// Escaped components joined by ';' (structured values such as N and ADR).
        /// </summary>
        internal static string Join(params string[] parts)
        {
            return string.Join(";", parts.Select(Escape));
        }

        /// <summary>
        /// The content lines of a text, with folded lines joined.
        /// </summary>
        internal static List<string> Unfold(string content)
        {
            List<string> lines = new List<string>();
            foreach (string raw in content.Replace("\r\n", "\n").Split('\n'))
            {
                if (raw.Length > 0 && (raw[0] == ' ' || raw[0] == '\t') && lines.Count > 0)
                {
                    lines[lines.Count - 1] += raw.Substring(1);
                }
                else if (raw.Length > 0)
                {
                    lines.Add(raw);
                }
            }
            return lines;
        }

        /// <summary>
        /// The unescaped value of the first property of that name, or null.
        /// </summary>
        internal static string Value(List<string> lines, string name)
        {
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon <= 0)
                {
                    continue;
                }
                string head = line.Substring(0, colon).Split(';')[0];
                int dot = head.IndexOf('.');
                if (dot >= 0)
                {
                    head = head.Substring(dot + 1);
                }
                if (head.Equals(name, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(colon + 1).Replace("\\n", "\n").Replace("\\N", "\n")
                        .Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\");
                }
            }
            return null;
        }
    }
}

// Stand-in for the called part of the EWS Managed API (Microsoft.Exchange.WebServices.Data): the
// small value types, keys and dictionaries used by the items of the stand-in Exchange store.
using System;
using System.Collections.Generic;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>
    /// Folders every mailbox has.
    /// </summary>
    public enum WellKnownFolderName
    {
        MsgFolderRoot,
        Inbox,
        Contacts,
        Calendar,
        Tasks
    }

    /// <summary>
    /// Value types of extended MAPI properties.
    /// </summary>
    public enum MapiPropertyType
    {
        Integer,
        SystemTime
    }

    /// <summary>
    /// Format of an item body.
    /// </summary>
    public enum BodyType
    {
        HTML,
        Text
    }

    /// <summary>
    /// How a contact is filed.
    /// </summary>
    public enum FileAsMapping
    {
        None,
        SurnameCommaGivenName
    }

    /// <summary>
    /// Slots of a contact's e-mail addresses.
    /// </summary>
    public enum EmailAddressKey
    {
        EmailAddress1,
        EmailAddress2,
        EmailAddress3
    }

    /// <summary>
    /// Slots of a contact's postal addresses.
    /// </summary>
    public enum PhysicalAddressKey
    {
        Business,
        Home,
        Other
    }

    /// <summary>
    /// Slots of a contact's phone numbers.
    /// </summary>
    public enum PhoneNumberKey
    {
        AssistantPhone,
        BusinessFax,
        BusinessPhone,
        BusinessPhone2,
        Callback,
        CarPhone,
        CompanyMainPhone,
        HomeFax,
        HomePhone,
        HomePhone2,
        Isdn,
        MobilePhone,
        OtherFax,
        OtherTelephone,
        Pager,
        PrimaryPhone,
        RadioPhone,
        Telex,
        TtyTddPhone
    }

    /// <summary>
    /// A mailbox by its SMTP address.
    /// </summary>
    public class Mailbox
    {
        /// <summary>
        /// The mailbox with this address.
        /// </summary>
        public Mailbox(string smtpAddress)
        {
            Address = smtpAddress;
        }

        /// <summary>
        /// The SMTP address.
        /// </summary>
        public string Address { get; set; }
    }

    /// <summary>
    /// Credentials sent to the server.
    /// </summary>
    public abstract class ExchangeCredentials
    {
    }

    /// <summary>
    /// An OAuth bearer token.
    /// </summary>
    public class OAuthCredentials : ExchangeCredentials
    {
        /// <summary>
        /// Credentials carrying this access token.
        /// </summary>
        public OAuthCredentials(string token)
        {
            Token = token;
        }

        /// <summary>
        /// The access token.
        /// </summary>
        public string Token { get; private set; }
    }

    /// <summary>
    /// An item's MIME content: the bytes and their character set.
    /// </summary>
    public class MimeContent
    {
        /// <summary>
        /// MIME content with its character set label.
        /// </summary>
        public MimeContent(string characterSet, byte[] content)
        {
            CharacterSet = characterSet;
            Content = content;
        }

        /// <summary>
        /// Character set label of the content.
        /// </summary>
        public string CharacterSet { get; set; }

        /// <summary>
        /// The raw bytes.
        /// </summary>
        public byte[] Content { get; set; }
    }

    /// <summary>
    /// An item body: its text and format.
    /// </summary>
    public class MessageBody
    {
        /// <summary>
        /// A body of the given format.
        /// </summary>
        public MessageBody(BodyType bodyType, string text)
        {
            BodyType = bodyType;
            Text = text;
        }

        /// <summary>
        /// Format of the text.
        /// </summary>
        public BodyType BodyType { get; set; }

        /// <summary>
        /// The body text.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// A string converts to an HTML body, as the server assumes.
        /// </summary>
        public static implicit operator MessageBody(string textBody)
        {
            return new MessageBody(BodyType.HTML, textBody);
        }

        public override string ToString()
        {
            return Text;
        }
    }

    /// <summary>
    /// Base of the property definitions a property set names.
    /// </summary>
    public abstract class PropertyDefinitionBase
    {
    }

    /// <summary>
    /// A named first-class property.
    /// </summary>
    public class PropertyDefinition : PropertyDefinitionBase
    {
        internal PropertyDefinition(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The property's name.
        /// </summary>
        public string Name { get; private set; }
    }

    /// <summary>
    /// An extended MAPI property by tag and type.
    /// </summary>
    public class ExtendedPropertyDefinition : PropertyDefinitionBase
    {
        /// <summary>
        /// The property with this tag and value type.
        /// </summary>
        public ExtendedPropertyDefinition(int tag, MapiPropertyType mapiType)
        {
            Tag = tag;
            MapiType = mapiType;
        }

        /// <summary>
        /// The property tag.
        /// </summary>
        public int Tag { get; private set; }

        /// <summary>
        /// The value type.
        /// </summary>
        public MapiPropertyType MapiType { get; private set; }
    }

    /// <summary>
    /// Properties of the items.
    /// </summary>
    public static class ItemSchema
    {
        /// <summary>
        /// The item's MIME content.
        /// </summary>
        public static readonly PropertyDefinition MimeContent = new PropertyDefinition("MimeContent");
    }

    /// <summary>
    /// The properties a Bind loads.
    /// </summary>
    public class PropertySet
    {
        private readonly List<PropertyDefinitionBase> properties = new List<PropertyDefinitionBase>();

        /// <summary>
        /// A set holding the given properties.
        /// </summary>
        public PropertySet(params PropertyDefinitionBase[] additionalProperties)
        {
            properties.AddRange(additionalProperties);
        }

        /// <summary>
        /// True when the set names the property.
        /// </summary>
        public bool Contains(PropertyDefinitionBase property)
        {
            return properties.Contains(property);
        }
    }

    /// <summary>
    /// An e-mail address with its display name.
    /// </summary>
    public class EmailAddress
    {
        /// <summary>
        /// An empty address.
        /// </summary>
        public EmailAddress()
        {
        }

        /// <summary>
        /// The display name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The SMTP address.
        /// </summary>
        public string Address { get; set; }
    }

    /// <summary>
    /// A postal address of a contact.
    /// </summary>
    public class PhysicalAddressEntry
    {
        /// <summary>
        /// An empty address.
        /// </summary>
        public PhysicalAddressEntry()
        {
        }

        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string CountryOrRegion { get; set; }
        public string PostalCode { get; set; }

        internal bool IsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(Street) && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(State)
                    && string.IsNullOrEmpty(CountryOrRegion) && string.IsNullOrEmpty(PostalCode);
            }
        }
    }

    /// <summary>
    /// Entries of a contact indexed by key; setting null removes an entry.
    /// </summary>
    public abstract class KeyedEntries<TKey, TEntry>
    {
        internal readonly SortedDictionary<TKey, TEntry> Entries = new SortedDictionary<TKey, TEntry>();

        /// <summary>
        /// The entry of a key, or null when there is none.
        /// </summary>
        public TEntry this[TKey key]
        {
            get
            {
                TEntry entry;
                return Entries.TryGetValue(key, out entry) ? entry : default(TEntry);
            }
            set
            {
                if (value == null)
                {
                    Entries.Remove(key);
                }
                else
                {
                    Entries[key] = value;
                }
            }
        }

        /// <summary>
        /// True when the key has an entry.
        /// </summary>
        public bool Contains(TKey key)
        {
            return Entries.ContainsKey(key);
        }
    }

    /// <summary>
    /// A contact's e-mail addresses.
    /// </summary>
    public class EmailAddressDictionary : KeyedEntries<EmailAddressKey, EmailAddress>
    {
    }

    /// <summary>
    /// A contact's phone numbers.
    /// </summary>
    public class PhoneNumberDictionary : KeyedEntries<PhoneNumberKey, string>
    {
    }

    /// <summary>
    /// A contact's postal addresses.
    /// </summary>
    public class PhysicalAddressDictionary : KeyedEntries<PhysicalAddressKey, PhysicalAddressEntry>
    {
    }

    /// <summary>
    /// A file attached to an item.
    /// </summary>
    public class FileAttachment
    {
        internal FileAttachment(string name, byte[] content)
        {
            Name = name;
            Content = content;
        }

        /// <summary>
        /// The file name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The file's bytes.
        /// </summary>
        public byte[] Content { get; private set; }
    }

    /// <summary>
    /// The attachments of an item.
    /// </summary>
    public class AttachmentCollection : IEnumerable<FileAttachment>
    {
        private readonly List<FileAttachment> items = new List<FileAttachment>();

        /// <summary>
        /// Adds a file by name and content.
        /// </summary>
        public FileAttachment AddFileAttachment(string name, byte[] content)
        {
            if (string.IsNullOrEmpty(name) || content == null)
            {
                throw new ArgumentException("An attachment needs a name and content.");
            }
            FileAttachment a = new FileAttachment(name, content);
            items.Add(a);
            return a;
        }

        /// <summary>
        /// Number of attachments.
        /// </summary>
        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator<FileAttachment> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

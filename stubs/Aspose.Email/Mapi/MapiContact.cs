// Stand-in for the called part of Aspose.Email (namespace Aspose.Email.Mapi): MapiContact read
// from and written to vCard text by line-based code, saved as .msg through MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Aspose.Email.Mapi
{
    /// <summary>
    /// The file formats MapiContact.Save writes.
    /// </summary>
    public enum ContactSaveFormat
    {
        /// <summary>vCard 3.0 text.</summary>
        VCard,
        /// <summary>Outlook contact (.msg).</summary>
        Msg
    }

    /// <summary>Name fields of a contact.</summary>
    public class MapiContactNamePropertySet
    {
        /// <summary>Full name (FN).</summary>
        public string DisplayName { get; set; }
        /// <summary>Given name.</summary>
        public string GivenName { get; set; }
        /// <summary>Middle name.</summary>
        public string MiddleName { get; set; }
        /// <summary>Surname.</summary>
        public string Surname { get; set; }
        /// <summary>Initials.</summary>
        public string Initials { get; set; }
        /// <summary>Nickname.</summary>
        public string Nickname { get; set; }
    }

    /// <summary>Work fields of a contact.</summary>
    public class MapiContactProfessionalPropertySet
    {
        /// <summary>Company (ORG first part).</summary>
        public string CompanyName { get; set; }
        /// <summary>Department (ORG second part).</summary>
        public string DepartmentName { get; set; }
        /// <summary>Manager's name.</summary>
        public string ManagerName { get; set; }
        /// <summary>Office location.</summary>
        public string OfficeLocation { get; set; }
        /// <summary>Profession (ROLE).</summary>
        public string Profession { get; set; }
        /// <summary>Job title (TITLE).</summary>
        public string Title { get; set; }
        /// <summary>Assistant's name.</summary>
        public string Assistant { get; set; }
    }

    /// <summary>Personal fields of a contact.</summary>
    public class MapiContactPersonalInfoPropertySet
    {
        /// <summary>Work web page.</summary>
        public string BusinessHomePage { get; set; }
        /// <summary>Personal web page.</summary>
        public string PersonalHomePage { get; set; }
        /// <summary>Spouse's name.</summary>
        public string SpouseName { get; set; }
    }

    /// <summary>One postal address.</summary>
    public class MapiContactPhysicalAddress
    {
        /// <summary>The whole address as one text (LABEL, or composed from the parts).</summary>
        public string Address { get; set; }
        /// <summary>City.</summary>
        public string City { get; set; }
        /// <summary>Country.</summary>
        public string Country { get; set; }
        /// <summary>ISO country code (ADR CC parameter).</summary>
        public string CountryCode { get; set; }
        /// <summary>Postal code.</summary>
        public string PostalCode { get; set; }
        /// <summary>Post office box.</summary>
        public string PostOfficeBox { get; set; }
        /// <summary>State or province.</summary>
        public string StateOrProvince { get; set; }
        /// <summary>Street.</summary>
        public string Street { get; set; }

        internal bool IsEmpty
        {
            get { return new[] { Address, City, Country, PostalCode, PostOfficeBox, StateOrProvince, Street }.All(string.IsNullOrEmpty); }
        }
    }

    /// <summary>The home, work and other addresses (never null).</summary>
    public class MapiContactPhysicalAddressPropertySet
    {
        /// <summary>Home address.</summary>
        public MapiContactPhysicalAddress HomeAddress { get; } = new MapiContactPhysicalAddress();
        /// <summary>Work address.</summary>
        public MapiContactPhysicalAddress WorkAddress { get; } = new MapiContactPhysicalAddress();
        /// <summary>Other address.</summary>
        public MapiContactPhysicalAddress OtherAddress { get; } = new MapiContactPhysicalAddress();
    }

    /// <summary>An e-mail address or fax number.</summary>
    public class MapiContactElectronicAddress
    {
        /// <summary>Display name of the address.</summary>
        public string DisplayName { get; set; }
        /// <summary>E-mail address.</summary>
        public string EmailAddress { get; set; }
        /// <summary>Fax number.</summary>
        public string FaxNumber { get; set; }
    }

    /// <summary>The e-mail addresses and faxes (never null).</summary>
    public class MapiContactElectronicAddressPropertySet
    {
        /// <summary>First e-mail.</summary>
        public MapiContactElectronicAddress Email1 { get; } = new MapiContactElectronicAddress();
        /// <summary>Second e-mail.</summary>
        public MapiContactElectronicAddress Email2 { get; } = new MapiContactElectronicAddress();
        /// <summary>Third e-mail.</summary>
        public MapiContactElectronicAddress Email3 { get; } = new MapiContactElectronicAddress();
        /// <summary>Home fax.</summary>
        public MapiContactElectronicAddress HomeFax { get; } = new MapiContactElectronicAddress();
        /// <summary>Business fax.</summary>
        public MapiContactElectronicAddress BusinessFax { get; } = new MapiContactElectronicAddress();
    }

    /// <summary>The telephone numbers.</summary>
    public class MapiContactTelephonePropertySet
    {
        /// <summary>Assistant.</summary>
        public string AssistantTelephoneNumber { get; set; }
        /// <summary>Second business.</summary>
        public string Business2TelephoneNumber { get; set; }
        /// <summary>Business.</summary>
        public string BusinessTelephoneNumber { get; set; }
        /// <summary>Callback.</summary>
        public string CallbackTelephoneNumber { get; set; }
        /// <summary>Car.</summary>
        public string CarTelephoneNumber { get; set; }
        /// <summary>Company main.</summary>
        public string CompanyMainTelephoneNumber { get; set; }
        /// <summary>Second home.</summary>
        public string Home2TelephoneNumber { get; set; }
        /// <summary>Home.</summary>
        public string HomeTelephoneNumber { get; set; }
        /// <summary>ISDN.</summary>
        public string IsdnNumber { get; set; }
        /// <summary>Mobile.</summary>
        public string MobileTelephoneNumber { get; set; }
        /// <summary>Other.</summary>
        public string OtherTelephoneNumber { get; set; }
        /// <summary>Pager.</summary>
        public string PagerTelephoneNumber { get; set; }
        /// <summary>Primary.</summary>
        public string PrimaryTelephoneNumber { get; set; }
        /// <summary>Radio.</summary>
        public string RadioTelephoneNumber { get; set; }
        /// <summary>Telex.</summary>
        public string TelexNumber { get; set; }
        /// <summary>TTY/TDD.</summary>
        public string TtyTddPhoneNumber { get; set; }
    }

    /// <summary>
    /// A contact read from a vCard.
    /// </summary>
    public class MapiContact : IMapiMessageItem
    {
        /// <summary>Name fields.</summary>
        public MapiContactNamePropertySet NameInfo { get; } = new MapiContactNamePropertySet();
        /// <summary>Work fields.</summary>
        public MapiContactProfessionalPropertySet ProfessionalInfo { get; } = new MapiContactProfessionalPropertySet();
        /// <summary>Personal fields.</summary>
        public MapiContactPersonalInfoPropertySet PersonalInfo { get; } = new MapiContactPersonalInfoPropertySet();
        /// <summary>Postal addresses.</summary>
        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; } = new MapiContactPhysicalAddressPropertySet();
        /// <summary>E-mail addresses and faxes.</summary>
        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; } = new MapiContactElectronicAddressPropertySet();
        /// <summary>Telephone numbers.</summary>
        public MapiContactTelephonePropertySet Telephones { get; } = new MapiContactTelephonePropertySet();
        /// <summary>Notes (NOTE).</summary>
        public string Body { get; set; }

        /// <summary>The display name.</summary>
        public string Subject
        {
            get { return NameInfo.DisplayName ?? ""; }
        }

        // Extension properties used for fields vCard has no standard property for.
        private static readonly string[] ManagerNames = { "X-MS-MANAGER", "X-MANAGER" };
        private static readonly string[] AssistantNames = { "X-MS-ASSISTANT", "X-ASSISTANT" };
        private static readonly string[] SpouseNames = { "X-MS-SPOUSE", "X-SPOUSE" };
        private static readonly string[] OfficeNames = { "X-MS-OFFICE", "X-OFFICE" };
        private static readonly string[] InitialsNames = { "X-MS-INITIALS", "X-INITIALS" };

        /// <summary>
        /// Reads the first vCard of a .vcf file.
        /// </summary>
        public static MapiContact FromVCard(string filePath)
        {
            return FromVCardText(File.ReadAllText(filePath));
        }

        internal static MapiContact FromVCardText(string text)
        {
            List<ContentLine> lines = ContentLines.Parse(text);
            if (!lines.Any(l => l.Name == "BEGIN" && l.Value.Trim().Equals("VCARD", StringComparison.OrdinalIgnoreCase)))
            {
                throw new FormatException("Not a vCard");
            }

            MapiContact c = new MapiContact();
            List<string> emails = new List<string>();
            foreach (ContentLine line in lines)
            {
                if (line.Name == "END") break;
                string value = ContentLines.Unescape(line.Value);
                switch (line.Name)
                {
                    case "FN": c.NameInfo.DisplayName = value; break;
                    case "N":
                        string[] n = ContentLines.Components(line.Value, 5);
                        c.NameInfo.Surname = n[0];
                        c.NameInfo.GivenName = n[1];
                        c.NameInfo.MiddleName = n[2];
                        break;
                    case "NICKNAME": c.NameInfo.Nickname = value; break;
                    case "ORG":
                        string[] org = ContentLines.Components(line.Value, 2);
                        c.ProfessionalInfo.CompanyName = org[0];
                        c.ProfessionalInfo.DepartmentName = org[1];
                        break;
                    case "TITLE": c.ProfessionalInfo.Title = value; break;
                    case "ROLE": c.ProfessionalInfo.Profession = value; break;
                    case "NOTE": c.Body = value; break;
                    case "EMAIL": emails.Add(value.Trim()); break;
                    case "URL":
                        if (line.Has("WORK")) c.PersonalInfo.BusinessHomePage = value;
                        else c.PersonalInfo.PersonalHomePage = value;
                        break;
                    case "TEL": c.ReadTelephone(line, value.Trim()); break;
                    case "ADR": c.ReadAddress(line); break;
                    case "LABEL": c.AddressFor(line).Address = value; break;
                    // Any line not matched above, such as BDAY or PHOTO, is dropped in this stub,
                    // so the contact it gives has no birthday and no photo, while Aspose's
                    // MapiContact reads these from a vCard into its Events and Photo members,
                    // which this stub does not have.
                    default:
                        if (ManagerNames.Contains(line.Name)) c.ProfessionalInfo.ManagerName = value;
                        else if (AssistantNames.Contains(line.Name)) c.ProfessionalInfo.Assistant = value;
                        else if (SpouseNames.Contains(line.Name)) c.PersonalInfo.SpouseName = value;
                        else if (OfficeNames.Contains(line.Name)) c.ProfessionalInfo.OfficeLocation = value;
                        else if (InitialsNames.Contains(line.Name)) c.NameInfo.Initials = value;
                        else if (line.Name == "RELATED" && line.Has("spouse")) c.PersonalInfo.SpouseName = value;
                        break;
                }
            }

            if (string.IsNullOrEmpty(c.NameInfo.DisplayName))
            {
                c.NameInfo.DisplayName = string.Join(" ", new[] { c.NameInfo.GivenName, c.NameInfo.MiddleName, c.NameInfo.Surname }
                    .Where(s => !string.IsNullOrEmpty(s)));
            }
            MapiContactElectronicAddress[] slots = { c.ElectronicAddresses.Email1, c.ElectronicAddresses.Email2, c.ElectronicAddresses.Email3 };
            for (int i = 0; i < emails.Count && i < 3; i++)
            {
                slots[i].EmailAddress = emails[i];
                slots[i].DisplayName = string.IsNullOrEmpty(c.NameInfo.DisplayName) ? emails[i] : c.NameInfo.DisplayName + " (" + emails[i] + ")";
            }
            foreach (MapiContactPhysicalAddress a in new[] { c.PhysicalAddresses.HomeAddress, c.PhysicalAddresses.WorkAddress, c.PhysicalAddresses.OtherAddress })
            {
                if (string.IsNullOrEmpty(a.Address) && !a.IsEmpty)
                {
                    a.Address = ComposeAddress(a);
                }
            }
            return c;
        }

        private void ReadTelephone(ContentLine line, string number)
        {
            if (number.StartsWith("tel:", StringComparison.OrdinalIgnoreCase)) number = number.Substring(4);
            MapiContactTelephonePropertySet t = Telephones;
            if (line.Has("FAX"))
            {
                if (line.Has("HOME")) ElectronicAddresses.HomeFax.FaxNumber = number;
                else ElectronicAddresses.BusinessFax.FaxNumber = number;
            }
            else if (line.Has("CELL")) t.MobileTelephoneNumber = number;
            else if (line.Has("PAGER")) t.PagerTelephoneNumber = number;
            else if (line.Has("CAR")) t.CarTelephoneNumber = number;
            else if (line.Has("ISDN")) t.IsdnNumber = number;
            else if (line.Has("X-ASSISTANT")) t.AssistantTelephoneNumber = number;
            else if (line.Has("X-CALLBACK")) t.CallbackTelephoneNumber = number;
            else if (line.Has("X-COMPANY")) t.CompanyMainTelephoneNumber = number;
            else if (line.Has("X-RADIO")) t.RadioTelephoneNumber = number;
            else if (line.Has("X-TELEX")) t.TelexNumber = number;
            else if (line.Has("TEXTPHONE") || line.Has("X-TTYTDD")) t.TtyTddPhoneNumber = number;
            else if (line.Has("WORK"))
            {
                if (string.IsNullOrEmpty(t.BusinessTelephoneNumber)) t.BusinessTelephoneNumber = number;
                else t.Business2TelephoneNumber = number;
            }
            else if (line.Has("HOME"))
            {
                if (string.IsNullOrEmpty(t.HomeTelephoneNumber)) t.HomeTelephoneNumber = number;
                else t.Home2TelephoneNumber = number;
            }
            else if (line.Has("PREF")) t.PrimaryTelephoneNumber = number;
            else t.OtherTelephoneNumber = number;
        }

        private MapiContactPhysicalAddress AddressFor(ContentLine line)
        {
            if (line.Has("HOME")) return PhysicalAddresses.HomeAddress;
            if (line.Has("WORK")) return PhysicalAddresses.WorkAddress;
            return PhysicalAddresses.OtherAddress;
        }

        private void ReadAddress(ContentLine line)
        {
            // ADR: post office box; extended; street; city; region; postal code; country
            string[] p = ContentLines.Components(line.Value, 7);
            MapiContactPhysicalAddress a = AddressFor(line);
            a.PostOfficeBox = p[0];
            a.Street = string.IsNullOrEmpty(p[1]) ? p[2] : p[2] + "\n" + p[1];
            a.City = p[3];
            a.StateOrProvince = p[4];
            a.PostalCode = p[5];
            a.Country = p[6];
            a.CountryCode = line.Param("CC");
            if (line.Param("LABEL") != null) a.Address = ContentLines.Unescape(line.Param("LABEL"));
        }

        private static string ComposeAddress(MapiContactPhysicalAddress a)
        {
            string cityLine = string.Join(" ", new[] { a.City, a.StateOrProvince, a.PostalCode }.Where(s => !string.IsNullOrEmpty(s)));
            return string.Join("\n", new[] { a.Street, a.PostOfficeBox, cityLine, a.Country }.Where(s => !string.IsNullOrEmpty(s)));
        }

        /// <summary>
        /// Saves as vCard 3.0 text or as an Outlook .msg contact.
        /// </summary>
        public void Save(string fileName, ContactSaveFormat format)
        {
            if (format == ContactSaveFormat.VCard)
            {
                File.WriteAllText(fileName, ToVCardText(), new UTF8Encoding(false));
            }
            else
            {
                SaveMsg(fileName);
            }
        }

        /// <summary>The contact as vCard 3.0 text.</summary>
        internal string ToVCardText()
        {
            StringBuilder sb = new StringBuilder();
            ContentLines.Append(sb, "BEGIN:VCARD");
            ContentLines.Append(sb, "VERSION:3.0");
            ContentLines.Append(sb, "N:" + string.Join(";", new[] { NameInfo.Surname, NameInfo.GivenName, NameInfo.MiddleName, "", "" }.Select(ContentLines.Escape)));
            ContentLines.Append(sb, "FN:" + ContentLines.Escape(NameInfo.DisplayName));
            Line(sb, "NICKNAME", NameInfo.Nickname);
            Line(sb, InitialsNames[0], NameInfo.Initials);
            if (!string.IsNullOrEmpty(ProfessionalInfo.CompanyName) || !string.IsNullOrEmpty(ProfessionalInfo.DepartmentName))
            {
                ContentLines.Append(sb, "ORG:" + ContentLines.Escape(ProfessionalInfo.CompanyName) + ";" + ContentLines.Escape(ProfessionalInfo.DepartmentName));
            }
            Line(sb, "TITLE", ProfessionalInfo.Title);
            Line(sb, "ROLE", ProfessionalInfo.Profession);
            Line(sb, ManagerNames[0], ProfessionalInfo.ManagerName);
            Line(sb, AssistantNames[0], ProfessionalInfo.Assistant);
            Line(sb, OfficeNames[0], ProfessionalInfo.OfficeLocation);
            Line(sb, SpouseNames[0], PersonalInfo.SpouseName);
            Line(sb, "URL;TYPE=WORK", PersonalInfo.BusinessHomePage);
            Line(sb, "URL;TYPE=HOME", PersonalInfo.PersonalHomePage);
            foreach (MapiContactElectronicAddress e in new[] { ElectronicAddresses.Email1, ElectronicAddresses.Email2, ElectronicAddresses.Email3 })
            {
                Line(sb, "EMAIL;TYPE=INTERNET", e.EmailAddress);
            }
            MapiContactTelephonePropertySet t = Telephones;
            Line(sb, "TEL;TYPE=PREF", t.PrimaryTelephoneNumber);
            Line(sb, "TEL;TYPE=WORK,VOICE", t.BusinessTelephoneNumber);
            Line(sb, "TEL;TYPE=WORK,VOICE", t.Business2TelephoneNumber);
            Line(sb, "TEL;TYPE=HOME,VOICE", t.HomeTelephoneNumber);
            Line(sb, "TEL;TYPE=HOME,VOICE", t.Home2TelephoneNumber);
            Line(sb, "TEL;TYPE=CELL", t.MobileTelephoneNumber);
            Line(sb, "TEL;TYPE=PAGER", t.PagerTelephoneNumber);
            Line(sb, "TEL;TYPE=CAR", t.CarTelephoneNumber);
            Line(sb, "TEL;TYPE=ISDN", t.IsdnNumber);
            Line(sb, "TEL;TYPE=X-ASSISTANT", t.AssistantTelephoneNumber);
            Line(sb, "TEL;TYPE=X-CALLBACK", t.CallbackTelephoneNumber);
            Line(sb, "TEL;TYPE=X-COMPANY", t.CompanyMainTelephoneNumber);
            Line(sb, "TEL;TYPE=X-RADIO", t.RadioTelephoneNumber);
            Line(sb, "TEL;TYPE=X-TELEX", t.TelexNumber);
            Line(sb, "TEL;TYPE=X-TTYTDD", t.TtyTddPhoneNumber);
            Line(sb, "TEL;TYPE=VOICE", t.OtherTelephoneNumber);
            Line(sb, "TEL;TYPE=HOME,FAX", ElectronicAddresses.HomeFax.FaxNumber);
            Line(sb, "TEL;TYPE=WORK,FAX", ElectronicAddresses.BusinessFax.FaxNumber);
            WriteAddress(sb, "HOME", PhysicalAddresses.HomeAddress);
            WriteAddress(sb, "WORK", PhysicalAddresses.WorkAddress);
            WriteAddress(sb, "POSTAL", PhysicalAddresses.OtherAddress);
            Line(sb, "NOTE", Body);
            ContentLines.Append(sb, "END:VCARD");
            return sb.ToString();
        }

        private static void Line(StringBuilder sb, string name, string value)
        {
            if (!string.IsNullOrEmpty(value)) ContentLines.Append(sb, name + ":" + ContentLines.Escape(value));
        }

        private static void WriteAddress(StringBuilder sb, string type, MapiContactPhysicalAddress a)
        {
            if (a.IsEmpty) return;
            string cc = string.IsNullOrEmpty(a.CountryCode) ? "" : ";CC=" + a.CountryCode;
            ContentLines.Append(sb, "ADR;TYPE=" + type + cc + ":" + string.Join(";", new[] { a.PostOfficeBox, "", a.Street, a.City, a.StateOrProvince, a.PostalCode, a.Country }.Select(ContentLines.Escape)));
            Line(sb, "LABEL;TYPE=" + type, a.Address);
        }

        private void SaveMsg(string fileName)
        {
            MapiContactElectronicAddressPropertySet e = ElectronicAddresses;
            MsgKit.Sender sender = new MsgKit.Sender(e.Email1.EmailAddress ?? "", NameInfo.DisplayName ?? "",
                MsgKit.Enums.AddressType.Smtp, MsgKit.Enums.MessageFormat.TextAndHtml, false, false);
            using (MsgKit.Contact msg = new MsgKit.Contact(sender, NameInfo.DisplayName ?? "", false, false))
            {
                msg.GivenName = NameInfo.GivenName;
                msg.MiddleName = NameInfo.MiddleName;
                msg.SurName = NameInfo.Surname;
                msg.NickName = NameInfo.Nickname;
                msg.Initials = NameInfo.Initials;
                msg.FileUnder = NameInfo.DisplayName;
                msg.Title = ProfessionalInfo.Title;
                msg.DepartmentName = ProfessionalInfo.DepartmentName;
                msg.ManagerName = ProfessionalInfo.ManagerName;
                msg.OfficeLocation = ProfessionalInfo.OfficeLocation;
                msg.Profession = ProfessionalInfo.Profession;
                msg.SpouseName = PersonalInfo.SpouseName;
                msg.PersonalHomePage = PersonalInfo.PersonalHomePage;
                msg.CompanyMain = new MsgKit.ContactCompanyMain { Name = ProfessionalInfo.CompanyName, TelephoneNumber = Telephones.CompanyMainTelephoneNumber };
                msg.Assistant = new MsgKit.ContactAssistant { Name = ProfessionalInfo.Assistant, TelephoneNumber = Telephones.AssistantTelephoneNumber };
                if (!string.IsNullOrEmpty(e.Email1.EmailAddress)) msg.Email1 = new MsgKit.Address(e.Email1.EmailAddress, e.Email1.DisplayName, MsgKit.Enums.AddressType.Smtp);
                if (!string.IsNullOrEmpty(e.Email2.EmailAddress)) msg.Email2 = new MsgKit.Address(e.Email2.EmailAddress, e.Email2.DisplayName, MsgKit.Enums.AddressType.Smtp);
                if (!string.IsNullOrEmpty(e.Email3.EmailAddress)) msg.Email3 = new MsgKit.Address(e.Email3.EmailAddress, e.Email3.DisplayName, MsgKit.Enums.AddressType.Smtp);

                MapiContactPhysicalAddress h = PhysicalAddresses.HomeAddress, w = PhysicalAddresses.WorkAddress, o = PhysicalAddresses.OtherAddress;
                msg.Home = new MsgKit.ContactHome
                {
                    Address = h.Address, Street = h.Street, City = h.City, State = h.StateOrProvince, PostalCode = h.PostalCode, Country = h.Country,
                    TelephoneNumber = Telephones.HomeTelephoneNumber, TelephoneNumber2 = Telephones.Home2TelephoneNumber, FaxNumber = e.HomeFax.FaxNumber
                };
                msg.Work = new MsgKit.ContactWork
                {
                    Address = w.Address, Street = w.Street, City = w.City, PostalCode = w.PostalCode, Country = w.Country,
                    CountryCode = w.CountryCode, PostOfficeBox = w.PostOfficeBox, TelephoneNumber = Telephones.Business2TelephoneNumber
                };
                msg.Business = new MsgKit.ContactBusiness
                {
                    Address = w.Address, Street = w.Street, City = w.City, State = w.StateOrProvince, PostalCode = w.PostalCode, Country = w.Country,
                    TelephoneNumber = Telephones.BusinessTelephoneNumber, FaxNumber = e.BusinessFax.FaxNumber, HomePage = PersonalInfo.BusinessHomePage
                };
                msg.Other = new MsgKit.ContactOther
                {
                    Address = o.Address, Street = o.Street, City = o.City, State = o.StateOrProvince, PostalCode = o.PostalCode, Country = o.Country,
                    TelephoneNumber = Telephones.OtherTelephoneNumber
                };
                msg.MobileTelephoneNumber = Telephones.MobileTelephoneNumber;
                msg.PagerTelephoneNumber = Telephones.PagerTelephoneNumber;
                msg.PrimaryTelephoneNumber = Telephones.PrimaryTelephoneNumber;
                msg.RadioTelephoneNumber = Telephones.RadioTelephoneNumber;
                msg.TelexNumber = Telephones.TelexNumber;
                msg.TTYTDDPhoneNumber = Telephones.TtyTddPhoneNumber;
                msg.ISDNNumber = Telephones.IsdnNumber;
                msg.CarTelePhoneNumber = Telephones.CarTelephoneNumber;
                msg.CallBackTelePhoneNumber = Telephones.CallbackTelephoneNumber;
                msg.BodyText = Body ?? "";
                msg.Save(fileName);
            }
        }
    }
}

// Stand-in for the called part of Aspose.Email (namespace Aspose.Email.Calendar): Appointment
// read from iCalendar text by line-based code, saved as .ics or as .msg through MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MimeKit;

namespace Aspose.Email.Calendar
{
    /// <summary>
    /// The file formats Appointment.Save writes.
    /// </summary>
    public enum AppointmentSaveFormat
    {
        /// <summary>iCalendar text.</summary>
        Ics,
        /// <summary>Outlook appointment (.msg).</summary>
        Msg
    }

    /// <summary>
    /// A calendar event (VEVENT) loaded from an iCalendar file.
    /// </summary>
    public class Appointment
    {
        internal CalendarComponent Event { get; private set; }

        private Appointment(CalendarComponent component)
        {
            Event = component;
        }

        /// <summary>
        /// Loads the first VEVENT of an .ics file; a file without one throws.
        /// </summary>
        public static Appointment Load(string filePath)
        {
            CalendarComponent component = CalendarComponent.Parse(File.ReadAllText(filePath), "VEVENT");
            if (component == null) throw new FormatException("No VEVENT in " + filePath);
            return new Appointment(component);
        }

        /// <summary>
        /// The appointment as a meeting request view (text/calendar; method=REQUEST).
        /// </summary>
        public AlternateView RequestApointment()
        {
            TextPart part = new TextPart("calendar") { Text = Event.WithMethod("REQUEST") };
            part.ContentType.Parameters.Add("method", "REQUEST");
            part.ContentType.Charset = "utf-8";
            part.ContentTransferEncoding = ContentEncoding.QuotedPrintable;
            return new AlternateView(part, Event.Summary);
        }

        /// <summary>
        /// Saves as iCalendar text or as an Outlook .msg appointment.
        /// </summary>
        public void Save(string filePath, AppointmentSaveFormat format)
        {
            if (format == AppointmentSaveFormat.Ics)
            {
                // Ics writes back the whole text that was loaded, with only its line breaks made
                // CRLF, so any other components in the file go with it. Aspose.Email instead
                // writes the calendar from the appointment's own properties.
                File.WriteAllText(filePath, Event.Text, new UTF8Encoding(false));
                return;
            }

            MsgKit.Sender sender = new MsgKit.Sender(Event.OrganizerEmail ?? "", Event.OrganizerName ?? "",
                MsgKit.Enums.AddressType.Smtp, MsgKit.Enums.MessageFormat.TextAndHtml, false, false);
            using (MsgKit.Appointment msg = new MsgKit.Appointment(sender, Event.Summary ?? "", false))
            {
                msg.Location = Event.Location ?? "";
                msg.MeetingStart = Event.Start;
                msg.MeetingEnd = Event.End;
                msg.AllDay = Event.AllDay;
                msg.BodyText = Event.Description ?? "";
                foreach (KeyValuePair<string, string> attendee in Event.Attendees)
                {
                    msg.Recipients.AddTo(attendee.Key, attendee.Value, MsgKit.Enums.AddressType.Smtp,
                        MsgKit.Enums.MapiObjectType.MAPI_MAILUSER, MsgKit.Enums.RecipientRowDisplayType.MessagingUser);
                }
                foreach (KeyValuePair<string, byte[]> a in Event.Attachments)
                {
                    msg.Attachments.Add(new MemoryStream(a.Value), a.Key);
                }
                msg.Save(filePath);
            }
        }
    }

    /// <summary>
    /// The fields of one VEVENT or VTODO and the whole calendar text it came from.
    /// </summary>
    internal sealed class CalendarComponent
    {
        public string Kind, Text, Summary, Location, Description, OrganizerEmail, OrganizerName;
        public DateTime Start, End, Due;
        public bool AllDay;
        /// <summary>Attendees: address → name.</summary>
        public List<KeyValuePair<string, string>> Attendees = new List<KeyValuePair<string, string>>();
        /// <summary>Inline binary attachments: file name → bytes.</summary>
        public List<KeyValuePair<string, byte[]>> Attachments = new List<KeyValuePair<string, byte[]>>();

        /// <summary>
        /// Reads the first component of the given kind (VEVENT or VTODO), or null.
        /// </summary>
        public static CalendarComponent Parse(string text, string kind)
        {
            CalendarComponent c = null;
            int depth = 0;
            foreach (ContentLine line in ContentLines.Parse(text))
            {
                if (line.Name == "BEGIN")
                {
                    if (c == null && string.Equals(line.Value, kind, StringComparison.OrdinalIgnoreCase))
                    {
                        c = new CalendarComponent { Kind = kind, Text = Normalize(text) };
                    }
                    else if (c != null) depth++;
                    continue;
                }
                if (c == null) continue;
                if (line.Name == "END")
                {
                    if (depth == 0) break;
                    depth--;
                    continue;
                }
                if (depth > 0) continue; // VALARM and the like

                switch (line.Name)
                {
                    case "SUMMARY": c.Summary = ContentLines.Unescape(line.Value); break;
                    case "LOCATION": c.Location = ContentLines.Unescape(line.Value); break;
                    case "DESCRIPTION": c.Description = ContentLines.Unescape(line.Value); break;
                    case "DTSTART":
                        c.Start = ContentLines.ParseDate(line.Value);
                        c.AllDay = line.Value.Trim().Length == 8;
                        break;
                    case "DTEND": c.End = ContentLines.ParseDate(line.Value); break;
                    case "DUE": c.Due = ContentLines.ParseDate(line.Value); break;
                    case "ORGANIZER":
                        c.OrganizerEmail = Mailto(line.Value);
                        c.OrganizerName = line.Param("CN");
                        break;
                    case "ATTENDEE":
                        c.Attendees.Add(new KeyValuePair<string, string>(Mailto(line.Value), line.Param("CN") ?? Mailto(line.Value)));
                        break;
                    case "ATTACH":
                        if (string.Equals(line.Param("ENCODING"), "BASE64", StringComparison.OrdinalIgnoreCase))
                        {
                            string name = line.Param("X-FILENAME") ?? line.Param("FILENAME") ?? "attachment" + (c.Attachments.Count + 1);
                            c.Attachments.Add(new KeyValuePair<string, byte[]>(name, Convert.FromBase64String(line.Value.Trim())));
                        }
                        break;
                }
            }
            if (c != null && c.End == DateTime.MinValue) c.End = c.AllDay ? c.Start.AddDays(1) : c.Start;
            return c;
        }

        private static string Mailto(string value)
        {
            value = value.Trim();
            return value.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? value.Substring(7) : value;
        }

        private static string Normalize(string text)
        {
            return text.Replace("\r\n", "\n").Replace("\n", "\r\n");
        }

        /// <summary>
        /// Writes a minimal calendar holding one component (DTEND, or DUE for a VTODO).
        /// </summary>
        public static string Write(string kind, string summary, string location, string description, DateTime start, DateTime end)
        {
            StringBuilder sb = new StringBuilder();
            ContentLines.Append(sb, "BEGIN:VCALENDAR");
            ContentLines.Append(sb, "VERSION:2.0");
            ContentLines.Append(sb, "PRODID:-//Aspose.Email stand-in//EN");
            ContentLines.Append(sb, "BEGIN:" + kind);
            ContentLines.Append(sb, "UID:" + Guid.NewGuid().ToString("N"));
            ContentLines.Append(sb, "DTSTAMP:" + ContentLines.FormatDate(DateTime.UtcNow));
            if (start != DateTime.MinValue) ContentLines.Append(sb, "DTSTART:" + ContentLines.FormatDate(start));
            if (end != DateTime.MinValue) ContentLines.Append(sb, (kind == "VTODO" ? "DUE:" : "DTEND:") + ContentLines.FormatDate(end));
            ContentLines.Append(sb, "SUMMARY:" + ContentLines.Escape(summary));
            if (!string.IsNullOrEmpty(location)) ContentLines.Append(sb, "LOCATION:" + ContentLines.Escape(location));
            if (!string.IsNullOrEmpty(description)) ContentLines.Append(sb, "DESCRIPTION:" + ContentLines.Escape(description));
            ContentLines.Append(sb, "END:" + kind);
            ContentLines.Append(sb, "END:VCALENDAR");
            return sb.ToString();
        }

        /// <summary>
        /// The calendar text with its METHOD set to the given value.
        /// </summary>
        public string WithMethod(string method)
        {
            StringBuilder sb = new StringBuilder();
            bool done = false;
            foreach (string line in Text.Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                if (line.StartsWith("METHOD:", StringComparison.OrdinalIgnoreCase)) continue;
                if (line.Length == 0 && sb.Length == 0) continue;
                sb.Append(line).Append("\r\n");
                if (!done && line.Equals("BEGIN:VCALENDAR", StringComparison.OrdinalIgnoreCase))
                {
                    sb.Append("METHOD:").Append(method).Append("\r\n");
                    done = true;
                }
            }
            return sb.ToString().TrimEnd('\r', '\n') + "\r\n";
        }
    }
}

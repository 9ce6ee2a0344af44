// Stand-in for the called part of Aspose.Email (namespace Aspose.Email.Mapi): MapiCalendar and
// MapiTask read from a message's text/calendar part, with their attachments.
using System;
using System.Collections;
using System.Collections.Generic;
using Aspose.Email.Calendar;

namespace Aspose.Email.Mapi
{
    /// <summary>
    /// A file attached to a calendar item or task.
    /// </summary>
    public class MapiAttachment
    {
        internal MapiAttachment(string fileName, byte[] binaryData)
        {
            FileName = fileName;
            BinaryData = binaryData;
        }

        /// <summary>The attachment's file name.</summary>
        public string FileName { get; private set; }

        /// <summary>The attachment's content.</summary>
        public byte[] BinaryData { get; private set; }
    }

    /// <summary>
    /// The attachments of an item.
    /// </summary>
    public class MapiAttachmentCollection : IEnumerable<MapiAttachment>
    {
        private readonly List<MapiAttachment> items = new List<MapiAttachment>();

        internal void Add(MapiAttachment attachment)
        {
            items.Add(attachment);
        }

        /// <summary>The number of attachments.</summary>
        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>Enumerates the attachments.</summary>
        public IEnumerator<MapiAttachment> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A calendar item (VEVENT).
    /// </summary>
    public class MapiCalendar : IMapiMessageItem
    {
        /// <summary>
        /// Creates an empty calendar item.
        /// </summary>
        public MapiCalendar()
        {
            Attachments = new MapiAttachmentCollection();
            Subject = Location = Body = "";
        }

        internal MapiCalendar(CalendarComponent ev, MapiAttachmentCollection attachments) : this()
        {
            Subject = ev.Summary ?? "";
            Location = ev.Location ?? "";
            Body = ev.Description ?? "";
            StartDate = ev.Start;
            EndDate = ev.End;
            CalendarText = ev.Text;
            foreach (KeyValuePair<string, byte[]> a in ev.Attachments) attachments.Add(new MapiAttachment(a.Key, a.Value));
            Attachments = attachments;
        }

        /// <summary>The SUMMARY.</summary>
        public string Subject { get; private set; }

        /// <summary>The LOCATION.</summary>
        public string Location { get; private set; }

        /// <summary>The DESCRIPTION.</summary>
        public string Body { get; private set; }

        /// <summary>The start (DTSTART).</summary>
        public DateTime StartDate { get; private set; }

        /// <summary>The end (DTEND).</summary>
        public DateTime EndDate { get; private set; }

        /// <summary>The attachments.</summary>
        public MapiAttachmentCollection Attachments { get; private set; }

        /// <summary>The iCalendar text the item was read from, or null for a new item.</summary>
        internal string CalendarText { get; private set; }

        /// <summary>The item as iCalendar text.</summary>
        internal string ToICalendar()
        {
            return CalendarText ?? CalendarComponent.Write("VEVENT", Subject, Location, Body, StartDate, EndDate);
        }
    }

    /// <summary>
    /// A task (VTODO).
    /// </summary>
    public class MapiTask : IMapiMessageItem
    {
        /// <summary>
        /// Creates an empty task.
        /// </summary>
        public MapiTask()
        {
            Attachments = new MapiAttachmentCollection();
            Subject = Body = "";
        }

        internal MapiTask(CalendarComponent todo, MapiAttachmentCollection attachments) : this()
        {
            Subject = todo.Summary ?? "";
            Body = todo.Description ?? "";
            StartDate = todo.Start;
            DueDate = todo.Due;
            CalendarText = todo.Text;
            foreach (KeyValuePair<string, byte[]> a in todo.Attachments) attachments.Add(new MapiAttachment(a.Key, a.Value));
            Attachments = attachments;
        }

        /// <summary>The SUMMARY.</summary>
        public string Subject { get; private set; }

        /// <summary>The DESCRIPTION.</summary>
        public string Body { get; private set; }

        /// <summary>The start (DTSTART).</summary>
        public DateTime StartDate { get; private set; }

        /// <summary>The due time (DUE).</summary>
        public DateTime DueDate { get; private set; }

        /// <summary>The attachments.</summary>
        public MapiAttachmentCollection Attachments { get; private set; }

        /// <summary>The iCalendar text the task was read from, or null for a new task.</summary>
        internal string CalendarText { get; private set; }

        /// <summary>The task as iCalendar text.</summary>
        internal string ToICalendar()
        {
            return CalendarText ?? CalendarComponent.Write("VTODO", Subject, null, Body, StartDate, DueDate);
        }
    }
}

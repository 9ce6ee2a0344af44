using System;

namespace ZenvoTec.Resources
{
    /// <summary>
    /// One row of the per-page download log.
    /// </summary>
    public class LogItem
    {
        /// <summary>The item's Exchange id.</summary>
        public string ItemsId { get; set; }

        /// <summary>The item's subject (a contact's display name).</summary>
        public string ItemsSubject { get; set; }

        /// <summary>The source folder path.</summary>
        public string ItemsFolder { get; set; }

        /// <summary>Success or Error.</summary>
        public string ItemsStatus { get; set; }

        /// <summary>"Download Items", "Already Download Items" or an error message.</summary>
        public string comments { get; set; }

        /// <summary>When the row was made.</summary>
        public DateTime DateTime { get; set; }
    }
}

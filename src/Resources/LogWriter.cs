using System.Globalization;
using System.IO;
using System.Text;

namespace ZenvoTec.Resources
{
    /// <summary>
    /// Writes LogItem rows to a CSV file, with a header row when the file is new.
    /// </summary>
    public class LogWriter
    {
        private StreamWriter writer;

        /// <summary>
        /// Opens the CSV at path for appending, creating it with its header row when missing.
        /// </summary>
        public void LogWriterOpen(string path)
        {
            LogWriterClose();
            bool isNew = !File.Exists(path) || new FileInfo(path).Length == 0;
            writer = new StreamWriter(path, true, new UTF8Encoding(false));
            if (isNew)
            {
                writer.WriteLine("ItemsId,ItemsSubject,ItemsFolder,ItemsStatus,comments,DateTime");
                writer.Flush();
            }
        }

        /// <summary>
        /// Appends one row; fields holding commas, quotes or line breaks are quoted.
        /// </summary>
        public void Write(LogItem item)
        {
            if (writer == null || item == null)
            {
                return;
            }
            writer.WriteLine(string.Join(",", Quote(item.ItemsId), Quote(item.ItemsSubject), Quote(item.ItemsFolder),
                Quote(item.ItemsStatus), Quote(item.comments), Quote(item.DateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))));
            writer.Flush();
        }

        /// <summary>
        /// Closes the file; nothing happens when none is open.
        /// </summary>
        public void LogWriterClose()
        {
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }
        }

        private static string Quote(string value)
        {
            if (value == null)
            {
                return "";
            }
            if (value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return value;
            }
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}

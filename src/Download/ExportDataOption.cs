namespace ZenvoTec.Download
{
    /// <summary>
    /// One row of the export option list. The designer binds the list's columns and check boxes
    /// to these property names.
    /// </summary>
    public class ExportDataOption
    {
        public bool exportcheck { get; set; }
        public string ExportOption { get; set; }
        public string ExportDesc { get; set; }
    }
}

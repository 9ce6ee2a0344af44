using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Aspose.Email.Mapi;
using PdfSharp;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using TheArtOfDev.HtmlRenderer.PdfSharp;

namespace ZenvoTec.Download
{
    /// <summary>
    /// Writes a message as a PDF: its headers and body as HTML, rendered by HtmlRenderer.PdfSharp.
    /// </summary>
    public class PDFCreator
    {
        static PDFCreator()
        {
            // PdfSharp's own font lookup reads fonts through Win32 GDI, which Mono lacks; there
            // the fonts come from the font files instead.
            if (Environment.OSVersion.Platform == PlatformID.Unix && GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new FontFileResolver();
            }
        }

        /// <summary>
        /// Renders the message's From, To, Date and Subject and its body to an A4 PDF at outputPath.
        /// </summary>
        public void CreatePDFFromHTMLFile(MapiMessage message, string outputPath)
        {
            using (PdfDocument pdf = PdfGenerator.GeneratePdf(ToHtml(message), PageSize.A4, 20, null, null, SkipRemoteImage))
            {
                pdf.Info.Title = message.Subject;
                pdf.Info.Author = message.SenderName;
                pdf.Save(outputPath);
            }
        }

        /// <summary>
        /// The page: a header table, a rule, then the HTML body or the text body.
        /// </summary>
        private static string ToHtml(MapiMessage message)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><meta charset=\"utf-8\"></head><body style=\"font-family: Arial; font-size: 10pt\"><table>");
            Row(html, "From", string.IsNullOrEmpty(message.SenderEmailAddress) || message.SenderName == message.SenderEmailAddress
                ? message.SenderName : message.SenderName + " <" + message.SenderEmailAddress + ">");
            Row(html, "To", message.DisplayTo);
            Row(html, "Date", message.DeliveryTime == DateTime.MinValue ? "" : message.DeliveryTime.ToString("F"));
            Row(html, "Subject", message.Subject);
            html.Append("</table><hr/>");

            if (!string.IsNullOrEmpty(message.BodyHtml))
            {
                // Only the content of the body element is kept, so the page stays one document.
                string body = message.BodyHtml;
                int open = body.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
                int close = body.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
                if (open >= 0 && body.IndexOf('>', open) > 0)
                {
                    int start = body.IndexOf('>', open) + 1;
                    body = body.Substring(start, (close > start ? close : body.Length) - start);
                }
                html.Append(body);
            }
            else
            {
                html.Append("<div>").Append(WebUtility.HtmlEncode(message.Body).Replace("\r\n", "\n").Replace("\n", "<br/>")).Append("</div>");
            }
            html.Append("</body></html>");
            return html.ToString();
        }

        private static void Row(StringBuilder html, string name, string value)
        {
            html.Append("<tr><td><b>").Append(name).Append(":</b></td><td>").Append(WebUtility.HtmlEncode(value ?? "")).Append("</td></tr>");
        }

        /// <summary>
        /// Images other than data: URIs (remote or cid: parts) are left out instead of fetched.
        /// </summary>
        private static void SkipRemoteImage(object sender, TheArtOfDev.HtmlRenderer.Core.Entities.HtmlImageLoadEventArgs e)
        {
            if (e.Src == null || !e.Src.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
            {
                e.Handled = true;
                e.Callback();
            }
        }
    
        /// <summary>
        /// Maps every font family to the DejaVu files (sans, serif or mono by the family's name)
        /// found under the usual Unix font folders.
        /// </summary>
        private sealed class FontFileResolver : IFontResolver
        {
            private readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public FontFileResolver()
            {
                string home = Environment.GetEnvironmentVariable("HOME") ?? "";
                foreach (string dir in new[] { "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".fonts") })
                {
                    if (!Directory.Exists(dir)) continue;
                    foreach (string file in Directory.GetFiles(dir, "*.ttf", SearchOption.AllDirectories))
                    {
                        string name = Path.GetFileNameWithoutExtension(file);
                        if (!files.ContainsKey(name)) files[name] = file;
                    }
                }
            }

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                string family = (familyName ?? "").ToLowerInvariant();
                bool serif = family.Contains("times") || family.Contains("serif") && !family.Contains("sans") || family.Contains("georgia");
                bool mono = family.Contains("courier") || family.Contains("mono") || family.Contains("consolas");
                string face = mono ? "DejaVuSansMono" : serif ? "DejaVuSerif" : "DejaVuSans";
                string slant = serif ? "Italic" : "Oblique";
                string styled = face + (isBold && isItalic ? "-Bold" + slant : isBold ? "-Bold" : isItalic ? "-" + slant : "");
                if (files.ContainsKey(styled)) return new FontResolverInfo(styled);
                if (files.ContainsKey(face)) return new FontResolverInfo(face, isBold, isItalic);
                foreach (string any in files.Keys) return new FontResolverInfo(any, isBold, isItalic);
                return null;
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes(files[faceName]);
            }
        }
    }
}

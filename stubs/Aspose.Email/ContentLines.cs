// Stand-in for the called part of Aspose.Email: the small line-based reader and writer of
// iCalendar (RFC 5545) and vCard (RFC 6350/2426) text that the calendar and contact types use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Aspose.Email
{
    /// <summary>
    /// One content line: NAME;PARAM=VALUE,...:value, with its value unescaped.
    /// </summary>
    internal sealed class ContentLine
    {
        public string Name;
        public Dictionary<string, List<string>> Params = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        public string Value;

        /// <summary>True when a parameter (TYPE by default) holds the value, ignoring case.</summary>
        public bool Has(string value, string param = "TYPE")
        {
            List<string> values;
            if (Params.TryGetValue(param, out values))
            {
                foreach (string v in values)
                {
                    if (string.Equals(v, value, StringComparison.OrdinalIgnoreCase)) return true;
                }
            }
            // vCard 2.1 writes bare types: TEL;HOME;FAX:...
            return Params.ContainsKey(value) && Params[value].Count == 0;
        }

        /// <summary>The first value of a parameter, or null.</summary>
        public string Param(string name)
        {
            List<string> values;
            return Params.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
        }
    }

    /// <summary>
    /// Reads and writes content lines: unfolding, parameters, text escapes and folding.
    /// </summary>
    internal static class ContentLines
    {
        /// <summary>Parses unfolded content lines from iCalendar or vCard text.</summary>
        public static List<ContentLine> Parse(string text)
        {
            List<ContentLine> result = new List<ContentLine>();
            List<string> lines = new List<string>();
            foreach (string raw in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                if ((raw.StartsWith(" ") || raw.StartsWith("\t")) && lines.Count > 0)
                {
                    lines[lines.Count - 1] += raw.Substring(1);
                }
                else if (raw.Length > 0)
                {
                    lines.Add(raw);
                }
            }

            foreach (string line in lines)
            {
                ContentLine cl = ParseLine(line);
                if (cl != null) result.Add(cl);
            }
            return result;
        }

        private static ContentLine ParseLine(string line)
        {
            // The value starts at the first colon outside a quoted parameter value.
            bool quoted = false;
            int colon = -1;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"') quoted = !quoted;
                else if (line[i] == ':' && !quoted) { colon = i; break; }
            }
            if (colon < 0) return null;

            ContentLine cl = new ContentLine();
            List<string> parts = SplitOutsideQuotes(line.Substring(0, colon), ';');
            string name = parts[0];
            int dot = name.IndexOf('.');
            cl.Name = (dot >= 0 ? name.Substring(dot + 1) : name).ToUpperInvariant();
            for (int i = 1; i < parts.Count; i++)
            {
                int eq = parts[i].IndexOf('=');
                string key = eq < 0 ? parts[i] : parts[i].Substring(0, eq);
                if (!cl.Params.ContainsKey(key)) cl.Params[key] = new List<string>();
                if (eq >= 0)
                {
                    foreach (string v in SplitOutsideQuotes(parts[i].Substring(eq + 1), ','))
                    {
                        // vCard 4 may quote a TYPE list: TYPE="work,voice".
                        if (key.Equals("TYPE", StringComparison.OrdinalIgnoreCase)) cl.Params[key].AddRange(v.Trim('"').Split(','));
                        else cl.Params[key].Add(v.Trim('"'));
                    }
                }
            }
            cl.Value = line.Substring(colon + 1);
            if (string.Equals(cl.Param("ENCODING"), "QUOTED-PRINTABLE", StringComparison.OrdinalIgnoreCase))
            {
                cl.Value = DecodeQuotedPrintable(cl.Value, cl.Param("CHARSET"));
            }
            return cl;
        }

        private static List<string> SplitOutsideQuotes(string s, char sep)
        {
            List<string> parts = new List<string>();
            StringBuilder sb = new StringBuilder();
            bool quoted = false;
            foreach (char c in s)
            {
                if (c == '"') quoted = !quoted;
                if (c == sep && !quoted) { parts.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(c);
            }
            parts.Add(sb.ToString());
            return parts;
        }

        private static string DecodeQuotedPrintable(string value, string charset)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '=' && i + 2 < value.Length
                    && Uri.IsHexDigit(value[i + 1]) && Uri.IsHexDigit(value[i + 2]))
                {
                    bytes.Add(Convert.ToByte(value.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                {
                    bytes.Add((byte)value[i]);
                }
            }
            Encoding enc = Encoding.UTF8;
            try { if (charset != null) enc = Encoding.GetEncoding(charset); } catch { }
            return enc.GetString(bytes.ToArray());
        }

        /// <summary>Splits a structured value (N, ADR, ORG) on unescaped semicolons and unescapes each part.</summary>
        public static string[] Components(string value, int count)
        {
            List<string> parts = new List<string>();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length) { sb.Append(value[i]).Append(value[i + 1]); i++; }
                else if (value[i] == ';') { parts.Add(Unescape(sb.ToString())); sb.Clear(); }
                else sb.Append(value[i]);
            }
            parts.Add(Unescape(sb.ToString()));
            while (parts.Count < count) parts.Add("");
            return parts.ToArray();
        }

        /// <summary>Undoes the text escapes \n \, \; \\.</summary>
        public static string Unescape(string value)
        {
            if (value == null || value.IndexOf('\\') < 0) return value;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char n = value[++i];
                    sb.Append(n == 'n' || n == 'N' ? '\n' : n);
                }
                else sb.Append(value[i]);
            }
            return sb.ToString();
        }

        /// <summary>Escapes text for a value: backslash, comma, semicolon and new lines.</summary>
        public static string Escape(string value)
        {
            if (value == null) return "";
            return value.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
                .Replace("\r\n", "\n").Replace("\n", "\\n");
        }

        /// <summary>Appends one line, folded at 75 characters, ended by CRLF.</summary>
        public static void Append(StringBuilder sb, string line)
        {
            while (line.Length > 75)
            {
                int cut = 75;
                if (char.IsHighSurrogate(line[cut - 1])) cut--;
                sb.Append(line, 0, cut).Append("\r\n ");
                line = line.Substring(cut);
            }
            sb.Append(line).Append("\r\n");
        }

        /// <summary>
        /// Parses DATE or DATE-TIME values: UTC ("Z") times become local time, floating or TZID
        /// times are kept as written.
        /// </summary>
        public static DateTime ParseDate(string value)
        {
            if (string.IsNullOrEmpty(value)) return DateTime.MinValue;
            value = value.Trim();
            DateTime d;
            if (value.EndsWith("Z", StringComparison.OrdinalIgnoreCase)
                && DateTime.TryParseExact(value.TrimEnd('Z', 'z'), "yyyyMMdd'T'HHmmss", CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out d))
            {
                return DateTime.SpecifyKind(d, DateTimeKind.Utc).ToLocalTime();
            }
            if (DateTime.TryParseExact(value, new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd'T'HHmm", "yyyyMMdd", "yyyy-MM-dd" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
            {
                return d;
            }
            return DateTime.MinValue;
        }

        /// <summary>Formats a time as a UTC DATE-TIME value.</summary>
        public static string FormatDate(DateTime value)
        {
            if (value.Kind != DateTimeKind.Utc) value = value.ToUniversalTime();
            return value.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture);
        }
    }
}

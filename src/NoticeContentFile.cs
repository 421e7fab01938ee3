/*
 * Loads the notice document from a JSON file and falls back to the built-in document when reading,
 * parsing or validation fails. If the file is absent, the built-in document is first written
 * there. CreateDefaultFile writes to a uniquely named temporary file, flushes it to disk and then
 * moves it into place. Validate enforces what the view depends on: a non-empty title and button
 * text, 1 to 64 paragraphs each with text, and a style of body or feature.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;

namespace FehuServerNotice
{
    internal static class NoticeContentFile
    {
        /// <summary>
        /// 131072 bytes; a larger file is refused before any parsing.
        /// </summary>
        internal const int MaximumFileBytes = 128 * 1024;

        internal static NoticeDocument LoadOrCreate(string path, Action<string> warn)
        {
            try {
                if (!File.Exists(path)) CreateDefaultFile(path);
                using (FileStream stream = File.OpenRead(path)) {
                    if (stream.Length > MaximumFileBytes) throw new InvalidDataException("Notice JSON exceeds 128 KiB.");
                    // If the first three bytes are the UTF-8 byte order mark they are skipped;
                    // otherwise the stream is rewound so the JSON reader sees every byte.
                    if (stream.Length >= 3) { int b0=stream.ReadByte(), b1=stream.ReadByte(), b2=stream.ReadByte();
                        if (b0!=0xEF || b1!=0xBB || b2!=0xBF) stream.Position=0; }
                    // Reader quotas are set to maximum, so the size check above is what bounds the
                    // input.
                    using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(stream, XmlDictionaryReaderQuotas.Max)) {
                        // ReadObject consumes one JSON value, and the loop that follows rejects
                        // anything after it except whitespace.
                        NoticeDocument document = (NoticeDocument)new DataContractJsonSerializer(typeof(NoticeDocument)).ReadObject(reader);
                        while (reader.Read()) if (reader.NodeType != XmlNodeType.Whitespace) throw new InvalidDataException("Unexpected data after the notice JSON.");
                        // Validate may fill in missing styles, so the returned document can differ
                        // from the file.
                        Validate(document); return document;
                    }
                }
            } catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is UnauthorizedAccessException ||
                ex is System.Runtime.Serialization.SerializationException || ex is XmlException || ex is FormatException) {
                // Only the listed I/O, access, format and serialization exceptions reach this
                // point; the warning carries the exception message, and the caller gets the
                // built-in text.
                if (warn != null) warn("Notice text JSON could not be loaded; using built-in text. " + ex.Message);
                return NoticeContent.CreateDefault();
            }
        }

        private static void Validate(NoticeDocument document)
        {
            // Null or whitespace-only title or button text is refused here, since IsRequired only
            // demands that the keys exist.
            if (document == null || string.IsNullOrWhiteSpace(document.Title) ||
                string.IsNullOrWhiteSpace(document.ButtonText)) throw new InvalidDataException("Notice title and buttonText must be non-empty strings.");
            // An array with no entries or more than 64 entries is refused.
            if (document.Paragraphs == null || document.Paragraphs.Length == 0 || document.Paragraphs.Length > 64)
                throw new InvalidDataException("Notice paragraphs must contain between 1 and 64 entries.");
            foreach (NoticeParagraph paragraph in document.Paragraphs) {
                if (paragraph == null || string.IsNullOrWhiteSpace(paragraph.Text)) throw new InvalidDataException("Each notice paragraph needs non-empty text.");
                // A missing or empty style becomes "body", which makes the field optional; other
                // values, including "Body" in another case, are rejected below.
                if (string.IsNullOrEmpty(paragraph.Style)) paragraph.Style = "body";
                if (paragraph.Style != "body" && paragraph.Style != "feature") throw new InvalidDataException("Paragraph style must be body or feature.");
            }
        }

        private static void CreateDefaultFile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // A GUID suffix gives a unique temporary name in the same directory as the target.
            string temporary = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            try {
                // CreateNew throws instead of overwriting if that temporary name already exists.
                using (FileStream stream = new FileStream(temporary, FileMode.CreateNew, FileAccess.Write, FileShare.None)) {
                    // Writes UTF-8 without a byte order mark, does not take ownership of the
                    // stream, and indents with two spaces.
                    using (XmlDictionaryWriter writer = JsonReaderWriterFactory.CreateJsonWriter(stream, new UTF8Encoding(false), false, true, "  ")) {
                        new DataContractJsonSerializer(typeof(NoticeDocument)).WriteObject(writer, NoticeContent.CreateDefault());
                        writer.Flush();
                    }
                    // Flush(true) pushes the bytes to disk before the move makes the file visible
                    // under its real name.
                    stream.Flush(true);
                }
                // File.Move throws if the target has appeared in the meantime; LoadOrCreate
                // catches that IOException and returns the built-in document.
                File.Move(temporary, path);
            } finally { if (File.Exists(temporary)) File.Delete(temporary); }
        }
    }
}

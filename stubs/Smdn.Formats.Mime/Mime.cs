// Stand-in for the Smdn.Formats.Mime library (and the MimeType of its Smdn core): the members the product calls,
// each parsing with MimeKit. An attached file is every leaf part of a multipart body, in order (a single-part
// body counts only when it is marked as an attachment).
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Kit = MimeKit;

namespace Smdn
{
    public class MimeType
    {
        internal MimeType(Kit.ContentType t) { Type = t.MediaType; SubType = t.MediaSubtype; }

        public string Type { get; }
        public string SubType { get; }

        public override string ToString() => Type + "/" + SubType;
    }
}

namespace Smdn.Formats.Mime
{
    public class Mail : IDisposable
    {
        readonly Kit.MimeMessage m;

        Mail(Kit.MimeMessage m) { this.m = m; }

        public static Mail Load(string file) => new Mail(Kit.MimeMessage.Load(file));

        public static Mail LoadMail(string mail) => new Mail(MimeMessage.Parse(mail));

        public string Subject => m.Subject;
        public DateTime? Date => m.Headers.Contains(Kit.HeaderId.Date) ? m.Date.LocalDateTime : (DateTime?)null;
        public string From => m.From.ToString();
        public string To => m.To.ToString();
        public Smdn.MimeType MimeType => new Smdn.MimeType(m.Body.ContentType);

        public ReadOnlyCollection<AttachedFile> AttachedFiles =>
            (m.Body is Kit.Multipart ? m.BodyParts : m.Attachments).OfType<Kit.MimePart>().Select(p => new AttachedFile(p)).ToList().AsReadOnly();

        public void Dispose() => m.Dispose();
    }

    public class AttachedFile
    {
        readonly Kit.MimePart p;

        internal AttachedFile(Kit.MimePart p) { this.p = p; }

        public string FileName => p.FileName;
        public Smdn.MimeType MimeType => new Smdn.MimeType(p.ContentType);

        // The decoded content (transfer encoding undone) to the reader; the reader is not to be closed by the caller.
        public void ReadContent(Action<BinaryReader> read)
        {
            using (var s = new MemoryStream())
            {
                p.Content?.DecodeTo(s);
                s.Position = 0;
                read(new BinaryReader(s));
            }
        }

        public void SaveContent(string path)
        {
            using (var f = File.Create(path)) p.Content?.DecodeTo(f);
        }
    }

    public class MimeMessage
    {
        readonly Kit.MimeEntity body;

        MimeMessage(Kit.MimeEntity body) { this.body = body; }

        public static MimeMessage LoadMessage(string message) { using (var m = Parse(message)) return new MimeMessage(m.Body); }

        public string Boundary => body.ContentType.Boundary;
        public Encoding Charset => body.ContentType.CharsetEncoding ?? Encoding.ASCII;   // RFC 2045 default: US-ASCII
        public Smdn.MimeType MimeType => new Smdn.MimeType(body.ContentType);

        internal static Kit.MimeMessage Parse(string text) =>
            Kit.MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));
    }
}

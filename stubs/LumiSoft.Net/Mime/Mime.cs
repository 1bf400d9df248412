// Stand-in for LumiSoft.Net's MIME types (LumiSoft.Net.Mime): a parsed message, its entities
// and mailbox addresses, handed on to MimeKit's parser.
using System.Collections.Generic;
using System.IO;
using System.Text;
using MimeKit;

namespace LumiSoft.Net.Mime
{
    public enum MediaType_enum
    {
        Text_plain,
        Text_html,
        Text,
        Image,
        Audio,
        Video,
        Application,
        Multipart_mixed,
        Multipart_alternative,
        Multipart_related,
        Multipart,
        Message_rfc822,
        Message,
        Unknown
    }

    public class Mime
    {
        private readonly byte[] m_data;
        private readonly MimeMessage m_message;
        private readonly List<MimeEntity> m_entities = new List<MimeEntity>();

        private Mime(byte[] data)
        {
            m_data = data;
            m_message = MimeMessage.Load(new MemoryStream(data));

            // The raw header block runs up to the first empty line.
            int end = data.Length;
            for (int i = 0, lineStart = 0; i < data.Length; i++)
            {
                if (data[i] == '\n')
                {
                    if (i == lineStart || (i == lineStart + 1 && data[lineStart] == '\r'))
                    {
                        end = lineStart;
                        break;
                    }
                    lineStart = i + 1;
                }
            }
            AddEntities(m_message.Body, Encoding.UTF8.GetString(data, 0, end), m_message.Subject);
        }

        public static Mime Parse(byte[] data)
        {
            return new Mime(data);
        }

        /// <summary>The top entity: the message's own header and body.</summary>
        public MimeEntity MainEntity
        {
            get { return m_entities[0]; }
        }

        /// <summary>Every entity in order, multipart ones included, starting with MainEntity.</summary>
        public MimeEntity[] MimeEntities
        {
            get { return m_entities.ToArray(); }
        }

        /// <summary>Entities disposed as attachment, or named and without a disposition.</summary>
        public MimeEntity[] Attachments
        {
            get
            {
                return m_entities.FindAll(e => e.Entity.ContentDisposition != null
                    ? e.Entity.ContentDisposition.IsAttachment
                    : e.ContentType_Name != null).ToArray();
            }
        }

        public string BodyText
        {
            get { return m_message.TextBody; }
        }

        public string BodyHtml
        {
            get { return m_message.HtmlBody; }
        }

        /// <summary>Writes the message as received.</summary>
        public void ToFile(string fileName)
        {
            File.WriteAllBytes(fileName, m_data);
        }

        // Attached messages are single entities: their own parts are not listed.
        private void AddEntities(MimeKit.MimeEntity entity, string headerString, string subject)
        {
            m_entities.Add(new MimeEntity(entity, headerString, subject));
            if (entity is MimeKit.Multipart)
            {
                foreach (MimeKit.MimeEntity child in (MimeKit.Multipart)entity)
                {
                    StringBuilder header = new StringBuilder();
                    foreach (Header field in child.Headers)
                    {
                        header.Append(field.Field).Append(':').Append(Encoding.UTF8.GetString(field.RawValue));
                    }
                    AddEntities(child, header.ToString(), child.Headers[HeaderId.Subject]);
                }
            }
        }
    }

    public class MimeEntity
    {
        internal readonly MimeKit.MimeEntity Entity;

        internal MimeEntity(MimeKit.MimeEntity entity, string headerString, string subject)
        {
            Entity = entity;
            HeaderString = headerString;
            Subject = subject;
        }

        /// <summary>The entity's raw header lines.</summary>
        public string HeaderString { get; private set; }

        public string Subject { get; private set; }

        public MediaType_enum ContentType
        {
            get
            {
                switch (Entity.ContentType.MimeType.ToLowerInvariant())
                {
                    case "text/plain": return MediaType_enum.Text_plain;
                    case "text/html": return MediaType_enum.Text_html;
                    case "multipart/mixed": return MediaType_enum.Multipart_mixed;
                    case "multipart/alternative": return MediaType_enum.Multipart_alternative;
                    case "multipart/related": return MediaType_enum.Multipart_related;
                    case "message/rfc822": return MediaType_enum.Message_rfc822;
                }
                switch (Entity.ContentType.MediaType.ToLowerInvariant())
                {
                    case "text": return MediaType_enum.Text;
                    case "image": return MediaType_enum.Image;
                    case "audio": return MediaType_enum.Audio;
                    case "video": return MediaType_enum.Video;
                    case "application": return MediaType_enum.Application;
                    case "multipart": return MediaType_enum.Multipart;
                    case "message": return MediaType_enum.Message;
                }
                return MediaType_enum.Unknown;
            }
        }

        /// <summary>The whole Content-Type value, parameters included; null without the header.</summary>
        public string ContentTypeString
        {
            get { return Entity.Headers[HeaderId.ContentType]; }
        }

        public string ContentType_Name
        {
            get { return Entity.ContentType.Name; }
        }

        public string ContentDisposition_FileName
        {
            get { return Entity.ContentDisposition == null ? null : Entity.ContentDisposition.FileName; }
        }

        /// <summary>The Content-ID value as written, angle brackets included.</summary>
        public string ContentID
        {
            get
            {
                string value = Entity.Headers[HeaderId.ContentId];
                return value == null ? null : value.Trim();
            }
        }

        /// <summary>The decoded content; null for a multipart entity.</summary>
        public byte[] Data
        {
            get
            {
                MemoryStream data = new MemoryStream();
                if (Entity is MimePart && ((MimePart)Entity).Content != null)
                {
                    ((MimePart)Entity).Content.DecodeTo(data);
                }
                else if (Entity is MessagePart)
                {
                    ((MessagePart)Entity).Message.WriteTo(data);
                }
                else
                {
                    return null;
                }
                return data.ToArray();
            }
        }

        public void DataToFile(string fileName)
        {
            File.WriteAllBytes(fileName, Data);
        }
    }

    public class MailboxAddress
    {
        public MailboxAddress(string displayName, string emailAddress)
        {
            DisplayName = displayName;
            EmailAddress = emailAddress;
        }

        public string DisplayName { get; private set; }

        public string EmailAddress { get; set; }

        /// <summary>The part of EmailAddress before '@'.</summary>
        public string LocalPart
        {
            get
            {
                int at = EmailAddress.IndexOf('@');
                return at < 0 ? EmailAddress : EmailAddress.Substring(0, at);
            }
        }

        /// <summary>"Display Name" &lt;address&gt;, or &lt;address&gt; without a display name.</summary>
        public string ToMailboxAddressString()
        {
            if (string.IsNullOrEmpty(DisplayName))
            {
                return "<" + EmailAddress + ">";
            }
            return "\"" + DisplayName + "\" <" + EmailAddress + ">";
        }
    }
}

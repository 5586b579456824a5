/*
 * Wraps an MVCOM mail item, a COM object, behind TemplateItem and reads its body, attachments,
 * transport header and property list lazily, caching each in a field on first access. The header
 * is built once from the COM item: sender, recipients, times, size and source path and format,
 * with each COM sub-object released as soon as it has been copied. Save, export and copy methods
 * turn any failure into Toys.ErrorException with a localized message. _Destroy releases the cached
 * attachment objects and the handler itself, so anything read through ItemHandler has to happen
 * before it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;

using Zaltenor.Mail;
using Zaltenor.Toys;

using IO = System.IO;
using IOFile = System.IO.File;

namespace Zaltenor.MV.Detail
{
    public class MailItem : TemplateItem<MVCOM.MailItem>
    {
        /// <summary>
        /// Cached attachment COM objects: null until _InitAttachments runs, left empty for
        /// MHT/MHTML sources, and released one by one in _Destroy.
        /// </summary>
        private List<MVCOM.AttachmentItem> _atts = null;

        /// <summary>
        /// _body is also the loaded flag for _InitBody: while it is null, the body, the plain text
        /// and the body type are all read again.
        /// </summary>
        private string _body = null;
        private string _bodyPlainText = null;
        private BodyType _bodyType;

        /// <summary>
        /// An empty string, not null, marks a header that was looked up and found absent, so the
        /// lookup is not repeated.
        /// </summary>
        private string _transportHeader = null;


        private MailProperty[] _properties = null;


        /// <summary>
        /// ItemHandler.FileType integers are cast directly to this enum, so its members take the
        /// values 0 to 3 in the declared order.
        /// </summary>
        private enum MVCOM_FileType { FilePST, FileMSG, FileEML, FileTNEF }

        public MailItem(MVCOM.MailItem h)
            : base(h)
        {
        }

        #region TemplateItem<MVCOM.MailItem> Members

        public override int AttachmentCount
        {
            get { _InitAttachments(); return _atts.Count; }
        }

        public override BodyType BodyType
        {
            get { _InitBody(); return _bodyType; }
        }

        public override string Body
        {
            get { _InitBody(); return _body; }
        }

        public override string BodyAsPlainText
        {
            get { _InitBody(); return _bodyPlainText; }
        }

        public override string TransportHeader
        {
            get
            {
                if (_transportHeader == null)
                {
                    MVCOM.IMailProperties props = this.ItemHandler.Properties;
                    MVCOM.IMailProperty th = props.ItemByTag(MVCOM.PropTags.PR_TRANSPORT_MESSAGE_HEADERS_W);

                    if (th == null)
                    {
                        _transportHeader = string.Empty;
                    }
                    else
                    {
                        _transportHeader = th.Value;
                    }

                    // The property collection is released whether or not the tag was found; th is
                    // released only if it exists.
                    Marshal.ReleaseComObject(props);
                    props = null;

                    if (th != null)
                    {
                        Marshal.ReleaseComObject(th);
                        th = null;
                    }
                }
                return _transportHeader;
            }
        }

        public override MailProperty[] Properties
        {
            get
            {
                if (_properties == null)
                {
                    List<MailProperty> array = new List<MailProperty>();

                    MVCOM.IMailProperties props = this.ItemHandler.Properties;

                    foreach (MVCOM.IMailProperty prop in props)
                    {
                        // A tag with a PropTags member gets that member's name; Enum.GetName
                        // returns null for an unknown tag, and the COM property's own Name is used
                        // instead.
                        string name = Enum.GetName(typeof(MVCOM.PropTags), prop.MAPITag);
                        if (string.IsNullOrEmpty(name))
                        {
                            name = prop.Name;
                        }
                        MailProperty smart_prop = new MailProperty(prop.Id, prop.ParentId, prop.MAPITag, name, prop.Value);
                        array.Add(smart_prop);

                        // Each COM property is released right after its values are copied into the
                        // managed MailProperty, so the cached array holds no COM references.
                        Marshal.ReleaseComObject(prop);
                    }

                    _properties = array.ToArray();
                    Marshal.ReleaseComObject(props);
                }

                return _properties;
            }
        }

        /// <summary>
        /// Display name falls back from Name to FileName to "ATT_" plus the index, e.g. index 3
        /// with neither set gives "ATT_3"; an index outside the cached list throws from List.
        /// </summary>
        public override string GetAttachmentName(int index)
        {
            string name = string.Empty;

            _InitAttachments();

            MVCOM.AttachmentItem item = _atts[index];
            if (!string.IsNullOrEmpty(item.Name))
            {
                name += item.Name;
            }
            else if (!string.IsNullOrEmpty(item.FileName))
            {
                name += item.FileName;
            }
            else
            {
                name += "ATT_" + index.ToString();
            }

            return name;
        }

        /// <summary>
        /// Same fallback as GetAttachmentName, with FileName tried before Name; the result is then
        /// passed through Folders.NormalizeFileName.
        /// </summary>
        public override string GetAttachmentFileName(int index)
        {
            string name = string.Empty;

            _InitAttachments();

            MVCOM.AttachmentItem item = _atts[index];
            if (!string.IsNullOrEmpty(item.FileName))
            {
                name += item.FileName;
            }
            else if (!string.IsNullOrEmpty(item.Name))
            {
                name += item.Name;
            }
            else
            {
                name += "ATT_" + index.ToString();
            }

            name = Folders.NormalizeFileName(name);

            // Append '.msg' to TNEF attachment if there are any.
            if ((int)MVCOM.AttachmentTypes.AttachmentTypeMessage == item.Type
                && 0 != string.Compare(FileExtension.Msg, IO.Path.GetExtension(name), true))
            {
                // Only attachments of message type whose extension does not already match
                // FileExtension.Msg (compared ignoring case) get it appended, so the extension is
                // never doubled.
                name += FileExtension.Msg;
            }

            return name;
        }

        public override Zaltenor.Mail.AttachmentType GetAttachmentType(int index)
        {
            _InitAttachments();

            Zaltenor.Mail.AttachmentType type;
            MVCOM.AttachmentItem item = _atts[index];
            // Note that the message type maps to Tnef, not EmbeddedMessage; any unknown type value
            // falls through to ByValue.
            switch (item.Type)
            {
                case (int)MVCOM.AttachmentTypes.AttachmentTypeEmbeddedMessage:
                    type = Zaltenor.Mail.AttachmentType.EmbeddedMessage;
                    break;
                case (int)MVCOM.AttachmentTypes.AttachmentTypeMessage:
                    type = Zaltenor.Mail.AttachmentType.Tnef;
                    break;
                case (int)MVCOM.AttachmentTypes.AttachmentTypeOLE:
                    type = Zaltenor.Mail.AttachmentType.Ole;
                    break;
                case (int)MVCOM.AttachmentTypes.AttachmentTypeByValue:
                default:
                    type = Zaltenor.Mail.AttachmentType.ByValue;
                    break;
            }
            return type;
        }

        public override string GetAttachmentCID(int index)
        {
            string cid = string.Empty;

            _InitAttachments();
            MVCOM.AttachmentItem item = _atts[index];

            cid = item.CID;

            return cid;
        }

        public override void SaveAttachment(int index, string path)
        {
            _InitAttachments();

            MVCOM.AttachmentItem item = _atts[index];

            // Save current attachment name.
            string name = item.Name;

            // Any failure from the COM save is rethrown as ErrorException naming the attachment,
            // with the inner message on a new line.
            try
            {
                item.Save(path);
            }
            catch (Exception e)
            {
                throw new Toys.ErrorException(
                    Localizer.Error_CantSaveAttachment + " -> "
                    + name + " : " + System.Environment.NewLine + e.Message, e);
            }
        }

        public override void SaveBody(string path)
        {
            try
            {
                // The body is exported in the same type that _InitBody picks, as chosen by
                // GetProperBodyType.
                this.ItemHandler.ExportBody(this.ItemHandler.GetProperBodyType(), path);
            }
            catch (Exception e)
            {
                throw new Toys.ErrorException(Localizer.Error_CantSaveBody, e);
            }
        }

        public override void Save(string path)
        {
            try
            {
                ItemHandler.Save(path);
            }
            catch (Exception e)
            {
                throw new Toys.ErrorException(Localizer.Error_CantSaveMail, e);
            }
        }

        public override void SaveToEML(string path)
        {
            try
            {
                // Emf is what _ConvertMailSourceFormat gives EML items; for it and the MHT formats
                // the source file is already in EML form and is copied as is. File.Copy without
                // overwrite fails if path exists, which surfaces as ErrorException.
                if (this.Header.SourceFormat == MailFileFormat.Emf
                    || this.Header.SourceFormat == MailFileFormat.Mht
                    || this.Header.SourceFormat == MailFileFormat.Mhtml)
                {
                    IOFile.Copy(this.Header.SourcePath, path);
                }
                else
                {
                    this.ItemHandler.SaveToEML(path);
                }
            }
            catch (Exception e)
            {
                throw new Toys.ErrorException(Localizer.Error_CantSaveEMLMail, e);
            }
        }

        public override void CopyTo(string path)
        {
            try
            {
                // A PST extension on the file name overrides the type reported by FileType, so
                // such items always take the single-message save path below.
                MVCOM_FileType filetype = (MVCOM_FileType)ItemHandler.FileType;

                // Use real file type rather than MVCOM result.
                MailFileFormat mailfileformat = Helper.GetFileTypeByExtension(ItemHandler.FileName);
                if (mailfileformat == MailFileFormat.Pst)
                {
                    filetype = MVCOM_FileType.FilePST;
                }

                if (MVCOM_FileType.FilePST != filetype)
                {
                    // Make sure target dir is exists.
                    string targetDir = IO.Path.GetDirectoryName(path);
                    // GetDirectoryName gives an empty string for a bare file name, which stands for
                    // the current directory and is not created.
                    if (!string.IsNullOrEmpty(targetDir) && !IO.Directory.Exists(targetDir))
                    {
                        // The whole physical source file is copied only for non-PST items, where
                        // the file holds just this message.
                        IO.Directory.CreateDirectory(targetDir);
                    }

                    // Copy the physical file.
                    IOFile.Copy(ItemHandler.FileName, path);
                }
                else
                {
                    // Save only current message from PST/OST.
                    ItemHandler.Save(path);
                }
            }
            catch (Exception e)
            {
                throw new Toys.ErrorException(Localizer.Error_CantSaveMail, e);
            }
        }

        /// <summary>
        /// Expects six space-separated fields in the order day, month, year, hour, minute, second.
        /// The value is built with an unspecified kind, which ToLocalTime treats as UTC. A missing
        /// field, a non-number or an out-of-range part yields DateTime.MinValue.
        /// </summary>
        public static DateTime ConvertToLocalTime(string time)
        {
            DateTime dt;
            try
            {
                string[] pieces = time.Split(' ');
                dt = new DateTime(
                    int.Parse(pieces[2]),
                    int.Parse(pieces[1]),
                    int.Parse(pieces[0]),
                    int.Parse(pieces[3]),
                    int.Parse(pieces[4]),
                    int.Parse(pieces[5]));
                dt = dt.ToLocalTime();
            }
            catch
            {
                dt = DateTime.MinValue;
            }
            return dt;
        }

        #endregion

        protected override MailHeader _GetHeader()
        {
            return _ExtractHeader(ItemHandler);
        }

        private static MailHeader _ExtractHeader(MVCOM.MailItem mail)
        {
            MailHeader msg = new MailHeader();

            {
                MailFileFormat format = _ConvertMailSourceFormat(mail);
                // EntryId is only meaningful inside a PST store; other sources get an empty
                // string.
                if (format == MailFileFormat.Pst)
                {
                    msg.EntryId = mail.EntryID;
                }
                else
                {
                    msg.EntryId = string.Empty;
                }
                msg.Size = mail.Size;
                msg.Subject = mail.Subject;
                msg.From = new MailAddress(mail.SenderName, mail.SenderAddress, _ExtractAddrType(mail.SenderAddressType));
                msg.DeliveryTimeUTC = _ExtractDateTime(mail.DeliveryTime);
                msg.SubmitTimeUTC = _ExtractDateTime(mail.SubmitTime);
                msg.HasAttachments = mail.HasAttachments;

                msg.SourcePath = mail.FileName;
                msg.SourceFormat = format;
                // The extension is stripped of its dot and uppercased before it is compared with
                // Helper.OstExtension; SourceFormat itself is left as computed.
                var ext = IO.Path.GetExtension(msg.SourcePath).TrimStart('.').ToUpper();
                if (Helper.OstExtension == ext)
                {
                    msg.SourceSubFormat = MailFileFormat.Ost;
                }

                msg.InternalPath = mail.Path;

                // Each of the To, CC and BCC collections is copied into managed MailAddresses and
                // then released.
                MVCOM.Recipients recipients = mail.To;
                msg.To = _ExtractRecipients(recipients);
                Marshal.ReleaseComObject(recipients);
                recipients = null;

                recipients = mail.CC;
                msg.CC = _ExtractRecipients(recipients);
                Marshal.ReleaseComObject(recipients);
                recipients = null;

                recipients = mail.BCC;
                msg.BCC = _ExtractRecipients(recipients);
                Marshal.ReleaseComObject(recipients);
                recipients = null;
            }
            return msg;
        }

        /// <summary>
        /// Only a type value of 1 counts as Email; every other value, including 0 and negatives,
        /// maps to User.
        /// </summary>
        public static MailAddressType _ExtractAddrType(int type)
        {
            MailAddressType at;
            if (1 == type)
            {
                at = MailAddressType.Email;
            }
            else
            {
                at = MailAddressType.User;
            }
            return at;
        }

        /// <summary>
        /// Same field order as ConvertToLocalTime, but the value is not converted to local time,
        /// and anything other than exactly six pieces gives MinValue. A doubled space yields an
        /// empty piece and a count of seven, so it gives MinValue too.
        /// </summary>
        public static DateTime _ExtractDateTime(string dt)
        {
            string[] pieces = dt.Split(' ');
            DateTime ret = DateTime.MinValue;
            try
            {
                if (6 != pieces.Length)
                {
                    ret = DateTime.MinValue;
                }
                else
                {
                    ret = new DateTime(int.Parse(pieces[2]), int.Parse(pieces[1]), int.Parse(pieces[0]), int.Parse(pieces[3]), int.Parse(pieces[4]), int.Parse(pieces[5]));
                }
            }
            catch
            {
                ret = DateTime.MinValue;
            }
            return ret;
        }


        private static MailAddresses _ExtractRecipients(MVCOM.Recipients rDim)
        {
            MailAddresses sl = new MailAddresses();
            foreach (MVCOM.RecipientItem item in rDim)
            {
                // Each recipient COM item is released after its name, address and type are copied.
                sl.Add(new MailAddress(item.Name, item.Address, _ExtractAddrType(item.AddressType)));
                Marshal.ReleaseComObject(item);
            }
            return sl;
        }


        private void _InitAttachments()
        {
            if (_atts == null)
            {
                _atts = new List<MVCOM.AttachmentItem>();
                // MHT/MHTML files load as EML, but their attachments are referenced inline from
                // the HTML, so the list stays empty. Because it is non-null, the lookup is not
                // retried.
                if (MVCOM_FileType.FileEML == (MVCOM_FileType)ItemHandler.FileType)
                {
                    // *.MHT's attachments were dealt with HTML <img>'s src.
                    var ext = IO.Path.GetExtension(Header.SourcePath).TrimStart('.').ToUpper();
                    if (Helper.MhtExtension == ext || Helper.MhtmlExtension == ext)
                    {
                        // Return empty.
                        return;
                    }
                }

                // Cache attachments.
                foreach (MVCOM.AttachmentItem item in ItemHandler.Attachments)
                {
                    // Items are kept unreleased because the list caches them; _Destroy releases
                    // them.
                    _atts.Add(item);
                }
            }
        }

        private void _InitBody()
        {
            if (_body == null)
            {
                // The body in the type GetProperBodyType picks and a plain-text body are both read
                // up front, so BodyAsPlainText never needs a second load.
                int type = this.ItemHandler.GetProperBodyType();
                switch (type)
                {
                    case (int)MVCOM.BodyType.Html:
                        _bodyType = BodyType.Html;
                        break;
                    case (int)MVCOM.BodyType.Rtf:
                        _bodyType = BodyType.Rtf;
                        break;
                    default:
                        _bodyType = BodyType.PlainText;
                        break;
                }
                _body = this.ItemHandler.GetBody(type);
                _bodyPlainText = this.ItemHandler.GetBody(MVCOM.BodyType.PlainText);
            }
        }

        /// <summary>
        /// Joins the recipient strings with FileExtension.Semicolon and no leading separator; no
        /// recipients gives an empty string.
        /// </summary>
        private static string _MakeRecipientsString(MVCOM.Recipients recipients)
        {
            string ret = string.Empty;
            foreach (MVCOM.RecipientItem ri in recipients)
            {
                if (!string.IsNullOrEmpty(ret))
                {
                    ret += FileExtension.Semicolon;
                }
                ret += ri.ToString();
            }
            return ret;
        }

        /// <summary>
        /// EML maps to Emf; MSG or PST maps to Pst only when the file extension is PST, and
        /// otherwise to Outlook; TNEF and any other value stay Outlook.
        /// </summary>
        public static MailFileFormat _ConvertMailSourceFormat(MVCOM.MailItem mail)
        {
            MailFileFormat format = MailFileFormat.Outlook;

            if (MVCOM_FileType.FileEML == (MVCOM_FileType)mail.FileType)
            {
                format = MailFileFormat.Emf;
            }
            else if (MVCOM_FileType.FileMSG == (MVCOM_FileType)mail.FileType
                || MVCOM_FileType.FilePST == (MVCOM_FileType)mail.FileType)
            {
                if (Helper.GetFileTypeByExtension(mail.FileName) == MailFileFormat.Pst)
                {
                    format = MailFileFormat.Pst;
                }
                else
                {
                    format = MailFileFormat.Outlook;
                }
            }

            return format;
        }

        /// <summary>
        /// Rewrites the HTML body so that each src="cid:id" reference points to a saved attachment
        /// file. For every match, each attachment whose CID equals the id (case-sensitive) is saved
        /// next to path under its file name plus an underscore and a new GUID in N format, before
        /// the extension. The "cid:id" text is then replaced with that file name. Failures for one
        /// attachment are swallowed, so its reference is left unchanged.
        /// </summary>
        private void _ExportBodyHTML(string path)
        {
            string body = this.ItemHandler.GetBody(MVCOM.BodyType.Html);

            // Find the referenced attachment.
            MailItem item = this;
            // Matches src="cid:..." with either quote style: group 1 is "cid:..." and group 2 the
            // id, of word characters only.
            const string pattern = "src=(?:\"|')(cid:([\\w\\d]+))(?:\"|')";
            MatchCollection mc =
            Regex.Matches(body, pattern,
             RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
            foreach (Match m in mc)
            {
                // Found match and group 1&2.
                if (m.Success && m.Groups.Count > 2)
                {
                    // item is this, so the count and the GetAttachment calls all use the same
                    // cached attachment list.
                    int cnt = item.AttachmentCount;
                    for (int i = 0; i < cnt; i++)
                    {
                        try
                        {
                            string cid = item.GetAttachmentCID(i);
                            if (cid.Equals(m.Groups[2].Value))
                            {
                                // Save attachment.
                                string folder = IO.Path.GetDirectoryName(path);
                                string file = item.GetAttachmentFileName(i);
                                file = IO.Path.GetFileNameWithoutExtension(file)
                                    + FileExtension.UnderLine + Guid.NewGuid().ToString(Format.N) + IO.Path.GetExtension(file);
                                string attPath = IO.Path.Combine(folder, file);
                                item.SaveAttachment(i, attPath);

                                // Replace <img src="cid:xxx"> with src="xxx".
                                body = body.Replace(m.Groups[1].Value, file);
                            }
                        }
                        catch
                        {
                            // Ignore.
                        }
                    }
                }
            }

            // Write to file.
            using (IO.FileStream fs = IOFile.Create(path))
            {
                // The body is written as UTF-8; closing the writer also closes the file stream,
                // and the using block's second dispose is harmless.
                IO.StreamWriter sw = new IO.StreamWriter(fs, System.Text.Encoding.UTF8);
                sw.Write(body);
                sw.Flush();
                sw.Close();
            }
        }

        /// <summary>
        /// Releases every cached attachment COM object and then the handler before the base
        /// cleanup; cached strings and the property array stay in their fields.
        /// </summary>
        protected override void _Destroy()
        {
            if (_atts != null)
            {
                foreach (MVCOM.AttachmentItem item in _atts)
                {
                    Marshal.ReleaseComObject(item);
                }
                _atts = null;
            }
            Marshal.ReleaseComObject(ItemHandler);
            base._Destroy();
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;
using Zaltenor.Mail;
using Zaltenor.Toys;

namespace Zaltenor.MV.Actions
{
    /// <summary>
    /// Builds a draft mail from the given one and hands it to the desktop's mail client: the draft is
    /// written as an unsent EML file (X-Unsent: 1) into a temp folder and opened through the shell.
    /// A reply goes to the sender (reply all adds the other recipients) and quotes the original; a
    /// forward has no recipient and attaches the original mail, an edited forward quotes it and
    /// carries its attachments.
    /// </summary>
    public class ActionReplyAndForward : Zaltenor.Toys.Action
    {
        protected enum ActionType
        {
            Reply,
            ReplyAll,
            Forward,
            ForwardAndEdit
        }

        protected ActionType actionType;
        private MailHeader _header;

        public ActionReplyAndForward(MailHeader header, bool forward, string title, string description)
            : base(title, description)
        {
            _header = header;
            actionType = forward ? ActionType.Forward : ActionType.Reply;
        }

        protected override void DoWork()
        {
            string folder = TempFolder.CreateFolder();
            MimeMessage draft = new MimeMessage();
            draft.Headers.Add("X-Unsent", "1");
            BodyBuilder builder = new BodyBuilder();
            using (MailItem mail = new MailItem(_header))
            {
                bool reply = actionType == ActionType.Reply || actionType == ActionType.ReplyAll;
                draft.Subject = _Prefixed(reply ? "RE: " : "FW: ");
                if (reply)
                {
                    _AddAddresses(draft.To, new[] { _header.From });
                    if (actionType == ActionType.ReplyAll)
                    {
                        _AddAddresses(draft.To, _header.To);
                        _AddAddresses(draft.Cc, _header.CC);
                    }
                }

                if (actionType == ActionType.Forward)
                {
                    string original = Path.Combine(folder, "original.eml");
                    mail.SaveToEML(original);
                    builder.Attachments.Add(original);
                }
                else
                {
                    builder.TextBody = _Quote(mail);
                }

                if (actionType == ActionType.ForwardAndEdit)
                {
                    for (int i = 0; i < mail.AttachmentCount; i++)
                    {
                        string path = Path.Combine(TempFolder.CreateFolder(), mail.GetAttachmentFileName(i));
                        mail.SaveAttachment(i, path);
                        builder.Attachments.Add(path);
                    }
                }
            }
            draft.Body = builder.ToMessageBody();

            string draftPath = Path.Combine(folder, "draft.eml");
            draft.WriteTo(draftPath);
            ShellExecute.Open(draftPath);
        }

        /// <summary>The subject with the prefix, unless it already starts with it.</summary>
        private string _Prefixed(string prefix)
        {
            string subject = _header.Subject;
            return subject.StartsWith(prefix.Trim(), StringComparison.OrdinalIgnoreCase) ? subject : prefix + subject;
        }

        /// <summary>Adds the addresses not yet in the list.</summary>
        private static void _AddAddresses(InternetAddressList list, System.Collections.Generic.IEnumerable<MailAddress> addresses)
        {
            foreach (MailAddress a in addresses)
            {
                if (a.Address.Length > 0 && !list.Mailboxes.Any(m => string.Equals(m.Address, a.Address, StringComparison.OrdinalIgnoreCase)))
                    list.Add(new MailboxAddress(a.Name, a.Address));
            }
        }

        /// <summary>The original's header lines and its text below an empty line for the answer.</summary>
        private string _Quote(IMailItem mail)
        {
            var sb = new StringBuilder();
            sb.Append("\r\n\r\n-----Original Message-----\r\n");
            sb.Append(Zaltenor.Mail.Localizer.HtmlHeader_From + ": " + _header.From + "\r\n");
            if (_header.HasSubmitTime)
                sb.Append(Zaltenor.Mail.Localizer.HtmlHeader_Sent + ": " + _header.SubmitTime.ToString(AppContext.DateFormat) + "\r\n");
            sb.Append(Zaltenor.Mail.Localizer.HtmlHeader_To + ": " + _header.To + "\r\n");
            if (_header.CC.Count > 0)
                sb.Append(Zaltenor.Mail.Localizer.HtmlHeader_CC + ": " + _header.CC + "\r\n");
            sb.Append(Zaltenor.Mail.Localizer.HtmlHeader_Subject + ": " + _header.Subject + "\r\n\r\n");
            sb.Append(mail.BodyAsPlainText);
            return sb.ToString();
        }
    }
}

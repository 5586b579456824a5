using Zaltenor.Mail;

namespace Zaltenor.MV.Actions
{
    /// <summary>
    /// Reply to the sender of the mail, or with replyAll to the sender and all its recipients.
    /// </summary>
    public class ActionReply : ActionReplyAndForward
    {
        public ActionReply(MailHeader header, bool replyAll)
            : base(header, false,
                   replyAll ? Localizer.BarItemLoc_MailReplyAll : Localizer.BarItemLoc_MailReply,
                   replyAll ? Localizer.BarItemLoc_MailReplyAll_Desc : Localizer.BarItemLoc_MailReply_Desc)
        {
            if (replyAll)
            {
                this.actionType = ActionType.ReplyAll;
            }
        }
    }
}

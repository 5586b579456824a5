/*
 * A forward action for one mail header: it passes true and the forward texts to
 * ActionReplyAndForward and sets its type to ForwardAndEdit.
 */
namespace Zaltenor.MV.Actions
{
    using Zaltenor.Mail;
    using Zaltenor.Toys;
    using Localizer = Zaltenor.MV.Localizer;
    class ActionEditAndForward: ActionReplyAndForward
    {
        public ActionEditAndForward(MailHeader header) :
            base(header, true, Localizer.Action_Forward_Name, Localizer.Action_Forward_Description)
        {
            this.actionType = ActionType.ForwardAndEdit;
        }
    }
}

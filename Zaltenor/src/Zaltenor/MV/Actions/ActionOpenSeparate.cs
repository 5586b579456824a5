/*
 * Opens one mail in its own window owned by the main form. The link is treated as a mail header.
 * For container formats the mail is read out of the container; otherwise the header is wrapped in
 * a message item. Any failure is traced instead of thrown.
 */
using System;
using Toys = Zaltenor.Toys;
using Zaltenor.Mail;
using Zaltenor.MV.Mail;
using Zaltenor.MV.Ribbon;

namespace Zaltenor.MV.Actions
{
	using Mail = Zaltenor.Mail;

	public class ActionOpenSeparate : Toys.Action
	{
		Mail.MailLink _link;

		public ActionOpenSeparate(Mail.MailLink link)
			: base(Localizer.Action_OpenMail_Name, Localizer.Action_OpenMail_Description)
		{
			_link = link;
		}

		protected override void DoWork()
		{
			try
			{
				IMailItem mailItem = null;

				MailHeader header = _link as MailHeader;
				if (Helper.IsMailContainer(header.SourceFormat))
				{
					mailItem = Helper.GetMailFromHeader(header);
				}
				else
				{
					mailItem = new MV.Mail.MessageMailItem(header);
				}

				MailFormInNewWindowEx.DisplayEmail(mailItem, Toys.Context.MainForm);
			}
			catch (Exception exc)
			{
				Toys.Tracer.TraceException(exc, true, Toys.ErrorLevel.Error);
			}
		}
	}
}

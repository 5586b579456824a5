/*
 * A view that raises events on selection change and on mail browsing, reports the selection type,
 * and copies the chosen headers into a collection.
 */
using System;
using System.Collections.Generic;

namespace Zaltenor.MV.Interfaces
{
	interface IEnumeratableView
	{
		event EventHandler<ChosenEventArgs> SelectionChanged;
		event EventHandler<ChosenEventArgs> MailBrowsed;

		ChosenType SelectionType { get; }

		void SelectionCollect(ICollection<Zaltenor.Mail.MailHeader> mails);
	}
}

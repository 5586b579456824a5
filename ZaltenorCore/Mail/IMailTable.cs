using System;
using System.Collections.Generic;
using System.Data;

namespace Zaltenor.Mail
{
	/// <summary>
	/// The headers of the mail list, also as a DataTable for the grid. Changes between Begin and
	/// Commit are shown together; Rollback drops them.
	/// </summary>
	public interface IMailTable : ICollection<MailHeader>
	{
		/// <summary>Raised after the table changed (Commit, Clear).</summary>
		event EventHandler DataUpdated;

		DataTable Data { get; }

		void Begin();
		void Commit();
		void Rollback();

		void Add(MailHeader[] headers);

		/// <summary>The header of a row id of Data.</summary>
		MailHeader GetInfoById(int id);
	}
}

namespace Zaltenor.Mail
{
	/// <summary>
	/// How an attachment is held by its message.
	/// </summary>
	public enum AttachmentType
	{
		/// <summary>An ordinary file.</summary>
		ByValue = 0,
		/// <summary>A whole message (message/rfc822, or an embedded MSG).</summary>
		EmbeddedMessage = 1,
		/// <summary>An OLE object of an MSG.</summary>
		Ole = 2,
		/// <summary>A TNEF part (winmail.dat, application/ms-tnef).</summary>
		Tnef = 3
	}
}

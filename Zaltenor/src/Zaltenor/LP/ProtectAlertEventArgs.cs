using System;

namespace Zaltenor.LP
{
	/// <summary>
	/// A licence protection alert: Message tells the user why. AppContext has a handler for it; no
	/// protection here raises one.
	/// </summary>
	public class ProtectAlertEventArgs : EventArgs
	{
		public string Message { get; private set; }
	}
}

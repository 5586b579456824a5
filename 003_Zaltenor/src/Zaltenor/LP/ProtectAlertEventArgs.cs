using System;

namespace Zaltenor.LP
{
	/// <summary>
	/// Raised by the licence protection when it finds the program tampered with; Message tells the user why.
	/// </summary>
	public class ProtectAlertEventArgs : EventArgs
	{
		public ProtectAlertEventArgs(string message)
		{
			Message = message;
		}

		public string Message { get; private set; }
	}
}

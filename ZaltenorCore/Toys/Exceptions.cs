using System;

namespace Zaltenor.Toys
{
	/// <summary>Base of the application's own exceptions.</summary>
	public class ApplicationException : Exception
	{
		public ApplicationException(string message) : base(message) { }
		public ApplicationException(string message, Exception inner) : base(message, inner) { }
	}

	/// <summary>An error the user is told about; the program goes on.</summary>
	public class ErrorException : ApplicationException
	{
		public ErrorException(string message) : base(message) { }
		public ErrorException(string message, Exception inner) : base(message, inner) { }
	}

	/// <summary>A fault the program cannot go on after.</summary>
	public class CriticalException : ApplicationException
	{
		public CriticalException(string message) : base(message) { }
	}

	/// <summary>The user cancelled; Action.Run ends the action as cancelled, not as an error.</summary>
	public class CancelException : ApplicationException
	{
		public CancelException() : base("Canceled") { }
		public CancelException(string message) : base(message) { }
	}
}

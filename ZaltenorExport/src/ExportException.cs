using System;
using Zaltenor.Toys;

namespace Zaltenor.Export
{
	/// <summary>
	/// The export as a whole cannot go on (a profile, a store or its target is unusable), unlike
	/// ExportItemException, which fails one mail only.
	/// </summary>
	public class ExportException : ErrorException
	{
		public ExportException(string message)
			: base(message) {}

		public ExportException(string message, Exception innerException)
			: base(message, innerException) {}
	}
}

using System;

namespace Zaltenor.Export
{
	/// <summary>
	/// This exception to be raised when exporting to give out more info about the failed item.
	/// </summary>
	internal class ExportItemException : Exception
	{
		/// <summary>
		/// Should we prompt the UI for exception?
		/// </summary>
		/// <remarks>If there are risks to show prompt i.e. from non-UI code -- prompt should be false.</remarks>
		private bool prompt = true;
		
		/// <summary>
		/// Get flag to determine if batch export detail should be prompted to user if exception arises.
		/// </summary>
		/// <remarks>Prompting from non-UI code may brutally suspend.</remarks>
		public bool Prompt
		{
			get { return this.prompt; }
		}

		public ExportItemException() 
			: base() {}

		public ExportItemException(string message) 
			: base(message) {}

		public ExportItemException(string message, bool prompt) 
			: base(message)
		{
			this.prompt = prompt;
		}

		/// <summary>
		/// Wraps an item failure with a message naming the failing method. Prompt stays true.
		/// </summary>
		public ExportItemException(string message, Exception innerException)
			: base(message, innerException) {}
	}
}

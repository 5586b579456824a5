namespace Zaltenor.Export
{
	/// <summary>
	/// Hang guard controll exception.
	/// </summary>
	internal class HangGuardException : ExportItemException
	{
		/// <summary>
		/// Creates a new instance of HangGuardException.
		/// </summary>
		public HangGuardException() : base()
		{
		}
	}
}
